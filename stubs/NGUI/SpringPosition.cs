// Stand-in for NGUI's SpringPosition; not the real NGUI library.
// Moves localPosition toward target, closing the same share of the gap per second at any frame rate.
using UnityEngine;

public class SpringPosition : MonoBehaviour {
	public Vector3 target;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength) {
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update() {
		Vector3 pos = transform.localPosition;
		float k = strength > 0f ? 1f - (float)System.Math.Exp(-strength * Time.deltaTime) : 1f;
		pos = pos + (target - pos) * k;
		Vector3 d = target - pos;
		if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-6f) {
			pos = target;
			enabled = false;
		}
		transform.localPosition = pos;
	}
}
