/*
 * Keeps one world's colors, level count and per-level progress, where progress is a string with
 * one state character per level. Setting LevelsStates turns an empty value into a single Active
 * entry and recomputes StarsEarned. SetCurrentLevelBeated builds the next state string for
 * CurrentLevelIndex without storing it, and IsCurrentLevelBeated reads that same character.
 */
using System.Linq;
using com.evnetec.minigames.level;
using UnityEngine;

namespace com.evnetec.minigames.data {
    /** Holds data associated with an specific world */
    public class WorldData {
        // Colors associated with the world. They are usually stored on the PlayerPrefs.
        public Color GUIMainColor;
        public Color GridMainColor;
        public Color GridSecondColor;
        public Color BoardMainColor;
        public Color BoardSecondColor;
        public int StarsEarned;
        public int LevelCount;
        public int CurrentLevelIndex { get; internal set; }
        private string _levelsStates;
        /**
         * Character flags of levels. X = Locked, 0 = Not beated, 1-3 = Number of stars
         */
        public string LevelsStates {
            get { return _levelsStates; }
            internal set {
                _levelsStates = !string.IsNullOrEmpty(value) ? value : LevelState.Active.ToString();
                StarsEarned = CountStars(_levelsStates);
            }
        }

        /** Counts the number of stars for the specified level state string */
        private static int CountStars(string levelsStates) {
            var sum = 0;
            sum += levelsStates.Count(x => x == LevelState.BeatedThreeStars) * 3;
            sum += levelsStates.Count(x => x == LevelState.BeatedTwoStars) * 2;
            sum += levelsStates.Count(x => x == LevelState.BeatedOneStar);
            return sum;
        }

        /// <summary>
        /// Returns null when the stored stars already reach the new count, so a worse replay
        /// changes nothing. A first win unlocks more: at index 0 the string is padded with Active
        /// to length 4, elsewhere one Active entry is appended.
        /// </summary>
        internal string SetCurrentLevelBeated(int stars) {
            var charArray = LevelsStates.ToCharArray();
            var current = charArray[CurrentLevelIndex];
            if(LevelState.NumericValue(current) >= stars) return null;
            var firstBeated = current == LevelState.Active;
            charArray[CurrentLevelIndex] = LevelState.BeatedWithStars(stars);
            var result = new string(charArray);
            if (!firstBeated) return result;
            if (CurrentLevelIndex != 0) result += LevelState.Active;
            else result = result.PadRight(4, LevelState.Active);
            return result;
        }

        public bool IsCurrentLevelBeated {
            get {
                var state = LevelsStates[CurrentLevelIndex];
                return state != LevelState.Active && state != LevelState.Inactive;
            }
        }
    }
}
