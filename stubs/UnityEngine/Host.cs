// Stand-in for the Unity engine's player loop and its static services (Time, Application, Resources,
// PlayerPrefs, Input, Debug, Screen). Host is the stand-in's own: the host program registers its
// levels and prefabs with it and runs the frames. Not the engine itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal static readonly HashSet<Object> doomed = new HashSet<Object>();
		internal static bool makingAsset, loading;
		static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		static string pendingLevel;

		public static void Level(string name, Action build) => levels[name] = build;

		// Builds a prefab: what is made inside is an asset, in no level, and none of its scripts run.
		public static T Asset<T>(Func<T> make) where T : Object
		{
			makingAsset = true;
			try { return make(); } finally { makingAsset = false; }
		}

		public static void Resource(string path, Object asset) => Resources.assets[path] = asset;

		// The components of type T on the active objects of the level, in the order they were made.
		public static IEnumerable<T> Active<T>() where T : Component => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

		// Ends every object not kept and builds the named level; Awake follows once it is all there.
		public static void Load(string name)
		{
			foreach (var g in all.Where(g => !g.kept && g.transform.parent == null).ToList()) g.End();
			Time.timeSinceLevelLoad = 0;
			Application.loadedLevelName = name;
			loading = true;
			try { levels[name](); } finally { loading = false; }
			foreach (var g in all.Where(g => g.transform.parent == null).ToList()) g.Wake();
		}

		// A fresh start: no objects, no saved prefs or input, the clock and the random seed at zero.
		public static void Reset()
		{
			foreach (var g in all.Where(g => g.transform.parent == null).ToList()) g.End();
			PlayerPrefs.values.Clear();
			Input.axes.Clear();
			Input.acceleration = Vector3.zero;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Time.time = 0;
			Random.rng = new System.Random(1);
			pendingLevel = null;
		}

		internal static void LoadLater(string name) => pendingLevel = name;

		// Calls the pending Starts, also of objects made during those Starts.
		public static void StartPending()
		{
			List<MonoBehaviour> waiting;
			while ((waiting = Running().Where(m => !m.started).ToList()).Count > 0)
				foreach (var m in waiting.Where(m => !m.started && m.enabled && m.gameObject.activeInHierarchy)) { m.started = true; m.Call("Start"); }
		}

		public static void Frame()
		{
			Time.deltaTime = Time.fixedDeltaTime;
			StartPending();
			foreach (var m in Running()) m.Call("FixedUpdate");
			Physics.Step(Time.fixedDeltaTime);
			foreach (var m in Running()) m.Call("Update");
			foreach (var m in Running()) m.Call("LateUpdate");
			foreach (var o in doomed.ToList()) Object.DestroyImmediate(o);
			doomed.Clear();
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			if (pendingLevel != null) { string l = pendingLevel; pendingLevel = null; Load(l); }
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < Mathf.RoundToInt(seconds / Time.fixedDeltaTime); i++) Frame();
		}

		static List<MonoBehaviour> Running() => all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
			.Where(m => m.enabled && !m.destroyed && m.gameObject.activeInHierarchy).ToList();
	}

	public static class Time
	{
		public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f, time, timeSinceLevelLoad;
	}

	public enum RuntimePlatform { WindowsEditor, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName = "";
		public static void LoadLevel(string name) => Host.LoadLater(name);
		public static void Quit() => Console.WriteLine("Application.Quit");
		public static void OpenURL(string url) => Console.WriteLine("Application.OpenURL " + url);
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static Object Load(string path) => assets.GetValueOrDefault(path);
		public static Object Load(string path, Type systemTypeInstance) => Load(path) is Object o && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		public static void UnloadUnusedAssets() { }
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static void SetString(string key, string value) => values[key] = value;
	}

	public enum KeyCode { UpArrow, DownArrow }

	// What the host sets: axes, buttons and keys by name (a button or key is down while its value is
	// not 0), and the device's tilt.
	public static class Input
	{
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static float GetAxisRaw(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetButton(string buttonName) => GetAxisRaw(buttonName) != 0;
		public static bool GetButtonDown(string buttonName) => GetButton(buttonName);
		public static bool GetKeyUp(KeyCode key) => GetButton(key.ToString());
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
	}
}
