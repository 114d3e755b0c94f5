/*
 * Scene-persistent singleton holding the game modes, the current mode, world and level selection,
 * persistence and scene navigation. World and level queries are forwarded to the selected
 * GameMode. Selecting a world also pushes that world's colors into the static Options that blocks
 * read. Awake loads every mode's saved progress and increments the play count.
 */
using com.evnetec.minigames.data;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.util;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.evnetec.minigames.core {
    [Prefab("[Game Controller]")]
    public class GameController : Singleton<GameController> {
        public StarSystem StarSystem;
        public DialogManager DialogManager;
        public Transform SystemAnalytics;
        
        public GameMode[] Modes;

        public Transform RatingChecker;
        private RatingChecker _ratingChecker;

        /// <summary>
        /// The title properties are 1-based for display. World index 1 and level index 2 give
        /// LevelTitle "2-3".
        /// </summary>
        public static string ModeTitle {
            get { return GameController.Instance.SelectedMode.Name;  }
        }

        public static string WorldTitle { 
            get { return "world " + (GameController.Instance.SelectedWorldIndex + 1);  }
        }

        public static string LevelTitle {
            get { return (Instance.SelectedWorldIndex + 1)+"-"+(Instance.CurrentLevelIndex + 1); }
        }

        public static string LevelFullTitle {
            get { return ModeTitle + " " + LevelTitle; }
        }

        private int _selectedModeIndex;

        public Persistence Persistence { get; private set; }

        private void Awake() {
            // Kept alive across scene loads so selection and progress survive.
            DontDestroyOnLoad(gameObject);
            Persistence = new Persistence();
            // The stored count starts at 0 when no value exists, so the first launch records 1.
            Persistence.PlayCount++;
            foreach(GameMode gameMode in Modes) {
                gameMode.LoadWorldFile(Persistence);
            }

            // The rating checker is created only until the game is marked as rated. While it is
            // absent, CheckRating returns false.
            if (!Persistence.Rated) {
                CreateRateChecker();
            }

            HOTween.Init(true);

            // Debug builds keep the POC component; other builds remove it.
            if (Debug.isDebugBuild) {
                return;
            }
            POC poc = GetComponent<POC>();
            if (poc != null) {
                Destroy(poc);
            }
        }

        private void ResetPersistentValues() {
            Persistence.Clear();
        }

        /// <summary>
        /// With 10 levels, index 9 is the last level.
        /// </summary>
        public bool IsLastLevel {
            get { return (CurrentLevelIndex + 1 >= SelectedWorldData.LevelCount); }
        }

        public void NextLevel() {
            // After the last level of the world the index stays, and level selection opens.
            if(IsLastLevel) {
                GotoLevelSelection();
                return;
            }
            CurrentLevelIndex++;
        }

        public void GotoMainScreen() {
            SceneManager.LoadScene("1. Main Screen");
        }

        public void GotoLevelSelection() {
            SceneManager.LoadScene("2. Level Selection");
        }

        public void GotoLevelSelection(int mode) {
            SelectedModeIndex = mode;
            GotoLevelSelection();
        }

        public void LoadLevel(int levelID) {
            // Kills all running tweens before the scene change so none keeps driving objects from
            // the old scene.
            HOTween.Kill();
            CurrentLevelIndex = levelID;

            GameMode mode = Modes[SelectedModeIndex];
            SceneManager.LoadScene(mode.SceneName);
        }

        public void Exit() {
            Application.Quit();
        }

        public bool BackPressed() {
            return DialogManager.BackPressed();
        }

        public GameMode SelectedMode {
            get { return Modes[_selectedModeIndex]; }
        }

        /// <summary>
        /// The setter clamps the stored value before storing it.
        /// </summary>
        private int SelectedModeIndex { 
            get { return _selectedModeIndex; }
            set { _selectedModeIndex = Mathf.Clamp(value, 0, Modes.Length); }
        }

        /// <summary>
        /// Stored per world in the selected mode. The setter also saves the value through the mode.
        /// </summary>
        public int CurrentLevelIndex {
            get { return SelectedMode.CurrentLevelIndex; }
            private set { SelectedMode.CurrentLevelIndex = value; }
        }

        private string LevelsStates {
            set { SelectedMode.CurrentWorldLevelsState = value; }
        }

        public WorldData[] WorldDataList {
            get { return SelectedMode.WorldDataList; }
        }

        public WorldData SelectedWorldData {
            get { return SelectedMode.SelectedWorldData; }
        }

        /// <summary>
        /// Besides selecting the world, this applies the world's header and block colors to
        /// Options. Blocks use the new colors the next time their side is set.
        /// </summary>
        public int SelectedWorldIndex {
            get {  return SelectedMode.SelectedWorldIndex; }
            set {
                SelectedMode.SelectedWorldIndex = value;

                WorldData data = SelectedWorldData;
                Options.HeaderColor = data.GUIMainColor;
                Options.BlockFrontColor = data.BoardMainColor;
                Options.BlockBackColor = data.BoardSecondColor;
            }
        }

        public void SetCurrentLevelBeated(int stars) {
            SelectedMode.SetCurrentLevelBeated(stars);
        }

        /// <summary>
        /// Returns false when no rating checker exists. Otherwise the checker decides.
        /// </summary>
        public bool CheckRating(bool ingame) {
            return _ratingChecker != null && 
                    _ratingChecker.Check(this, ingame);
        }

        private void CreateRateChecker() {
            Transform checker = Instantiate(RatingChecker);
            checker.parent = transform;
            _ratingChecker = checker.GetComponent<RatingChecker>();
        }
    }
}
