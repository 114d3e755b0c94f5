/*
 * Runs an in-game level editor whose bottom panel, drawn in OnGUI, switches between level editing,
 * world export and load, and equivalence tools. In level mode the board is either the model,
 * edited through EditorBoardController, or played through GameBoardController, whose presses are
 * recorded as moves. Update keeps _original or _result equal to the board. A level travels through
 * the clipboard as one tab-separated line, and file work goes to LevelFileTools with paths built
 * from the two default folders, the export mode and the world index.
 */
namespace com.evnetec.blocks.leveleditor {
	using com.evnetec.minigames.board;
	using com.evnetec.minigames.core;
	using com.evnetec.minigames.level;
	using com.evnetec.minigames.util;
	using Holoville.HOTween;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class LevelEditor : MonoBehaviour {
		public BoardController GameBoardController;
		public EditorBoardController EditorBoardController;
		public ObjectPool BlockPool;
		public Board Board;
		/// <summary>
		/// Camera background while editing the model board; ResultColor is used in player mode.
		/// </summary>
		public Color OriginalColor = new Color(0.236f, 0.236f, 0.236f);
		public Color ResultColor = new Color(38 / 255.0f, 69 / 255.0f, 45 / 255.0f);
		/// <summary>
		/// Camera background in world and tools modes.
		/// </summary>
		public Color GameBackgroundColor = Color.black;
		public string DefaultOrigin = "E:/Projects/Games/Blocks/Game/Assets/[Blocks]/Level Editor/Raw Levels";
		public string DefaultTarget = "E:/Projects/Games/Blocks/Game/Assets/[Blocks]/Resources";

		/// <summary>
		/// 0 is level, 1 is world and 2 is tools; the value is set through EditorMode.
		/// </summary>
		private int _editorMode;
		/// <summary>
		/// -1 matches neither 0 (model) nor 1 (player), so no level mode is active until
		/// ForceChangeLevelMode runs in Start.
		/// </summary>
		private int _levelMode = -1;
		/// <summary>
		/// Board size as the user typed it; CreateLevelData writes back 5 when the text is not an
		/// integer.
		/// </summary>
		private string _rows = "5";
		private string _cols = "5";
		/// <summary>
		/// _original holds the model board and _result the player board, as copied from
		/// Board.Data.Data; a '1' marks a set block.
		/// </summary>
		private string _result = string.Empty;
		private string _original = string.Empty;
		private bool _showShortcuts;
		private Vector2 _scrollPosition = Vector2.zero;
		private float _clipboardBoxTime;
		private string _consoleContent = string.Empty;
		/// <summary>
		/// Blocks pressed in player mode, in order; the list is cleared whenever model mode is
		/// entered.
		/// </summary>
		private readonly List<Address> _moves = new List<Address>();
		private readonly TextEditor _clipboardHelper = new TextEditor();
		private int _worldIndex = 1;
		/// <summary>
		/// Either "classic" or "challenge"; it picks the file names in OriginFile, TargetFile and
		/// WorldListFile.
		/// </summary>
		private string _exportMode = "classic";
		private readonly LevelFileTools _tools = new LevelFileTools();
		private string _worldIndexString = "1";
		/// <summary>
		/// Hex colour texts; ParseColor normalises them when they are applied, and Export saves
		/// them as they stand.
		/// </summary>
		private string _headerColor = "555555";
		private string _boardFrontColor = "FFFFFF";
		private string _boardBackColor = "888888";

		public UISprite HeaderBackground;
		public UILabel HeaderLeftLabel;
		public UILabel HeaderRightLabel;

		private void Start () {
			HOTween.Init(true);
			// Each press reported by the game board controller is recorded as a move for the
			// clipboard line.
			GameBoardController.OnPress += (address) => _moves.Add(address);
			ForceChangeLevelMode(0);
			Setup();
			UpdateColors();
		}

		private void Update () {
			if (Input.GetKeyUp(KeyCode.F1)) { _showShortcuts = !_showShortcuts; }
			if (Input.GetKeyUp(KeyCode.F5)) { EditorMode = 0; }
			if (Input.GetKeyUp(KeyCode.F6)) { EditorMode = 1; }
			if (Input.GetKeyUp(KeyCode.F7)) { EditorMode = 2; }
			if (Input.GetKeyUp(KeyCode.F2)) { LevelMode = 0; }
			if (Input.GetKeyUp(KeyCode.F3)) { LevelMode = 1; }
			if (Input.GetKeyUp(KeyCode.F4)) { ResetValues(); }
			// Copies the live board into the string for the current mode, so model edits become
			// _original and player presses become _result.
			if (_levelMode == 0) { _original = new string(Board.Data.Data); }
			else { _result = new string(Board.Data.Data); }
		}

		/// <summary>
		/// Acts only on a new value; each mode rewrites the header labels and the camera colour.
		/// </summary>
		private int EditorMode {
			set {
				if (_editorMode == value) { return; }
				_editorMode = value;
				if (_editorMode == 0) {
					HeaderLeftLabel.text = "level mode";
					// Modes 1 and 2 overwrite the right label and the camera colour, so the level
					// mode is applied again to restore them.
					ForceChangeLevelMode(_levelMode);
				}
				else if (_editorMode == 1) {
					HeaderLeftLabel.text = "world mode";
					HeaderRightLabel.text = "world mode";
					Camera.main.backgroundColor = GameBackgroundColor;
				}
				else {
					HeaderLeftLabel.text = "tools mode";
					HeaderRightLabel.text = "tools mode";
					Camera.main.backgroundColor = GameBackgroundColor;
				}
			}
		}

		/// <summary>
		/// Draws a mode bar of three toggles above a 94-pixel panel at the bottom of the screen;
		/// what the panel holds depends on the editor mode.
		/// </summary>
		private void OnGUI () {
			// Base GUI configuration
			GUI.skin.textField.alignment = TextAnchor.MiddleCenter;
			// Toggles take the button style, so each mode choice looks like a button that stays
			// down while it is selected.
			GUI.skin.toggle = GUI.skin.button;

			// Base Rect to be resused
			Rect parentRect;

			// Coordinates for screen area
			Rect rect = new Rect(5, Screen.height - 130, 90, 30);
			bool value;

			// A selected toggle keeps returning true every frame, but the setter ignores the
			// unchanged value, so only clicking another toggle switches the mode.
			value = GUI.Toggle(rect, (_editorMode == 0), "Level" + (_showShortcuts ? " [F5]" : string.Empty));
			if (value) { EditorMode = 0; }
			// rect is reused and moves right by its own width to place the next control.
			rect.x += rect.width;

			value = GUI.Toggle(rect, (_editorMode == 1), "World" + (_showShortcuts ? " [F6]" : string.Empty));
			if (value) { EditorMode = 1; }
			rect.x += rect.width;
			
			value = GUI.Toggle(rect, (_editorMode == 2), "Tools" + (_showShortcuts ? " [F7]" : string.Empty));
			if (value) { EditorMode = 2; }
			
			parentRect = new Rect(5, Screen.height - 100, Screen.width - 10, 94);
			GUI.BeginGroup(parentRect);
			parentRect.x = 0;
			parentRect.y = 0;
			GUI.Box(parentRect, string.Empty);
			
			if (_editorMode == 0) { // Level Edit Mode
				// Clipboard shortcuts
				CheckClipboard();

				// Level coordinate
				rect.x = 10;
				rect.y = 10;
				rect.width = 50;
				rect.height = 22;
				GUI.Label(rect, "mode");
				
				rect.x += rect.width;
				rect.width = 80;
				value = GUI.Toggle(rect, (_levelMode == 0), "model" + (_showShortcuts ? " [F2]" : string.Empty));
				if (value) { LevelMode = 0; }
				rect.x += rect.width;
				
				value = GUI.Toggle(rect, (_levelMode == 1), "player" + (_showShortcuts ? " [F3]" : string.Empty));
				if (value) { LevelMode = 1; }
				
				rect.x = 10;
				rect.y += rect.height + 10;
				rect.width = 30;
				GUI.Label(rect, "rows");
				
				rect.x += rect.width;
				_rows = GUI.TextField(rect, _rows);
				
				rect.x += rect.width + 10;
				rect.width = 30;
				GUI.Label(rect, "cols");
				
				rect.x += rect.width;
				_cols = GUI.TextField(rect, _cols);

				rect.x += rect.width + 10;
				rect.width = 80;
				if (GUI.Button(rect, "Reset" + (_showShortcuts ? " [F4]" : string.Empty))) { ResetValues(); }
				
				// Level numbers
				parentRect.x = parentRect.width - 300;
				parentRect.y = 0;
				// x was computed from the full panel width, so the width shrinks only afterwards;
				// this nested group covers the panel's right 300 pixels.
				parentRect.width = 300;
				GUI.BeginGroup(parentRect);
				
				rect = new Rect(0, 0, parentRect.width, parentRect.height);
				GUI.Box(rect, string.Empty);
				
				rect = new Rect(10, 10, 50, 22);
				GUI.Label(rect, "original");
				rect.x += rect.width;
				rect.width = parentRect.width - 20 - rect.width;
				// Display only: the returned text is dropped, so the next frame draws the stored
				// string again.
				GUI.TextField(rect, _original);
				
				rect.x = 10;
				rect.width = 50;
				rect.y += rect.height + 5;
				GUI.Label(rect, "result");
				rect.x += rect.width;
				rect.width = parentRect.width - 20 - rect.width;
				GUI.TextField(rect, _result);
				
				rect.x = 10;
				rect.width = 50;
				rect.y += rect.height + 5;
				GUI.Label(rect, "moves");
				rect.x += rect.width;
				rect.width = 35;
				GUI.TextField(rect, _moves.Count.ToString());
				
				rect.width = 80;
				rect.x = parentRect.width - rect.width - 10;
				GUI.enabled = (_levelMode == 0);
				if (GUI.Button(rect, "Invert")) { Invert(); }
				GUI.enabled = true;
				
				GUI.EndGroup();
			}
			else if (_editorMode == 1) { // World Edit Mode
				// World options
				rect = new Rect(10, 20, 44, 22);
				GUI.Label(rect, "World Index");
				rect.x += rect.width;
				rect.width = 20;
				// WorldIndex clamps to 1, so pressing "-" at world 1 leaves it at 1.
				if (GUI.Button(rect, "-")) { WorldIndex = (_worldIndex - 1); }
				rect.x += rect.width + 5;
				rect.width = 40;
				// The setter discards text that does not parse as an integer, so the field
				// reverts.
				WorldIndexString = GUI.TextField(rect, WorldIndexString);
				rect.x += rect.width + 5;
				rect.width = 20;
				if (GUI.Button(rect, "+")) { WorldIndex = (_worldIndex + 1); }

				rect.x = 10;
				rect.y += rect.height + 10;
				rect.width = 70;
				value = GUI.Toggle(rect, (_exportMode == "classic"), "Classic");
				if (value) { _exportMode = "classic"; }
				
				rect.x += rect.width;
				rect.width = 80;
				value = GUI.Toggle(rect, (_exportMode == "challenge"), "Challenge");
				if (value) { _exportMode = "challenge"; }
				
				// Level Color Options
				rect.x = 170;
				// The colour group starts 170 pixels in and leaves 100 pixels on the right for the
				// Export and Load buttons.
				rect.y = 0;
				rect.width = parentRect.width - rect.x - 100;
				rect.height = parentRect.height;
				GUI.BeginGroup(rect);
				
				rect.x = 0;
				rect.y = 0;
				GUI.Box(rect, string.Empty);

				rect.x = 15;
				rect.y = 20;
				rect.width = 50;
				rect.height = 22;
				GUI.Label(rect, "Board 1");
				rect.x += rect.width;
				rect.width = 80;
				_boardFrontColor = GUI.TextField(rect, _boardFrontColor);

				rect.x += rect.width + 10;
				rect.width = 50;
				GUI.Label(rect, "Board 2");
				rect.x += rect.width;
				rect.width = 80;
				_boardBackColor = GUI.TextField(rect, _boardBackColor);

				rect.x = 15;
				rect.y += rect.height + 10;
				rect.width = 50;
				GUI.Label(rect, "Header");
				rect.x += rect.width;
				rect.width = 80;
				_headerColor = GUI.TextField(rect, _headerColor);

				rect.x = rect.width + 125;
				if (GUI.Button(rect, "Apply")) {
					UpdateColors();
				}
				
				GUI.EndGroup();
				
				// Export / Load
				rect.width = 80;
				rect.height = 24;
				// Export sits in the bottom-right corner, and Load sits one button height plus 10
				// pixels above it.
				rect.x = parentRect.width - rect.width - 10;
				rect.y = parentRect.height - rect.height - 10;
				if (GUI.Button(rect, "Export")) { Export(); }

				rect.y -= rect.height + 10;
				if (GUI.Button(rect, "Load")) { Load(); }
			}
			else { // Tools Mode
				rect = new Rect(15, 10, 120, 22);
				GUI.tooltip = "Check equivalence on all levels in the world";
				if (GUI.Button(rect, "Equivalence World")) { CheckEquivalenceWorld(); }

				rect.y += rect.height + 5;
				GUI.tooltip = "Check equivalence on all worlds in the current mode";
				if (GUI.Button(rect, "Equivalence Mode")) { CheckEquivalenceMode(); }

				rect.y += rect.height + 5;
				if (GUI.Button(rect, "Clear Console")) { _consoleContent = string.Empty; }

				rect.x = 145;
				rect.y = 5;
				rect.width = parentRect.width - rect.x - 5;
				rect.height = parentRect.height - 10;
				// The view keeps the panel's height, while the content is 300 tall, so the console
				// scrolls.
				var contentRect = rect;
				contentRect.height = 300;
				_scrollPosition = GUI.BeginScrollView(rect, _scrollPosition, contentRect, false, false);
				GUI.TextArea(contentRect, _consoleContent);
				GUI.EndScrollView();
			}
			GUI.EndGroup();
			
			// The notice shows centred while the countdown started by a copy stays above zero.
			if (_clipboardBoxTime > float.Epsilon) {
				_clipboardBoxTime -= Time.deltaTime;
				rect.width = 200;
				rect.height = 24;
				rect.x = (Screen.width - rect.width) * 0.5f;
				rect.y = (Screen.height - rect.height) * 0.5f;
				GUI.Box(rect, "Copyed to clipboard");
			}
		}

		/// <summary>
		/// Takes the player result as the new model, clears the moves and returns to model mode
		/// (skipped outside level editor mode) with a rebuilt board.
		/// </summary>
		private void ResetValues () {
			_original = _result;
			_moves.Clear();
			LevelMode = 0;
			Setup();
			// A result of the board's size is shown as the new model board.
			if (_original.Length != Board.Data.Data.Length) { return; }
			for (int r = 0; r < Board.Blocks.Length; r++) {
				for (int c = 0; c < Board.Blocks[r].Length; c++) {
					// Row-major index: on a 5 by 5 board, block (2, 3) reads character 2 * 5 + 3 =
					// 13.
					Board.Set(r, c, (_original[r * Board.Blocks[r].Length + c] == '1'));
				}
			}
		}

		/// <summary>
		/// Builds a blank board description from the typed size and writes 5 back into any field
		/// that is not an integer.
		/// </summary>
		private LevelData CreateLevelData () {
			LevelData data = new LevelData();
			int value;
			
			if (!int.TryParse(_rows, out value)) {
				_rows = "5";
				value = 5;
			}
			data.Rows = value;
			
			if (!int.TryParse(_cols, out value)) {
				_cols = "5";
				value = 5;
			}
			data.Cols = value;

			// One '0' per block, so a 3 by 4 board gives 12 characters; the model and player
			// strings start equal.
			string modelData = string.Empty.PadRight(data.Cols * data.Rows, '0');
			data.ModelData = modelData;
			data.PlayerData = modelData;
			return data;
		}

		private int LevelMode {
			set {
				if (_levelMode == value) { return; }
				if (_editorMode != 0) { return; }
				ForceChangeLevelMode(value);
			}
		}

		/// <summary>
		/// Skips the guards in LevelMode; EditorMode uses this to reapply the current mode after
		/// world or tools mode.
		/// </summary>
		private void ForceChangeLevelMode (int value) {
			_levelMode = value;
			bool playerMode = (_levelMode == 1);
			// One controller is enabled at a time: the game controller records moves in player
			// mode, and the editor controller turns blocks freely in model mode.
			GameBoardController.enabled = playerMode;
			EditorBoardController.enabled = !playerMode;
			if (!playerMode) {
				// Moves belong to a play from the model, so returning to the model discards them.
				_moves.Clear();
				HeaderRightLabel.text = "model mode";
			}
			else {
				HeaderRightLabel.text = "player mode";
			}
			Camera.main.backgroundColor = playerMode ? ResultColor : OriginalColor;
		}

		public void Setup () {
			LevelData data = CreateLevelData();
			BlockPool.Reset();
			Board.CreateBoard(new BoardData(data.Rows, data.Cols, data.PlayerData));
		}

		/// <summary>
		/// Handles Ctrl+C and Ctrl+V on KeyDown; OnGUI calls this only in level editor mode.
		/// </summary>
		public void CheckClipboard () {
			Event currEvent = Event.current;
			if (currEvent.type != EventType.KeyDown) { return; }
			if (!currEvent.control) { return; }
			if (currEvent.keyCode == KeyCode.C) {
				// Copying does nothing in model mode.
				if (_levelMode == 0) { return; }
				// Moves are flattened into row and column pairs, so (0, 1) followed by (2, 3)
				// gives "0 1 2 3 ".
				var movesData = _moves.Aggregate(string.Empty, (current, address) => (current + address.Row + " " + address.Col + " "));
				// One tab-separated line holding rows, cols, move count, original, result and
				// moves; ParseLine reads the fields in the same order.
				_clipboardHelper.content = new GUIContent(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\n", _rows, _cols, _moves.Count, _original, _result, movesData));
				_clipboardHelper.SelectAll();
				_clipboardHelper.Copy();
				_clipboardBoxTime = 2.5f;
			}
			else if (currEvent.keyCode == KeyCode.V) {
				_clipboardHelper.content.text = string.Empty;
				_clipboardHelper.Paste();
				ParseLine(_clipboardHelper.content.text);
			}
		}

		/// <summary>
		/// Restores a copied line: size, strings and moves, then draws the string for the current
		/// level mode.
		/// </summary>
		private void ParseLine (string line) {
			if (string.IsNullOrEmpty(line)) { return; }
			line = line.Trim();
			if (line == string.Empty) { return; }
			string[] values = line.Split('\t');
			// A line with fewer than six tab-separated fields, or whose first three fields are not
			// integers, changes nothing.
			if (values.Length < 6) { return; }
			
			int rows, cols, size;
			if (!int.TryParse(values[0], out rows) || !int.TryParse(values[1], out cols) || !int.TryParse(values[2], out size)) { return; }
			_rows = rows.ToString();
			_cols = cols.ToString();
			Setup();

			_original = values[3];
			_result = values[4];

			_moves.Clear();
			string[] movesHistory = values[5].Split(' ');
			// The line was trimmed, so "0 1 2 3" splits into four parts and yields (0, 1) and (2,
			// 3); the i + 1 test skips an unpaired last part.
			for (int i = 0; i + 1 < movesHistory.Length; i += 2) {
				_moves.Add(new Address { Row = int.Parse(movesHistory[i]), Col = int.Parse(movesHistory[i + 1]) });
			}

			char[] boardData = (_levelMode == 0) ? _original.ToCharArray() : _result.ToCharArray();
			for (int r = 0; r < Board.Blocks.Length; r++) {
				for (int c = 0; c < Board.Blocks[r].Length; c++) {
					Board.Set(r, c, (boardData[r * cols + c] == '1'));
				}
			}
		}

		/// <summary>
		/// Turns every block of the model board; does nothing in player mode or outside level
		/// editor mode.
		/// </summary>
		private void Invert () {
			if (_levelMode != 0 || _editorMode != 0) { return; }
			for (int r = 0; r < Board.Blocks.Length; r++) {
				for (int c = 0; c < Board.Blocks[r].Length; c++) {
					Board.Turn(r, c);
				}
			}
		}

		private int WorldIndex {
			set {
				_worldIndex = Mathf.Max(1, value);
				_worldIndexString = _worldIndex.ToString();
			}
		}

		private string WorldIndexString {
			get { return _worldIndexString; }
			set {
				if (_worldIndexString == value) { return; }
				int worldIndex;
				if (!int.TryParse(value, out worldIndex)) { return; }
				_worldIndex = worldIndex;
				_worldIndexString = value;
			}
		}

		/// <summary>
		/// Parses the three colour texts into Options, redraws the blocks and the header, and
		/// writes the normalised texts back into the fields.
		/// </summary>
		public void UpdateColors () {
			Options.HeaderColor = ParseColor(ref _headerColor);
			Options.BlockFrontColor = ParseColor(ref _boardFrontColor);
			Options.BlockBackColor = ParseColor(ref _boardBackColor);
			foreach (var rows in Board.Blocks) {
				foreach (var block in rows) {
					// Assigning Side through its setter applies each block's current side again
					// after the colours change.
					block.Side = block.Side;
				}
			}
			HeaderBackground.color = Options.HeaderColor;
		}

		/// <summary>
		/// Normalises attribute in place: drops a leading #, uppercases it, then pads with 0 or
		/// cuts to six digits. "#fff" becomes "FFF000", giving red 1, green 240/255 and blue 0.
		/// </summary>
		private static Color ParseColor (ref string attribute) {
			if (attribute.StartsWith("#")) {
				attribute = attribute.Substring(1);
			}
			attribute = attribute.ToUpper();
			if (attribute.Length < 6) {
				attribute = attribute.PadRight(6, '0');
			}
			if (attribute.Length > 6) {
				attribute = attribute.Substring(0, 6);
			}
			uint hex = Convert.ToUInt32(attribute, 16);
			return new Color(((hex >> 16) & 0xFF) / 255.0f, ((hex >> 8) & 0xFF) / 255.0f, (hex & 0xFF) / 255.0f);
		}

		/// <summary>
		/// Writes the world's cleaned level file, then records its level count and colours in the
		/// world list; a missing or empty origin stops both steps.
		/// </summary>
		public void Export () {
			int result = _tools.ConvertFile(OriginFile, TargetFile);
			if (result < 0) { return; }
			_tools.UpdateWorldFile(WorldListFile, _worldIndex, result, _headerColor, _boardFrontColor, _boardBackColor);
		}

		/// <summary>
		/// Reads this world's colours from the world list into the fields and applies them; nothing
		/// changes when the file or the line is missing.
		/// </summary>
		public void Load () {
			if (!_tools.Load(WorldListFile, _worldIndex, ref _headerColor, ref _boardFrontColor, ref _boardBackColor)) { return; }
			UpdateColors();
		}

		/// <summary>
		/// With mode classic and world 3, the origin is DefaultOrigin/classic_world_3.txt.
		/// </summary>
		private string OriginFile { get { return string.Format("{0}/{1}_world_{2}.txt", DefaultOrigin, _exportMode, _worldIndexString); } }
		private string TargetFile { get { return string.Format("{0}/{1}/levels/world_{2}.txt", DefaultTarget, _exportMode, _worldIndexString); } }
		private string WorldListFile { get { return string.Format("{0}/{1}/worlds.txt", DefaultTarget, _exportMode); } }

		private void CheckEquivalenceWorld () {
			_consoleContent = "Checking Equivalence on world " + _worldIndexString + "\n";
			ReportEquivalences(_tools.CheckEquivalenceWorld(OriginFile), "File is empty or doesn't exist: " + OriginFile);
		}

		private void CheckEquivalenceMode () {
			_consoleContent = "Checking Equivalence on mode " + _exportMode + "\n";
			ReportEquivalences(_tools.CheckForSameLevelsOnMode(DefaultOrigin, _exportMode),
			                   "No world files found: " + string.Format("{0}/{1}_world_1.txt", DefaultOrigin, _exportMode));
		}

		private void ReportEquivalences (string[] result, string missingMessage) {
			if (result == null) {
				_consoleContent += missingMessage;
				return;
			}
			if (result.Length == 0) {
				_consoleContent += "No equivalent lines found.";
				return;
			}
			_consoleContent += string.Format("There is {0} equivalent lines:\n", result.Length);
			_consoleContent = result.Aggregate(_consoleContent, (current, line) => current + line + "\n");
		}
	}
}
