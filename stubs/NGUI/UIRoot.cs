// Stand-in for NGUI's UIRoot (the top of a UI hierarchy); not the real NGUI library.
using UnityEngine;

public class UIRoot : MonoBehaviour {
}
