// Stand-in for NGUI's UIImageButton; not the real NGUI library.
using UnityEngine;

public class UIImageButton : MonoBehaviour {
	public bool isEnabled = true;
}
