/*
 * Base class for the xUnit test classes. Its constructor and Dispose both call Host.Reset, and the
 * constructor also seeds Unity's random generator with 1. Its static helpers build objects, feed
 * input and advance time in fixed 0.02-second steps through Host, and read results back by object
 * name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and builds its scene with the engine's own calls, or with
// the example's scene builders.
public abstract class Play : IDisposable {
	protected Play () {
		Host.Reset ();
		UnityEngine.Random.InitState (1);
	}

	public void Dispose () {
		Host.Reset ();
	}

	protected static void Run (float seconds) {
		// One 0.02 step runs per 0.02 seconds asked for. The extra 0.01 lets a whole multiple
		// still reach its last step despite float drift, so Run(0.1f) takes five steps and
		// Run(0.265f) thirteen.
		for (float t = 0.02f; t < seconds + 0.01f; t += 0.02f) {
			Host.Step (0.02f);
		}
	}

	protected static void Near (Vector3 expected, Vector3 actual, float tolerance = 0.05f) =>
		Assert.True (Vector3.Distance (expected, actual) < tolerance, actual + " is not near " + expected);

	protected static GameObject Find (string name) => GameObject.Find (name);
	protected static string Shown (string name) => Find (name).GetComponent<Text> ().text;
	protected static void Touch (string a, string b) => Host.Contact (Find (a), Find (b));

	protected static void Key (KeyCode key) {
		Host.Press (key);
		Host.Step (0.02f);
	}

	/// <summary>
	/// The axis is held for one step and released for one more, so each Stick call advances time by
	/// 0.04 seconds.
	/// </summary>
	protected static void Stick (string axis, float value) {
		Host.SetAxis (axis, value);
		Host.Step (0.02f);
		Host.SetAxis (axis, 0f);
		Host.Step (0.02f);
	}

	protected static GameObject Make (string name, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f) =>
		Scenes.Make (name, tag, null, x, y, z);

	protected static T Add<T> (string name, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f) where T : Component, new() =>
		Make (name, tag, x, y, z).AddComponent<T> ();

	protected static CatLady her => Find ("Spinster").GetComponent<CatLady> ();

	/// <summary>
	/// PlayerPrefs are written before the scene is built, and one step runs before she is returned.
	/// </summary>
	protected static CatLady Town (int speed = 1, int controls = 0, int strays = 0) {
		PlayerPrefs.SetInt ("speed", speed);
		PlayerPrefs.SetInt ("controls", controls);
		Scenes.Town ();
		for (int i = 0; i < strays; i++) {
			Scenes.MakeCat ("Stray " + i, false, -1f);
		}
		Host.Step (0.02f);
		return her;
	}
}
