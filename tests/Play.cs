/*
 * Wraps Player.Run for the tests: each run gets its own temporary prefs file, passed as --prefs
 * ahead of the steps, and the helpers pull scene names, prefs, texts and show-line fields out of
 * the printed lines. The assembly attribute makes the tests run one at a time.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the player in-process as a person would, on a prefs file of the test's own.
static class Play
{
	internal static List<string> Run(string prefs, params string[] steps) {
		string file = Path.GetTempFileName();
		File.WriteAllText(file, prefs ?? "");
		List<string> lines = Player.Run(new[] { "--prefs", file }.Concat(steps).ToArray());
		// The file is deleted after the run, so saved prefs can only be checked through the pref
		// lines the run printed.
		File.Delete(file);
		Assert.DoesNotContain(lines, l => l.StartsWith("error"));
		return lines;
	}

	internal static string[] Scenes(List<string> lines) { return lines.Where(l => l.StartsWith("scene ")).Select(l => l.Substring(6)).ToArray(); }
	internal static string Last(List<string> lines) { return Scenes(lines).Last(); }
	internal static string Pref(List<string> lines, string key) {
		// The first word is the type, int or float; keys containing spaces, such as Act 1
		// 1highScore, still match because spaces go into the pattern as they are.
		string line = lines.FirstOrDefault(l => Regex.IsMatch(l, "^pref \\w+ " + key + " = "));
		return line == null ? null : line.Substring(line.IndexOf(" = ") + 3);
	}
	internal static string Text(List<string> lines, string name) {
		string line = lines.LastOrDefault(l => l.StartsWith("text " + name + ": "));
		// Skips the 5 characters of "text " plus the 2 of ": ".
		return line == null ? null : line.Substring(name.Length + 7);
	}

	// The nth "show NAME" line.
	internal static string Show(List<string> lines, string name, int nth = 0) { return lines.Where(l => l.StartsWith("show " + name + " position")).ElementAt(nth); }

	// A vector field of a show line: position, angles, scale or velocity.
	internal static float[] Vec(string show, string field) {
		// A missing third component comes out as 0.
		Match m = Regex.Match(show, field + " \\(([-\\d.]+), ([-\\d.]+)(?:, ([-\\d.]+))?\\)");
		return Enumerable.Range(1, 3).Select(i => m.Groups[i].Success ? float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture) : 0f).ToArray();
	}

	/// <summary>
	/// Only the first word after the field is taken, so texts of several words need Text instead.
	/// </summary>
	internal static string Word(string show, string field) { return Regex.Match(show, field + " (\\S+)").Groups[1].Value; }
	internal static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
}
