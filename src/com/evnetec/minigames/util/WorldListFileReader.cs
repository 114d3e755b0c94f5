/*
 * Turns world list text into WorldData records by giving FileReader a per-line parser. A line
 * needs at least four whitespace-separated tokens: a level count and three hex RGB colours.
 * Shorter lines yield null, and a non-numeric count makes int.Parse throw.
 */
using System;
using System.Text.RegularExpressions;
using com.evnetec.minigames.data;
using UnityEngine;

namespace com.evnetec.minigames.util
{
    public class WorldListFileReader
    {
        public WorldData[] Load(string levelSelectionFile, int maxLength)
        {
            return FileReader<WorldData>.Parse(levelSelectionFile, ParseLine, maxLength);
        }

        private static WorldData ParseLine(string line)
        {
            var result = new WorldData();
            var regex = new Regex(@"([^ \t]+)");
            var match = regex.Matches(line);
            
            if (match.Count < 4)
                return null;

            result.LevelCount = int.Parse(match[0].Value);
            result.GUIMainColor = ParseColor(match[1].Value);
            result.BoardMainColor = ParseColor(match[2].Value);
            result.BoardSecondColor = ParseColor(match[3].Value);

            return result;
        }

        private static Color ParseColor(string attribute)
        {
            var value = Convert.ToUInt32(attribute, 16);
            // Reads the low 24 bits as RRGGBB. For example, FF8000 gives (1, about 0.5, 0). Higher
            // bits are ignored, and alpha stays 1.
            return new Color((value >> 16 & 0xFF) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
        }
    }
}
