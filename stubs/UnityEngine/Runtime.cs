// Stand-in for the Unity engine's Input, Screen, Time, Application, Debug and PlayerPrefs
// (UnityEngine): input comes from the host, the rest is stored or told to the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, UpArrow, DownArrow, RightArrow, LeftArrow, W, KeypadPlus }

	public struct Touch
	{
		public Vector2 position;
		public int fingerId;
	}

	public static class Input
	{
		static List<KeyCode> keys = new List<KeyCode>();
		static bool mouseDown;
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Vector3 mousePosition { get; private set; }

		/// <summary>The host's input for this frame: a click (GUI coordinates), keys going down, finger 0.</summary>
		internal static void BeginFrame(Vector2? click, List<KeyCode> down, Vector2? finger)
		{
			keys = down.ToList();
			mouseDown = click.HasValue;
			if (click.HasValue) mousePosition = new Vector3(click.Value.x, Screen.height - click.Value.y, 0);
			touches = finger.HasValue
				? new[] { new Touch { position = new Vector2(finger.Value.x, Screen.height - finger.Value.y), fingerId = 0 } }
				: new Touch[0];
		}

		/// <summary>
		/// Both GetKey and GetKeyDown test the keys the host gave as going down this frame. A held
		/// key therefore reads true only on frames the host lists it, unlike Unity's GetKey.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static ScreenOrientation orientation;
		public static bool fullScreen;
	}

	public static class Time
	{
		public static float timeScale = 1f;
		/// <summary>
		/// Fixed at 0.02 seconds times timeScale here, while Unity measures the real time of each
		/// frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f * timeScale; } }
		public static float realtimeSinceStartup { get; internal set; }
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static void LoadLevelAsync(string name) { Engine.RequestLoad(name); }
		public static void OpenURL(string url) { Engine.Say("OpenURL " + url); }
		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
			Engine.Say("Quit");
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Say("Log: " + message); }
	}

	/// <summary>Kept in a file as on the device: PLAYERPREFS_FILE, or ~/.config/unity3d/playerprefs.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static string FilePath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				return string.IsNullOrEmpty(path) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "playerprefs") : path;
			}
		}

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = new Dictionary<string, string>();
					if (File.Exists(loadedFrom))
						foreach (string line in File.ReadAllLines(loadedFrom))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		public static int GetInt(string key) { int v; return Values.TryGetValue(key, out string s) && int.TryParse(s, out v) ? v : 0; }
		public static string GetString(string key) { return Values.TryGetValue(key, out string s) ? s : ""; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static void Save()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}
}
