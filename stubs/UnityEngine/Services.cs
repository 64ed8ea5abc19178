// Stand-in for Unity's static services: Time, Input, Application, PlayerPrefs, Resources, Debug,
// Screen, Physics, AudioListener and GUI. The clock is simulated; the player sets input, platform
// and language.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { A, D, S, W, Escape, Menu }

	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { English, Portuguese }

	public static class Time
	{
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime, time, realtimeSinceStartup, timeScale = 1;
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>(), _released = new HashSet<KeyCode>();
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key) { return _held.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _released.Contains(key); }

		public static void Press(KeyCode key) { _held.Add(key); }

		public static void Release(KeyCode key)
		{
			if (_held.Remove(key)) _released.Add(key);
		}

		internal static void EndFrame() { _released.Clear(); }

		internal static void Reset()
		{
			_held.Clear();
			_released.Clear();
			acceleration = Vector3.zero;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string dataPath;
		public static string loadedLevelName { get; internal set; }

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void LoadLevel(string name) { Engine.PendingLoad = name; }
		/// <summary>
		/// Only prints the URL and the quit, whereas Unity opens the URL and closes the player.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}

	/// <summary>
	/// Ints and strings kept in a file, one "key, kind, value" line each, written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> _values = new Dictionary<string, string>();
		private static string _path;

		public static string path
		{
			get { return _path; }
			set
			{
				_path = value;
				_values = File.Exists(value) ? File.ReadAllLines(value).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
			}
		}

		public static int GetInt(string key, int defaultValue) { string v; return _values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue; }
		public static void SetInt(string key, int value) { _values[key] = value.ToString(); }
		public static string GetString(string key, string defaultValue) { string v; return _values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { _values[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			File.WriteAllLines(_path, _values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Resources
	{
		public static Object[] LoadAll(string path)
		{
			var folder = Path.Combine(Application.dataPath, "Resources", path);
			if (!Directory.Exists(folder)) return new Object[0];
			return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => new TextAsset { name = Path.GetFileNameWithoutExtension(f), bytes = File.ReadAllBytes(f) }).ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen
	{
		public static int sleepTimeout, width = 800, height = 480;
	}

	public static class Physics
	{
		public static Vector3 gravity;

		/// <summary>
		/// An empty body, since no physics runs here; in Unity this stops contacts between the two
		/// colliders.
		/// </summary>
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public static class GUI
	{
		/// <summary>
		/// The label of the button the player presses in this frame.
		/// </summary>
		public static string Pressed;

		/// <summary>
		/// Nothing is drawn and position is ignored: the button returns true only when its label
		/// equals Pressed, whereas Unity draws it and reports a click inside position.
		/// </summary>
		public static bool Button(Rect position, string text) { return text == Pressed; }
	}
}
