// Stand-in for the I2 Localization asset, which no registry serves: a term's text from src/terms.csv.
using System;
using System.IO;
using System.Linq;

namespace I2.Loc {

	public static class ScriptLocalization {
		public static string Get(string term) {
			string line = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "terms.csv")).First(l => l.StartsWith(term + ","));
			return line.Substring(term.Length + 1);
		}
	}
}
