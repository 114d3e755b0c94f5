// The host plays the Unity player's part: it sets the engine up with the scenes and prefabs of
// Scenes.cs, runs the frame loop and turns the player's commands into input. Tests use it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using com.evnetec.blocks.level.classic;
using com.evnetec.minigames.board;
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui;
using com.evnetec.minigames.gui.components;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.levelselection;
using com.evnetec.minigames.screens;
using com.evnetec.minigames.util;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Drives the game without a real player. Setup resets the engine and the scripts' static state,
/// then registers the scenes that LoadScene can build. Run and Command turn text commands into
/// simulated mouse, touch, key, GUI and focus events, each followed by fixed 1/60 s frames through
/// Frame, so scripts see the input on their next Update. Click, Tap and Find locate their targets
/// by walking the active objects down from the scene roots. Show prints the visible state as text
/// lines. Setup must come before any scene is loaded.
/// </summary>
public static class Game {
	public const float Step = 1f / 60;
	/// <summary>
	/// The invariant culture makes parsing "0.5" and formatting "0.00" independent of the machine's
	/// locale.
	/// </summary>
	static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
	/// <summary>
	/// This array is filled during type initialization, which runs before any Setup body. It
	/// therefore holds the Options colors as they were first loaded, and Setup restores them so
	/// that a colour changed in one run does not carry into the next.
	/// </summary>
	static readonly Color[] InitialColors = { Options.HeaderColor, Options.BlockFrontColor, Options.BlockBackColor };

	// A fresh engine, as at the start of the player: registrations, prefs file (null: prefs in memory
	// only), debug build, the level editor's folders (default editor/raw and editor/resources under
	// the working directory). Static state of the scripts is reset as a new process would have it.
	public static void Setup(string prefsFile = null, bool debug = false, string origin = null, string target = null) {
		// Reset comes before everything else here, because Scenes.Register expects to run on a
		// reset engine.
		EngineHost.Reset();
		// Kills any tweens still running from an earlier setup.
		HOTween.Kill();
		EngineHost.DebugBuild = debug;
		// Relative folders are resolved against the working directory now, so a later change of
		// directory does not move them.
		Scenes.EditorOrigin = Path.GetFullPath(origin ?? Path.Combine("editor", "raw"));
		Scenes.EditorTarget = Path.GetFullPath(target ?? Path.Combine("editor", "resources"));
		// These private statics outlive a run within one process. Clearing them gives the state a
		// fresh process would start with.
		SetStatic(typeof(MainMenu), "_playSelected", false);
		SetStatic(typeof(LevelSelection), "_levelSelectionVisible", false);
		Options.HeaderColor = InitialColors[0];
		Options.BlockFrontColor = InitialColors[1];
		Options.BlockBackColor = InitialColors[2];
		Scenes.Register();
		if (prefsFile != null) EngineHost.PrefsFile = prefsFile;
	}

	/// <summary>
	/// GetField returns null for a field that does not exist, so a renamed private field makes this
	/// throw during setup.
	/// </summary>
	static void SetStatic(Type type, string field, object value) {
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	public static void LoadScene(string name) { EngineHost.LoadScene(name); }

	// Reads commands until quit, end of input or the game quitting; echo writes each command first.
	public static void Run(TextReader input, bool echo) {
		string line;
		// HasQuit is tested before the next read, so no line is consumed after the game has quit.
		while (!EngineHost.HasQuit && (line = input.ReadLine()) != null) {
			if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
			// Command returns false only once HasQuit is true. Leaving here therefore skips the
			// save below.
			if (!Command(line)) return;
		}
		// Closing the player saves the prefs, as Unity does on quit.
		if (!EngineHost.HasQuit) PlayerPrefs.Save();
	}

	// Runs one command line; false once the game has quit.
	public static bool Command(string line) {
		// For example, "tap 1 2" gives name "tap" and arg "1 2", while a bare "show" gives an
		// empty arg.
		line = line.Trim();
		int space = line.IndexOf(' ');
		string name = space < 0 ? line : line.Substring(0, space);
		string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
		switch (name) {
			// Blank lines and a lone "#" do nothing. Longer words starting with "#" reach the
			// default case and are also ignored silently there.
			case "": case "#": break;
			case "wait":
				// "wait 0.5" runs 30 frames. A value that cannot be parsed prints an error and
				// runs no frames.
				if (float.TryParse(arg, NumberStyles.Float, Invariant, out float seconds)) Wait(seconds);
				else Console.WriteLine("wait needs seconds: " + line);
				break;
			case "click": Click(arg); break;
			case "tap": {
				// RemoveEmptyEntries lets "tap 1   2" work. Any count other than two numbers is
				// rejected.
				var parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 2 && int.TryParse(parts[0], out int row) && int.TryParse(parts[1], out int col)) Tap(row, col);
				else Console.WriteLine("tap needs a row and a column: " + line);
				break;
			}
			case "key": Key(arg); break;
			case "gui":
				// A frame runs only when a control matched, so the click is processed before the
				// next command is read.
				if (EngineHost.ClickGui(arg)) Frame();
				else Console.WriteLine("no gui control showing '" + arg + "'");
				break;
			case "type": {
				// "type 2 hello world" sends "hello world" to field 2, and "type 2" alone sends an
				// empty string. The number counts only text fields and areas, as Show's "[field
				// n]" marks them.
				int split = arg.IndexOf(' ');
				string text = split < 0 ? "" : arg.Substring(split + 1);
				if (int.TryParse(split < 0 ? arg : arg.Substring(0, split), out int number) && EngineHost.TypeGui(number, text)) Frame();
				else Console.WriteLine("no text field " + arg);
				break;
			}
			case "clipboard":
				// A literal backslash-t in the argument becomes a tab, so tab-separated text fits
				// on one command line. The printout escapes tabs and newlines back, so the value
				// stays on one line.
				if (arg.Length > 0) EngineHost.Clipboard = arg.Replace("\\t", "\t");
				else Console.WriteLine("clipboard: " + EngineHost.Clipboard.Replace("\t", "\\t").Replace("\n", "\\n"));
				break;
			// Pause sends the pause first and then the loss of focus. Resume reverses the order:
			// focus first, then unpause.
			case "pause": EngineHost.ApplicationPause(true); EngineHost.ApplicationFocus(false); break;
			case "resume": EngineHost.ApplicationFocus(true); EngineHost.ApplicationPause(false); break;
			case "prefs": foreach (var pair in EngineHost.Prefs) Console.WriteLine(pair.Key + " = " + pair.Value); break;
			case "show": Console.Write(Show()); break;
			// If this leaves EngineHost.HasQuit true, the return below is false and Run stops
			// without doing its own save.
			case "quit": Application.Quit(); break;
			default:
				if (!name.StartsWith("#")) Console.WriteLine("unknown command: " + line);
				break;
		}
		return !EngineHost.HasQuit;
	}

	public static void Frame() { EngineHost.Frame(Step); }

	public static void Wait(float seconds) {
		// The count is rounded to the nearest frame: 0.5 s gives 30 frames, 0.01 s gives
		// round(0.6) = 1, and 0.005 s gives 0. The loop stops early once the game quits.
		for (int i = (int)Math.Round(seconds / Step); i > 0 && !EngineHost.HasQuit; i--) Frame();
	}

	static Vector3 ScreenPoint(Vector3 world) {
		var camera = Camera.main;
		// With no main camera, every target maps to the screen origin.
		return camera == null ? Vector3.zero : camera.WorldToScreenPoint(world);
	}

	// A click as NGUI's camera sends it: press at the object's screen point, a frame, release and click, a frame.
	public static bool Click(string name) {
		var go = Find(name);
		if (go == null) { Console.WriteLine("no active object named " + name); return false; }
		// MouseDown serves scripts that poll the mouse, and the UICamera calls serve NGUI
		// listeners, so both kinds see the same click.
		EngineHost.MouseDown(ScreenPoint(go.transform.position));
		UICamera.Press(go, true);
		Frame();
		UICamera.Press(go, false);
		UICamera.Click(go);
		Frame();
		return true;
	}

	// A touch on the player board's block at row, col.
	public static bool Tap(int row, int col) {
		// The model board is a plain Board in Scenes, so only the player board can be found here.
		var board = UnityEngine.Object.FindObjectOfType<PlayerBoard>();
		if (board == null || board.Blocks == null) { Console.WriteLine("no player board"); return false; }
		// Blocks is a jagged array indexed [row][col], so the column is checked against the length
		// of that row.
		if (row < 0 || row >= board.Blocks.Length || col < 0 || col >= board.Blocks[row].Length) {
			Console.WriteLine("no cell " + row + " " + col + " on the player board");
			return false;
		}
		// Only a mouse-down and one frame are sent. Unlike Click, no UICamera events follow.
		EngineHost.MouseDown(ScreenPoint(board.Blocks[row][col].transform.position));
		Frame();
		return true;
	}

	public static bool Key(string text) {
		// Both "ctrl+z" and "CTRL+Z" set control and leave "z". The 5 is the length of "ctrl+".
		bool control = text.StartsWith("ctrl+", StringComparison.OrdinalIgnoreCase);
		if (control) text = text.Substring(5);
		// Enum.TryParse also accepts numeric strings such as "5" and returns that value even when
		// no KeyCode has it, so pure numbers are refused. Names match case-insensitively.
		if (!Enum.TryParse(text, true, out KeyCode key) || int.TryParse(text, out _)) {
			Console.WriteLine("unknown key: " + text);
			return false;
		}
		// Only a key-up is sent, followed by one frame.
		EngineHost.KeyUp(key, control);
		Frame();
		return true;
	}

	// Active objects, depth first from the scene roots.
	public static IEnumerable<GameObject> ActiveObjects() {
		// The root list is copied first, so roots added or removed while a caller consumes the
		// sequence do not break the iteration. Children are still read lazily.
		foreach (var root in EngineHost.Roots.ToList())
			foreach (var go in Walk(root.transform)) yield return go;
	}

	static IEnumerable<GameObject> Walk(Transform t) {
		// An inactive object hides its whole subtree, so an object is visited only when it and all
		// its ancestors are active.
		if (t == null || !t.gameObject.activeSelf) yield break;
		yield return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
			foreach (var go in Walk(t.GetChild(i))) yield return go;
	}

	/// <summary>
	/// When names repeat, the first match in depth-first order wins. Objects under inactive parents
	/// are never found.
	/// </summary>
	public static GameObject Find(string name) { return ActiveObjects().FirstOrDefault(go => go.name == name); }

	// What a player would see, one item a line.
	public static string Show() {
		var s = new StringBuilder();
		// Output order: the scene name, then every active object in walk order, then colours,
		// audio and the immediate-mode GUI controls.
		s.Append("scene: ").Append(EngineHost.SceneName).Append('\n');
		foreach (var go in ActiveObjects()) {
			var dialog = go.GetComponent<Dialog>();
			if (dialog != null) {
				// The message is the first UILabel in the dialog, the dialog's own object
				// included. Without one, the object's name is printed instead.
				var message = go.GetComponentInChildren<UILabel>();
				s.Append("dialog: ").Append(message != null ? message.text : go.name).Append('\n');
			}
			var label = go.GetComponent<UILabel>();
			if (label != null) s.Append("label ").Append(go.name).Append(": ").Append(label.text).Append('\n');
			var button = go.GetComponent<UIButton>();
			var toggle = go.GetComponent<ToggleButton>();
			// Toggles are tested before buttons because Scenes.Toggle builds each toggle on a
			// Button, so it also carries a UIButton. This way it prints once, as on or off.
			if (toggle != null) s.Append("toggle ").Append(go.name).Append(toggle.Selected ? ": on\n" : ": off\n");
			else if (button != null) s.Append("button ").Append(go.name).Append(button.isEnabled ? ": enabled\n" : ": disabled\n");
			var board = go.GetComponent<Board>();
			if (board != null && board.Data != null) {
				s.Append("board ").Append(board is PlayerBoard ? "Player" : "Model").Append('\n');
				// Rows run from the highest index down to 0, so row 0 is the last line, and each
				// cell prints 1 when Get is true. For example, a 2x2 board with only (0,1) set
				// prints "row 1: 0 0" and then "row 0: 0 1".
				for (int r = board.Data.Rows - 1; r >= 0; r--) {
					s.Append("  row ").Append(r).Append(':');
					for (int c = 0; c < board.Data.Cols; c++) s.Append(board.Data.Get(r, c) ? " 1" : " 0");
					s.Append('\n');
				}
			}
			if (go.GetComponent<CreditsFlipflopLogo>() != null)
				s.Append("logo ").Append(go.name).Append(": scale ").Append(go.transform.localScale.x.ToString("0.00", Invariant)).Append('\n');
			// StarView is preferred when an object has both components. Null or inactive stars are
			// skipped, and any colour other than exactly WonColor counts as lost.
			UISprite[] stars = go.GetComponent<StarView>()?.Stars ?? go.GetComponent<StarIcons>()?.Stars;
			if (stars != null) {
				s.Append("stars ").Append(go.name).Append(':');
				foreach (var star in stars.Where(x => x != null && x.gameObject.activeInHierarchy))
					s.Append(star.color == StarSystem.WonColor ? " won" : " lost");
				s.Append('\n');
			}
		}
		s.Append("colors: header ").Append(Hex(Options.HeaderColor)).Append(" blocks ")
			.Append(Hex(Options.BlockFrontColor)).Append(' ').Append(Hex(Options.BlockBackColor)).Append('\n');
		var audio = UnityEngine.Object.FindObjectOfType<AudioPlayer>();
		if (audio != null) {
			// The two audio sources are private fields read by reflection, so a missing field
			// throws here.
			var music = (AudioSource)typeof(AudioPlayer).GetField("_music", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(audio);
			var sound = (AudioSource)typeof(AudioPlayer).GetField("_sound", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(audio);
			// Mute takes precedence over the playing state in the music line.
			s.Append("music: ").Append(music.clip != null ? music.clip.name : "none").Append(" volume ")
				.Append(music.volume.ToString("0.00", Invariant)).Append(music.mute ? " muted" : music.isPlaying ? " playing" : " stopped").Append('\n');
			s.Append("sound: ").Append(sound.lastOneShot != null ? sound.lastOneShot.name : "none").Append(" volume ")
				.Append(sound.volume.ToString("0.00", Invariant)).Append(" pitch ").Append(sound.pitch.ToString("0.00", Invariant)).Append(sound.mute ? " muted" : " on").Append('\n');
		}
		var controls = EngineHost.GuiControls;
		int field = 0;
		for (int i = 0; i < controls.Count; i++) {
			var control = controls[i];
			// Controls are numbered from 1 in the engine's order. Text fields get their own count,
			// also from 1, which the type command uses.
			s.Append("gui ").Append(i + 1).Append(' ').Append(control.Kind);
			// A trailing newline is dropped and inner lines are indented four spaces, so a
			// multi-line text still reads as one item.
			if (!string.IsNullOrEmpty(control.Text)) s.Append(' ').Append(control.Text.TrimEnd('\n').Replace("\n", "\n    "));
			if (control.Kind == "TextField" || control.Kind == "TextArea") s.Append(" [field ").Append(++field).Append(']');
			if (control.Kind == "Toggle" && control.Value) s.Append(" [on]");
			if (!control.Enabled) s.Append(" (disabled)");
			s.Append('\n');
		}
		return s.ToString();
	}

	static string Hex(Color c) {
		// Each channel is clamped, scaled to 255 and rounded to even. So 0.5 gives 127.5, which
		// rounds to 128, and (1, 0.5, 0) prints FF8000.
		int B(float v) => (int)Math.Round(Mathf.Clamp01(v) * 255);
		return B(c.r).ToString("X2") + B(c.g).ToString("X2") + B(c.b).ToString("X2");
	}
}
