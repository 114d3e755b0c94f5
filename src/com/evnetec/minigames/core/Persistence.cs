/*
 * PlayerPrefs wrapper for saved progress and settings. Keys for each mode and world are built by
 * concatenation. For mode key M and world 0, the level states key is "M.world_0.levels_state".
 * Flags are stored as ints, with any nonzero value reading as true.
 */
using UnityEngine;

namespace com.evnetec.minigames.core {
    public class Persistence {
        private const string WorldKey = ".world_";
        private const string LevelsStateKey = ".levels_state";
        private const string CurrentLevelIndexKey = ".level_index";

        private const string LastUnlockedWorldKey = ".last_unlocked_world";

        private const string MusicMutedKey = "music_muted";
        private const string SoundMutedKey = "sound_muted";
        
        private const string PlayCountKey = "playcount";

        private const string RatedKey = "rated";

        /// <summary>
        /// A world whose states were never saved gets PlayerPrefs' default string.
        /// </summary>
        public string GetLevelsState(string modeKey, int worldIndex) {
            return PlayerPrefs.GetString(modeKey + WorldKey + worldIndex + LevelsStateKey);
        }

        public void SetLevelsState(string modeKey, int worldIndex, string value) {
            PlayerPrefs.SetString(modeKey + WorldKey + worldIndex + LevelsStateKey, value);
        }

        public int GetCurrentLevelIndex(string modeKey, int worldIndex) {
            return PlayerPrefs.GetInt(modeKey + WorldKey + worldIndex + CurrentLevelIndexKey);
        }

        public void SetCurrentLevelIndex(string modeKey, int worldIndex, int value) {
            PlayerPrefs.SetInt(modeKey + WorldKey + worldIndex + CurrentLevelIndexKey, value);
        }

        /// <summary>
        /// Unset keys read as PlayerPrefs' default of 0, so world 0 counts as the last unlocked
        /// world until another is saved.
        /// </summary>
        public int GetLastUnlockedWorld(string modeKey) {
            return PlayerPrefs.GetInt(modeKey + LastUnlockedWorldKey);
        }

        public void SetLastUnlockedWorld(string modeKey, int value) {
            PlayerPrefs.SetInt(modeKey + LastUnlockedWorldKey, value);
        }

        public bool MusicMuted {
            get { return PlayerPrefs.GetInt(MusicMutedKey) != 0; }
            set { PlayerPrefs.SetInt(MusicMutedKey, value ? 1 : 0); }
        }

        public bool SoundMuted {
            get { return PlayerPrefs.GetInt(SoundMutedKey) != 0; }
            set { PlayerPrefs.SetInt(SoundMutedKey, value ? 1 : 0); }
        }

        public int PlayCount {
            get { return PlayerPrefs.GetInt(PlayCountKey); }
            set { PlayerPrefs.SetInt(PlayCountKey, value); }
        }

        public bool Rated {
            get { return PlayerPrefs.GetInt(RatedKey) != 0; }
            set { PlayerPrefs.SetInt(RatedKey, value ? 1 : 0); }
        }

        /// <summary>
        /// Deletes every PlayerPrefs key, including the mute, play count and rated settings, not
        /// only progress.
        /// </summary>
        public void Clear() {
            PlayerPrefs.DeleteAll();
        }

        /// <summary>
        /// Writes pending PlayerPrefs changes to disk.
        /// </summary>
        public void Save() {
            PlayerPrefs.Save();
        }
    }
}
