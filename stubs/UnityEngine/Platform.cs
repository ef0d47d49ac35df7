// Stands in for Unity's input, time, screen, application, resources, player prefs and debug log; not the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public struct Touch
	{
		public Vector2 position;
	}

	// Set by the host between frames (Host.SetMouse, SetMouseButton, PressKey, Type); no touches, no tilt
	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.s_mouse; } }
		/// <summary>
		/// Only button 0 is ever reported as held in this stub, unlike Unity, which also reports
		/// the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Host.s_button; }
		public static bool GetMouseButtonDown(int button) { return GetMouseButton(button) && !Host.s_buttonBefore; }
		public static bool GetKeyDown(KeyCode key) { return Host.s_keys.Contains(key); }
		public static string inputString { get { return Host.s_typed; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
	}

	public static class Time
	{
		/// <summary>
		/// Fixed at one thirtieth of a second in this stub, whereas Unity gives the real duration
		/// of the last frame.
		/// </summary>
		public static float deltaTime { get { return 1 / 30f; } }
		public static float time { get { return Host.s_time; } }
	}

	public static class Screen
	{
		public static int width { get { return Host.s_width; } }
		public static int height { get { return Host.s_height; } }
		/// <summary>
		/// A fixed value in this stub, unlike Unity, which reports the device's own density.
		/// </summary>
		public static float dpi { get { return 326; } }
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English, French, German, Italian, Korean, Portuguese, Spanish }

	public static class Application
	{
		/// <summary>
		/// Always WindowsPlayer in this stub, whereas Unity reports the platform the player is
		/// running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				string l = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				if (l == "iv") l = Environment.GetEnvironmentVariable("LANG") ?? "";
				switch (l.Length < 2 ? "" : l.Substring(0, 2))
				{
					case "fr": return SystemLanguage.French;
					case "it": return SystemLanguage.Italian;
					case "de": return SystemLanguage.German;
					case "es": return SystemLanguage.Spanish;
					case "pt": return SystemLanguage.Portuguese;
					case "ko": return SystemLanguage.Korean;
					default: return SystemLanguage.English;
				}
			}
		}
		// Both take effect at the end of the frame (see Host.Frame)
		public static void LoadLevel(string name) { Host.s_loads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevelAdditive(string name) { Host.s_loads.Add(new KeyValuePair<string, bool>(name, true)); }
		/// <summary>
		/// Only logs the name here; Unity writes a PNG file.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Host.Print("screenshot " + filename); }
	}

	// Reads Host.ResourcesFolder/<path>.txt as a TextAsset and <path>.png as a Texture2D
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Host.ResourcesFolder, path);
			string name = Path.GetFileName(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return new TextAsset { name = name, m_text = File.ReadAllText(file + ".txt") };
			if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && File.Exists(file + ".png"))
				return new Texture2D { name = name, m_png = File.ReadAllBytes(file + ".png") };
			return null;
		}
		/// <summary>
		/// Does nothing in this stub and returns no AsyncOperation, unlike Unity, which unloads
		/// unreferenced assets.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	// Kept in Host.PrefsFolder/prefs.txt: one "key<TAB>type:value" line each, escaped; written on Save and at the end of a frame
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static bool s_dirty;

		static string FilePath { get { return Path.Combine(Host.PrefsFolder, "prefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] kv = line.Split('\t');
							if (kv.Length == 2) s_values[Uri.UnescapeDataString(kv[0])] = Uri.UnescapeDataString(kv[1]);
						}
				}
				return s_values;
			}
		}
		internal static void Forget() { Flush(); s_values = null; }
		internal static void Flush() { if (s_dirty) Save(); }
		public static void Save()
		{
			if (s_values == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in s_values) sb.Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(kv.Value)).Append('\n');
			Directory.CreateDirectory(Host.PrefsFolder);
			File.WriteAllText(FilePath, sb.ToString());
			s_dirty = false;
		}
		static void Set(string key, string value) { Values[key] = value; s_dirty = true; }
		static string Get(string key, char type)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.Length >= 2 && v[0] == type ? v.Substring(2) : null;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here, whereas Unity is true only in development builds and the editor.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Host.Print("log " + message); }
	}

	public enum TouchScreenKeyboardType { NamePhonePad = 6, EmailAddress = 7 }

	// Phones only; this desktop stand-in never shows a keyboard
	public class TouchScreenKeyboard
	{
		public string text;
		public bool done, active;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}
}
