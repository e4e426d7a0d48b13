// Stand-in for the game engine's immediate-mode GUI (UnityEngine): nothing is drawn, each pass records what it showed.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Records each GUI pass as text lines instead of drawing anything. The host queues clicks,
	/// field texts and one key. BeginPass starts a fresh line list and makes the queued key
	/// Event.current. Every label, texture, button and field call from GUI or GUILayout then
	/// appends a line, and EndPass publishes the list as LastPass. A queued field text is matched
	/// first by the control name set just before the field, else by the label drawn right before
	/// it, and is used once.
	/// </summary>
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum EventType { KeyDown = 4, Repaint = 7, keyDown = KeyDown }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public char character;
		public KeyCode keyCode;

		public static Event current { get { return GUI.currentEvent; } }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public float fixedWidth;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { background = other.normal.background, textColor = other.normal.textColor };
			alignment = other.alignment;
			fixedWidth = other.fixedWidth;
		}
	}

	public class GUISkin : Object
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();

		public GUIStyle label { get { return GetStyle("label"); } }
		public GUIStyle button { get { return GetStyle("button"); } }
		public GUIStyle textArea { get { return GetStyle("textArea"); } }
		public GUIStyle scrollView { get { return GetStyle("scrollView"); } }
		public GUIStyle verticalScrollbar { get { return GetStyle("verticalScrollbar"); } }

		// Every style asked for exists: a missing one is made on first use.
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s;
			if (!styles.TryGetValue(styleName, out s)) { s = new GUIStyle(); styles[styleName] = s; }
			return s;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUIUtility
	{
		/// <summary>
		/// Always 0 here, while in Unity it holds the id of the control the mouse is engaged with,
		/// so checks against it never see a control in use.
		/// </summary>
		public static int hotControl { get { return 0; } }
	}

	public static class GUI
	{
		static GUISkin skinSet, defaultSkin = new GUISkin();
		static List<string> lines = new List<string>();
		static IReadOnlyList<string> lastPass = new List<string>();
		static readonly List<string> clicks = new List<string>();
		static readonly Dictionary<string, string> texts = new Dictionary<string, string>();
		static Event queuedKey;
		static string nextControlName, focused = "", lastLabel;
		internal static Event currentEvent = new Event();

		public static Color color = Color.white;

		public static GUISkin skin
		{
			get { return skinSet != null ? skinSet : defaultSkin; }
			set { skinSet = value; }
		}

		// ---- host side ----

		/// <summary>The next Button drawn with this text returns true, once.</summary>
		public static void QueueClick(string text) { clicks.Add(text); }

		/// <summary>The next text field whose control name, or the label drawn just before it, is
		/// <paramref name="fieldNameOrLabel"/> returns this text (once) and takes the focus.</summary>
		public static void QueueText(string fieldNameOrLabel, string text) { texts[fieldNameOrLabel] = text; }

		/// <summary>Event.current of the next pass is a KeyDown with this key and character.</summary>
		public static void QueueKey(KeyCode k, char c) { queuedKey = new Event { type = EventType.KeyDown, keyCode = k, character = c }; }

		/// <summary>The lines recorded by the last finished pass.</summary>
		public static IReadOnlyList<string> LastPass { get { return lastPass; } }

		public static string ScreenText() { return string.Join("\n", lastPass); }

		internal static void BeginPass()
		{
			lines = new List<string>();
			currentEvent = queuedKey ?? new Event();
			queuedKey = null;
			nextControlName = null;
			lastLabel = null;
		}

		internal static void EndPass()
		{
			lastPass = lines;
			currentEvent = new Event();
		}

		internal static void ResetState()
		{
			skinSet = null;
			defaultSkin = new GUISkin();
			lines = new List<string>();
			lastPass = new List<string>();
			clicks.Clear();
			texts.Clear();
			queuedKey = null;
			nextControlName = null;
			lastLabel = null;
			focused = "";
			currentEvent = new Event();
			color = Color.white;
		}

		// ---- recording, shared with GUILayout ----

		internal static void RecordLabel(string text)
		{
			lines.Add("label: " + text);
			lastLabel = text;
			nextControlName = null;
		}

		internal static void RecordTexture(Texture image)
		{
			lines.Add("texture: " + (image == null ? "" : image.name));
			nextControlName = null;
			lastLabel = null;
		}

		internal static bool DoButton(string text)
		{
			lines.Add("button: " + text);
			nextControlName = null;
			lastLabel = null;
			return clicks.Remove(text);
		}

		internal static string DoField(string text, int maxLength)
		{
			string name = nextControlName;
			nextControlName = null;
			string key = !string.IsNullOrEmpty(name) && texts.ContainsKey(name) ? name
				: lastLabel != null && texts.ContainsKey(lastLabel) ? lastLabel : null;
			if (key != null)
			{
				text = texts[key];
				texts.Remove(key);
				focused = name ?? "";
			}
			if (text == null) text = "";
			if (maxLength >= 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			lines.Add("field[" + (!string.IsNullOrEmpty(name) ? name : lastLabel ?? "") + "]: " + text);
			lastLabel = null;
			return text;
		}

		// ---- script side ----

		public static bool Button(Rect position, string text) { return DoButton(text); }

		public static void Label(Rect position, string text, GUIStyle style) { RecordLabel(text); }

		public static void Label(Rect position, Texture image) { RecordTexture(image); }

		public static void SetNextControlName(string name) { nextControlName = name; }

		public static void FocusControl(string name) { focused = name ?? ""; }

		public static string GetNameOfFocusedControl() { return focused; }

		public static void UnfocusWindow() { focused = ""; }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(); }

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.RecordLabel(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.RecordLabel(text); }
		public static void Label(Texture image, params GUILayoutOption[] options) { GUI.RecordTexture(image); }

		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.DoButton(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.DoButton(text); }

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.DoField(text, maxLength); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.DoField(text, -1); }
		public static string TextArea(string text, int maxLength, params GUILayoutOption[] options) { return GUI.DoField(text, maxLength); }
	}
}
