// The host plays the Unity player's part: `dotnet run --project example [-- SCENE] [--prefs FILE]
// [--debug] [--origin DIR] [--target DIR]` loads SCENE (default "0. First Scene") and reads the
// player's commands, one a line, from standard input (see Game.Command).
using System;

public static class Program {
	public static int Main(string[] args) {
		string scene = Scenes.First, prefs = "blocks.prefs", origin = null, target = null;
		bool debug = false;
		for (int i = 0; i < args.Length; i++) {
			string option = args[i];
			if (option == "--debug") { debug = true; continue; }
			if (!option.StartsWith("--")) { scene = option; continue; }
			if (i + 1 >= args.Length || (option != "--prefs" && option != "--origin" && option != "--target")) {
				Console.Error.WriteLine("usage: Example [SCENE] [--prefs FILE] [--debug] [--origin DIR] [--target DIR]");
				return 2;
			}
			string value = args[++i];
			if (option == "--prefs") prefs = value;
			else if (option == "--origin") origin = value;
			else target = value;
		}
		Game.Setup(prefs, debug, origin, target);
		Game.LoadScene(scene);
		Game.Frame();
		Game.Run(Console.In, Console.IsInputRedirected);
		return 0;
	}
}
