// Stand-in for the Unity engine (UnityEngine): GameObject with its components, activation and messages.
// Written for this project from the scripts' calls; it is not the real Unity engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> comps = new List<Component>();
		internal bool act = true, isAsset, deferred, dontDestroy;

		public Transform transform { get; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			EngineHost.Register(this);
		}

		public bool activeSelf { get { return act; } }
		public bool activeInHierarchy { get { return !isAsset && Chain; } }
		internal bool Chain { get { return act && (transform.up == null || transform.up.go.Chain); } }

		public void SetActive(bool value) {
			// A SetActive call made while this object is still being switched on or off returns
			// without any message here; Unity logs an error in that case.
			if (act == value || EngineHost.changing.Contains(this)) return;
			act = value;
			Life.SyncTree(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.required != null && !comps.Exists(r.required.IsInstanceOfType)) AddComponent(r.required);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b) Life.Sync(b);
			return c;
		}

		public T GetComponent<T>() {
			foreach (var c in comps) if (c is T t) return t;
			return default;
		}

		// Depth first, this object first; only objects active in the hierarchy count.
		public T GetComponentInChildren<T>() {
			if (!Chain) return default;
			foreach (var c in comps) if (c is T t) return t;
			foreach (var ch in transform.children) {
				var r = ch.go.GetComponentInChildren<T>();
				if (r != null) return r;
			}
			return default;
		}

		public void SendMessage(string methodName) { Life.Message(this, methodName, null, false); }
		public void SendMessage(string methodName, object value) { Life.Message(this, methodName, value, true); }
		public void SendMessageUpwards(string methodName) { Upwards(methodName, null, false); }
		public void SendMessageUpwards(string methodName, object value) { Upwards(methodName, value, true); }

		void Upwards(string methodName, object value, bool hasArg) {
			var chain = new List<GameObject>();
			for (var t = transform; t != null; t = t.up) chain.Add(t.go);
			foreach (var g in chain) Life.Message(g, methodName, value, hasArg);
		}
	}
}
