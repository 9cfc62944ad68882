/*
 * Exercises the town's managers through the Play base class. Each test sets PlayerPrefs, builds a
 * town with Scenes.Town or Town, drives time with Host.Step and Run and contact with Touch, then
 * checks objects found by name. The tests cover cat and food placement on beacons, roaming and
 * meowing, food pickups and their music cues, the music manager's fades, the GUI message queue and
 * the scoreboard text. Board calls Host.Reset before each build, so each call checks a fresh
 * scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class ManagerTests : Play {

	/// <summary>
	/// Looked up again on every use, so it follows the current scene after Host.Reset. Tests pick
	/// tracks by index: 0 the theme, 1 the track switched to, 2 to 4 the ones that join it, 9 and
	/// 10 end cues, 11 beef, 12 to 15 piece cues, 16 ectoplasm, 17 the third-piece cue and 18
	/// night.
	/// </summary>
	static AudioSource[] music => Find ("Camera Focus").GetComponents<AudioSource> ();
	static GUIManager gui => Find ("GUI").GetComponent<GUIManager> ();

	[Fact]
	public void Cats_and_food_take_one_beacon_each_and_gold_cats_stay () {
		PlayerPrefs.SetInt ("speed", 1);
		Scenes.Town ();
		string[] cats = { "Ginger", "Mittens", "Whiskers", "Stray 1", "Stray 2", "Stray 3", "Stray 4" };
		// Four strays bring the count to seven cats, which with the two foods need nine beacons of
		// their own.
		for (int i = 1; i <= 4; i++) {
			Scenes.MakeCat ("Stray " + i, false);
		}
		Find ("Tom").transform.position = new Vector3 (50f, 0f, 50f);
		Find ("Tom").GetComponent<Cat> ().isGold = true;
		// One step after setup is enough for placement, and every beacon's renderer is off by
		// then.
		Host.Step (0.02f);
		GameObject[] beacons = GameObject.FindGameObjectsWithTag ("catbeacon");
		Assert.All (beacons, b => Assert.False (b.GetComponent<Renderer> ().enabled));
		// Food stands 0.15 above its beacon, so that offset is taken off before matching, and the
		// nine positions must land on nine different beacons.
		Vector3[] placed = cats.Select (n => Find (n).transform.position)
			.Concat (new[] { "Sourpuss Scraps", "Sourpuss Scraps Deluxe" }.Select (n => Find (n).transform.position - Vector3.up * 0.15f)).ToArray ();
		List<int> used = placed.Select (p => System.Array.FindIndex (beacons, b => b.transform.position == p)).ToList ();
		Assert.DoesNotContain (-1, used);
		Assert.Equal (9, used.Distinct ().Count ());
		// Gold Tom keeps the spot set above instead of taking a beacon, and Casper is expected at
		// (0, -1, 0), off every beacon.
		Assert.Equal (new Vector3 (50f, 0f, 50f), Find ("Tom").transform.position);
		Assert.Equal (new Vector3 (0f, -1f, 0f), Find ("Casper").transform.position);
	}

	[Fact]
	public void Roaming_cats_set_out_after_five_seconds_and_pick_another_beacon_when_stuck () {
		// Speed 3 is expected to give the agent a speed of 4.5 once it sets out.
		PlayerPrefs.SetInt ("speed", 3);
		Scenes.Town ();
		Cat tom = Find ("Tom").GetComponent<Cat> ();
		tom.canRoam = true;
		Host.Step (0.02f);
		NavMeshAgent agent = tom.GetComponent<NavMeshAgent> ();
		// At 4.9 s the agent is still off, and 0.2 s later, past the five-second mark, it is on.
		Run (4.9f);
		Assert.False (agent.enabled);
		Run (0.2f);
		Assert.True (agent.enabled);
		Assert.Equal (4.5f, agent.speed);
		Assert.True (tom.GetComponent<Animator> ().GetBool ("startRunning"));
		Vector3[] beacons = GameObject.FindGameObjectsWithTag ("catbeacon").Select (b => b.transform.position).ToArray ();
		HashSet<int> targets = new HashSet<int> ();
		// The destination is sampled every 2 s for ten rounds; each sample must be a beacon, and
		// more than one beacon must come up.
		for (int i = 0; i < 10; i++) {
			targets.Add (System.Array.FindIndex (beacons, b => b == agent.destination));
			Run (2f);
		}
		Assert.DoesNotContain (-1, targets);
		Assert.True (targets.Count > 1);
		// Contact with her turns the agent off again.
		Touch ("Spinster", "Tom");
		Assert.False (agent.enabled);
	}

	[Fact]
	public void Idle_cats_face_her_and_meow_once_a_minute_when_near () {
		Town ();
		Cat tom = Find ("Tom").GetComponent<Cat> ();
		AudioSource meow = tom.GetComponent<AudioSource> ();
		// The offset (2, 0, 4) from her is about 4.5 away and brings the meow, while (2, 0, 8) at
		// about 8.2 does not.
		tom.MoveCat (her.transform.position + new Vector3 (2f, 0f, 4f), true);
		Host.Step (0.02f);
		Assert.True (meow.isPlaying);
		Assert.True (Find ("Meow 1").GetComponent<ParticleSystem> ().isPlaying);
		Assert.True (Vector3.Angle (her.transform.position - tom.transform.position, tom.transform.forward) < 2f);
		meow.Stop ();
		// Timeline: a meow at 0 s, silence on the try at 30 s and a meow again at 60 s, so the gap
		// is a minute. The last try comes a further minute on, so its silence is down to distance.
		Run (30f);
		tom.MoveCat (her.transform.position + new Vector3 (2f, 0f, 4f), true);
		Host.Step (0.02f);
		Assert.False (meow.isPlaying);
		Run (30f);
		tom.MoveCat (her.transform.position + new Vector3 (2f, 0f, 4f), true);
		Host.Step (0.02f);
		Assert.True (meow.isPlaying);
		meow.Stop ();
		Run (60f);
		tom.MoveCat (her.transform.position + new Vector3 (2f, 0f, 8f), true);
		Host.Step (0.02f);
		Assert.False (meow.isPlaying);
	}

	[Fact]
	public void Each_food_shows_the_next_piece_and_the_count_with_beef_hints_then_the_beef () {
		Town ();
		// Each Sourpuss Scraps touch adds 10 to the food count and shows the next Food Piece: one
		// touch gives "10" and only piece 1, three give "30".
		Touch ("Spinster", "Sourpuss Scraps");
		Assert.Equal ("10", Shown ("Food"));
		Assert.NotNull (Find ("Food Piece 1"));
		Assert.Null (Find ("Food Piece 2"));
		Assert.Equal ("Sourpuss Scraps", Shown ("Notice"));
		Assert.True (Find ("GUI Cat").GetComponent<Animator> ().GetBool ("lick"));
		Assert.True (Find ("Dish Flare").GetComponent<ParticleSystem> ().isPlaying);
		// One of the piece cues 12 to 15 plays at the first piece, and cue 17 waits for the third.
		Assert.True (music.Skip (12).Take (4).Any (m => m.isPlaying));
		Assert.False (music [17].isPlaying);
		Touch ("Spinster", "Sourpuss Scraps");
		Touch ("Spinster", "Sourpuss Scraps");
		Assert.Equal ("30", Shown ("Food"));
		Assert.True (music [17].isPlaying);
		// Touches four to eight leave Roast Beef untagged. The ninth tags it catfood and sets it
		// at y = 0.
		for (int i = 4; i <= 8; i++) {
			Touch ("Spinster", "Sourpuss Scraps");
		}
		Assert.Equal ("Untagged", Find ("Roast Beef").tag);
		Touch ("Spinster", "Sourpuss Scraps");
		Assert.Equal ("catfood", Find ("Roast Beef").tag);
		Assert.Equal (0f, Find ("Roast Beef").transform.position.y, 3);
		Assert.False (music [11].isPlaying);
		// Picking up the beef shows "100", adds piece 10 and plays cue 11.
		Touch ("Spinster", "Roast Beef");
		Assert.Equal ("100", Shown ("Food"));
		Assert.NotNull (Find ("Food Piece 10"));
		Assert.True (music [11].isPlaying);
	}

	[Fact]
	public void Music_plays_the_theme_at_the_saved_volume_fades_to_another_track_and_plays_the_cues () {
		// Volume level 2 is expected to give the theme a volume of 1/3.
		PlayerPrefs.SetInt ("volume", 2);
		Town ();
		MusicManager manager = Find ("Camera Focus").GetComponent<MusicManager> ();
		Assert.True (music [0].isPlaying);
		Assert.Equal (1f / 3f, music [0].volume, 3);
		// Half a second in, one of tracks 2 to 4 plays beside the theme.
		Run (0.5f);
		Assert.True (music.Skip (2).Take (3).Any (m => m.isPlaying));
		// The theme fades over the switch: at 0.1 s it still plays below 0.3, by 0.4 s it has
		// stopped and track 1 plays, and 1 s later track 1 is above 1/3.
		manager.SwitchSongs (1);
		Run (0.1f);
		Assert.True (music [0].isPlaying);
		Assert.True (music [0].volume < 0.3f);
		Run (0.3f);
		Assert.False (music [0].isPlaying);
		Assert.True (music [1].isPlaying);
		Run (1f);
		Assert.True (music [1].volume > 1f / 3f);
		// End(0) stops tracks 2 to 5 and plays cue 9 or 10.
		manager.End (0);
		Assert.False (music.Skip (2).Take (4).Any (m => m.isPlaying));
		Assert.True (music [9].isPlaying || music [10].isPlaying);
		manager.Ectoplasm ();
		Assert.True (music [16].isPlaying);
		// With night mode on, night track 18 starts at volume 0 and the day theme stays off.
		Host.Reset ();
		PlayerPrefs.SetInt ("nightActive", 1);
		Town ();
		Assert.True (music [18].isPlaying);
		Assert.False (music [0].isPlaying);
		Assert.Equal (0f, music [18].volume);
	}

	[Fact]
	public void Message_lines_fade_in_and_out_and_show_the_queue_in_turn () {
		Town ();
		// Channel 0 is the Message line, 1 the Notice text and 2 the Cats count. The first queued
		// line reaches about 0.375 alpha at 0.5 s and is below 0.2 by 2.4 s, and the second shows
		// by 2.8 s.
		gui.PostMessage (0, "One");
		gui.PostMessage (0, "Two");
		Text line = Find ("Message").GetComponent<Text> ();
		Run (0.5f);
		Assert.Equal (0.375f, line.color.a, 0.01f);
		Run (1.9f);
		Assert.Equal ("One", line.text);
		Assert.True (line.color.a < 0.2f);
		Run (0.4f);
		Assert.Equal ("Two", line.text);
		gui.PostMessage (0, "Three");
		gui.PostMessageNow (0, "Now");
		Assert.Equal ("Now", line.text);
		Run (5.5f);
		Assert.Equal ("Now", line.text);
		// The third argument delays the notice: it is not shown at 0.9 s and is shown at 1.1 s.
		gui.PostMessage (1, "Later", 1f);
		Run (0.9f);
		Assert.NotEqual ("Later", Shown ("Notice"));
		Run (0.2f);
		Assert.Equal ("Later", Shown ("Notice"));
		// The cat count goes straight to the Cats text and fires the Cat Flare.
		gui.PostMessageNow (2, "7");
		Assert.Equal ("7", Shown ("Cats"));
		Assert.True (Find ("Cat Flare").GetComponent<ParticleSystem> ().isPlaying);
	}

	/// <summary>
	/// Builds a fresh town and returns the Screen text, with the Message object gone once the board
	/// shows. The arguments are cats, unique cats, food, multiplier, the high-score flag, the demo
	/// flag, and whether the selfie is shown first.
	/// </summary>
	static string Board (int cats, int unique, int food, int multiplier, bool high, bool demo, bool selfie) {
		Host.Reset ();
		Town ();
		if (selfie) {
			gui.ShowSelfie ();
		}
		gui.ScoreBoard (cats, unique, food, multiplier, high, demo);
		Assert.Null (Find ("Message"));
		return Shown ("Screen");
	}

	[Fact]
	public void Scoreboard_texts_for_the_full_game_the_demo_all_cats_and_a_high_score () {
		Assert.Contains ("pussible", Board (101, 6, 10, 6, true, false, true));
		Assert.Contains ("That wasn't easy...\nYou found all the cats for a grand score of 555 out of 666!", Board (101, 6, 10, 5, true, false, true));
		Assert.Contains ("So Close!\nYou found all the cats for a grand score of 606 out of 666!", Board (101, 6, 0, 6, true, false, true));
		Assert.Equal ("Cats: 34\nUnique Cats: 6\nSourpuss Scraps: 5\nScore Multiplier: 3\nTotal Score: 135 (20%)\nNew High Score!!!\nRank: Cat Sitter\n\nSpace/Start to retry, Escape/Back for Main Menu", Board (40, 6, 5, 3, true, false, false));
		Assert.DoesNotContain ("New High Score", Board (40, 6, 5, 3, false, false, false));
		Assert.Contains ("You've completed the Demo!", Board (9, 0, 2, 9, true, true, true));
		Assert.Contains ("That wasn't easy...\nYou found all the cats in this demo for a score of 66 out of 99!", Board (9, 0, 2, 6, true, true, true));
		Assert.Contains ("So Close!\nYou found all the cats in this demo for a grand score of 90 out of 99!", Board (9, 0, 1, 9, true, true, true));
	}
}
