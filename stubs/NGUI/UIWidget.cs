// Stand-in for NGUI's UIWidget; not the real NGUI library.
// A widget holds a colour; while an anchor has a target the widget keeps its offset to that target.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	[Serializable]
	public class AnchorPoint { public Transform target; }

	public Color color = Color.white;
	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();

	Transform mAnchored;
	Vector3 mOffset;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}

	void LateUpdate() {
		Transform t = leftAnchor.target ? leftAnchor.target : rightAnchor.target ? rightAnchor.target
			: topAnchor.target ? topAnchor.target : bottomAnchor.target;
		if (!t) { mAnchored = null; return; }
		if (t != mAnchored) { mAnchored = t; mOffset = transform.position - t.position; }
		else transform.position = t.position + mOffset;
	}
}
