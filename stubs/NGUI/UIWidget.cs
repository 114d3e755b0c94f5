// Stand-in for NGUI's UIWidget; not the real NGUI library.
// A widget holds a colour and its anchors' targets.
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

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}
