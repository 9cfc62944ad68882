/*
 * Main loads scene 0, then hands each input line to Run. Each accepted command advances the
 * scripts through Step and ends in a Report, which prints only what differs from the last print.
 * If a script set Host.sceneRequested during a frame, Step reports that frame and then calls Load,
 * which resets the printed state. Only click reads the scene field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Plays the engine's part: loads the scenes the scripts ask for, reads commands from standard input,
// one a line, runs frames of 0.02 s for each, and prints what changed.
public static class Program {
	const float Frame = 0.02f;
	static GameObject scene;
	/// <summary>
	/// Holds the last text printed for each Text. Load clears it, so every text of a new scene
	/// prints once.
	/// </summary>
	static readonly Dictionary<Text, string> shown = new Dictionary<Text, string> ();
	static string tile;
	static float ambient = -1f;

	public static void Main () {
		Load (0);
		Report ();
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			if (!Run (words)) {
				Console.WriteLine ("unknown command: " + line.Trim () + " (wait SECONDS, key NAME, up, down, left, right, click METHOD [NUMBER], touch A B)");
				continue;
			}
			Report ();
		}
		if (Host.quitRequested) {
			Console.WriteLine ("quit");
		}
	}

	static bool Run (string[] words) {
		switch (words [0]) {
		case "wait":
			if (words.Length != 2 || !float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
				return false;
			}
			// Runs seconds / 0.02 frames, with half a frame of slack for float drift: wait 1 runs
			// 50 Steps, and wait 0 runs none.
			for (float t = Frame; t < seconds + Frame / 2f; t += Frame) {
				Step ();
			}
			return true;
		case "key":
			// Numeric words are refused, because Enum.TryParse would accept any number as a
			// KeyCode.
			if (words.Length != 2 || !Enum.TryParse (words [1], out KeyCode key) || int.TryParse (words [1], out _)) {
				return false;
			}
			Host.Press (key);
			Step ();
			return true;
		case "up":
		case "down":
		case "left":
		case "right":
			if (words.Length != 1) {
				return false;
			}
			string axis = words [0] == "up" || words [0] == "down" ? "Vertical" : "Horizontal";
			Host.SetAxis (axis, words [0] == "up" || words [0] == "right" ? 1f : -1f);
			Step ();
			// The axis is held for one frame, then zeroed for a second frame so that scripts also
			// see the release.
			Host.SetAxis (axis, 0f);
			Step ();
			return true;
		case "click":
			MonoBehaviour menu = scene == null ? null : scene.GetComponent<MainMenu> () ?? (MonoBehaviour)scene.GetComponent<NightVision> ();
			MethodInfo method = words.Length < 2 || menu == null ? null : menu.GetType ().GetMethod (words [1], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			// Each extra word must be an integer, and their count must equal the method's
			// parameter count.
			object[] arguments = words.Skip (2).Select (w => int.TryParse (w, out int n) ? (object)n : null).ToArray ();
			if (method == null || method.GetParameters ().Length != arguments.Length || arguments.Contains (null)) {
				return false;
			}
			method.Invoke (menu, arguments);
			Step ();
			return true;
		case "touch":
			// Names may contain spaces, so each split point is tried: touch Roast Beef Spinster
			// tries Roast with Beef Spinster, then Roast Beef with Spinster.
			for (int i = 2; i < words.Length; i++) {
				GameObject a = GameObject.Find (string.Join (" ", words [1..i]));
				GameObject b = GameObject.Find (string.Join (" ", words [i..]));
				if (a != null && b != null) {
					Host.Contact (a, b);
					Step ();
					return true;
				}
			}
			return false;
		}
		return false;
	}

	static void Step () {
		Host.Step (Frame);
		if (Host.sceneRequested >= 0) {
			int next = Host.sceneRequested;
			// The request is cleared before Load, because Load's own Step would otherwise load
			// this scene again.
			Host.sceneRequested = -1;
			Report ();
			Load (next);
		}
	}

	static void Load (int index) {
		Console.WriteLine ("scene " + index);
		shown.Clear ();
		tile = null;
		scene = Scenes.Build (index);
		Step ();
	}

	static void Report () {
		foreach (Text text in shown.Keys.Concat (UnityEngine.Object.FindObjectsOfType<Text> ()).Distinct ().ToList ()) {
			if (!shown.TryGetValue (text, out string before) || before != text.text) {
				shown [text] = text.text;
				if (!string.IsNullOrEmpty (text.text)) {
					Console.WriteLine (text.name + ": " + text.text);
				}
			}
		}
		if (RenderSettings.ambientIntensity != ambient) {
			ambient = RenderSettings.ambientIntensity;
			Console.WriteLine ("ambient light: " + ambient.ToString ("0.##", CultureInfo.InvariantCulture));
		}
		GameObject her = GameObject.FindGameObjectWithTag ("Player");
		// The x and z values are rounded: (12.4, 0, 5.6) gives tile 12, 6. A missing Player resets
		// the field to null, so the Player's return prints again.
		string now = her == null ? null : string.Format ("tile {0:0}, {1:0}", her.transform.position.x, her.transform.position.z);
		if (now != null && now != tile) {
			Console.WriteLine (now);
		}
		tile = now;
	}
}
