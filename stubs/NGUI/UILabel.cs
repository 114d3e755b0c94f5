// Stand-in for NGUI's UILabel; not the real NGUI library.
public class UILabel : UIWidget {
	public string text = "";
}
