/*
 * Keeps key=value settings in INI sections in Setting.ini in the program's folder. Each call reads
 * the whole file, and each write rewrites all of it.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace brateRix.common {
	/// <summary>Reads and writes Setting.ini beside the program.</summary>
	public static class IniFile {
		public static string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Setting.ini");

		public static string IniReadValue(string section, string key) {
			string current = null;
			foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0]) {
				string l = line.Trim();
				// Lines are trimmed first. Keys are matched by their "key=" prefix, so a value
				// keeps any further '=' ("a=b" reads back whole). A missing file, section or key
				// gives "".
				if (l.StartsWith("[") && l.EndsWith("]"))
					current = l.Substring(1, l.Length - 2);
				else if (current == section && l.StartsWith(key + "="))
					return l.Substring(key.Length + 1);
			}
			return "";
		}

		public static void IniWriteValue(string section, string key, string value) {
			List<string> lines = new List<string>(File.Exists(path) ? File.ReadAllLines(path) : new string[0]);
			// Section names match exactly after trimming. A section that is missing is appended at
			// the end of the file.
			int sectionAt = lines.FindIndex(l => l.Trim() == "[" + section + "]");
			if (sectionAt < 0) {
				lines.Add("[" + section + "]");
				sectionAt = lines.Count - 1;
			}
			int i = sectionAt + 1;
			// The scan stops at the next section header, so i ends up at that header or at the end
			// of the file, and a new key is inserted there.
			for (; i < lines.Count && !lines[i].Trim().StartsWith("["); i++) {
				if (lines[i].Trim().StartsWith(key + "=")) {
					lines[i] = key + "=" + value;
					File.WriteAllLines(path, lines);
					return;
				}
			}
			lines.Insert(i, key + "=" + value);
			File.WriteAllLines(path, lines);
		}
	}
}
