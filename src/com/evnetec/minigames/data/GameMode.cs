/*
 * One game mode's worlds and progress. The worlds are loaded from a resource path built from the
 * mode name, with saved level states restored. The current level index and level states are saved
 * through GameController's Persistence whenever they are set. Beating a level can unlock the next
 * world with three active level slots.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using System;

namespace com.evnetec.minigames.data {
    [Serializable]
    public class GameMode {
        public string Name;
        public string SceneName;
        public bool ShowStars;
        public int WorldLevelLimit;

        private int _lastUnlockedWorld;
        /// <summary>
        /// The setter saves the value; LoadWorldFile writes the field directly to avoid writing it
        /// back.
        /// </summary>
        public int LastUnlockedWorldIndex { get { return _lastUnlockedWorld; } private set {
                _lastUnlockedWorld = value;
                GameController.Instance.Persistence.SetLastUnlockedWorld(Name, value);
        } }

        public WorldData[] WorldDataList { get; private set; }

        public WorldData SelectedWorldData {
            get { return WorldDataList[SelectedWorldIndex]; }
        }

        public int SelectedWorldIndex { get; set; }

        /// <summary>
        /// For world index 0 the path is Name + "/levels/world_1".
        /// </summary>
        public string CurrentLevelFile {
            get { return Name + "/levels/world_" + (SelectedWorldIndex + 1); }
        }

        public void LoadWorldFile(Persistence persistence) {
            _lastUnlockedWorld = persistence.GetLastUnlockedWorld(Name);

            WorldListFileReader reader = new WorldListFileReader();
            // With -1, the world-limit check in SetCurrentLevelBeated does not apply.
            WorldLevelLimit = -1;
            WorldDataList = reader.Load(Name + "/worlds", WorldLevelLimit);

            // Every world starts at level index 0. The stored current level index is not read back
            // here.
            for (int i = 0; i < WorldDataList.Length; i++) {
                WorldDataList[i].CurrentLevelIndex = 0;
                WorldDataList[i].LevelsStates = persistence.GetLevelsState(Name, i);
            }
        }

        public void SetCurrentLevelBeated(int stars) {
            string levelsState = SelectedWorldData.SetCurrentLevelBeated(stars);
            // A null result from the world means there is nothing to save or unlock.
            if (levelsState == null) {
                return;
            }
            CurrentWorldLevelsState = levelsState;

            // Stops unless the state string is longer than the world's level count, and also stops
            // when a positive world limit has been reached.
            if (levelsState.Length <= SelectedWorldData.LevelCount
                    || (WorldLevelLimit > 0 && SelectedWorldIndex >= (WorldLevelLimit - 1)))
	        {
                return;
            }

            int nextWorldIndex = SelectedWorldIndex + 1;
            // Skips worlds already at or below the last unlocked index, and indexes past the end
            // of the list.
            if (nextWorldIndex <= LastUnlockedWorldIndex 
                    || nextWorldIndex >= WorldDataList.Length) {
                return;
            }

            WorldData nextWorldData = WorldDataList[nextWorldIndex];
            // Skips a next world whose saved state string already has more than one character.
            if (nextWorldData.LevelsStates.Length > 1) {
                return;
            }

            UnlockWorld(nextWorldData, nextWorldIndex);
        }

        private void UnlockWorld(WorldData world, int worldIndex) {
            LastUnlockedWorldIndex = worldIndex;
            // Gives the newly unlocked world three characters of the active level state, and saves
            // them.
            world.LevelsStates = String.Empty.PadRight(3, LevelState.Active);
            GameController.Instance.Persistence.SetLevelsState(Name, worldIndex, world.LevelsStates);
        }

        public int CurrentLevelIndex {
            get {  return SelectedWorldData.CurrentLevelIndex; }
            internal set {
                SelectedWorldData.CurrentLevelIndex = value;
                GameController.Instance.Persistence.SetCurrentLevelIndex(
                        Name, SelectedWorldIndex, value);
            }
        }

        internal string CurrentWorldLevelsState {
            set {
                SelectedWorldData.LevelsStates = value;
                GameController.Instance.Persistence.SetLevelsState(
                        Name, SelectedWorldIndex, value);
            }
        }
    }
}
