// The player host: does the engine player's part on the stand-ins of stubs/. It loads a scene from
// the build's list, runs frames at 30 a second and feeds a person's steps (waits, clicks, taps,
// moves, messages, answers to the rating dialog), printing what a person would see or hear.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Player
{
	const string Usage = "usage: dotnet run --project player -- [--screen WxH] [--prefs FILE] [SCENE] [STEP...]\n"
		+ "steps: wait S | click NAME | tap X Y | move NAME TARGET | send NAME MESSAGE | answer rate|remind|cancel | show NAME";

	/// <summary>
	/// Returns 0 after a full run and 2 when Run throws an ArgumentException for a bad option or
	/// step, printing the message and the usage text to standard error; any other exception is not
	/// caught here.
	/// </summary>
	public static int Main(string[] args) {
		try {
			Run(args, Console.WriteLine);
			return 0;
		} catch (ArgumentException e) {
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine(Usage);
			return 2;
		}
	}

	// One run from a clean engine; the lines it printed, each also handed to echo as it happens.
	public static List<string> Run(string[] args, Action<string> echo = null) {
		// Defaults are a 640 by 960 screen and the prefs file PlayerPrefs.txt in the working
		// directory.
		int i = 0, width = 640, height = 960;
		string prefs = "PlayerPrefs.txt";
		// Options come as name and value pairs and are read only until the first argument that
		// does not begin with "--". For "--screen 320x480 MainMenu click play", width becomes 320,
		// height 480 and i stops at 2.
		for (; i < args.Length && args[i].StartsWith("--"); i += 2) {
			if (i + 1 >= args.Length) throw new ArgumentException("missing value for " + args[i]);
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--screen") {
				string[] wh = args[i + 1].Split('x');
				if (wh.Length != 2 || !int.TryParse(wh[0], out width) || !int.TryParse(wh[1], out height) || width <= 0 || height <= 0)
					throw new ArgumentException("bad screen size " + args[i + 1]);
			} else throw new ArgumentException("unknown option " + args[i]);
		}
		string scene = Scenes.List[0];
		// A scene is taken only if the next argument is exactly a listed name, so a level such as
		// "Act 2 7" must be passed as one quoted argument. Otherwise the first listed scene is
		// loaded and the argument is read as the first step.
		if (i < args.Length && Scenes.List.Contains(args[i])) scene = args[i++];
		string[] steps = args.Skip(i).ToArray();
		// Steps are checked before the engine is reset or prefs are loaded, so a bad command line
		// fails before anything runs.
		Check(steps);

		List<string> lines = new List<string>();
		// Makes every number printed by the scene use the invariant format, with a dot as the
		// decimal mark, whatever the machine's settings.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		Engine.Output = line => {
			lines.Add(line);
			if (echo != null) echo(line);
		};
		Screen.width = width;
		Screen.height = height;
		PlayerPrefs.path = prefs;
		// Prefs are loaded before the scene is built, so the scene's scripts see the saved values
		// from their first frame.
		PlayerPrefs.Load();
		Engine.Scenes = Scenes.List;
		Engine.BuildScene = Scenes.Load;
		Engine.LoadScene(scene);
		// Each step consumes its own word plus Arity values. The loop stops early once a script
		// has quit the engine.
		for (int s = 0; s < steps.Length && !Engine.HasQuit; s += Arity(steps[s]) + 1)
			Step(steps[s], steps.Skip(s + 1).Take(Arity(steps[s])).ToArray());
		// With no steps, the scene runs for ten seconds of frames before the summary is printed.
		if (steps.Length == 0) Frames(10f);

		// The summary comes after the steps: the final scene, then the text of each TextMesh
		// found, then each pref line.
		PlayerPrefs.Save();
		Engine.Output("scene " + Engine.CurrentScene);
		foreach (TextMesh t in (TextMesh[])UnityEngine.Object.FindObjectsOfType(typeof(TextMesh)))
			Engine.Output("text " + t.name + ": " + t.text);
		foreach (string p in PlayerPrefs.Lines()) Engine.Output("pref " + p);
		return lines;
	}

	/// <summary>
	/// A word with no known arity counts as taking no values, so Step reports it as unknown without
	/// swallowing the words that follow it.
	/// </summary>
	static int Arity(string step) {
		switch (step) {
			case "tap": case "move": case "send": return 2;
			case "wait": case "click": case "answer": case "show": return 1;
			default: return 0;
		}
	}

	static void Check(string[] steps) {
		for (int s = 0; s < steps.Length; s += Arity(steps[s]) + 1) {
			float f;
			// Finds a step whose last value would lie past the end. For example, in ["tap","1"],
			// s=0 with arity 2 gives 2 >= 2, which throws "missing value for tap".
			if (s + Arity(steps[s]) >= steps.Length) throw new ArgumentException("missing value for " + steps[s]);
			if (steps[s] == "wait" && !float.TryParse(steps[s + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f)
				|| steps[s] == "tap" && !(float.TryParse(steps[s + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out f)
					&& float.TryParse(steps[s + 2], NumberStyles.Float, CultureInfo.InvariantCulture, out f)))
				throw new ArgumentException("bad number in " + string.Join(" ", steps.Skip(s).Take(Arity(steps[s]) + 1)));
		}
	}

	/// <summary>
	/// Parse cannot fail here because Check has already tried every wait and tap value.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Frames(float seconds) {
		// Rounds to the nearest whole number of frames. With a frame time of 1/30 s, "wait 0.5"
		// runs 15 frames and "wait 0.01" runs none.
		int n = (int)Math.Round(seconds / Engine.FrameTime);
		for (int f = 0; f < n && !Engine.HasQuit; f++) Engine.Frame();
	}

	// One press, held for one frame.
	static void Press(float x, float y) {
		Input.Press(x, y);
		Engine.Frame();
		Input.Release();
	}

	/// <summary>
	/// A missing object prints an error line and gives null, so the step is skipped and the run
	/// goes on.
	/// </summary>
	static GameObject Active(string name) {
		GameObject go = Engine.Find(name, true);
		if (go != null) return go;
		Engine.Output("error no active object " + name);
		return null;
	}

	/// <summary>
	/// Problems inside a step are printed as "error ..." lines instead of thrown, so they appear in
	/// the returned output and the remaining steps still run.
	/// </summary>
	static void Step(string step, string[] a) {
		GameObject go;
		switch (step) {
			case "wait":
				Frames(Number(a[0]));
				break;
			case "tap":
				Press(Number(a[0]), Number(a[1]));
				break;
			case "click":
				// Where the main camera sees the object's collider; the scripts' raycasts decide what was hit.
				go = Active(a[0]);
				if (go == null) break;
				if (go.collider == null) {
					Engine.Output("error " + a[0] + " has no collider");
					break;
				}
				// Only the object's centre is projected through Camera.main and pressed. Any
				// collider the scripts' raycasts meet at that point gets the hit, even if it
				// belongs to another object.
				Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
				Press(p.x, p.y);
				break;
			case "move":
				go = Active(a[0]);
				GameObject target = Active(a[1]);
				if (go == null || target == null) break;
				Transform t = go.transform;
				// Only x and y come from the target. The moved object keeps its own depth.
				t.position = new Vector3(target.transform.position.x, target.transform.position.y, t.position.z);
				break;
			case "send":
				go = Active(a[0]);
				if (go != null) go.SendMessage(a[1]);
				break;
			case "answer":
				// The button name is checked before the dialog, so a bad name is reported even
				// when no dialog is open.
				if (a[0] != "rate" && a[0] != "remind" && a[0] != "cancel") Engine.Output("error no rating button " + a[0]);
				else if (!RateMe.IsOpen) Engine.Output("error no rating dialog is open");
				else RateMe.Answer(a[0]);
				break;
			case "show":
				go = Engine.Find(a[0], false);
				if (go == null) Engine.Output("error no object " + a[0]);
				else Engine.Output(Show(go));
				break;
			default:
				Engine.Output("error unknown step " + step);
				break;
		}
	}

	static string Show(GameObject go) {
		Transform t = go.transform;
		// Each extra field is added only when that component exists. Alpha is printed with two
		// decimals.
		string s = "show " + go.name + " position " + t.position + " angles " + t.eulerAngles + " scale " + t.localScale + " active " + go.activeInHierarchy;
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		if (sprite != null) s += " alpha " + sprite.color.a.ToString("0.00");
		TextMesh text = go.GetComponent<TextMesh>();
		if (text != null) s += " text " + text.text;
		AudioSource audio = go.audio;
		if (audio != null) s += " clip " + (audio.clip == null ? "none" : audio.clip.name) + " playing " + audio.isPlaying;
		if (go.rigidbody != null) s += " velocity " + go.rigidbody.velocity;
		return s;
	}
}
