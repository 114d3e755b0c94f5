/*
 * Runs one puzzle level at a time. Start loads the selected mode's level file, wires the screens
 * and board presses, and loads the current level. CanStart unlocks play or first shows the
 * tutorial. Every press is pushed onto Moves and the boards are compared; a match records stars,
 * sends analytics and shows the result sequence, then the ending screen. Subclasses supply Type,
 * star count, reset and back handling.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.Analytics;
using com.evnetec.blocks;
using com.evnetec.blocks.tutorial;
using com.evnetec.minigames.board;
using com.evnetec.minigames.core;
using com.evnetec.minigames.screens;
using com.evnetec.minigames.util;

namespace com.evnetec.minigames.level {
    public abstract class AbstractLevel : MonoBehaviour {
        public Board ModelBoard;
        public PlayerBoard PlayerBoard;
        public BoardController BoardController;
        public ObjectPool BlockPool;
        public GameObject[] StartListeners;
        public LevelStartScreen StartScreen;
        public LevelEndingScreen EndingScreen;
        public ResultSequence ResultSequence;
        public Transform Tutorial;

        /// <summary>
        /// Locked makes the back key do nothing. It is raised before a level starts, while paused,
        /// after a win and during an undo press.
        /// </summary>
        public bool Locked { get; protected set; }
        public bool Playing { get; private set; }
        private bool _paused;
        
        /// <summary>
        /// Pausing is ignored unless a level is playing; unpausing always goes through. ForcePause
        /// and LoadNextLevel write _paused directly and skip this check.
        /// </summary>
        public bool Paused {
            get { return _paused; }
            private set {
                if (value && !Playing) return;
                _paused = value;
            }
        }

        /// <summary>
        /// Holds the address of every press in order. Its count is the score sent to analytics on a
        /// win.
        /// </summary>
        protected readonly Stack<Address> Moves = new Stack<Address>();

        protected LevelData LevelData;
        private LevelFileReader _levelFileReader;
        private GameController _gameController;
        
        private static readonly Dictionary<string, object> AnalyticsParams = new Dictionary<string, object>();
        /// <summary>
        /// Uses one-based world and level numbers with zero padding. World index 0 and level index
        /// 4 give Type followed by _01.005.
        /// </summary>
        private const string AnalyticsEventFormat = "{0}_{1:00}.{2:000}";
        protected abstract string Type { get; }

        protected void Start()
        {
            Locked = true;
            Playing = false;
            _gameController = Singleton<GameController>.Instance;
            EndingScreen.gameObject.SetActive(false);
            StartScreen.gameObject.SetActive(true);
            _levelFileReader = new LevelFileReader();
            // Load throws when the file is missing, which stops Start before any screen events are
            // wired.
            _levelFileReader.Load(_gameController.SelectedMode.CurrentLevelFile);
            StartScreen.CanStart += StartCurrentLevel;
            EndingScreen.NextLevel += LoadNextLevel;
            EndingScreen.ReplayLevel += ShowCurrentLevel;
            EndingScreen.Exit += Quit;
            BoardController.OnPress += address => NewMovement(address);
            LoadCurrentLevel();
        }

        protected virtual void SetupBoard() {
            Moves.Clear();
            BlockPool.Reset();
            ModelBoard.CreateBoard(new BoardData(LevelData.Rows, LevelData.Cols, LevelData.ModelData));
            PlayerBoard.CreateBoard(new BoardData(LevelData.Rows, LevelData.Cols, LevelData.PlayerData));
        }

        private void StartCurrentLevel() {
            if (TryToShowTutorial()) return;
            DoStartCurrentLevel();
        }

        private void DoStartCurrentLevel()
        {
            Locked = false;
            Playing = true;
        }

        // Returns if its the winning move
        protected virtual bool NewMovement(Address address) {
            Moves.Push(address);
            if (!CompareBoards()) return false;
            Won();
            return true;
        }
        
        // Returns whether I won or not
        protected bool CompareBoards() {
            // The win test is an exact match between the player board's characters and the model
            // string from the level file.
            return new string(PlayerBoard.Data.Data).Equals(LevelData.ModelData);
        }

        protected virtual void Won() {
            Locked = true;
            Playing = false;
            var starsEarned = CalcStars();
            _gameController.SetCurrentLevelBeated(starsEarned);
            AnalyticsLevelCompleted(Moves.Count);
            // The last argument is true on every fifth level: index 4 gives 5 % 5 == 0, while
            // index 5 gives 6 % 5 == 1.
            ResultSequence.Win(() => EndingScreen.Show(_gameController.IsLastLevel, starsEarned, (_gameController.CurrentLevelIndex + 1) % 5 == 0));
        }

        public bool Beated { get { return _gameController.SelectedWorldData.IsCurrentLevelBeated; } }

        // The player beated the last level of the last world. So, the game ended.
        private void EndGame() {
            Quit();
        }

		public void TogglePause() {
		    if (!Playing) return;
            Paused = !Paused;
		    Locked = Paused;
		}

		public void ResetLevel() {
			Paused = false;
            Locked = true;
            // Input stays locked here, and OnResetLevel runs with Locked set.
            OnResetLevel();
        }

	    public void Quit()
	    {
	        Ads.Show(DoQuit);
	    }

	    private void DoQuit(UnityEngine.Advertisements.ShowResult showResult)
	    {
            _gameController.GotoLevelSelection();
	    }

	    protected abstract void OnResetLevel();

	    protected abstract int CalcStars();

	    protected virtual void OneMatchBack() {
		    // Moves must not be empty, since Stack.Pop throws on an empty stack. Input stays
		    // locked until the board controller invokes the completion callback.
		    var address = Moves.Pop();
            Locked = true;
            BoardController.Press(address, () => Locked = false);
		}

		protected abstract void OnBackPressed();

	    private void LoadCurrentLevel() {
            Locked = true;
            Playing = false;
            // A missing or malformed line for the current index ends the game by quitting to level
            // selection.
            if(!_levelFileReader.ParseLine(_gameController.CurrentLevelIndex, out LevelData)) { EndGame(); return; } // Didn't find the level on file, thus, end game
            ShowCurrentLevel();
	    }

		public void LoadNextLevel() {
		    Locked = true;
		    _paused = false;
		    // After the last level of the world the level is left as Quit leaves it.
		    if (_gameController.IsLastLevel) { Quit(); return; }
		    _gameController.NextLevel();
		    LoadCurrentLevel();
		}

        private void ShowCurrentLevel() {
            // The start screen shows before the boards are built. The level becomes playable only
            // when the screen raises CanStart.
            StartScreen.Show(GameController.LevelFullTitle, LevelData.Movements);
            SetupBoard();
            foreach (var obj in StartListeners) obj.SendMessage("OnLevelStart");
        }

        protected virtual bool TryToShowTutorial() {
            // Only world 0, level 0 shows the tutorial; any other level starts at once.
            if (_gameController.CurrentLevelIndex != 0 || _gameController.SelectedWorldIndex != 0) return false;
            // World 0, level 0: show tutorial
            Locked = true;
            var tutorialInstance = Instantiate(Tutorial);
            tutorialInstance.parent = FindObjectOfType<UIRoot>().transform;
            tutorialInstance.localScale = Vector3.one;
            // Both callbacks start the level. The first also presses the centre cell, row 1 col 1,
            // 0.1 seconds later.
            tutorialInstance.GetComponent<TutorialController>().Show(() => {
                DoStartCurrentLevel();
                // After starting, simulate a touch on the middle
                AnimationUtil.Invoke(0.1f, () => BoardController.Press(new Address { Row = 1, Col = 1 }, true));
            }, DoStartCurrentLevel);
            return true;
        }

        private void Update() {
            if (Input.GetKeyUp(KeyCode.Menu)) {
                if (!Paused) Paused = true;
                return;
            }

            if (!Input.GetKeyUp(KeyCode.Escape)) return;
			// Back is ignored while paused, or while this level or the board controller is locked.
			if (Paused || Locked || BoardController.Locked) return;
		    OnBackPressed();
		}
        
        protected void AnalyticsLevelCompleted(int score) {
            AnalyticsParams.Clear();
            AnalyticsParams["score"] = score;
            Analytics.CustomEvent(string.Format(AnalyticsEventFormat, Type, _gameController.SelectedWorldIndex + 1, _gameController.CurrentLevelIndex + 1), AnalyticsParams);
        }
        
        protected void AnalyticsLevelCompleted() {
            Analytics.CustomEvent(string.Format(AnalyticsEventFormat, Type, _gameController.SelectedWorldIndex + 1, _gameController.CurrentLevelIndex + 1));
        }

        /// <summary>
        /// Losing the app or its focus pauses only a running, unpaused, unlocked level.
        /// </summary>
        private void OnApplicationPause(bool paused) {
            if (!paused || Paused || !Playing || Locked) return;
            ForcePause();
        }

        private void OnApplicationFocus(bool focused) {
            if (focused || Paused || !Playing || Locked) return;
            ForcePause();
        }

        private void ForcePause() {
            _paused = true;
            HOTween.Complete();
        }
    }
}
