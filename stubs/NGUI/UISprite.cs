// Stand-in for NGUI's UISprite; not the real NGUI library.
public class UISprite : UIWidget {
}
