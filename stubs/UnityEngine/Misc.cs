// Stand-in for the Unity engine (UnityEngine): camera, colliders, renderer, audio (state only), resources,
// player prefs, application, debug log, screen and key codes. Written for this project; it is not the real
// Unity engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine {
	// Orthographic, looking along +z from its transform's position, on a 1280x720 screen.
	public class Camera : Behaviour {
		public float orthographicSize { get; set; } = 5;
		public Color backgroundColor { get; set; } = Color.black;

		/// <summary>
		/// Returns the first enabled camera on any live, active object and checks no tag, unlike
		/// Unity, which returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get {
				foreach (var go in EngineHost.objects)
					if (!go.destroyed && go.activeInHierarchy)
						foreach (var c in go.comps) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}

		float UnitsPerPixel { get { return orthographicSize / (Screen.height / 2f); } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			var c = transform.position;
			float u = UnitsPerPixel;
			return new Vector3((p.x - c.x) / u + Screen.width / 2f, (p.y - c.y) / u + Screen.height / 2f, p.z - c.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p)); }
	}

	public class Collider : Component {
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	// Rotation is ignored: the box is axis-aligned around its centre.
	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds {
			get {
				var s = transform.lossyScale;
				var abs = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, abs));
			}
		}
	}

	public class SpriteRenderer : Component {
		public Color color { get; set; } = Color.white;
		public int sortingOrder { get; set; }
	}

	public class AudioClip : Object {
		public AudioClip(string name) { this.name = name; }
	}

	// No sound is made; the state is kept, and the last one-shot clip is remembered for the host.
	public class AudioSource : Behaviour {
		public bool playOnAwake { get; set; } = true;
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public AudioClip lastOneShot { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
	}

	public class TextAsset : Object {
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
	}

	public static class Resources {
		// A prefab registered by the host under that name, else <ResourcesFolder>/<path>.txt, else null.
		public static Object Load(string path) {
			if (EngineHost.prefabs.TryGetValue(path, out var prefab) && prefab) return prefab;
			var file = Path.Combine(EngineHost.ResourcesFolder, path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
		}

	}

	// Kept in memory; Save writes EngineHost.PrefsFile, one line a key: key<TAB>type<TAB>value, type i or s,
	// with \n, \r, \t and \\ escaped in strings.
	public static class PlayerPrefs {
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static void DeleteAll() { prefs.Clear(); }

		public static void Save() {
			var file = EngineHost.PrefsFile;
			if (file == null) return;
			var dir = Path.GetDirectoryName(Path.GetFullPath(file));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllLines(file, prefs.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p =>
				p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + (p.Value is string s ? Escape(s) : Text(p.Value))));
		}

		internal static void Load(string file) {
			prefs.Clear();
			foreach (var line in File.ReadAllLines(file)) {
				var p = line.Split('\t', 3);
				if (p.Length < 3) continue;
				if (p[1] == "i" && int.TryParse(p[2], NumberStyles.Integer, Inv, out var i)) prefs[p[0]] = i;
				else if (p[1] == "s") prefs[p[0]] = Unescape(p[2]);
			}
		}

		internal static string Text(object v) { return Convert.ToString(v, Inv); }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t"); }

		static string Unescape(string s) {
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char n = s[++i];
				b.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n);
			}
			return b.ToString();
		}
	}

	public static class Application {
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Only prints the address, unlike Unity, which hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
		/// <summary>
		/// Prints, saves the prefs and sets EngineHost.HasQuit while the process keeps running,
		/// unlike Unity, where Quit ends the player.
		/// </summary>
		public static void Quit() {
			Console.WriteLine("quit");
			PlayerPrefs.Save();
			EngineHost.HasQuit = true;
		}
	}

	public static class Debug {
		public static bool isDebugBuild { get { return EngineHost.DebugBuild; } }
		public static void Log(object message) { Console.WriteLine(Text(message)); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + Text(message)); }
		public static void LogError(object message) { Console.WriteLine("error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		static string Text(object m) { return m == null ? "Null" : m.ToString(); }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720, unlike Unity, which reports the real window size.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	/// <summary>
	/// Holds only a few keys, numbered from zero in this order, unlike Unity, whose KeyCode values
	/// follow character codes, such as Return being 13.
	/// </summary>
	public enum KeyCode {
		None, Return, Escape, Space, Menu,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		F1, F2, F3, F4, F5, F6, F7
	}
}
