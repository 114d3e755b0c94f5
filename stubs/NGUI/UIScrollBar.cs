// Stand-in for NGUI's UIScrollBar; not the real NGUI library.
using UnityEngine;

public class UIScrollBar : MonoBehaviour {
	public float value;
}
