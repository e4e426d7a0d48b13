// Stand-in for the game engine (UnityEngine): Time, Application, Screen, PlayerPrefs, Resources, Debug, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static float timeValue, scale = 1f;
		public static float time { get { return timeValue; } }
		/// <summary>
		/// This is always the fixed 0.02 s step times timeScale, and time moves on by it once a
		/// frame. In Unity, both follow real frame time.
		/// </summary>
		public static float deltaTime { get { return Engine.FixedStep * scale; } }
		public static float timeScale { get { return scale; } set { scale = value < 0 ? 0 : value; } }
		internal static void Advance() { timeValue += deltaTime; }
		internal static void ResetState() { timeValue = 0; scale = 1f; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1024 by 768 here; Unity reports the real screen or window
		/// size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;
	}

	public static class Application
	{
		internal static int level;
		internal static string levelName = "";
		public static int loadedLevel { get { return level; } }
		public static string loadedLevelName { get { return levelName; } }
		public static void LoadLevel(int index) { Engine.RequestLoad(index, null); }
		public static void LoadLevel(string name) { Engine.RequestLoad(0, name); }
		public static float GetStreamProgressForLevel(int levelIndex) { return Engine.HasScene(levelIndex) ? 1f : 0f; }
		public static void OpenURL(string url) { Engine.Log("Application.OpenURL: " + url); }
		public static void ExternalEval(string script) { Engine.Log("Application.ExternalEval: " + script); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Log(message == null ? "Null" : message.ToString()); }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// Draws nothing in this stub; in the Unity editor it draws a line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static void Register(string name, Object asset) { assets[name] = asset; }
		/// <summary>
		/// Only assets handed to Register are found, and only by exact name; Unity loads from the
		/// project's Resources folders.
		/// </summary>
		public static Object Load(string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) && o ? o : null;
		}
		internal static void Clear() { assets.Clear(); }
	}

	// Saved to a file at once on every set: one entry a line, "i<TAB>key<TAB>value" or "s<TAB>key<TAB>value" (escaped).
	public static class PlayerPrefs
	{
		static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";
		static Dictionary<string, object> values;

		internal static string Path
		{
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(path)) return values;
				foreach (string line in File.ReadAllLines(path))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]);
					if (p[0] == "i") { int i; if (int.TryParse(p[2], out i)) values[key] = i; }
					else if (p[0] == "s") values[key] = Unescape(p[2]);
				}
				return values;
			}
		}

		static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t')
					.Append(kv.Value is int ? ((int)kv.Value).ToString(System.Globalization.CultureInfo.InvariantCulture) : Escape((string)kv.Value)).Append('\n');
			try { File.WriteAllText(path, sb.ToString()); }
			catch (Exception e) { Engine.Log("PlayerPrefs: could not save to " + path + ": " + e.Message); }
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static string GetString(string key) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
	}
}
