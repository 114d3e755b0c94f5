// Stand-in for the Unity engine (UnityEngine): the frame loop, scenes, time and input, and EngineHost, the
// host's handle on it (stand-in only). Written for this project; it is not the real Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class EngineHost {
		internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly HashSet<GameObject> changing = new HashSet<GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static List<GameObject> built;
		static int assetMode;
		static string pendingScene, sceneName = "", prefsFile;
		internal static int frameCount;
		internal static double time;

		internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static bool mouseDown;
		internal static Vector3 mousePosition;
		internal static Event keyEvent;
		internal static Vector2? click;
		internal static int typeNumber;
		internal static string typeText;
		static List<GuiControl> gui = new List<GuiControl>();
		static string clipboard = "";

		public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool DebugBuild { get; set; }
		public static bool HasQuit { get; internal set; }
		public static string SceneName { get { return sceneName; } }
		public static string Clipboard { get { return clipboard; } set { clipboard = value ?? ""; } }
		public static IReadOnlyList<GuiControl> GuiControls { get { return gui; } }

		public static string PrefsFile {
			get { return prefsFile; }
			set { prefsFile = value; if (value != null && File.Exists(value)) PlayerPrefs.Load(value); }
		}

		public static IEnumerable<GameObject> Roots {
			get { return objects.Where(g => !g.destroyed && g.transform.up == null).ToList(); }
		}

		public static IEnumerable<KeyValuePair<string, string>> Prefs {
			get { return PlayerPrefs.prefs.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => new KeyValuePair<string, string>(p.Key, PlayerPrefs.Text(p.Value))).ToList(); }
		}

		public static void Reset() {
			foreach (var go in objects.Concat(assets)) {
				go.destroyed = true;
				foreach (var c in go.comps) c.destroyed = true;
			}
			objects.Clear(); assets.Clear(); toDestroy.Clear(); coroutines.Clear(); changing.Clear();
			prefabs.Clear(); scenes.Clear();
			built = null; assetMode = 0; pendingScene = null; sceneName = "";
			ClearInput();
			mousePosition = default;
			clipboard = "";
			gui = new List<GuiControl>();
			GUI.skin = new GUISkin();
			GUI.BeginFrame(null);
			PlayerPrefs.prefs.Clear();
			prefsFile = null;
			Time.timeScale = 1; Time.deltaTime = 0;
			frameCount = 0; time = 0;
			HasQuit = false; DebugBuild = false; Advertisement.NoneReady = false;
			SceneManager.Clear();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		// Every object made while build runs is an asset: no messages, not in the scene, kept across loads.
		public static GameObject RegisterPrefab(string name, Func<GameObject> build) {
			assetMode++;
			GameObject go;
			try { go = build(); } finally { assetMode--; }
			prefabs[name] = go;
			return go;
		}

		internal static void Register(GameObject go) {
			if (assetMode > 0) { go.isAsset = true; assets.Add(go); return; }
			objects.Add(go);
			if (built != null) { go.deferred = true; built.Add(go); }
		}

		internal static void RequestScene(string name) {
			// An unregistered name throws ArgumentException here, at request time, whereas Unity's
			// SceneManager.LoadScene logs an error and loads nothing.
			if (name == null || !scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			pendingScene = name;
		}

		// Destroys the roots not kept by DontDestroyOnLoad, builds the scene, wakes what it made in
		// creation order, then raises sceneLoaded.
		public static void LoadScene(string name) {
			if (name == null || !scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			pendingScene = null;
			Kill(objects.Where(g => !g.destroyed && g.transform.up == null && !g.dontDestroy).ToList());
			sceneName = name;
			var made = built = new List<GameObject>();
			try { build(); } finally { built = null; }
			foreach (var go in made) go.deferred = false;
			foreach (var go in made) Life.SyncObject(go);
			SceneManager.Raise(new Scene(name));
			ProcessDestroys();
		}

		public static void Frame(float step) {
			frameCount++;
			Time.deltaTime = step * Time.timeScale;
			time += Time.deltaTime;
			foreach (var b in Behaviours(false)) {
				if (!b.live || b.started || b.destroyed) continue;
				b.started = true;
				if (Life.Send(b, "Start") is IEnumerator e) b.StartCoroutine(e);
			}
			Each("Update");
			foreach (var c in coroutines.ToArray()) {
				if (!coroutines.Contains(c)) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				if (c.Ready && !c.Step()) coroutines.Remove(c);
			}
			Each("LateUpdate");
			// OnGUI runs only once per frame here, with one event: the key press, a MouseUp for a
			// click, otherwise Repaint. Unity calls OnGUI several times per frame, once for
			// Layout, once for Repaint and once for each input event.
			GUI.BeginFrame(keyEvent ?? new Event { type = click != null ? EventType.MouseUp : EventType.Repaint });
			Each("OnGUI");
			gui = GUI.record;
			ProcessDestroys();
			if (pendingScene != null) LoadScene(pendingScene);
			ClearInput();
		}

		// Enabled behaviours on active objects (started or not when started is null), in creation order.
		static List<MonoBehaviour> Behaviours(bool? started) {
			var list = new List<MonoBehaviour>();
			foreach (var go in objects)
				foreach (var c in go.comps)
					if (c is MonoBehaviour b && b.live && (started == null || b.started == started)) list.Add(b);
			return list;
		}

		static void Each(string message, params object[] args) {
			foreach (var b in Behaviours(true)) if (b.live && !b.destroyed) Life.Send(b, message, args);
		}

		internal static void ProcessDestroys() {
			for (int i = 0; i < toDestroy.Count; i++) {
				var o = toDestroy[i];
				if (o.destroyed) continue;
				if (o is GameObject g) Kill(new List<GameObject> { g });
				else if (o is Transform) Console.WriteLine("error: Destroying the transform component is not allowed.");
				else if (o is Component c) {
					if (c is MonoBehaviour b) {
						if (b.live) Life.Toggle(b, false);
						if (b.awoken) Life.Send(b, "OnDestroy");
					}
					c.destroyed = true;
					c.go.comps.Remove(c);
					coroutines.RemoveAll(x => x.owner == c);
				} else o.destroyed = true;
			}
			toDestroy.Clear();
		}

		// Destroys whole hierarchies: OnDisable for the enabled behaviours, OnDestroy for the awoken ones.
		static void Kill(List<GameObject> roots) {
			var all = new List<GameObject>();
			void Collect(GameObject g) { if (g.destroyed) return; all.Add(g); foreach (var t in g.transform.children) Collect(t.go); }
			foreach (var r in roots) Collect(r);
			foreach (var g in all)
				foreach (var c in g.comps.ToArray())
					if (c is MonoBehaviour b && b.live && !b.destroyed) Life.Toggle(b, false);
			foreach (var g in all)
				foreach (var c in g.comps.ToArray())
					if (c is MonoBehaviour b && b.awoken && !b.destroyed) Life.Send(b, "OnDestroy");
			foreach (var g in all) {
				g.destroyed = true;
				foreach (var c in g.comps) { c.destroyed = true; if (c is MonoBehaviour b) b.live = false; }
			}
			foreach (var r in roots) r.transform.up?.children.Remove(r.transform);
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed);
		}

		static void ClearInput() {
			keysUp.Clear(); mouseDown = false; keyEvent = null; click = null; typeNumber = 0; typeText = null;
		}

		public static void KeyUp(KeyCode key, bool control = false) {
			keysUp.Add(key);
			keyEvent = new Event { type = EventType.KeyDown, keyCode = key, control = control };
		}

		public static void MouseDown(Vector3 screenPosition) { mouseDown = true; mousePosition = screenPosition; }

		public static bool ClickGui(string text) {
			var c = gui.FirstOrDefault(x => x.Text == text);
			if (c == null) return false;
			click = c.Rect.center;
			return true;
		}

		public static bool TypeGui(int number, string text) {
			if (number < 1 || gui.Count(x => x.Kind == "TextField" || x.Kind == "TextArea") < number) return false;
			typeNumber = number;
			typeText = text;
			return true;
		}

		public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void ApplicationFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		static void Broadcast(string message, bool value) {
			foreach (var b in Behaviours(null))
				if (b.live && !b.destroyed) Life.Send(b, message, value);
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Input {
		public static bool GetKeyUp(KeyCode key) { return EngineHost.keysUp.Contains(key); }
		/// <summary>
		/// Only button 0 can ever read as pressed in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && EngineHost.mouseDown; }
		public static Vector3 mousePosition { get { return EngineHost.mousePosition; } }
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager {
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		// Takes effect at the end of the current frame (or of the next one when called between frames).
		public static void LoadScene(string sceneName) { EngineHost.RequestScene(sceneName); }

		internal static void Raise(Scene scene) {
			if (sceneLoaded == null) return;
			foreach (Action<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList()) {
				// Handlers here are always given LoadSceneMode.Single, because this stub has no
				// additive loading. Unity passes the mode that was used, including Additive.
				try { h(scene, LoadSceneMode.Single); }
				catch (Exception e) { Console.WriteLine("error: " + e); }
			}
		}

		internal static void Clear() { sceneLoaded = null; }
	}
}
