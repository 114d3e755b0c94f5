// One test for each thing the game offers, driven as the player drives it through the host.
using System.IO;
using com.evnetec.blocks;
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.util;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// Each test drives the game through GameTest's clicks, taps, keys and waits, then checks the text
/// that Sees, Show and Out return, the stored prefs and EngineHost's state.
/// </summary>
public class JobTests : GameTest {
	[Fact]
	public void SplashPlaysBlipsThenOpensMainScreen() {
		Game.LoadScene(Scenes.First);
		// Within 1.1 seconds of the first scene loading, the blip has played at pitch 1.20; one
		// second later the main scene is running and a GameController exists.
		Wait(1.1f);
		Sees("sound: blip volume 1.00 pitch 1.20");
		Wait(1f);
		Assert.Equal(Scenes.Main, EngineHost.SceneName);
		Sees("sound: complete");
		Assert.NotNull(Object.FindObjectOfType<GameController>());
	}

	[Fact]
	public void MainMenuPlayCreditsAndExit() {
		MainScreen();
		Click("Play", 1.05f);
		Sees("button Challenge: enabled");
		Click("Back", 1.15f);
		Sees("button Play: enabled");
		Click("Credits", 2.5f);
		Sees("logo Logo: scale 1.00");
		Assert.NotNull(Game.Find("Website"));
		Click("Back", 1.05f);
		// Exit asks for confirmation and disables its own button while the dialog is open; No
		// enables it again, and Yes ends with EngineHost.HasQuit set.
		Click("Exit", 0.1f);
		Sees("dialog: are you sure you want to exit?");
		Sees("button Exit: disabled");
		Click("No", 0.1f);
		Sees("button Exit: enabled");
		Click("Exit", 0.1f);
		Click("Yes");
		Assert.True(EngineHost.HasQuit);
	}

	[Fact]
	public void OptionsToggleMutesSavedAndRestored() {
		MainScreen();
		Click("Options");
		Sees("toggle Options: on");
		Click("Sound");
		// While sound is muted, raising the sound volume to 0.5 still leaves NGUITools.soundVolume
		// at 0.
		Singleton<AudioPlayer>.Instance.SoundVolume = 0.5f;
		Assert.Equal(0, NGUITools.soundVolume);
		Click("Music");
		// Clicking Title closes the options panel, so the Sound toggle no longer exists, and the
		// menu music reports as muted.
		Click("Title");
		Sees("toggle Options: off");
		Assert.Null(Game.Find("Sound"));
		Sees("music: menu volume 1.00 muted", "pitch 1.00 muted");
		// After a quit and a fresh setup, both mute states are still on.
		Game.Command("quit");
		Setup();
		MainScreen();
		Click("Options");
		Sees("toggle Sound: on", "toggle Music: on", "music: menu volume 1.00 muted", "pitch 1.00 muted");
	}

	[Fact]
	public void CreditsLinksOpenUrlOrAlternate() {
		MainScreen();
		Click("Credits", 1.05f);
		// This call drains the printed output, so the next Out returns only what the Website click
		// printed.
		Out();
		Click("Website");
		Sees("dialog: loading");
		Assert.Equal("analytics: credits_website\nopen url: https://www.example.com/\n", Out().Replace("\r", ""));
		// If no other page opens within a second, the alternate address follows; a pause and
		// resume afterwards leaves no dialog on screen.
		Wait(1f);
		Assert.Contains("open url: https://example.com/alternate\n", Out());
		Game.Command("pause");
		Game.Command("resume");
		Wait(0.1f);
		Assert.DoesNotContain("dialog:", Show);
		Click("Website", 1f);
		Assert.Contains("open url: https://example.com/alternate\n", Out());
		Game.Command("pause");
		Game.Command("resume");
		// A pause and resume inside that second keeps the alternate address from opening.
		Click("Website");
		Game.Command("pause");
		Game.Command("resume");
		Wait(1f);
		Assert.DoesNotContain("open url: https://example.com/alternate\n", Out());
		Click("Page");
		Assert.Contains("open url: https://example.com/page", Out());
	}

	[Fact]
	public void ModeChoiceOpensLevelSelectionOfThatMode() {
		MainScreen();
		Click("Play", 1.05f);
		Click("Challenge", 1.1f);
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
		Sees("label Mode Title: challenge\n");
		// In challenge mode, progress is counted out of 5, against 15 for a classic world.
		Sees("label Progress: 0/5");
		Click("Icon 000", 1.15f);
		Sees("label Mode: challenge");
		Sees("colors: header 5E8135 blocks DCE6ED 61686C");
	}

	[Fact]
	public void WorldSelectionShowsProgressAndLocks() {
		PlayerPrefs.SetString("classic.world_0.levels_state", "3210");
		MainScreen();
		Click("Play", 1.05f);
		Click("Classic", 1.1f);
		// The state "3210" sums to 3+2+1+0 = 6, so world 1 shows 6/15; world 2 stays locked at
		// 0/15.
		Sees("button Icon 000: enabled\nlabel World Title: world\nlabel World Number: 1\nlabel Progress: 6/15");
		Sees("button Icon 001: disabled\nlabel World Title: world\nlabel World Number: 2\nlabel Progress: 0/15");
		// Clicking the locked world leaves the mode page in place.
		Click("Icon 001", 1.15f);
		Sees("label Mode Title");
		Click("Icon 000", 1.15f);
		Sees("label World: world 1");
		Click("Back", 1.1f);
		Sees("label Mode Title");
		Click("Back", 0.6f);
		Assert.Equal(Scenes.Main, EngineHost.SceneName);
	}

	[Fact]
	public void LevelListShowsSavedStatesAndOpensLevels() {
		PlayerPrefs.SetString("classic.world_0.levels_state", "210");
		MainScreen();
		Click("Play", 1.05f);
		Click("Classic", 1.1f);
		Click("Icon 000", 1.15f);
		// With "210", each digit is the number of stars won on a level: 2 gives won won lost, 1
		// gives won lost lost, and 0 gives three lost stars but the level stays enabled; level 4,
		// which has no digit, is disabled.
		Sees("button Icon 000: enabled\nlabel Number: 1\nstars Stars: won won lost\n" +
			"button Icon 001: enabled\nlabel Number: 2\nstars Stars: won lost lost\n" +
			"button Icon 002: enabled\nlabel Number: 3\nstars Stars: lost lost lost\n" +
			"button Icon 003: disabled\nlabel Number: 4");
		Assert.Equal(480, Game.Find("Icon 004").transform.localPosition.x);
		// The disabled level keeps the selection scene open; level 3 opens the classic scene, and
		// quitting from its pause menu returns to world 1's page.
		Click("Icon 003", 0.6f);
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
		Click("Icon 002", 0.6f);
		Assert.Equal(Scenes.Classic, EngineHost.SceneName);
		Wait(3.5f);
		Click("Pause", 0.5f);
		Click("Quit", 0.6f);
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
		Wait(1.6f);
		Sees("label World: world 1");
		Sees("button Icon 002: enabled");
	}

	[Fact]
	public void ClassicLevelPlayWinUndoResetNextReplayQuit() {
		PlayerPrefs.SetString("classic.world_0.levels_state", "3000");
		string start = ToLevel("Classic", 0, 1);
		// Level index 1 is shown as classic 1-2 and needs 2 moves.
		Assert.Contains("label Level Name: classic 1-2\nlabel Start Moves: moves: 2", start);
		Tap(0, 1);
		Sees("label Player Moves: 1/\nlabel Level Moves: 2");
		// Escape undoes the single tap and restores the start board; Reset after two taps does the
		// same and sets the move count back to 0.
		Key("Escape", 0.4f);
		Assert.Equal("000101100", Board);
		Tap(0, 0, 2, 2);
		Click("Reset", 1.5f);
		Assert.Equal("000101100", Board);
		Sees("label Player Moves: 0/");
		Out();
		// Solving in 2 moves, which matches the level's own count, earns three stars and a score
		// of 2 with no ad, and turns the state "3000" into "33000".
		Tap(0, 1, 1, 0);
		Wait(5f);
		string won = Out();
		Assert.Contains("analytics: Classic_01.002 score=2", won);
		Assert.DoesNotContain("ad:", won);
		Sees("stars Star View: won won won\nbutton Replay: enabled\nbutton Next: enabled\nbutton Quit: enabled");
		Assert.Equal("33000", Pref("classic.world_0.levels_state"));
		Click("Replay", 2f);
		Sees("label Level Name: classic 1-2");
		Wait(2.1f);
		Tap(0, 1, 1, 0);
		Wait(4f);
		Click("Next", 2f);
		Sees("label Level Name: classic 1-3");
		Wait(2.1f);
		Tap(0, 1, 2, 1);
		Wait(4f);
		// After the third level is solved, quitting shows the default ad.
		Out();
		Click("Quit", 0.6f);
		Assert.Contains("ad: default", Out());
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
	}

	[Fact]
	public void TutorialCompletesOrCancels() {
		ToLevel("Classic", 0, 0);
		Wait(1.5f);
		Assert.NotNull(Game.Find("Highlight"));
		// Clicking the highlight plays the tutorial move, which fills the board with ones.
		Click("Highlight", 0.5f);
		Assert.Null(Game.Find("Highlight"));
		Assert.Equal("111111111", Board);
		Wait(4f);
		Click("Replay", 5f);
		Assert.NotNull(Game.Find("Highlight"));
		// Escape cancels the replayed tutorial while play goes on; a plain tap on the centre then
		// solves the board as well.
		Key("Escape", 0.1f);
		Assert.Null(Game.Find("Highlight"));
		Assert.True(Level.Playing);
		Tap(1, 1);
		Assert.Equal("111111111", Board);
	}

	[Fact]
	public void ChallengeBudgetLoseUndoResetAndWin() {
		PlayerPrefs.SetString("challenge.world_0.levels_state", "1000");
		ToLevel("Challenge", 0, 1);
		// A challenge level counts down from a budget of 2 moves; Escape gives one move back.
		Sees("label Moves Left: 2");
		Tap(0, 0);
		Sees("label Moves Left: 1");
		Key("Escape", 0.5f);
		Sees("label Moves Left: 2");
		Assert.Equal("101001000", Board);
		Tap(0, 0);
		Click("Reset", 1.2f);
		Assert.Equal("101001000", Board);
		// Using both moves without solving plays the lose sound and restarts the level with the
		// budget and board restored.
		Tap(0, 0, 0, 0);
		Sees("label Moves Left: 0");
		Wait(0.5f);
		Sees("sound: lose");
		Wait(1.2f);
		Sees("label Moves Left: 2");
		Assert.Equal("101001000", Board);
		Tap(0, 1, 2, 2);
		// A win stores one star, so "1000" becomes "11000".
		Wait(4f);
		Assert.Equal("11000", Pref("challenge.world_0.levels_state"));
		Sees("stars Star View: won");
	}

	[Fact]
	public void PauseShowsTitleTipAndNextWhenBeaten() {
		PlayerPrefs.SetString("classic.world_0.levels_state", "3300");
		ToLevel("Classic", 0, 2);
		// Menu pauses classic 1-3, which is unbeaten in "3300", and sets timeScale to 0; Quit
		// follows Resume directly, with no Next button, and Resume sets timeScale back to 1.
		Key("Menu", 0.5f);
		string pause = Show;
		Assert.Contains("label Pause Title: classic 1-3\nlabel Tip: tip: ", pause);
		Assert.Contains("button Resume: enabled\nbutton Quit", pause);
		Assert.Equal(0, Time.timeScale);
		Click("Resume", 0.6f);
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Game.Find("Pause Title"));
		// Losing focus and getting it back opens the pause menu again.
		EngineHost.ApplicationFocus(false);
		EngineHost.ApplicationFocus(true);
		Wait(0.5f);
		Assert.NotNull(Game.Find("Pause Title"));
		Click("Quit", 0.6f);
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
		Wait(1.6f);
		// Level 2, beaten with 3 stars, offers Next in its pause menu.
		Click("Icon 001", 0.6f);
		Wait(3.5f);
		Click("Pause", 0.5f);
		Sees("button Resume: enabled\nbutton Next: enabled");
		Click("Next", 2f);
		Sees("label Level Name: classic 1-3");
		Game.Command("quit");
		Setup();
		PlayerPrefs.SetString("classic.world_0.levels_state", "333333");
		// When every level is beaten, Next on level index 4 returns to the selection scene and
		// stores level_index 4.
		ToLevel("Classic", 0, 4);
		Click("Pause", 0.5f);
		Click("Next", 0.6f);
		Assert.Equal(Scenes.Selection, EngineHost.SceneName);
		Assert.Equal("4", Pref("classic.world_0.level_index"));
	}

	[Fact]
	public void AdsEveryFifthLevelAndOnLeaving() {
		PlayerPrefs.SetString("classic.world_0.levels_state", "33330");
		ToLevel("Classic", 0, 4);
		Out();
		// Beating level index 4, the fifth level, shows the default ad and leaves timeScale at 1;
		// quitting shows one more ad.
		Tap(1, 1, 2, 2, 2, 3);
		Wait(5f);
		Assert.Contains("ad: default", Out());
		Assert.Equal(1, Time.timeScale);
		Click("Quit", 0.6f);
		Assert.Equal("ad: default\n", Out().Replace("\r", ""));
		Assert.True(AdManager.ShowAd("video"));
		// finished starts as null, the first callback sets it, and the later callbacks and their
		// results into it, so true means every call reported Finished.
		bool? finished = null;
		Assert.True(com.evnetec.blocks.AdManager.XShowAd(r => finished = r == ShowResult.Finished));
		Assert.True(com.evnetec.blocks.AdManager.XShowAd("rewarded", r => finished &= r == ShowResult.Finished));
		Ads.Show(r => finished &= r == ShowResult.Finished);
		Assert.Equal("ad: video\nad: default\nad: rewarded\nad: default\n", Out().Replace("\r", ""));
		Assert.True(finished);
		// When no ad is ready, all three calls return false without calling back, Ads.Show reports
		// Failed, and nothing is printed.
		Advertisement.NoneReady = true;
		ShowResult? result = null;
		Assert.False(AdManager.ShowAd("video"));
		Assert.False(com.evnetec.blocks.AdManager.XShowAd(r => result = r));
		Assert.False(com.evnetec.blocks.AdManager.XShowAd("rewarded", r => result = r));
		Assert.Null(result);
		Ads.Show(r => result = r);
		Assert.Equal(ShowResult.Failed, result);
		Assert.Equal("", Out());
	}

	[Fact]
	public void RatingPromptAfterLastLevelOfLaterWorld() {
		// With a stored play count of 4, the splash leads to the rating prompt within 3 seconds.
		PlayerPrefs.SetInt("playcount", 4);
		Game.LoadScene(Scenes.First);
		Wait(3f);
		Sees("dialog: do you want to rate this game?");
		Click("Later", 0.1f);
		Game.Command("quit");
		Setup();
		PlayerPrefs.SetInt("classic.last_unlocked_world", 1);
		PlayerPrefs.SetString("classic.world_1.levels_state", "33330");
		// Winning the last level of world 2 also brings up the prompt; answering Later stores no
		// rated value.
		ToLevel("Classic", 1, 4);
		Tap(0, 0, 0, 3, 3, 0, 3, 3);
		Wait(4f);
		Sees("dialog: do you want to rate this game?");
		Click("Later", 0.1f);
		Assert.DoesNotContain("dialog:", Show);
		Assert.Null(Pref("rated"));
		Assert.True(Controller.CheckRating(true));
		Wait(0.1f);
		// BackPressed closes the prompt that CheckRating opened.
		Assert.True(Controller.BackPressed());
		Wait(0.1f);
		Assert.DoesNotContain("dialog:", Show);
		Controller.CheckRating(true);
		Wait(0.1f);
		Out();
		// Yes opens the rating address and stores rated as 1, after which CheckRating returns
		// false; once Rated is reset, answering No stores 1 as well.
		Click("Yes", 0.1f);
		Assert.Contains("open url: market://details?id=com.evnetec.blocks", Out());
		Assert.Equal("1", Pref("rated"));
		Assert.False(Controller.CheckRating(true));
		Controller.Persistence.Rated = false;
		Controller.CheckRating(true);
		Wait(0.1f);
		Click("No", 0.1f);
		Assert.Equal("1", Pref("rated"));
		Assert.False(Controller.CheckRating(true));
	}

	[Fact]
	public void MusicPerScreenFadesForDialogsAndPauseMutesHold() {
		MainScreen();
		Sees("music: menu volume 1.00 playing");
		// The exit dialog halves the menu music and plays the dialog sound; closing it brings the
		// music back to full volume.
		Click("Exit", 0.4f);
		Sees("music: menu volume 0.50 playing\nsound: dialog volume 1.00");
		Click("No", 0.4f);
		Sees("music: menu volume 1.00 playing");
		var dialogs = Controller.DialogManager;
		// A loading dialog opened from a confirmation keeps the music at half volume until the
		// dialog is closed and its background is gone.
		dialogs.ShowConfirmation(DialogType.Info, "load?", () => dialogs.ShowLoading(), null);
		Click("Yes", 0.4f);
		Sees("dialog: loading", "music: menu volume 0.50");
		Object.FindObjectOfType<LoadingDialog>().Close();
		Wait(0.4f);
		Assert.Null(Game.Find("Dialog Background(Clone)"));
		Sees("music: menu volume 1.00 playing");
		Click("Options");
		Click("Sound");
		Click("Play", 1.05f);
		Click("Classic", 1.1f);
		Click("Icon 000", 1.15f);
		Sees("music: selection volume 1.00 playing");
		// Level music stays at full volume while only sound is muted; pausing halves it and Resume
		// restores it.
		Click("Icon 000", 4.1f);
		Key("Escape", 0.1f);
		Sees("music: level volume 1.00 playing", "pitch 1.00 muted");
		Key("Menu", 0.5f);
		Sees("music: level volume 0.50");
		Click("Resume", 0.5f);
		Sees("music: level volume 1.00");
	}

	[Fact]
	public void EditorLevelMode() {
		Game.LoadScene(Scenes.Editor);
		Wait(0.1f);
		// In level mode a tap sets a single cell, here the first cell of the 5x5 board.
		Tap(0, 0);
		Assert.Equal("1000000000000000000000000", Board);
		Gui("player");
		Sees("label Header Right: player mode");
		// In player mode a tap at (2, 2) toggles the 3x3 square around it, rows and columns 1 to
		// 3, and leaves cell (0, 0) set.
		Tap(2, 2);
		Assert.Equal("1000001110011100111000000", Board);
		Sees("TextField 1 [field 5]");
		Key("ctrl+C");
		// The copied line holds 5, 5, 1, both boards and the move list "2 2 ", separated by tabs.
		Assert.Equal("5\t5\t1\t1000000000000000000000000\t1000001110011100111000000\t2 2 \n", EngineHost.Clipboard);
		Gui("Reset");
		Assert.Equal("1000001110011100111000000", Board);
		Gui("player");
		// Pasting a 2 by 3 level shows its second board, 100001; Invert in model mode gives
		// 011110, and a 3 by 4 size followed by Reset gives twelve zeros.
		EngineHost.Clipboard = "2\t3\t1\t111111\t100001\t0 1 \n";
		Key("ctrl+V");
		Assert.Equal("100001", Board);
		Key("F2");
		Sees("label Header Right: model mode");
		Gui("Invert");
		Assert.Equal("011110", Board);
		TypeIn(1, "3");
		TypeIn(2, "4");
		Gui("Reset");
		Assert.Equal("000000000000", Board);
		Key("F1");
		// F1 shows the hint for the tools toggle; F6, F7 and F5 switch the header to world, tools
		// and level mode.
		Sees("Toggle Tools [F7]");
		Key("F6");
		Sees("label Header Left: world mode");
		Key("F7");
		Sees("label Header Left: tools mode");
		Key("F5");
		Sees("label Header Left: level mode");
	}

	[Fact]
	public void EditorWorldModeExportAndLoad() {
		Directory.CreateDirectory(Origin);
		// The source world file has a comment line, a blank line and trailing spaces; the exported
		// file keeps only the two level lines, trimmed.
		File.WriteAllText(Path.Combine(Origin, "challenge_world_2.txt"), "# raw\n3\t3\t1\t111111111\t000000000\t1 1 \n\n2\t2\t1\t1111\t0000\t0 0 \n");
		Game.LoadScene(Scenes.Editor);
		Wait(0.1f);
		Key("F6");
		Gui("+");
		Gui("+");
		Gui("-");
		Sees("TextField 2 [field 1]");
		Gui("Challenge");
		TypeIn(2, "ABCDEF");
		TypeIn(4, "123456");
		Gui("Apply");
		Sees("colors: header 123456 blocks ABCDEF 888888");
		Gui("Export");
		string list = Path.Combine(Target, "challenge", "worlds.txt");
		Assert.Equal(new[] { "3\t3\t1\t111111111\t000000000\t1 1", "2\t2\t1\t1111\t0000\t0 0" },
			File.ReadAllLines(Path.Combine(Target, "challenge", "levels", "world_2.txt")));
		// The world list gets a header line, an empty line for world 1, and world 2's level count
		// and colours in header, board1, board2 order.
		Assert.Equal(new[] { "#levels\theader\tboard1\tboard2", "", "2\t123456\tABCDEF\t888888" }, File.ReadAllLines(list));
		// Loading world 1 from the rewritten list applies its three colours.
		File.WriteAllText(list, "#\n1\tAAAAAA\tBBBBBB\tCCCCCC\n2\t010203\t040506\t070809\n");
		TypeIn(1, "1");
		Gui("Load");
		Sees("colors: header AAAAAA blocks BBBBBB CCCCCC");
	}

	[Fact]
	public void EditorToolsListEquivalences() {
		Directory.CreateDirectory(Origin);
		File.WriteAllText(Path.Combine(Origin, "classic_world_1.txt"), "2\t2\t1\t1000\t0110\n2\t2\t1\t0111\t1001\n2\t2\t2\t1000\t0110\n");
		File.WriteAllText(Path.Combine(Origin, "classic_world_2.txt"), "2\t2\t2\t1000\t0110\n");
		Game.LoadScene(Scenes.Editor);
		Wait(0.1f);
		Key("F7");
		Gui("Equivalence World");
		Sees("TextArea Checking Equivalence on world 1\n    There is 1 equivalent lines:\n    lines 1 and 2 are equivalent:");
		Gui("Equivalence Mode");
		Sees("TextArea Checking Equivalence on mode classic\n    There is 2 equivalent lines:\n", "    world 1 line 3 and world 2 line 1 are equivalent:");
		// Clear Console empties the text area.
		Gui("Clear Console");
		Sees("gui 8 TextArea [field 1]");
	}

	[Fact]
	public void DebugBuildResetButtonAndTimeScale() {
		MainScreen();
		// Without the debug flag there is no POC component and no unnamed GUI button; with it, the
		// unnamed button empties the prefs, and POC's TimeScale reaches Time.timeScale after one
		// frame.
		Assert.Null(Controller.GetComponent<POC>());
		Assert.False(EngineHost.ClickGui(""));
		Setup(debug: true);
		MainScreen();
		Click("Options");
		Click("Sound");
		Assert.Equal("1", Pref("sound_muted"));
		Gui("");
		Assert.Empty(EngineHost.Prefs);
		Controller.GetComponent<POC>().TimeScale = 0.5f;
		Game.Frame();
		Assert.Equal(0.5f, Time.timeScale);
	}
}
