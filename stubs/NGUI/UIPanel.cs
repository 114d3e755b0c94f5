// Stand-in for NGUI's UIPanel; not the real NGUI library.
// The panel's area is width x height centred on its own position.
using UnityEngine;

public class UIPanel : MonoBehaviour {
	public float width = 1280f;
	public float height = 720f;

	// Moves target so that its active children's positions lie inside the panel (left and top
	// edges win when they do not fit). Returns whether it had to move.
	public bool ConstrainTargetToBounds(Transform target, bool immediate) {
		bool any = false;
		float minX = 0, maxX = 0, minY = 0, maxY = 0;
		for (int i = 0; i < target.childCount; ++i) {
			Transform c = target.GetChild(i);
			if (!c.gameObject.activeInHierarchy) continue;
			Vector3 p = transform.InverseTransformPoint(c.position);
			if (!any) { minX = maxX = p.x; minY = maxY = p.y; any = true; continue; }
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		if (!any) return false;
		float dx = Shift(minX, maxX, -width / 2f, width / 2f);
		float dy = -Shift(-maxY, -minY, -height / 2f, height / 2f);
		if (dx == 0f && dy == 0f) return false;

		Vector3 world = transform.TransformPoint(transform.InverseTransformPoint(target.position) + new Vector3(dx, dy, 0f));
		if (immediate) target.position = world;
		else SpringPosition.Begin(target.gameObject, target.parent ? target.parent.InverseTransformPoint(world) : world, 13f);
		return true;
	}

	static float Shift(float min, float max, float lo, float hi) {
		if (min < lo || max - min > hi - lo) return lo - min;
		return max > hi ? hi - max : 0f;
	}
}
