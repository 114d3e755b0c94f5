/// <summary>
/// The game's bundle identifier, as the market knows it.
/// </summary>
public static class CurrentBundleVersion {
	public const string Identifier = "com.evnetec.blocks";
}
