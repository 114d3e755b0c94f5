// The rules, branches and error paths the game rests on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.evnetec.blocks.leveleditor;
using com.evnetec.minigames.board;
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest {
	// Writes a text asset into this test's resources folder.
	void Resource(string path, string text) {
		// Points the engine's resource lookups at this test's folder before writing. Callers pass
		// the bare asset name, and the ".txt" extension is added here so the readers below can
		// find the file.
		EngineHost.ResourcesFolder = Dir;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Dir, path + ".txt")));
		File.WriteAllText(Path.Combine(Dir, path + ".txt"), text);
	}

	/// <summary>
	/// Loads each listed level and marks it beaten with the same star count. The two calls must
	/// stay in this order because SetCurrentLevelBeated acts on the level just loaded.
	/// </summary>
	static void Beat(int stars, params int[] levels) {
		foreach (int level in levels) {
			Controller.LoadLevel(level);
			Controller.SetCurrentLevelBeated(stars);
		}
	}

	[Fact]
	public void CalcStarsAtItsBounds() {
		// With 5 as the second argument, 4 and 5 give three stars, 6 through 19 give two, and 20
		// gives one. With 0, a first argument of 1 already gives one star.
		Assert.Equal(3, StarSystem.CalcStars(4, 5));
		Assert.Equal(3, StarSystem.CalcStars(5, 5));
		Assert.Equal(2, StarSystem.CalcStars(6, 5));
		Assert.Equal(2, StarSystem.CalcStars(19, 5));
		Assert.Equal(1, StarSystem.CalcStars(20, 5));
		Assert.Equal(1, StarSystem.CalcStars(1, 0));
	}

	[Fact]
	public void LevelStateValues() {
		// Star counts below 1 still map to '1'. NumericValue maps ' ' to -1 and each digit to its
		// own value.
		Assert.Equal(new[] { '3', '2', '1', '1', '1' }, new[] { 3, 2, 1, 0, -1 }.Select(n => LevelState.BeatedWithStars(n)));
		Assert.Equal(new[] { -1, 0, 1, 2, 3 }, " 0123".Select(c => LevelState.NumericValue(c)));
	}

	[Fact]
	public void BeatenLevelKeepsBestStarsAndOpensSlots() {
		// Beating level 0 with two stars writes its star digit followed by three '0' characters.
		Beat(2, 0);
		Assert.Equal("2000", Pref("classic.world_0.levels_state"));
		// A worse result leaves the stored best of "2" in place. The later three-star result
		// replaces it.
		Beat(1, 0);
		Assert.Equal("2000", Pref("classic.world_0.levels_state"));
		Beat(3, 0);
		Assert.Equal("3000", Pref("classic.world_0.levels_state"));
		// Beating level 1 adds one more '0', giving "31000". The stars earned add up to 3 + 1 = 4.
		Beat(1, 1);
		Assert.Equal("31000", Pref("classic.world_0.levels_state"));
		Assert.Equal(4, Controller.SelectedWorldData.StarsEarned);
		Assert.True(Controller.SelectedWorldData.IsCurrentLevelBeated);
	}

	[Fact]
	public void WorldUnlocksWhenStatesPassLevelCountWithinLimits() {
		// With a limit of 1, three beaten levels and three '0' slots still leave no world
		// unlocked.
		Controller.SelectedMode.WorldLevelLimit = 1;
		Beat(3, 0, 1, 2);
		Assert.Equal("333000", Pref("classic.world_0.levels_state"));
		Assert.Null(Pref("classic.last_unlocked_world"));
		// With the limit at 0, beating level 3 unlocks world 1 and seeds it with "000".
		Controller.SelectedMode.WorldLevelLimit = 0;
		Beat(3, 3);
		Assert.Equal("1", Pref("classic.last_unlocked_world"));
		Assert.Equal("000", Pref("classic.world_1.levels_state"));
		// Replaying inside world 1 keeps the unlocked index at 1.
		Controller.SelectedWorldIndex = 1;
		Beat(3, 0, 1, 2);
		Assert.Equal("1", Pref("classic.last_unlocked_world"));
		// Already unlocked, or already played: the next world is left as it is.
		Setup();
		PlayerPrefs.SetInt("classic.last_unlocked_world", 1);
		Beat(3, 0, 1, 2);
		Assert.Null(Pref("classic.world_1.levels_state"));
		Setup();
		PlayerPrefs.SetString("classic.world_1.levels_state", "21");
		Beat(3, 0, 1, 2);
		Assert.Equal("21", Pref("classic.world_1.levels_state"));
		Assert.Null(Pref("classic.last_unlocked_world"));
	}

	[Fact]
	public void FileReaderSkipsCommentsBlankAndBadLinesUpToMaxLength() {
		Resource("list", "# items\r\n a \n\nbad\nb\r\n");
		FileReader<string>.LineParser parse = line => line == "bad" ? null : line;
		Assert.Equal(new[] { "a", "b" }, FileReader<string>.Parse("list", parse));
		Assert.Contains("error: Wrong line in list:4", Out());
		// With 2 as the third argument, only "a" is returned.
		Assert.Equal(new[] { "a" }, FileReader<string>.Parse("list", parse, 2));
		// A missing resource throws a plain Exception instead of returning an empty list.
		Assert.Throws<Exception>(() => FileReader<string>.Parse("missing", parse));
	}

	[Fact]
	public void WorldListFileReaderParsesWorldsAndColours() {
		Resource("mode/worlds", "#levels\n5\tFF8000\t000000\t0000FF\n\n3 AAAAAA BBBBBB\n 7 102030 405060 708090 extra\n");
		var worlds = new WorldListFileReader().Load("mode/worlds", -1);
		Assert.Equal(new[] { 5, 7 }, worlds.Select(w => w.LevelCount));
		Assert.Equal(new Color(1, 128 / 255f, 0), worlds[0].GUIMainColor);
		Assert.Equal(new Color(0, 0, 1), worlds[0].BoardSecondColor);
		Assert.Equal(new Color(0x40 / 255f, 0x50 / 255f, 0x60 / 255f), worlds[1].BoardMainColor);
		Assert.Contains("error: Wrong line in mode/worlds:4", Out());
		// A limit of -1 keeps both worlds, while 1 keeps only the first.
		Assert.Single(new WorldListFileReader().Load("mode/worlds", 1));
		Assert.Throws<Exception>(() => new WorldListFileReader().Load("mode/none", -1));
	}

	[Fact]
	public void LevelFileReaderParsesLevelLinesOnly() {
		// Comment and blank lines are skipped. Index 0 is the full level, where a sixth field is
		// ignored. Index 1 is the two-field line, which logs and returns false. Index 2 has a
		// non-numeric row and throws FormatException. Indexes 3 and -1 are out of range and return
		// false.
		Resource("levels", "#rows\tcols\n\n3\t2\t1\t111111\t000000\textra\n1\t2\nx\t1\t1\t1\t1\n");
		var reader = new LevelFileReader();
		reader.Load("levels");
		Assert.True(reader.ParseLine(0, out LevelData level));
		Assert.Equal((3, 2, 1, "111111", "000000"), (level.Rows, level.Cols, level.Movements, level.ModelData, level.PlayerData));
		Assert.False(reader.ParseLine(1, out _));
		Assert.Contains("error: Wrong line on level file. Line: 1\t2", Out());
		Assert.Throws<FormatException>(() => reader.ParseLine(2, out _));
		Assert.False(reader.ParseLine(3, out _));
		Assert.False(reader.ParseLine(-1, out _));
		Assert.Equal("There is no level file called none!", Assert.Throws<Exception>(() => reader.Load("none")).Message);
	}

	[Fact]
	public void BoardDataChecksLengthAndTurns() {
		// Only '1' reads as true, so the 'x' cell reads false, just like '0'.
		var board = new BoardData(2, 2, "10x1");
		Assert.Equal(new[] { true, false, false, true }, Enumerable.Range(0, 4).Select(i => board.Get(i)));
		Assert.True(board.Turn(1, 0));
		Assert.False(board.Turn(0, 0));
		Assert.Equal("0011", new string(board.Data));
		// SetData rejects data whose length is not rows times columns, here 3 against 4.
		var error = Assert.Throws<Exception>(() => board.SetData("101"));
		Assert.Equal("Invalid Block Data: data length=3, cells count:4", error.Message);
	}

	[Fact]
	public void LevelFileToolsWorldListsLevelFilesAndEquivalences() {
		var tools = new LevelFileTools();
		string list = Path.Combine(Dir, "worlds.txt"), bare = Path.Combine(Dir, "bare.txt"), levels = Path.Combine(Dir, "levels.txt");
		string a = "", b = "", c = "";
		// The first call logs a warning and creates the file with a header and a blank line. The
		// second call with index 2 replaces the existing entry instead of adding one.
		tools.UpdateWorldFile(list, 2, 4, "A", "B", "C");
		Assert.Contains("warning: File doesn't exists, creating a new one.", Out());
		tools.UpdateWorldFile(list, 2, 5, "D", "E", "F");
		Assert.Equal(new[] { "#levels\theader\tboard1\tboard2", "", "5\tD\tE\tF" }, File.ReadAllLines(list));
		Assert.False(tools.Load(list, 1, ref a, ref b, ref c));
		Assert.True(tools.Load(list, 2, ref a, ref b, ref c));
		Assert.Equal(("D", "E", "F"), (a, b, c));
		File.WriteAllText(bare, "1\tG\tH\tI\n");
		// A file without a header gets the new world added after its existing line.
		tools.UpdateWorldFile(bare, 2, 3, "J", "K", "L");
		Assert.Equal(new[] { "1\tG\tH\tI", "3\tJ\tK\tL" }, File.ReadAllLines(bare));
		Assert.True(tools.Load(bare, 1, ref a, ref b, ref c));
		Assert.Equal(("G", "H", "I"), (a, b, c));
		Assert.False(tools.Load(bare, 3, ref a, ref b, ref c));
		Assert.False(tools.Load(levels, 1, ref a, ref b, ref c));

		// ConvertFile returns -1 for a missing or empty level file. Otherwise it returns the
		// number of level lines written, here 3, with comments and blank lines dropped.
		Assert.Equal(-1, tools.ConvertFile(levels, list));
		Assert.Null(tools.CheckEquivalenceWorld(levels));
		File.WriteAllText(levels, "");
		Assert.Equal(-1, tools.ConvertFile(levels, list));
		File.WriteAllText(levels, "# raw\n2\t2\t1\t1100\t0011\n\n2\t2\t1\t1100\t0011\n1\t4\t1\t1100\t0011\n");
		Assert.Equal(3, tools.ConvertFile(levels, list));
		Assert.Equal(new[] { "2\t2\t1\t1100\t0011", "2\t2\t1\t1100\t0011", "1\t4\t1\t1100\t0011" }, File.ReadAllLines(list));
		// The duplicate pair is reported by physical line numbers in the raw file, counting the
		// comment, so 2 and 4.
		Assert.Equal("lines 2 and 4 are equivalent:", Assert.Single(tools.CheckEquivalenceWorld(levels)).Split('\n')[0]);

		// With no classic_world files the result is null. Two identical files give one report, and
		// a third identical file raises the count to 18.
		Assert.Null(tools.CheckForSameLevelsOnMode(Dir, "classic"));
		File.Copy(levels, Path.Combine(Dir, "classic_world_1.txt"));
		File.Copy(levels, Path.Combine(Dir, "classic_world_3.txt"));
		Assert.Single(tools.CheckForSameLevelsOnMode(Dir, "classic"));
		File.Copy(levels, Path.Combine(Dir, "classic_world_2.txt"));
		Assert.Equal(3 + 3 * 5, tools.CheckForSameLevelsOnMode(Dir, "classic").Length);
	}

	[Fact]
	public void EditorNormalisesColoursAndFallsBackToFiveRowsAndCols() {
		// Non-numeric row and column fields fall back to 5, giving 25 cells. Setting rows to 2
		// gives 10 cells.
		Game.LoadScene(Scenes.Editor);
		Game.Frame();
		TypeIn(1, "y");
		TypeIn(2, "x");
		Gui("Reset");
		Assert.Equal(25, Board.Length);
		Sees("TextField 5 [field 1]", "TextField 5 [field 2]");
		TypeIn(1, "2");
		Gui("Reset");
		Assert.Equal(10, Board.Length);
		// A leading '#' is dropped, three digits are padded to six, seven digits are cut to six,
		// and the result is upper-cased.
		Key("F6");
		TypeIn(2, "#abc");
		TypeIn(3, "1234567");
		TypeIn(4, "#0a0b0c");
		Gui("Apply");
		Sees("TextField ABC000 [field 2]", "TextField 123456 [field 3]", "TextField 0A0B0C [field 4]",
			"colors: header 0A0B0C blocks ABC000 123456");
	}

	[Fact]
	public void DialogManagerWithoutUiRootFallsBack() {
		// Without a UI root, a two-button confirmation runs its "no" action and a three-button one
		// runs "later". All-null actions are accepted, ShowLoading returns null, and BackPressed
		// returns false.
		var dialogs = Controller.DialogManager;
		var calls = new List<string>();
		dialogs.ShowConfirmation(DialogType.Alert, "exit?", () => calls.Add("yes"), () => calls.Add("no"));
		dialogs.ShowConfirmation(DialogType.Info, "rate?", () => calls.Add("yes"), () => calls.Add("no"), () => calls.Add("later"));
		dialogs.ShowConfirmation(DialogType.Info, "rate?", null, null, null);
		Assert.Equal(new[] { "no", "later" }, calls);
		Assert.Null(dialogs.ShowLoading());
		Assert.False(dialogs.BackPressed());
		// The primary URL opens at once. "False" is then printed, and the alternate opens only
		// after a delay, which is why the test waits 1.1 seconds.
		var link = new GameObject("Link").AddComponent<NavigatoToURL>();
		link.URL = "http://a";
		link.AlternateURL = "http://b";
		link.Navigate();
		Wait(1.1f);
		Assert.Contains("open url: http://a\nFalse\nopen url: http://b\n", Out().Replace("\r", ""));
	}

	[Fact]
	public void RatingCheckerChecksPlayCountOrWorldWhileNotRated() {
		// While unrated, world 1 triggers a rating check only when true is passed. A stored
		// playcount of 4 triggers it with false and is bumped to 5. Once rated, every case returns
		// false.
		Assert.False(Controller.CheckRating(false));
		Assert.False(Controller.CheckRating(true));
		Controller.SelectedWorldIndex = 1;
		Assert.True(Controller.CheckRating(true));
		Controller.Persistence.Rated = true;
		Assert.False(Controller.CheckRating(true));
		Setup();
		PlayerPrefs.SetInt("playcount", 4);
		Assert.True(Controller.CheckRating(false));
		Assert.Equal("5", Pref("playcount"));
		Setup();
		PlayerPrefs.SetInt("playcount", 4);
		PlayerPrefs.SetInt("rated", 1);
		Controller.SelectedWorldIndex = 1;
		Assert.False(Controller.CheckRating(false));
		Assert.False(Controller.CheckRating(true));
	}

	[Fact]
	public void AudioPlayerSavesAndRetrievesMusicVolume() {
		// A zero duration applies the fade at once and returns null: 0.8 × 0.25 = 0.2. A
		// 0.3-second fade returns a handle and ends at 0.8 × 0.5 = 0.4.
		var audio = Singleton<AudioPlayer>.Instance;
		audio.PlayMusic(Scenes.Clip("song"));
		audio.MusicVolume = 0.8f;
		Assert.Null(audio.FadeAndSaveMusicVolume(0.25f, 0));
		Sees("music: song volume 0.20 playing");
		Assert.Null(audio.FadeAndRetrieveMusicVolume(0));
		Assert.Equal(0.8f, audio.MusicVolume, 4);
		Assert.NotNull(audio.FadeAndSaveMusicVolume(0.5f, 0.3f));
		Wait(0.3f);
		Assert.Equal(0.4f, audio.MusicVolume, 4);
		audio.FadeAndRetrieveMusicVolume(0.3f);
		Wait(0.1f);
		// The saved volume is still 0.8 even though a retrieve was interrupted mid-fade. That is
		// why halving gives 0.4 again and the final retrieve restores 0.8.
		audio.FadeAndSaveMusicVolume(0.5f, 0);
		Assert.Equal(0.4f, audio.MusicVolume, 4);
		audio.FadeAndRetrieveMusicVolume(0);
		Assert.Equal(0.8f, audio.MusicVolume, 4);
	}

	[Fact]
	public void RandomTipsReachTheLastTip() {
		// Over 100 draws from two tips, both must appear, which shows the random pick reaches the
		// last entry. Each tip is shown with a "tip: " prefix.
		Resource("tips", "first\nlast\n");
		var tips = new GameObject("Tips").AddComponent<RandomTips>();
		tips.TipLabel = tips.gameObject.AddComponent<UILabel>();
		var seen = new HashSet<string>();
		for (int i = 0; i < 100; i++) {
			tips.ShowRandomTip();
			seen.Add(tips.TipLabel.text);
		}
		Assert.Equal(new[] { "tip: first", "tip: last" }, seen.OrderBy(t => t));
	}
}
