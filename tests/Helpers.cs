// Shared setup for the tests: a reset engine with cleared prefs and fresh temp folders for each test,
// console output captured, and the player's way from the main screen into a level.
using System;
using System.IO;
using System.Linq;
using com.evnetec.minigames.board;
using com.evnetec.minigames.core;
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable {
	static readonly string DefaultResources = EngineHost.ResourcesFolder;
	readonly TextWriter _console = Console.Out;
	readonly StringWriter _out = new StringWriter();
	protected readonly string Dir = Path.Combine(Path.GetTempPath(), "blocks-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest() {
		Directory.CreateDirectory(Dir);
		Console.SetOut(_out);
		Setup();
	}

	public void Dispose() {
		Console.SetOut(_console);
		Time.timeScale = 1;
		Directory.Delete(Dir, true);
	}

	protected string Prefs => Path.Combine(Dir, "prefs");
	protected string Origin => Path.Combine(Dir, "raw");
	protected string Target => Path.Combine(Dir, "res");

	// A new engine on this test's prefs file (kept, as at the next start of the game) and folders.
	protected void Setup(bool debug = false) {
		EngineHost.ResourcesFolder = DefaultResources;
		Game.Setup(Prefs, debug, Origin, Target);
	}

	// Output printed since the last call.
	protected string Out() {
		string text = _out.ToString();
		_out.GetStringBuilder().Clear();
		return text;
	}

	protected static GameController Controller => Singleton<GameController>.Instance;
	protected static AbstractLevel Level => UnityEngine.Object.FindObjectOfType<AbstractLevel>();
	protected static string Board => new string(UnityEngine.Object.FindObjectOfType<PlayerBoard>().Data.Data);
	protected static string Show => Game.Show();
	protected static string Pref(string key) => EngineHost.Prefs.FirstOrDefault(p => p.Key == key).Value;
	// Each text is in what the player sees now.
	protected static void Sees(params string[] texts) {
		string shown = Show;
		foreach (var text in texts) Assert.True(shown.Contains(text), "not shown: " + text + "\n" + shown);
	}
	protected static void Wait(float seconds) => Game.Wait(seconds);
	protected static void Click(string name, float wait = 0) { Assert.True(Game.Click(name), "no " + name); Wait(wait); }
	protected static void Key(string key, float wait = 0) { Assert.True(Game.Key(key)); Wait(wait); }
	// Clicks the IMGUI control showing text, then draws a frame more.
	protected static void Gui(string text) { Assert.True(EngineHost.ClickGui(text), "no gui " + text); Game.Frame(); Game.Frame(); }
	protected static void TypeIn(int field, string text) { Assert.True(EngineHost.TypeGui(field, text)); Game.Frame(); }

	// Taps each cell, a row and a column in turn, letting each flip finish.
	protected static void Tap(params int[] cells) {
		for (int i = 0; i + 1 < cells.Length; i += 2) { Assert.True(Game.Tap(cells[i], cells[i + 1])); Wait(0.35f); }
	}

	protected static void MainScreen() {
		Game.LoadScene(Scenes.Main);
		Wait(0.75f);
	}

	// From the main screen to a level (indices from 0) of a world already open; returns what the
	// start panel shows, then waits until the level can be played.
	protected static string ToLevel(string mode, int world, int level) {
		MainScreen();
		Click("Play", 1.05f);
		Click(mode, 1.1f);
		Click("Icon " + world.ToString("000"), 1.15f);
		Click("Icon " + level.ToString("000"), 2.1f);
		string start = Show;
		Wait(1.95f);
		return start;
	}
}
