// A stand-in for the Unity engine (not Unity): random numbers, preferences (in memory), input set by
// the host, and application and render settings that are only kept.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int minInclusive, int maxExclusive) =>
			maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
		public static float Range(float minInclusive, float maxInclusive) =>
			minInclusive + (float)(random.Next(0, 1 << 24) / (double)((1 << 24) - 1)) * (maxInclusive - minInclusive);
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

		public static int GetInt(string key) => prefs.TryGetValue(key, out int value) ? value : 0;
		public static void SetInt(string key, int value) => prefs[key] = value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteAll() => prefs.Clear();
	}

	public enum KeyCode { Space, Escape, B, Joystick1Button6, Joystick1Button7, Joystick1Button9, Joystick1Button10 }

	public static class Input {
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool anyKey => pressed.Any();
		/// <summary>
		/// Here this is the same test as anyKey and GetKeyDown, membership of pressed, where
		/// Unity's anyKeyDown holds only in the frame a key goes down.
		/// </summary>
		public static bool anyKeyDown => pressed.Any();
		public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
		public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
	}

	public static class Application {
		public static void Quit() => Host.quitRequested = true;
		public static void OpenURL(string url) => Host.urlOpened = url;
	}

	public static class Cursor {
		public static bool visible { get; set; } = true;
	}

	public static class Shader {
		public static void WarmupAllShaders() { }
	}

	public static class Resources {
		public static void UnloadUnusedAssets() { }
	}

	public static class RenderSettings {
		public static float ambientIntensity { get; set; } = 1f;
		public static Color ambientSkyColor { get; set; }
	}
}
