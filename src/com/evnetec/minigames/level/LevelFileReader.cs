/*
 * Loads a level text resource once and returns each level as LevelData by index. An index counts
 * only the lines left after trimming.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.evnetec.minigames.level {
    /** Parses levels from a level file */
	public class LevelFileReader
	{
	    private string[] _lines;

	    public void Load(string filename) {
            var textAsset = Resources.Load(filename) as TextAsset;
	        if (textAsset == null) throw new Exception("There is no level file called " + filename + "!");
            var original = textAsset.text.Split('\n');
            var list = new List<string>();
            foreach (var line in original) {
                var trim = line.Trim();
                // Blank lines and lines starting with # are dropped, so they do not shift level
                // indices.
                if (string.IsNullOrEmpty(trim) || trim.StartsWith("#")) continue;
                list.Add(trim);
            }
            _lines = list.ToArray();
	    }

		public bool ParseLine(int index, out LevelData levelData) {
		    levelData = new LevelData();
		    if (index < 0 || index >= _lines.Length) return false;
			var values = _lines[index].Split('\t');
			// A line needs at least five tab-separated fields: rows, columns, movements, model
			// data and player data. Extra fields are ignored, and a non-numeric count makes
			// int.Parse throw.
			if (values.Length < 5) {
                Debug.LogError("Wrong line on level file. Line: " + _lines[index]);
                return false;
            }
			levelData.Rows = int.Parse(values[0]);
			levelData.Cols = int.Parse(values[1]);
			levelData.Movements = int.Parse(values[2]);
			levelData.ModelData = values[3];
			levelData.PlayerData = values[4];
			return true;
		}
	}
}
