// Stand-in for the game engine (UnityEngine): Input (keys, axes, mouse) fed by the host through Engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Feeds key and mouse state from the host one frame at a time. Press queues a key for a number
	/// of frames, and SetMouse and SetButton queue mouse state. BeginFrame moves the queue into
	/// what scripts read, so a key is down in the frame it arrives, held while its frames last, and
	/// up in the frame after they run out.
	/// </summary>
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public static class Input
	{
		static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();     // key -> frames left
		static readonly Dictionary<KeyCode, int> queued = new Dictionary<KeyCode, int>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], buttonsQueued = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
		static Vector3 mouse, mouseQueued, mouseDelta;

		static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
		{
			{ "space", KeyCode.Space }, { "return", KeyCode.Return }, { "enter", KeyCode.Return }, { "escape", KeyCode.Escape },
			{ "tab", KeyCode.Tab }, { "backspace", KeyCode.Backspace }, { "delete", KeyCode.Delete },
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
			{ "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift },
			{ "left ctrl", KeyCode.LeftControl }, { "right ctrl", KeyCode.RightControl },
			{ "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
		};

		internal static KeyCode ToKeyCode(string name)
		{
			KeyCode k;
			if (name == null) return KeyCode.None;
			if (name.Length == 1 && name[0] >= '0' && name[0] <= '9') return KeyCode.Alpha0 + (name[0] - '0');
			if (names.TryGetValue(name, out k)) return k;
			if (Enum.TryParse(name, true, out k) && !int.TryParse(name, out _)) return k;
			return KeyCode.None;
		}

		// ---- host side ----
		internal static KeyCode Press(string key, int frames)
		{
			KeyCode k = ToKeyCode(key);
			if (k == KeyCode.None) { Engine.Log("Engine: unknown key '" + key + "'."); return k; }
			int f;
			queued[k] = Math.Max(Math.Max(1, frames), queued.TryGetValue(k, out f) ? f : 0);
			return k;
		}

		internal static void SetMouse(Vector3 pos) { mouseQueued = pos; }

		internal static void SetButton(int b, bool isDown) { if (b >= 0 && b < 3) buttonsQueued[b] = isDown; }

		internal static void BeginFrame()
		{
			down.Clear(); up.Clear();
			foreach (KeyCode k in new List<KeyCode>(held.Keys))
			{
				if (--held[k] <= 0) { held.Remove(k); up.Add(k); }
			}
			foreach (KeyValuePair<KeyCode, int> q in queued)
			{
				if (!held.ContainsKey(q.Key)) down.Add(q.Key);
				up.Remove(q.Key);
				held[q.Key] = q.Value;
			}
			queued.Clear();
			for (int b = 0; b < 3; b++)
			{
				buttonDown[b] = buttonsQueued[b] && !buttons[b];
				buttonUp[b] = !buttonsQueued[b] && buttons[b];
				buttons[b] = buttonsQueued[b];
			}
			mouseDelta = mouseQueued - mouse;
			mouse = mouseQueued;
		}

		internal static void ResetState()
		{
			held.Clear(); queued.Clear(); down.Clear(); up.Clear();
			for (int b = 0; b < 3; b++) buttons[b] = buttonsQueued[b] = buttonDown[b] = buttonUp[b] = false;
			mouse = mouseQueued = mouseDelta = Vector3.zero;
		}

		// ---- script side ----
		public static bool GetKey(KeyCode key) { return held.ContainsKey(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ToKeyCode(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ToKeyCode(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ToKeyCode(name)); }

		public static bool anyKey { get { return held.Count > 0 || buttons[0] || buttons[1] || buttons[2]; } }

		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				// The value jumps straight to -1, 0 or 1, while Unity's default Horizontal and
				// Vertical axes ramp toward these with sensitivity and gravity.
				case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
				case "Mouse X": return mouseDelta.x * 0.1f;
				case "Mouse Y": return mouseDelta.y * 0.1f;
			}
			Engine.Log("Input Axis " + axisName + " is not setup.");
			return 0f;
		}

		static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

		public static bool GetMouseButtonDown(int button) { return button >= 0 && button < 3 && buttonDown[button]; }
		public static bool GetMouseButtonUp(int button) { return button >= 0 && button < 3 && buttonUp[button]; }
		public static Vector3 mousePosition { get { return mouse; } }
	}
}
