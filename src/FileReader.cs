/// <summary>
/// Reads a file with one item per line and parses lines to 
/// objects using a lambda function 
/// Skips empty lines and # lines as comments
/// </summary>

using System;
using System.Collections.Generic;

using UnityEngine;

public class FileReader<T> where T : class {

	public delegate T LineParser(string line);

	public static T[] Parse(string path, LineParser lineParser, int maxLength) {
		return ParseList(path, lineParser, maxLength).ToArray();
	}

	public static T[] Parse(string path, LineParser lineParser) {
		return ParseList(path, lineParser, -1).ToArray();
	}

	public static List<T> ParseList(string path, LineParser lineParser) {
		return ParseList(path, lineParser, -1);
	}

	public static List<T> ParseList(string path, LineParser lineParser, int maxLength) {

		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null) {
			throw new Exception("There is file to parse at " + path);
		}
		
		List<T> result = new List<T>();
		string[] lines = asset.text.Split('\n');
		// If maxlength i set we only consider that many lines
		int max = (maxLength > 0 ? Mathf.Min(lines.Length, maxLength + 1) : lines.Length);
		for (int i = 0; i < max; i++)
		{
			// Trim also drops the carriage return that CRLF files leave after splitting on '\n'.
			string line = lines[i].Trim();
			if (line == string.Empty || line.StartsWith("#")) {
				continue;
			}
			T item = lineParser(line);
			if (item == null) {
				// A null from the parser logs the 1-based line number and skips that line.
				Debug.LogError("Wrong line in " + path + ":" + (i+1));
			} else {
				result.Add(item);
			}
		}
		return result;
	}
}
