// Stand-in for NGUI's UIGrid; not the real NGUI library.
// Lays its children out in cells along one line: rightwards when Horizontal, downwards when Vertical.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted;
	public bool hideInactive = true;
	public bool animateSmoothly;
	public bool keepWithinPanel;
	public OnReposition onReposition;

	protected bool mInitDone;
	protected bool mReposition;
	protected UIPanel mPanel;

	void Start() {
		if (!mInitDone) Init();
		if (mReposition) Reposition();
	}

	void Update() {
		if (mReposition) Reposition();
	}

	protected virtual void Init() {
		mInitDone = true;
		for (Transform t = transform; t != null && mPanel == null; t = t.parent) mPanel = t.GetComponent<UIPanel>();
	}

	protected virtual void Sort(List<Transform> list) {
		list.Sort((a, b) => string.Compare(a.name, b.name, StringComparison.Ordinal));
	}

	public virtual void Reposition() {
		if (!mInitDone) Init();
		mReposition = false;
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) {
			Transform t = transform.GetChild(i);
			if (t && (!hideInactive || NGUITools.GetActive(t.gameObject))) list.Add(t);
		}
		if (sorted) Sort(list);
		for (int i = 0; i < list.Count; ++i) {
			Transform t = list[i];
			float z = t.localPosition.z;
			// Every child is placed on a single line in this stub, with no maxPerLine wrap. NGUI's
			// UIGrid starts a new row or column after maxPerLine cells.
			Vector3 pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * i, 0f, z) : new Vector3(0f, -cellHeight * i, z);
			if (animateSmoothly) SpringPosition.Begin(t.gameObject, pos, 15f);
			else t.localPosition = pos;
		}
		if (keepWithinPanel && mPanel != null) mPanel.ConstrainTargetToBounds(transform, true);
		if (onReposition != null) onReposition();
	}
}
