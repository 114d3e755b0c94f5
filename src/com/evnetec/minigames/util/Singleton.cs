using System;
using UnityEngine;

namespace com.evnetec.minigames.util {
	/// <summary>
	/// Base for the components the game keeps one of. Instance is the live one, else one found in
	/// the scene, else a copy of the prefab named by the class's [Prefab] loaded from Resources,
	/// else a new object holding T.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		private static T _instance;

		public static T Instance {
			get {
				if (_instance != null) { return _instance; }
				_instance = FindObjectOfType<T>();
				if (_instance != null) { return _instance; }

				var prefab = Attribute.GetCustomAttribute(typeof(T), typeof(PrefabAttribute)) as PrefabAttribute;
				var original = prefab == null ? null : Resources.Load(prefab.Name) as GameObject;
				if (original != null) {
					var instance = Instantiate(original);
					_instance = instance.GetComponent<T>();
				}
				if (_instance == null) {
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				return _instance;
			}
		}
	}
}
