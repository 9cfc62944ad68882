/*
 * Exercises play in the full town scene: tile-by-tile walking in both control schemes, catching
 * cats into the following line, special and gold cats, the detector van and arrow, the ending,
 * falls and game over, pausing, the fiddle and taxi, the score multiplier, and knock-downs. Each
 * test builds the scene through Town() or Scenes.Town, then drives it with Touch, Stick, Key and
 * Run. Results are read from names, tags, PlayerPrefs, shown text and Host.sceneRequested.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class TownTests : Play {

	[Fact]
	public void She_walks_a_tile_a_step_turns_on_the_next_tile_and_the_camera_follows () {
		Town ();
		Run (0.4f);
		// She keeps walking along +x. Inputs given mid-walk take effect only at tiles: the up
		// press turns her at x = 14, and the later left press turns her at z = 6.
		Near (new Vector3 (13.5f, 0f, 5f), her.transform.position, 0.1f);
		Stick ("Vertical", 1f);
		Stick ("Horizontal", -1f);
		Run (0.3f);
		Near (new Vector3 (14f, 0f, 5.94f), her.transform.position, 0.1f);
		Run (0.265f);
		Near (new Vector3 (13f, 0f, 6f), her.transform.position, 0.1f);
		Assert.Equal (Vector3.left, her.GetDirection ());
		Near (new Vector3 (13f, 10f, 1f), Find ("Main Camera").transform.position, 0.3f);
	}

	[Fact]
	public void Turn_controls_turn_relative_to_her_heading () {
		Town (1, 1);
		// With turn controls, right turns her from +x to -z, left turns her from -z back to +x,
		// and down turns her around to -x.
		Stick ("Horizontal", 1f);
		Run (0.3f);
		Assert.Equal (Vector3.back, her.GetDirection ());
		Stick ("Horizontal", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.right, her.GetDirection ());
		Stick ("Vertical", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.left, her.GetDirection ());
	}

	[Fact]
	public void No_u_turn_while_cats_follow_in_either_control_scheme () {
		Town ();
		Touch ("Spinster", "Ginger");
		// With a cat following, a press that would reverse her is refused, even straight after a
		// press along her own heading. With turn controls, down is refused the same way. Without
		// cats, left turns her at once.
		Stick ("Horizontal", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.right, her.GetDirection ());
		Stick ("Horizontal", 1f);
		Stick ("Horizontal", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.right, her.GetDirection ());
		Host.Reset ();
		Town (1, 1);
		Touch ("Spinster", "Ginger");
		Stick ("Vertical", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.right, her.GetDirection ());
		Host.Reset ();
		Town ();
		Stick ("Horizontal", -1f);
		Run (0.3f);
		Assert.Equal (Vector3.left, her.GetDirection ());
	}

	[Fact]
	public void A_touched_cat_joins_the_line_and_follows_a_tile_behind () {
		Town ();
		GameObject ginger = Find ("Ginger");
		// Catching a cat shows its name and the count 1, and it shares its material with Catnip.
		// Its tag is cleared and it starts running. It is one tile behind her 0.6 seconds later
		// and tagged tripover after 1.5 seconds more.
		Touch ("Spinster", "Ginger");
		Assert.Equal ("Ginger", Shown ("Message"));
		Assert.Equal ("1", Shown ("Cats"));
		Assert.Same (ginger.transform.GetChild (0).GetComponent<Renderer> ().material, Find ("Catnip").GetComponent<Renderer> ().material);
		Assert.Null (Find ("Catnip Collar"));
		Assert.Equal ("Untagged", ginger.tag);
		Assert.True (ginger.GetComponent<Animator> ().GetBool ("startRunning"));
		Run (0.6f);
		Near (her.transform.position - Vector3.right, ginger.transform.position);
		Run (1.5f);
		Assert.Equal ("tripover", ginger.tag);
		// The second catch brings the Catnip Collar, and the line becomes Mittens one tile behind
		// her and Ginger two tiles behind.
		Touch ("Spinster", "Mittens");
		Assert.NotNull (Find ("Catnip Collar"));
		Run (0.6f);
		Near (her.transform.position - Vector3.right * 2f, ginger.transform.position);
		Near (her.transform.position - Vector3.right, Find ("Mittens").transform.position);
	}

	[Fact]
	public void Special_cats_unlock_the_modes_and_gold_cats_count () {
		Town ();
		// Renaming cats before they are caught gives them the special names. Catrick Swayze
		// unlocks zombie mode and King Mewdas unlocks spin mode. A gold cat raises CountGold to 1,
		// makes the GUI cat jump and plays the twelfth AudioSource on Camera Focus.
		Find ("Tom").name = "Catrick Swayze";
		Find ("Whiskers").name = "King Mewdas";
		Find ("Mittens").GetComponent<Cat> ().isGold = true;
		Touch ("Spinster", "Catrick Swayze");
		Assert.Equal (1, PlayerPrefs.GetInt ("zombieUnlock"));
		Assert.Equal ("Zombie Apocalypse Unlocked!", Shown ("Notice"));
		Assert.True (Find ("GUI").GetComponent<AudioSource> ().isPlaying);
		Touch ("Spinster", "King Mewdas");
		Assert.Equal (1, PlayerPrefs.GetInt ("spinUnlock"));
		Touch ("Spinster", "Mittens");
		Assert.Equal (1, her.CountGold ());
		Assert.True (Find ("GUI Cat").GetComponent<Animator> ().GetBool ("jump"));
		Assert.True (Find ("Camera Focus").GetComponents<AudioSource> () [11].isPlaying);
		Run (2.1f);
		// Two seconds on, Catrick Swayze is untagged while King Mewdas is tagged tripover.
		Assert.Equal ("Untagged", Find ("Catrick Swayze").tag);
		Assert.Equal ("tripover", Find ("King Mewdas").tag);
		Host.Reset ();
		PlayerPrefs.SetInt ("speed", 1);
		Scenes.Town ();
		// Scenes.Town is called directly so the extra Animation and child renderer exist before
		// the first step. Catching this cat plays walk and hands the child's material to Catnip.
		GameObject pig = Find ("Tom");
		pig.name = "Scarlett Johamsson";
		Animation walk = pig.AddComponent<Animation> ();
		Renderer hide = pig.transform.GetChild (1).gameObject.AddComponent<Renderer> ();
		Host.Step (0.02f);
		Touch ("Spinster", "Scarlett Johamsson");
		Assert.Equal ("walk", walk.playing);
		Assert.Same (hide.material, Find ("Catnip").GetComponent<Renderer> ().material);
	}

	[Fact]
	public void The_van_appears_near_the_end_and_points_the_arrow_at_the_nearest_cat () {
		Town (3);
		Touch ("Spinster", "Ginger");
		// After one catch the van is still below y = -1. After the second, it stands near (40, 0,
		// 0).
		Assert.True (Find ("Cat Detector Van").transform.position.y < -1f);
		Touch ("Spinster", "Mittens");
		Near (new Vector3 (40f, 0f, 0f), Find ("Cat Detector Van").transform.position);
		Run (3.1f);
		Find ("Tom").GetComponent<Cat> ().MoveCat (her.transform.position + Vector3.forward * 3f, true);
		Find ("Whiskers").GetComponent<Cat> ().MoveCat (her.transform.position + Vector3.back * 9f, true);
		// Touching the van destroys it and points the arrow at Tom, 3 units ahead, rather than
		// Whiskers, 9 behind. Once Tom is caught, the arrow moves to Whiskers.
		Touch ("Spinster", "Cat Detector Van");
		Assert.Null (Find ("Cat Detector Van"));
		ArrowPointsAt (Find ("Tom"));
		Touch ("Spinster", "Tom");
		ArrowPointsAt (Find ("Whiskers"));
	}

	/// <summary>
	/// One step lets the arrow update. The direction from Camera Focus to the cat, flattened to the
	/// ground plane, must be within 5 degrees of the arrow's forward.
	/// </summary>
	static void ArrowPointsAt (GameObject cat) {
		Host.Step (0.02f);
		Vector3 toCat = cat.transform.position - Find ("Camera Focus").transform.position;
		toCat.y = 0f;
		Assert.True (Vector3.Angle (toCat, Find ("Cat Arrow").transform.forward) < 5f);
	}

	[Fact]
	public void The_arrow_stays_on_the_detected_cat_until_it_is_caught_wherever_the_catches_move_it () {
		Town (1, 0, 2);
		// The cats are ordered by ReturnNumber and placed at offsets (30, 0, 10·i) from her. Then
		// cats[1] is moved 3 units ahead and cats[4] 9 units behind.
		Cat[] cats = GameObject.FindGameObjectsWithTag ("idlecat").Select (c => c.GetComponent<Cat> ()).OrderBy (c => c.ReturnNumber ()).ToArray ();
		for (int i = 0; i < cats.Length; i++) {
			cats [i].MoveCat (her.transform.position + new Vector3 (30f, 0f, 10f * i), true);
		}
		cats [1].MoveCat (her.transform.position + Vector3.forward * 3f, true);
		cats [4].MoveCat (her.transform.position + Vector3.back * 9f, true);
		Touch ("Spinster", "Cat Detector Van");
		ArrowPointsAt (cats [1].gameObject);
		// Catching cats[2] and cats[3] leaves the arrow on cats[1]. Catching cats[1] moves it to
		// cats[4], which at 9 units is nearer than the rest at 30 or more.
		Touch ("Spinster", cats [2].name);
		ArrowPointsAt (cats [1].gameObject);
		Touch ("Spinster", cats [3].name);
		ArrowPointsAt (cats [1].gameObject);
		Touch ("Spinster", cats [1].name);
		ArrowPointsAt (cats [4].gameObject);
	}

	[Fact]
	public void Catching_every_cat_ends_the_game_with_the_selfie () {
		Town ();
		foreach (string cat in new[] { "Ginger", "Mittens", "Tom", "Whiskers" }) {
			Touch ("Spinster", cat);
		}
		// The Selfie appears only after the fifth cat, Casper, is caught. It switches off her
		// collisions, and 0.6 seconds later the screen shows a score of 5, which is also saved as
		// the high score.
		Assert.Null (Find ("Selfie"));
		Find ("Casper").transform.position = Vector3.zero;
		Touch ("Spinster", "Casper");
		Assert.NotNull (Find ("Selfie"));
		Assert.False (Find ("Spinster").GetComponent<Rigidbody> ().detectCollisions);
		Run (0.6f);
		Assert.StartsWith ("\n\n\n\nThat wasn't easy...\nYou found all the cats in this demo for a score of 5 out of 99!", Shown ("Screen"));
		Assert.Equal (5, PlayerPrefs.GetInt ("highscore"));
	}

	[Fact]
	public void A_fall_shows_its_message_and_a_ragdoll_and_she_gets_up_at_home () {
		Town ();
		Run (0.5f);
		// The lake fall shows its notice and drops her below y = -5 into a ragdoll, and the Injury
		// 3 marker is shown. After 3.1 seconds the ragdoll is gone, the animator stage is 1, and
		// she is near (12, 0, 5).
		Touch ("Spinster", "Lake Trigger");
		Assert.Equal ("You're looking for cats, not catfish!", Shown ("Notice"));
		Assert.True (her.HasFallen ());
		Assert.True (her.transform.position.y < -5f);
		Assert.NotNull (GameObject.FindGameObjectWithTag ("ragdolljoint"));
		Assert.True (Find ("Injury 3").GetComponent<Renderer> ().enabled);
		Assert.False (Find ("Injury 2").GetComponent<Renderer> ().enabled);
		Run (3.1f);
		Assert.False (her.HasFallen ());
		Assert.Null (GameObject.FindGameObjectWithTag ("ragdolljoint"));
		Assert.Equal (1, her.GetComponent<Animator> ().GetInteger ("stage"));
		Near (new Vector3 (12f, 0f, 5f), her.transform.position, 0.5f);
	}

	[Fact]
	public void Falls_take_the_lives_until_game_over_shows_the_scoreboard_and_saves_the_high_score () {
		Town ();
		Touch ("Spinster", "Ginger");
		for (int fall = 1; fall <= 3; fall++) {
			Touch ("Spinster", "Lake Trigger");
			Run (3.1f);
		}
		// After three falls, Injury 1 is still under her, while Injury 2 has been detached and
		// made non-kinematic.
		Assert.False (Find ("Spinster").transform.Find ("Injury 1") == null);
		Assert.Null (Find ("Spinster").transform.Find ("Injury 2"));
		Assert.False (Find ("Injury 2").GetComponent<Rigidbody> ().isKinematic);
		// The fourth fall shows Game Over. Three seconds later the scoreboard shows 1 cat at a
		// multiplier of 1 and saves a high score of 1, and Space requests scene 2.
		Touch ("Spinster", "Lake Trigger");
		Assert.Equal ("Game Over", Shown ("Message"));
		Run (3.1f);
		Assert.True (her.HasFallen ());
		Assert.Contains ("Cats: 1\nUnique Cats: 0\nSourpuss Scraps: 0\nScore Multiplier: 1\nTotal Score: 1 (1%)\nNew High Score!!!\nRank: Cat Curious", Shown ("Screen"));
		Assert.Equal (1, PlayerPrefs.GetInt ("highscore"));
		Key (KeyCode.Space);
		Assert.Equal (2, Host.sceneRequested);
	}

	[Fact]
	public void Space_pauses_and_resumes_and_escape_leaves_for_the_menu () {
		Town ();
		// While paused the time scale is 0 and steps leave her in place. Space again removes the
		// screen and she moves on.
		Key (KeyCode.Space);
		Assert.StartsWith ("Game Pawsed", Shown ("Screen"));
		Assert.Equal (0f, Time.timeScale);
		Vector3 stopped = her.transform.position;
		Run (1f);
		Assert.Equal (stopped, her.transform.position);
		Key (KeyCode.Space);
		Assert.Null (Find ("Screen"));
		Run (0.5f);
		Assert.NotEqual (stopped, her.transform.position);
		// One Escape leaves sceneRequested at -1. A second Escape requests scene 1 and restores
		// the time scale to 1.
		Key (KeyCode.Escape);
		Assert.Equal (-1, Host.sceneRequested);
		Key (KeyCode.Escape);
		Assert.Equal (1, Host.sceneRequested);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void Fit_as_a_fiddle_saves_a_life_and_the_taxi_rides_her_back () {
		Town (1, 0, 9);
		for (int i = 0; i < 9; i++) {
			Touch ("Spinster", "Stray " + i);
		}
		// Nine caught strays bring the Fiddle, and the fall that follows leaves Injury 3 hidden.
		Assert.NotNull (Find ("Fiddle"));
		her.transform.position = new Vector3 (70f, 0f, 50f);
		Touch ("Spinster", "Lake Trigger");
		Assert.False (Find ("Injury 3").GetComponent<Renderer> ().enabled);
		Run (3.1f);
		// The taxi then waits near (12.5, 0, 9). Touching it places Taxi Stop near (63, 0, 53.5),
		// and 0.1 seconds later she faces +z near (66, 0, 53) while the taxi drops below y = -1.
		Near (new Vector3 (12.5f, 0f, 9f), Find ("Taxi").transform.position);
		Touch ("Spinster", "Taxi");
		Near (new Vector3 (63f, 0f, 53.5f), Find ("Taxi Stop").transform.position);
		Run (0.1f);
		Assert.Equal (Vector3.forward, her.GetDirection ());
		Near (new Vector3 (66f, 0f, 53f), her.transform.position, 1f);
		Assert.True (Find ("Taxi").transform.position.y < -1f);
	}

	[Fact]
	public void Speed_and_unlocked_active_modes_add_to_the_score_multiplier () {
		PlayerPrefs.SetInt ("nightUnlock", 1);
		PlayerPrefs.SetInt ("nightActive", 1);
		PlayerPrefs.SetInt ("spinUnlock", 1);
		PlayerPrefs.SetInt ("spinActive", 1);
		PlayerPrefs.SetInt ("zombieActive", 1);
		Town (3);
		foreach (string cat in new[] { "Ginger", "Mittens", "Tom", "Whiskers", "Casper" }) {
			// Each cat is contacted through the idlecat-tagged object carrying its name.
			Host.Contact (her.gameObject, GameObject.FindGameObjectsWithTag ("idlecat").First (c => c.name == cat));
		}
		Run (0.6f);
		// Five cats scoring 25 means a multiplier of 5. That matches speed 3 plus one each for
		// night and spin, which are both unlocked and active; zombie mode is active but not
		// unlocked.
		Assert.Contains ("for a score of 25 out of 99!", Shown ("Screen"));
	}

	[Fact]
	public void Walls_and_lasers_knock_her_down_and_a_starred_name_gives_the_message () {
		Town ();
		Run (0.1f);
		// The leading star is dropped from the name shown as the notice.
		Make ("*Mind the wall!", "solidwall").AddComponent<BoxCollider> ();
		Touch ("Spinster", "*Mind the wall!");
		Assert.Equal ("Mind the wall!", Shown ("Notice"));
		// The wall knocks her ragdoll back along -x, opposite her +x heading, at 200 and up at
		// 100. The laser moving along -z knocks it along -z at 400 and up at 200, darkens the body
		// to black, and plays the tenth or eleventh Camera Focus sound.
		Near (new Vector3 (-200f, 100f, 0f), GameObject.FindGameObjectWithTag ("ragdolljoint").GetComponent<Rigidbody> ().velocity);
		Run (3.1f);
		GameObject laser = Make ("Laser", "alienbullet");
		laser.AddComponent<BoxCollider> ();
		laser.AddComponent<Rigidbody> ().velocity = new Vector3 (0f, 0f, -12f);
		Touch ("Spinster", "Laser");
		Near (new Vector3 (0f, 200f, -400f), GameObject.FindGameObjectWithTag ("ragdolljoint").GetComponent<Rigidbody> ().velocity);
		Assert.Equal (Color.black.r, Find ("Ragdoll Body").GetComponent<Renderer> ().material.color.r);
		Assert.True (Find ("Camera Focus").GetComponents<AudioSource> () [9].isPlaying || Find ("Camera Focus").GetComponents<AudioSource> () [10].isPlaying);
	}
}
