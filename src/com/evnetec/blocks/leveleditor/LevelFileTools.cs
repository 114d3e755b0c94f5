/*
 * Reads and writes the editor's level text files, which hold tab-separated lines of rows, cols,
 * movements, model string and player string. ParseFile skips blank lines and lines starting with
 * #. ConvertFile copies the level lines of a raw world file to a target. UpdateWorldFile and Load
 * write and read one world's line in a world list, and the two checks report pairs of levels whose
 * boards match directly or inverted.
 */
namespace com.evnetec.blocks.leveleditor {
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text.RegularExpressions;
	using UnityEngine;

	public class LevelFileTools {
		/// <summary>
		/// Receives each kept line trimmed, together with its zero-based index in the file.
		/// </summary>
		private delegate void LineParser (string content, int line);
		private struct LineData {
			public int Rows;
			public int Cols;
			public string ModelData;
			public string PlayerData;
			public int Movements;
			public int Line;
		}

		public int ConvertFile (string origin, string target) {
			var content = new List<string>();

			if (!ParseFile(origin, true, true, (line, i) => {
				content.Add(line);
			})) { return -1; }
			
			// Returns the number of non-comment, non-empty level lines, or -1 if the origin is
			// missing or empty.
			File.WriteAllLines(target, content);
			return content.Count;
		}

		public void UpdateWorldFile (string target, int worldIndex, int levelCount, string headerColor, string boardFrontColor, string boardBackColor) {
			if (!File.Exists(target)) {
				Debug.LogWarning("File doesn't exists, creating a new one. " + target);
			}

			var lines = File.Exists(target) ? File.ReadAllLines(target) : new string[0];
			// A new or empty list starts with a # header naming the columns.
			var output = (lines.Length > 0) ? new List<string>(lines) : new List<string> { "#levels\theader\tboard1\tboard2" };
			// With a # header, world n sits at line index n, right after the header; without one,
			// world n sits at index n - 1.
			var offset = output[0].StartsWith("#") ? 0 : 1;

			var index = worldIndex - offset;
			// Pads with empty lines up to the index: 2 lines and index 4 add 3, giving 5 lines.
			if (output.Count <= index) {
				var remaining = index - output.Count;
				for (int i = 0; i < remaining + 1; i++) {
					output.Add(string.Empty);
				}
			}

			output[index] = string.Format("{0}\t{1}\t{2}\t{3}", levelCount, headerColor, boardFrontColor, boardBackColor);
			File.WriteAllLines(target, output);
		}

		public bool Load (string target, int worldIndex, ref string headerColor, ref string boardFrontColor, ref string boardBackColor) {
			if (!File.Exists(target)) { Debug.LogWarning("File doesn't exists: " + target); return false; }
			var lines = File.ReadAllLines(target);
			if (lines.Length == 0) { return false; }
			var offset = lines[0].StartsWith("#") ? 0 : 1;

			var index = worldIndex - offset;
			if (index >= lines.Length) { return false; }
			
			// Splits on runs of spaces or tabs; the first token is the level count, and the next
			// three are the header, front and back colours.
			var regex = new Regex(@"([^ \t]+)");
			var matchedValues = regex.Matches(lines[index]);
			// Padding lines and short lines have fewer than four tokens, so the colour fields stay
			// untouched.
			if (matchedValues.Count < 4) { return false; }
			headerColor = matchedValues[1].Value;
			boardFrontColor = matchedValues[2].Value;
			boardBackColor = matchedValues[3].Value;
			return true;
		}

		/// <summary>
		/// Compares each pair of levels in one file once; returns null when the file is missing or
		/// empty.
		/// </summary>
		public string[] CheckEquivalenceWorld (string worldFile) {
			var levels = ReadLevels(worldFile);
			if (levels == null) { return null; }

			var equivalences = new List<string>();

			for (int i = 0; i < levels.Count; i++) {
				var level = levels[i];
				for (int j = i + 1; j < levels.Count; j++) {
					var level2 = levels[j];
					if (!AreEquivalent(level, level2)) { continue; }
					equivalences.Add(string.Format("lines {0} and {1} are equivalent:\n\t{0}: {2} {3}\n\t{1}: {4} {5}",
					                               level.Line, level2.Line, level.ModelData, level.PlayerData, level2.ModelData, level2.PlayerData));
				}
			}
			return equivalences.ToArray();
		}

		private List<LineData> ReadLevels (string worldFile) {
			var levels = new List<LineData>();
			
			if (!ParseFile(worldFile, true, true, (l, i) => {
				var values = BreakLine(l);
				// Lines with fewer than five tab-separated fields are not levels and are skipped.
				if (values.Length < 5) { return; }
				levels.Add(new LineData {
					Rows = Convert.ToInt32(values[0]),
					Cols = Convert.ToInt32(values[1]),
					Movements = Convert.ToInt32(values[2]),
					ModelData = values[3],
					PlayerData = values[4],
					Line = i + 1
				});
			})) { return null; }
			return levels;
		}

		/// <summary>
		/// Equivalent means the same size and movement count, with both the model and the player
		/// strings equal or each other's inverse.
		/// </summary>
		private bool AreEquivalent (LineData level, LineData level2) {
			if (level.Rows != level2.Rows || level.Cols != level2.Cols || level.Movements != level2.Movements) { return false; }
			return CheckEquivalence(level.ModelData, level2.ModelData) && CheckEquivalence(level.PlayerData, level2.PlayerData);
		}

		private bool CheckEquivalence (string value1, string value2) {
			if (value1 == value2) { return true; }
			var size = value1.Length;
			// ~ flips all 32 bits, so "0110" (6) becomes a 32-digit string ending in 1001; keeping
			// the last size digits gives "1001", which matches the inverted board.
			value1 = Convert.ToString(~Convert.ToInt32(value1, 2), 2);
			if (value1.Length > size) {
				value1 = value1.Substring(value1.Length - size);
			}
			return value1 == value2;
		}

		/// <summary>
		/// Compares every pair of levels over the mode's raw world files, origin/mode_world_n.txt
		/// for n from 1 while they exist; null when there is none.
		/// </summary>
		public string[] CheckForSameLevelsOnMode (string origin, string modeName) {
			var worlds = new List<List<LineData>>();
			string worldFile;
			// World numbers start at 1 and the scan stops at the first missing file; an empty file
			// still counts, as an empty list.
			while (File.Exists(worldFile = string.Format("{0}/{1}_world_{2}.txt", origin, modeName, worlds.Count + 1))) {
				worlds.Add(ReadLevels(worldFile) ?? new List<LineData>());
			}
			if (worlds.Count == 0) { return null; }

			var equivalences = new List<string>();
			for (int w = 0; w < worlds.Count; w++) {
				for (int w2 = w; w2 < worlds.Count; w2++) {
					for (int i = 0; i < worlds[w].Count; i++) {
						var level = worlds[w][i];
						// Within one world, j starts after i, so no level is paired with itself or
						// compared twice; across worlds, every pair is compared.
						for (int j = (w == w2 ? i + 1 : 0); j < worlds[w2].Count; j++) {
							var level2 = worlds[w2][j];
							if (!AreEquivalent(level, level2)) { continue; }
							equivalences.Add(string.Format("world {0} line {1} and world {2} line {3} are equivalent:\n\t{1}: {4} {5}\n\t{3}: {6} {7}",
							                               w + 1, level.Line, w2 + 1, level2.Line, level.ModelData, level.PlayerData, level2.ModelData, level2.PlayerData));
						}
					}
				}
			}
			return equivalences.ToArray();
		}

		/// <summary>
		/// Returns false after a warning when the file is missing or has no lines; lines that are
		/// empty after trimming or start with # are not passed on.
		/// </summary>
		private bool ParseFile (string worldFile, bool stopIfNotExist, bool stopIfEmpty, LineParser lineParser) {
			if (stopIfNotExist && !File.Exists(worldFile)) { Debug.LogWarning("File doesn't exists: " + worldFile); return false; }
			var lines = File.ReadAllLines(worldFile);
			if (stopIfEmpty && lines.Length == 0) { Debug.LogWarning("Empty file: " + worldFile); return false; }
			for (int i = 0; i < lines.Length; i++) {
				string line = lines[i].Trim();
				if (line == string.Empty || line.StartsWith("#")) { continue; }
				lineParser(line, i);
			}
			return true;
		}

		private string[] BreakLine (string line) {
			return line.Split('\t');
		}
	}
}
