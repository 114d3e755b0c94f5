// Stand-in for NGUI's UIButton; not the real NGUI library.
// Tints the widget on its own object and runs its click targets on OnClick while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public Color defaultColor = Color.white;
	public Color hover = new Color(0.9f, 0.8f, 0.6f, 1f);
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] bool mEnabled = true;

	public bool isEnabled {
		get { return mEnabled; }
		set { mEnabled = value; UpdateColor(value, true); }
	}

	public void UpdateColor(bool isEnabled, bool immediate) {
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null) widget.color = isEnabled ? defaultColor : disabledColor;
	}

	public void OnClick() {
		if (!mEnabled) return;
		foreach (EventDelegate d in new List<EventDelegate>(onClick)) d.Execute();
	}
}
