// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, messages, coroutines and
// Instantiate's cloning. Written for this project from the scripts' calls; it is not the real Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original); }

		public static void Destroy(Object obj) {
			if (!Dead(obj) && !EngineHost.toDestroy.Contains(obj)) EngineHost.toDestroy.Add(obj);
		}
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target) {
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			if (go.transform.parent != null) Console.WriteLine("warning: DontDestroyOnLoad only works for root GameObjects.");
			else go.dontDestroy = true;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) {
			foreach (var go in EngineHost.objects) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) return go;
				foreach (var c in go.comps) if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		// Instantiate: the whole hierarchy of the original's GameObject with every component and its field
		// values; references to objects inside that hierarchy point at their clones in the copy.
		static Object Clone(Object original) {
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) { var o = (Object)original.MemberwiseClone(); o.destroyed = false; return o; }
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = Make(src, null, map);
			foreach (var kv in map.ToArray())
				if (kv.Key is Component s && !(s is Transform)) CopyFields(s, kv.Value, s.GetType(), map);
			root.name = src.name + "(Clone)";
			Life.SyncTree(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject Make(GameObject src, Transform parent, Dictionary<object, object> map) {
			var g = new GameObject(src.name) { act = src.act };
			Transform s = src.transform, t = g.transform;
			map[src] = g; map[s] = t;
			t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
			if (parent != null) { t.up = parent; parent.children.Add(t); }
			foreach (var c in src.comps) {
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
			}
			foreach (var ch in s.children) Make(ch.go, t, map);
			return g;
		}

		static bool EngineBase(Type t) {
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		/// <summary>
		/// Copies every instance field declared below the engine base types, private ones included,
		/// whether or not they are marked SerializeField, and shares delegates, unlike Unity, whose
		/// Instantiate copies only serialized fields.
		/// </summary>
		static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map) {
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null && !EngineBase(t); t = t.BaseType)
				foreach (var fi in t.GetFields(f)) fi.SetValue(dst, Map(fi.GetValue(src), map));
		}

		// A field value in the copy: objects of the hierarchy re-pointed, arrays and lists copied,
		// [Serializable] classes of the game copied deep, anything else shared.
		static object Map(object v, Dictionary<object, object> map) {
			if (v == null || v is string || v is Delegate || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Object) return v;
			var t = v.GetType();
			if (v is Array a) {
				var n = (Array)a.Clone();
				map[v] = n;
				if (a.Rank == 1 && !t.GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (var e in (IList)v) n.Add(Map(e, map));
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly) {
				var n = RuntimeHelpers.GetUninitializedObject(t);
				map[v] = n;
				CopyFields(v, n, t, map);
				return n;
			}
			return v;
		}
	}

	public class Component : Object {
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
	}

	public class Behaviour : Component {
		internal bool on = true;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour b) Life.Sync(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			if (routine == null) throw new ArgumentNullException(nameof(routine));
			if (!gameObject.activeInHierarchy) {
				Console.WriteLine("error: Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			if (c.Step()) EngineHost.coroutines.Add(c);
			return c;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: yield null waits a frame, WaitForSeconds waits on scaled time, a yielded
	// IEnumerator runs nested until it ends.
	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal int frame;

		internal bool Step() {
			frame = EngineHost.frameCount;
			while (stack.Count > 0) {
				var e = stack.Peek();
				try {
					if (!e.MoveNext()) { stack.Pop(); continue; }
				} catch (Exception x) { Console.WriteLine("error: " + x); return false; }
				if (e.Current is WaitForSeconds w) { until = EngineHost.time + w.seconds; return true; }
				if (e.Current is IEnumerator n) { stack.Push(n); continue; }
				// Any other yielded value, a Coroutine included, only waits one frame, unlike
				// Unity, where yielding a Coroutine waits until that coroutine has finished.
				until = 0;
				return true;
			}
			return false;
		}

		internal bool Ready { get { return frame < EngineHost.frameCount && EngineHost.time >= until - 1e-5; } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type required;
		public RequireComponent(Type requiredComponent) { required = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	// Messages by name: looked up through reflection on the behaviour's type and its bases, any visibility,
	// the most derived declaration winning. An exception in a message is printed and the caller goes on.
	internal static class Life {
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argc) {
			if (cache.TryGetValue((type, name, argc), out var m)) return m;
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(f).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
			return cache[(type, name, argc)] = m;
		}

		internal static object Call(MonoBehaviour b, MethodInfo m, object[] args) {
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException); }
			catch (Exception e) { Console.WriteLine("error: " + e); }
			return null;
		}

		internal static object Send(MonoBehaviour b, string name, params object[] args) {
			var m = Find(b.GetType(), name, args.Length);
			return m == null ? null : Call(b, m, args);
		}

		// OnEnable/OnDisable; while it runs, SetActive on the same object is a no-op.
		internal static void Toggle(MonoBehaviour b, bool on) {
			b.live = on;
			bool mine = EngineHost.changing.Add(b.go);
			try { Send(b, on ? "OnEnable" : "OnDisable"); }
			finally { if (mine) EngineHost.changing.Remove(b.go); }
		}

		internal static void Message(GameObject go, string name, object arg, bool hasArg) {
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray()) {
				if (!(c is MonoBehaviour b) || b.destroyed) continue;
				var m = Find(b.GetType(), name, hasArg ? 1 : 0) ?? Find(b.GetType(), name, hasArg ? 0 : 1);
				// A behaviour with no matching method is skipped, and a message that nobody
				// receives logs nothing, unlike Unity's default
				// SendMessageOptions.RequireReceiver, which logs an error.
				if (m == null) continue;
				var ps = m.GetParameters();
				if (ps.Length == 0) { Call(b, m, null); continue; }
				var t = ps[0].ParameterType;
				Call(b, m, new[] { hasArg ? arg : t.IsValueType ? Activator.CreateInstance(t) : null });
			}
		}

		// Brings a behaviour's messages in line with its state: Awake when its object is first active in the
		// hierarchy, then OnEnable/OnDisable as (active and enabled) changes. Assets and objects of a scene
		// still being built stay quiet.
		internal static void Sync(MonoBehaviour b) {
			var go = b.go;
			if (b.destroyed || go == null || go.destroyed || go.isAsset || go.deferred) return;
			bool act = go.activeInHierarchy;
			if (act && !b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
				act = go.activeInHierarchy && !b.destroyed;
			}
			if (!act && EngineHost.coroutines.Count > 0) EngineHost.coroutines.RemoveAll(c => c.owner == b);
			bool want = act && b.on;
			if (want != b.live) Toggle(b, want);
		}

		internal static void SyncObject(GameObject go) {
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour b) Sync(b);
		}

		internal static void SyncTree(GameObject go) {
			if (go.destroyed) return;
			SyncObject(go);
			foreach (var t in go.transform.children.ToArray()) SyncTree(t.go);
		}
	}
}
