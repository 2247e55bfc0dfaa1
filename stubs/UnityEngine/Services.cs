// Stand-in for the Unity engine's services: Application, Time, Input, Screen, PlayerPrefs, Debug,
// the immediate-mode GUI, QualitySettings and RenderSettings. What a person would see of them goes
// out through Engine.Output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static int targetFrameRate = -1;
		// A stand-in can't vouch for a build, so the install never counts as genuine.
		public static bool genuine { get { return false; } }
		public static int loadedLevel { get { return Array.IndexOf(Engine.Scenes, Engine.CurrentScene); } }
		public static string loadedLevelName { get { return Engine.CurrentScene; } }
		public static void LoadLevel(string name) { Engine.pendingLoad = name; }
		public static void LoadLevel(int index) { Engine.pendingLoad = Engine.Scenes[index]; }
		public static void OpenURL(string url) { Engine.Write("url " + url); }
		public static void Quit() { Engine.quitPending = true; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale = 1f;
	}

	public static class Input
	{
		static bool down;
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

		// The host's press, held for one whole frame.
		public static void Press(float x, float y) {
			mousePosition = new Vector3(x, y, 0f);
			down = true;
		}
		public static void Release() { down = false; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
	}

	// Kept in memory; loaded from and saved to a plain text file when the host names one, a key a
	// line as "int KEY = VALUE" or "float KEY = VALUE".
	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static string path;

		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		public static IEnumerable<string> Lines() {
			return values.Select(p => (p.Value is int ? "int " : "float ") + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
		}

		public static void Save() {
			if (path != null) File.WriteAllLines(path, Lines());
		}

		public static void Load() {
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path)) {
				int sp = line.IndexOf(' '), eq = line.LastIndexOf(" = ", StringComparison.Ordinal);
				if (sp < 0 || eq <= sp) continue;
				string key = line.Substring(sp + 1, eq - sp - 1), text = line.Substring(eq + 3);
				if (line.StartsWith("int ")) values[key] = int.Parse(text, CultureInfo.InvariantCulture);
				else if (line.StartsWith("float ")) values[key] = float.Parse(text, CultureInfo.InvariantCulture);
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write("log " + message); }
	}

	public class GUISkin : Object
	{
	}

	public sealed class GUILayoutOption
	{
		internal float width;
	}

	public static class GUI
	{
		public static GUISkin skin;

		// GUI y is counted from the top of the screen.
		internal static bool PressedIn(Rect r) {
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		public static bool Button(Rect position, string text) { return PressedIn(position); }
	}

	public static class GUILayout
	{
		const float Row = 20f;
		static Rect area;
		static float next;

		public static void BeginArea(Rect screenRect) { area = screenRect; next = 0f; }
		public static void EndArea() { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }

		// A press inside the slider sets the value from its x.
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) {
			GUILayoutOption o = options.FirstOrDefault();
			Rect r = new Rect(area.x, area.y + next, o != null ? o.width : area.width, Row);
			next += Row;
			if (GUI.PressedIn(r)) value = leftValue + (Input.mousePosition.x - r.x) / r.width * (rightValue - leftValue);
			return Math.Max(Math.Min(leftValue, rightValue), Math.Min(Math.Max(leftValue, rightValue), value));
		}
	}

	// Nothing is drawn, so the quality level changes nothing.
	public static class QualitySettings
	{
		public static void SetQualityLevel(int index) { }
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}
}
