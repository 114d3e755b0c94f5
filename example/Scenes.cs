// The host plays the Unity player's part: this file builds in code what the scene and prefab files
// would hold, with every field the scripts read wired as the inspector would wire it.
// The UI uses pixels: the UI Root is scaled by 1/72, so with the main camera (orthographic size 5,
// at the origin) a UI position (x, y) is the screen point (640 + x, 360 + y). Boards use world units.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.evnetec.blocks.level;
using com.evnetec.blocks.level.challenge;
using com.evnetec.blocks.level.classic;
using com.evnetec.blocks.leveleditor;
using com.evnetec.blocks.tutorial;
using com.evnetec.minigames.board;
using com.evnetec.minigames.core;
using com.evnetec.minigames.data;
using com.evnetec.minigames.gui;
using com.evnetec.minigames.gui.components;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.level;
using com.evnetec.minigames.levelselection;
using com.evnetec.minigames.screens;
using com.evnetec.minigames.util;
using UnityEngine;

/// <summary>
/// Builds the game's prefabs and scenes in code. Register hands EngineHost a factory for each, and
/// every factory creates objects with the small helpers and sets the fields the scripts read. Some
/// prefabs are kept in static fields when registered, so that later factories can point pools,
/// dialogs and the tutorial at them; this makes the registration order matter. UI elements sit
/// under a UI Root scaled to pixels, while boards and pools sit at the scene root in world units.
/// Audio clips are shared by name, and the level editor's folders come from Game.Setup.
/// </summary>
public static class Scenes {
	/// <summary>
	/// These scene names are used by Register and by GameMode.SceneName, so each must match the
	/// name under which its scene is registered.
	/// </summary>
	public const string First = "0. First Scene", Main = "1. Main Screen", Selection = "2. Level Selection",
		Classic = "3. Classic", Challenge = "4. Challenge", Editor = "Level Editor";
	public const float PixelsPerUnit = 72f;
	/// <summary>
	/// Both boards sit at y -0.7. The tutorial highlight's position is derived from the player
	/// board's position.
	/// </summary>
	public static readonly Vector3 PlayerBoardPosition = new Vector3(3f, -0.7f, 0), ModelBoardPosition = new Vector3(-4.8f, -0.7f, 0);
	/// <summary>
	/// Game.Setup sets both to absolute paths before Register. The editor scene reads them when it
	/// is built.
	/// </summary>
	public static string EditorOrigin, EditorTarget;

	/// <summary>
	/// Cleared on every Register, so each setup starts with new clip objects.
	/// </summary>
	static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Register fills these fields. GameControllerPrefab copies the transforms of the dialog,
	/// loading, background and rating prefabs, so those must be registered before it.
	/// </summary>
	static GameObject _block, _levelIcon, _tutorial, _confirmation, _confirmation3B, _loading, _background, _ratingChecker;

	// Registers every prefab and scene with the engine (after EngineHost.Reset).
	public static void Register() {
		Clips.Clear();
		_block = EngineHost.RegisterPrefab("Block", BlockPrefab);
		_levelIcon = EngineHost.RegisterPrefab("LevelIcon", LevelIconPrefab);
		_tutorial = EngineHost.RegisterPrefab("Tutorial", TutorialPrefab);
		_confirmation = EngineHost.RegisterPrefab("Confirmation", () => ConfirmationPrefab("Confirmation", false));
		_confirmation3B = EngineHost.RegisterPrefab("Confirmation3B", () => ConfirmationPrefab("Confirmation3B", true));
		_loading = EngineHost.RegisterPrefab("Loading", LoadingPrefab);
		_background = EngineHost.RegisterPrefab("Background", () => { var go = new GameObject("Dialog Background"); go.AddComponent<UISprite>(); return go; });
		_ratingChecker = EngineHost.RegisterPrefab("RatingChecker", RatingCheckerPrefab);
		// Registered after the dialog and rating prefabs it refers to.
		EngineHost.RegisterPrefab("[Game Controller]", GameControllerPrefab);
		EngineHost.RegisterPrefab("[Audio Player]", AudioPlayerPrefab);
		EngineHost.RegisterScene(First, FirstScene);
		EngineHost.RegisterScene(Main, MainScreen);
		EngineHost.RegisterScene(Selection, LevelSelectionScene);
		// Classic and challenge share one builder and differ only in the flag.
		EngineHost.RegisterScene(Classic, () => LevelScene(true));
		EngineHost.RegisterScene(Challenge, () => LevelScene(false));
		EngineHost.RegisterScene(Editor, LevelEditorScene);
	}

	// ---- helpers ----
	public static AudioClip Clip(string name) {
		// There is one clip per name for the whole setup, so asking for "turn" twice returns the
		// same object.
		if (!Clips.TryGetValue(name, out var clip)) Clips[name] = clip = new AudioClip(name);
		return clip;
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0) {
		var go = new GameObject(name);
		// The parent is set before the local values, so those values are relative to the parent.
		// With a null parent the object becomes a root.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.transform.localRotation = Quaternion.identity;
		// Identity rotation and unit scale mean a child takes only its parent's transform, for
		// example the 1/72 scale under the UI Root.
		go.transform.localScale = Vector3.one;
		return go;
	}

	static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component {
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent, float x, float y, string text = "") {
		var label = Add<UILabel>(name, parent, x, y);
		label.text = text;
		return label;
	}

	static UISprite Sprite(string name, Transform parent, float x = 0, float y = 0) { return Add<UISprite>(name, parent, x, y); }

	// A button: a sprite tinted by its UIButton, whose click runs target.method (when a target is given).
	static UIButton Button(string name, Transform parent, float x, float y, MonoBehaviour target = null, string method = null) {
		var go = Obj(name, parent, x, y);
		go.AddComponent<UISprite>();
		var button = go.AddComponent<UIButton>();
		// Without a target the button gets no click handler. Callers such as the level icon add
		// their own.
		if (target != null) button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	// A menu button whose face moves down while pressed.
	static UIButton PushButton(string name, Transform parent, float x, float y, MonoBehaviour target, string method) {
		var button = Button(name, parent, x, y, target, method);
		var push = button.gameObject.AddComponent<PushButton>();
		push.Content = Sprite(name + " Face", button.transform).transform;
		push.Button = button;
		push.ImageButton = button.gameObject.AddComponent<UIImageButton>();
		push.LabelPressOffset = -4;
		return button;
	}

	static void SetPrivate(object target, string field, object value) {
		// The instance counterpart of Game.SetStatic. It throws if the named field does not exist.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	// The main camera (also NGUI's camera) and the UI Root of a scene.
	static Transform UiRoot() {
		// The camera stays at the origin. An orthographic size of 5 gives a visible height of 10
		// world units, which is 720 pixels at 72 per unit.
		var camera = Add<Camera>("Main Camera", null);
		camera.orthographicSize = 5;
		camera.gameObject.AddComponent<UICamera>();
		var root = Add<UIRoot>("UI Root", null).transform;
		// This turns pixel positions into world units. For example, the header's y of 316 becomes
		// about 4.39, just inside the half height of 5.
		root.localScale = Vector3.one / PixelsPerUnit;
		return root;
	}

	static ScreenTransition Transition(Transform ui) {
		var transition = Add<ScreenTransition>("Screen Transition", ui);
		// The foreground sprite is a child of the transition object.
		transition.Foreground = Sprite("Foreground", transition.transform);
		return transition;
	}

	// ---- prefabs ----
	static GameObject BlockPrefab() {
		var go = new GameObject("Block");
		go.AddComponent<Block>();
		return go;
	}

	static GameObject LevelIconPrefab() {
		var button = Button("Level Icon", null, 0, 0);
		button.hover = new Color(0.8f, 0.8f, 0.8f);
		var icon = button.gameObject.AddComponent<LevelIcon>();
		// Button was given no target, so the icon's OnSelect is the only click handler.
		button.onClick.Add(new EventDelegate(icon, "OnSelect"));
		icon.Button = button;
		icon.Label = Label("Number", button.transform, 0, 10);
		icon.Stars = Add<StarIcons>("Stars", button.transform, 0, -35);
		// The three stars are 25 pixels apart under the Stars object, which sits 35 pixels below
		// the icon's center.
		icon.Stars.Stars = new[] { Sprite("Star 1", icon.Stars.transform, -25), Sprite("Star 2", icon.Stars.transform), Sprite("Star 3", icon.Stars.transform, 25) };
		return button.gameObject;
	}

	static GameObject TutorialPrefab() {
		var tutorial = Add<TutorialController>("Tutorial", null);
		var t = tutorial.transform;
		tutorial.Background = Sprite("Tutorial Background", t);
		tutorial.Block = Sprite("Tutorial Block", t, 0, 250);
		Label("Tutorial Text", t, 0, 300, "tap the highlighted block: it flips with its neighbours");
		// The highlight lies over the middle block of level 1-1's player board; tapping it completes the tutorial.
		var highlight = Button("Highlight", t, PlayerBoardPosition.x * PixelsPerUnit, PlayerBoardPosition.y * PixelsPerUnit, tutorial, "CompleteTutorial");
		// The highlight's pixel position is the board position times 72, here (216, -50.4). Under
		// the UI Root's 1/72 scale this maps back to the world point (3, -0.7).
		tutorial.Highlight = highlight.transform;
		return tutorial.gameObject;
	}

	static GameObject ConfirmationPrefab(string name, bool three) {
		var root = Obj(name, null).transform;
		Dialog dialog;
		// The three-button variant places Yes, No and Later at x -200, 0 and 200. The two-button
		// variant places Yes and No at ±150. All buttons sit 60 pixels below the center, with the
		// message 60 pixels above.
		if (three) {
			var d = root.gameObject.AddComponent<Confirmation3ButtonDialog>();
			d.Label = Label("Message", root, 0, 60);
			d.Sound = Clip("dialog");
			Button("Yes", root, -200, -60, d, "OnYes");
			Button("No", root, 0, -60, d, "OnNo");
			Button("Later", root, 200, -60, d, "OnLater");
			dialog = d;
		} else {
			var d = root.gameObject.AddComponent<ConfirmationDialog>();
			d.Label = Label("Message", root, 0, 60);
			d.Sound = Clip("dialog");
			Button("Yes", root, -150, -60, d, "OnYes");
			Button("No", root, 150, -60, d, "OnNo");
			dialog = d;
		}
		// Assigned through the Dialog base class, so both variants get the same panel sprite.
		dialog.Background = Sprite("Dialog Panel", root);
		return root.gameObject;
	}

	static GameObject LoadingPrefab() {
		var loading = Add<LoadingDialog>("Loading", null);
		loading.Background = Sprite("Spinner", loading.transform);
		Label("Loading Text", loading.transform, 0, -80, "loading");
		loading.IgnoreBack = true;
		return loading.gameObject;
	}

	static GameObject RatingCheckerPrefab() {
		var checker = Add<RatingChecker>("Rating Checker", null);
		checker.CheckEachPlays = 5;
		checker.CheckAfterWorldIndex = 1;
		checker.MarketURLPrefix = "market://details?id={0}";
		return checker.gameObject;
	}

	static GameObject GameControllerPrefab() {
		var go = new GameObject("[Game Controller]");
		var controller = go.AddComponent<GameController>();
		// Each mode's SceneName ties it to a scene registered in Register. ShowStars is true only
		// for classic.
		controller.Modes = new[] {
			new GameMode { Name = "classic", SceneName = Classic, ShowStars = true },
			new GameMode { Name = "challenge", SceneName = Challenge, ShowStars = false }
		};
		var dialogs = go.AddComponent<DialogManager>();
		dialogs.Confirmation = _confirmation.transform;
		dialogs.Confirmation3B = _confirmation3B.transform;
		dialogs.Loading = _loading.transform;
		dialogs.Background = _background.transform;
		dialogs.Colors = new[] { new Color(0.2f, 0.5f, 0.8f), new Color(0.8f, 0.25f, 0.2f) }; // Info, Alert
		controller.DialogManager = dialogs;
		controller.RatingChecker = _ratingChecker.transform;
		go.AddComponent<POC>();
		return go;
	}

	static GameObject AudioPlayerPrefab() {
		var player = Add<AudioPlayer>("[Audio Player]", null);
		// The volumes are private fields, set here by reflection to full volume, 1.
		SetPrivate(player, "_soundVolume", 1f);
		SetPrivate(player, "_musicVolume", 1f);
		return player.gameObject;
	}

	// ---- scenes ----
	static void FirstScene() {
		var ui = UiRoot();
		Label("Logo", ui, 0, 0, "logo");
		var first = Add<FirstScene>("First Scene", null);
		first.Blip = Clip("blip");
		first.Complete = Clip("complete");
		// This sits on the same object as FirstScene, so SplashAnimation's SendMessage calls reach
		// FirstScene's handlers.
		first.gameObject.AddComponent<SplashAnimation>();
	}

	static void MainScreen() {
		var ui = UiRoot();
		var menu = Add<MainMenu>("Main Menu", ui);
		menu.Music = Clip("menu");
		menu.InitialForegroundColor = Color.white;

		// Only the main screen starts active; the credits and mode screens are switched off below.
		menu.MainScreen = Add<CachedScreen>("Main Screen", ui);
		var main = menu.MainScreen.transform;
		Label("Title", main, 0, 200, "blocks");
		PushButton("Play", main, 0, 50, menu, "Play");
		PushButton("Credits", main, 0, -50, menu, "Credits");
		menu.ExitButton = PushButton("Exit", main, 0, -150, menu, "Exit");
		// Options: a popup whose content (with its collider) holds the Sound and Music toggles.
		var options = Button("Options", main, 560, -300);
		// The popup's content carries a box collider of 160 by 200 pixels, giving it a clickable
		// area above the Options button.
		var popup = options.gameObject.AddComponent<PopupMenu>();
		popup.SelectedColor = new Color(0.7f, 0.7f, 0.7f);
		popup.Content = Obj("Options Content", options.transform, 0, 150).transform;
		popup.Content.gameObject.AddComponent<UISprite>();
		popup.Content.gameObject.AddComponent<BoxCollider>().size = new Vector3(160, 200, 1);
		var view = options.gameObject.AddComponent<OptionsView>();
		// The two toggles sit 40 pixels above and below the content's center. OptionsView handles
		// both.
		view.SoundToggle = Toggle("Sound", popup.Content, 40, view, "ToggleSound");
		view.MusicToggle = Toggle("Music", popup.Content, -40, view, "ToggleMusic");

		menu.CreditsScreen = Add<CachedScreen>("Credits Screen", ui);
		var credits = menu.CreditsScreen.transform;
		// The logo component sits on the credits sprite and is also closed by the Back button
		// below.
		var logo = Sprite("Logo", credits, 0, 170).gameObject.AddComponent<CreditsFlipflopLogo>();
		Label("Credits Text", credits, 0, 60, "credits");
		Link("Website", credits, -50, "https://www.example.com/", "https://example.com/alternate", "credits_website");
		// The second link has only an alternate address and no analytics event.
		Link("Page", credits, -150, null, "https://example.com/page", null);
		// The Back button carries two handlers: menu.Back and the logo's Close.
		PushButton("Back", credits, -560, 316, menu, "Back").onClick.Add(new EventDelegate(logo, "Close"));
		menu.CreditsScreen.gameObject.SetActive(false);

		menu.ModeSelection = Add<CachedScreen>("Mode Selection", ui);
		var modes = menu.ModeSelection.transform;
		Label("Modes Title", modes, 0, 200, "choose a mode");
		PushButton("Classic", modes, -200, 0, menu, "ClassicSelected");
		PushButton("Challenge", modes, 200, 0, menu, "ChallengeSelected");
		PushButton("Back", modes, -560, 316, menu, "Back");
		menu.ModeSelection.gameObject.SetActive(false);

		menu.ScreenTransition = Transition(ui);
	}

	static ToggleButton Toggle(string name, Transform parent, float y, MonoBehaviour target, string method) {
		// The toggle is built on a plain Button, so its object also has a UIButton.
		var toggle = Button(name, parent, 0, y, target, method).gameObject.AddComponent<ToggleButton>();
		toggle.SelectedColor = new Color(0.7f, 0.7f, 0.7f);
		return toggle;
	}

	static void Link(string name, Transform parent, float y, string url, string alternate, string analyticsEvent) {
		var link = Add<NavigatoToURL>(name, parent, 0, y);
		link.URL = url;
		link.AlternateURL = alternate;
		link.AnalyticsEventName = analyticsEvent;
		link.gameObject.AddComponent<UISprite>();
		// Clicking the link's own UIButton calls Navigate on the same object.
		link.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(link, "Navigate"));
	}

	static void LevelSelectionScene() {
		var ui = UiRoot();
		var selection = Add<LevelSelection>("Level Selection", ui);
		var s = selection.transform;
		selection.Music = Clip("selection");

		var worlds = Add<WorldSelectionScreen>("Worlds", s);
		selection.WorldSelectionScreen = worlds;
		worlds.Title = Label("Mode Title", worlds.transform, 0, 316);
		var worldPanel = Add<UIPanel>("World Panel", worlds.transform);
		worldPanel.width = 1200;
		worldPanel.height = 400;
		// The world grid uses cells 300 pixels wide, offset 150 pixels to the left inside the
		// 1200-pixel panel.
		worlds.Grid = Add<UIGrid>("World Grid", worldPanel.transform, -150, 0);
		worlds.Grid.cellWidth = 300;
		worlds.ScrollBar = Add<UIScrollBar>("World Scroll Bar", worlds.transform, 0, -300);
		// This single icon under the grid is the template that worlds.Icon keeps.
		var icon = Button("Icon", worlds.Grid.transform, 0, 0);
		var world = icon.gameObject.AddComponent<WorldIcon>();
		icon.onClick.Add(new EventDelegate(world, "Select"));
		world.Button = icon;
		world.Content = Sprite("Content", icon.transform);
		var c = world.Content.transform;
		world.WorldTitle = Label("World Title", c, 0, 80, "world");
		world.WorldLabel = Label("World Number", c, 0, 20);
		world.ProgressLabel = Label("Progress", c, 20, -60);
		world.StarIcon = Sprite("Star", c, -40, -60);
		world.LockIcon = Sprite("Lock", c, 0, 20);
		worlds.Icon = icon.transform;

		var levels = Add<LevelSelectionScreen>("Levels", s);
		selection.LevelSelectionScreen = levels;
		levels.HeaderBackground = Sprite("Header", levels.transform, 0, 316);
		levels.ModeLabel = Label("Mode", levels.transform, -300, 316);
		levels.WorldLabel = Label("World", levels.transform, 300, 316);
		var levelPanel = Add<UIPanel>("Level Panel", levels.transform, 0, -20);
		levelPanel.width = 620;
		levelPanel.height = 400;
		var flow = Add<UIFlow>("Flow", levelPanel.transform, -240, 120);
		// The level flow uses square cells of 120 pixels and is sorted.
		flow.cellWidth = flow.cellHeight = 120;
		flow.sorted = true;
		levels.Grid = flow;
		levels.ScrollBar = Add<UIScrollBar>("Level Scroll Bar", levels.transform, 0, -300);
		// The pool sits outside the level list so that it wakes with the scene.
		levels.Pool = Add<ObjectPool>("Level Icon Pool", s);
		// The pool creates ten icons from the level icon prefab up front.
		levels.Pool.Object = _levelIcon.transform;
		levels.Pool.PreInstantiate = 10;

		PushButton("Back", s, -560, 316, selection, "Back");
		selection.ScreenTransition = Transition(ui);
	}

	static void LevelScene(bool classic) {
		var ui = UiRoot();
		// One pool at the scene root feeds the model board, the player board and the level, with
		// 32 blocks created up front.
		var pool = Add<ObjectPool>("Block Pool", null);
		pool.Object = _block.transform;
		pool.PreInstantiate = 32;
		var model = Add<Board>("Model Board", null, ModelBoardPosition.x, ModelBoardPosition.y);
		model.BlockPool = pool;
		// MaxSize is in world units: 2.2 for the model board and 3.2 for the player board.
		model.MaxSize = new Vector2(2.2f, 2.2f);
		var player = Add<PlayerBoard>("Player Board", null, PlayerBoardPosition.x, PlayerBoardPosition.y);
		player.BlockPool = pool;
		player.MaxSize = new Vector2(3.2f, 3.2f);

		var levelObject = Obj("Level", null);
		// The level's type follows the flag. The fields set through AbstractLevel serve both
		// types.
		AbstractLevel level = classic ? levelObject.AddComponent<ClassicLevel>() : levelObject.AddComponent<ChallengeLevel>();
		level.ModelBoard = model;
		level.PlayerBoard = player;
		level.BlockPool = pool;
		level.Tutorial = _tutorial.transform;
		level.BoardController = Add<BoardController>("Board Controller", null);
		// The controller and the level refer to each other, and the controller acts only on the
		// player board.
		level.BoardController.Level = level;
		level.BoardController.Board = player;
		level.BoardController.TurnSound = Clip("turn");
		level.ResultSequence = Add<ResultSequence>("Result Sequence", null);
		level.ResultSequence.PlayerBoard = player;
		level.ResultSequence.LoseSound = Clip("lose");
		level.ResultSequence.WinSound = Clip("win");
		level.ResultSequence.LoseColor = new Color(0.85f, 0.25f, 0.2f);
		level.ResultSequence.LoseScale = new Vector3(0.8f, 0.8f, 1);

		// Header with the level view.
		AbstractLevelView view;
		// The moves labels all sit on the header line at y 316: x 250 and 320 for classic, or x
		// 280 for challenge.
		var viewObject = Obj("Level View", ui);
		if (classic) {
			var v = viewObject.AddComponent<ClassicView>();
			v.Level = (ClassicLevel)level;
			v.PlayerMovementsLabel = Label("Player Moves", ui, 250, 316);
			v.LevelMovementsLabel = Label("Level Moves", ui, 320, 316);
			view = v;
		} else {
			var v = viewObject.AddComponent<ChallengeView>();
			v.Level = (ChallengeLevel)level;
			v.MovementsLabel = Label("Moves Left", ui, 280, 316);
			view = v;
		}
		view.HeaderBackground = Sprite("Header", ui, 0, 316);
		view.ModeLabel = Label("Mode", ui, -400, 316);
		view.LevelTitleLabel = Label("Level Title", ui, -250, 316);
		// The view object is the only start listener, for both variants.
		level.StartListeners = new[] { viewObject };
		// Pause and Reset sit at the two ends of the header, at x -580 and 580.
		Button("Pause", ui, -580, 316, level, "TogglePause");
		Button("Reset", ui, 580, 316, level, "ResetLevel");

		var start = Add<LevelStartScreen>("Start Screen", ui);
		start.Background = Sprite("Start Background", start.transform);
		start.LevelNameLabel = Label("Level Name", start.transform, 0, 40);
		start.MovementsLabel = Label("Start Moves", start.transform, 0, -20);
		start.Music = Clip("level");
		// The view shares the start screen's background sprite.
		view.ScreensBackground = start.Background;
		level.StartScreen = start;

		var ending = Add<LevelEndingScreen>("Ending Screen", ui);
		var e = ending.transform;
		ending.Background = Sprite("Ending Background", e);
		ending.CongratulationsLabel = Label("Congratulations", e, 0, 0, "well done!");
		ending.CongratulationsLabelOffset = 100;
		var stars = Add<StarView>("Star View", e, 0, 150);
		// Classic shows three stars with the middle one raised 20 pixels. Challenge shows a single
		// star.
		stars.Stars = classic
			? new[] { Sprite("Star 1", stars.transform, -100), Sprite("Star 2", stars.transform, 0, 20), Sprite("Star 3", stars.transform, 100) }
			: new[] { Sprite("Star", stars.transform) };
		stars.StarSound = Clip("star");
		stars.FinalSound = Clip("final");
		// The star view and the ending screen start inactive, so Game.Show lists neither until
		// they are activated.
		stars.gameObject.SetActive(false);
		ending.StarView = stars;
		// Replay runs ReplayCurrentLevel, Next runs GotoNextLevel and Quit runs Quit, all on the
		// ending screen.
		var endButtons = ButtonGroup("Ending Buttons", e, ending, "ReplayCurrentLevel", "GotoNextLevel", "Quit", "Replay");
		ending.ButtonsGroup = endButtons.GetComponent<UIWidget>();
		// The Next button is the group's hidden button, whose visible y is set in ButtonGroup.
		ending.NextLevelButton = endButtons.HiddenButton;
		ending.gameObject.SetActive(false);
		level.EndingScreen = ending;

		var pause = Add<PauseScreen>("Pause Screen", ui);
		pause.Level = level;
		pause.Background = Sprite("Pause Background", pause.transform);
		pause.Content = Sprite("Pause Content", pause.transform);
		var content = pause.Content.transform;
		pause.Title = Label("Pause Title", content, 0, 120);
		pause.RandomTips = Add<RandomTips>("Tips", content);
		pause.RandomTips.TipLabel = Label("Tip", content, 0, 0);
		// No base method is passed, so Resume gets no handler from ButtonGroup. Its only handler
		// is level.TogglePause, added below.
		pause.ButtonGroup = ButtonGroup("Pause Buttons", content, pause, null, "NextLevel", "Quit", "Resume");
		pause.ResumeButton = pause.ButtonGroup.BaseButton;
		pause.ResumeButton.onClick.Add(new EventDelegate(level, "TogglePause"));
	}

	// Buttons along the bottom: the base button, Next (shown or hidden by the group) and Quit.
	static VariableButtonGroup ButtonGroup(string name, Transform parent, MonoBehaviour target, string baseMethod, string next, string quit, string baseName) {
		var group = Add<VariableButtonGroup>(name, parent);
		// The UIWidget added here is what the ending screen later takes as its ButtonsGroup.
		group.gameObject.AddComponent<UIWidget>();
		group.HiddenButtonVisibleY = 0;
		group.GroupVisibleY = group.GroupInvisibleY = -300;
		// A null baseMethod also drops the target, so the base button is built without a handler.
		group.BaseButton = Button(baseName, group.transform, -170, 0, baseMethod == null ? null : target, baseMethod);
		group.HiddenButton = Button("Next", group.transform, 0, 0, target, next);
		Button("Quit", group.transform, 170, 0, target, quit);
		return group;
	}

	static void LevelEditorScene() {
		var ui = UiRoot();
		// CreateDirectory also creates missing parents and does nothing for a folder that exists,
		// so rebuilding the scene leaves the folders as they are.
		Directory.CreateDirectory(EditorOrigin);
		// Each mode gets a levels folder under the target, for example <target>/classic/levels.
		foreach (var mode in new[] { "classic", "challenge" }) Directory.CreateDirectory(Path.Combine(EditorTarget, mode, "levels"));
		var pool = Add<ObjectPool>("Block Pool", null);
		pool.Object = _block.transform;
		pool.PreInstantiate = 25;
		// The editor board sits above center at y 0.8 and may grow to 7 by 3.2 world units.
		var board = Add<PlayerBoard>("Player Board", null, 0, 0.8f);
		board.BlockPool = pool;
		board.MaxSize = new Vector2(7f, 3.2f);
		// Both controllers live on the board's object. The loop gives them the same board and turn
		// sound, and LevelEditor holds both.
		var game = board.gameObject.AddComponent<EditorGameBoardController>();
		var editor = board.gameObject.AddComponent<EditorBoardController>();
		foreach (BoardController controller in new BoardController[] { game, editor }) {
			controller.Board = board;
			controller.TurnSound = Clip("turn");
		}
		var levelEditor = Add<LevelEditor>("Level Editor", null);
		levelEditor.GameBoardController = game;
		levelEditor.EditorBoardController = editor;
		levelEditor.BlockPool = pool;
		levelEditor.Board = board;
		levelEditor.DefaultOrigin = EditorOrigin;
		levelEditor.DefaultTarget = EditorTarget;
		levelEditor.HeaderBackground = Sprite("Header", ui, 0, 330);
		levelEditor.HeaderLeftLabel = Label("Header Left", ui, -500, 330, "level mode");
		levelEditor.HeaderRightLabel = Label("Header Right", ui, 500, 330);
	}
}

// Plays the first scene's animation events, as the splash animation clip would: blips, the
// completion sound, then the end of the animation (about two seconds).
public class SplashAnimation : MonoBehaviour {
	/// <summary>
	/// Times and Events are parallel arrays: entry i fires once the elapsed time reaches Times[i].
	/// </summary>
	static readonly float[] Times = { 0.4f, 0.7f, 1.0f, 1.4f, 2.0f };
	static readonly string[] Events = { "PlayBlip", "PlayBlip", "PlayBlip", "PlayComplete", "AnimationFinished" };
	/// <summary>
	/// _time counts the seconds of Update calls so far, and _next is the index of the next event to
	/// fire.
	/// </summary>
	float _time;
	int _next;

	/// <summary>
	/// A while is used rather than an if, so one long frame fires every event it passed, in order.
	/// _next only grows, so each event fires once. With 1/60 s frames the last event comes after
	/// roughly 120 frames.
	/// </summary>
	void Update() {
		_time += Time.deltaTime;
		while (_next < Times.Length && _time >= Times[_next]) SendMessage(Events[_next++]);
	}
}
