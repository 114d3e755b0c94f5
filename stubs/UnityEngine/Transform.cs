// Stand-in for the Unity engine (UnityEngine): Transform with parent/child math (position, rotation, scale).
// Written for this project from the scripts' calls; it is not the real Unity engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Transform : Component {
		internal Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position {
			get { return up == null ? lp : up.TransformPoint(lp); }
			set { lp = up == null ? value : up.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return up == null ? lr : up.rotation * lr; }
			set { lr = up == null ? value : Quaternion.Inverse(up.rotation) * value; }
		}

		/// <summary>
		/// Multiplies the scales component by component and ignores rotation, unlike Unity, whose
		/// lossyScale comes from the world matrix and so differs under a rotated parent that is not
		/// scaled evenly.
		/// </summary>
		public Vector3 lossyScale { get { return up == null ? ls : Vector3.Scale(up.lossyScale, ls); } }

		public Transform parent { get { return up; } set { SetParent(value, true); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		// Keeps the world position, rotation and scale when worldPositionStays; the child goes last.
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, up)) return;
			for (var t = parent; t != null; t = t.up)
				if (t == this) { Console.WriteLine("error: cannot make " + name + " a child of itself or of its descendants."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			up?.children.Remove(this);
			up = parent;
			parent?.children.Add(this);
			if (worldPositionStays) {
				position = wp;
				rotation = wr;
				ls = parent == null ? ws : Div(ws, parent.lossyScale);
			}
			Life.SyncTree(go);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformPoint(Vector3 p) {
			var v = lp + lr * Vector3.Scale(ls, p);
			return up == null ? v : up.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			if (up != null) p = up.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		// Degrees about the local axes.
		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }

		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z)); }
		static float D(float a, float b) { return b == 0 ? 0 : a / b; }
	}
}
