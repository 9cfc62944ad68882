/*
 * Exercises the quests of the town scene: the ghost maze with its ectoplasm, bone and fall resets,
 * the ghosts' choice of move, maze walls, cathedral lights, the back-yard ball, the king and the
 * hedge, quest areas that hold cats, and mirror and camera triggers. Most tests build the town
 * with Town(), add props with Trigger, and then drive them by touching objects and running time.
 * The object tagged bachmanAI holds the ghost list and NextMove, and the ai property looks it up
 * again on each access.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestTests : Play {

	static MsBachmanAI ai => GameObject.FindGameObjectWithTag ("bachmanAI").GetComponent<MsBachmanAI> ();

	/// <summary>
	/// Every quest prop built here gets a trigger BoxCollider and an AudioSource in addition to its
	/// own component.
	/// </summary>
	static GameObject Trigger (string name, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f) {
		GameObject g = Make (name, tag, x, y, z);
		g.AddComponent<BoxCollider> ().isTrigger = true;
		g.AddComponent<AudioSource> ();
		return g;
	}

	/// <summary>
	/// Builds count objects, all named Light, each with a Light component and active as on says.
	/// </summary>
	static GameObject[] Lights (int count, bool on) => Enumerable.Range (0, count).Select (i => {
		GameObject light = Make ("Light");
		light.AddComponent<Light> ();
		light.SetActive (on);
		return light;
	}).ToArray ();

	[Fact]
	public void Ectoplasm_wakes_a_ghost_a_bone_frightens_it_she_eats_it_and_the_last_frees_the_quest_cat () {
		Town ();
		GameObject ghost = Find ("Bulldog 0");
		// The first ectoplasm is destroyed when touched, and the seventeenth AudioSource on Camera
		// Focus plays. Only ghost 0's child renderer is shown. A second later, ghost 0 has moved
		// past x = -9 along z = 58.
		Touch ("Spinster", "Ectoplasm 1");
		Assert.Null (Find ("Ectoplasm 1"));
		Assert.True (Find ("Camera Focus").GetComponents<AudioSource> () [16].isPlaying);
		Assert.True (ghost.transform.GetChild (0).GetComponent<Renderer> ().enabled);
		Assert.False (Find ("Bulldog 1").transform.GetChild (0).GetComponent<Renderer> ().enabled);
		Run (1f);
		Assert.True (ghost.transform.position.x < -9f);
		Assert.Equal (58f, ghost.transform.position.z);
		// The bone frightens only the woken ghost. Its tag changes and its collider becomes a
		// trigger, while ghost 1 stays solidwall and the bone's renderer is hidden.
		Touch ("Spinster", "Ghost Bone");
		Assert.Equal ("frightenedghost", ghost.tag);
		Assert.True (ghost.GetComponent<Collider> ().isTrigger);
		Assert.Equal ("solidwall", Find ("Bulldog 1").tag);
		Assert.False (Find ("Ghost Bone").GetComponent<Renderer> ().enabled);
		// Touching the frightened ghost sends it back to (-7, 0, 58) as a solidwall with a sound.
		// It stays there for 5.9 seconds and has left by 6.4.
		Touch ("Spinster", "Bulldog 0");
		Assert.Equal ("solidwall", ghost.tag);
		Assert.Equal (new Vector3 (-7f, 0f, 58f), ghost.transform.position);
		Assert.True (ghost.GetComponent<AudioSource> ().isPlaying);
		Run (5.9f);
		Assert.Equal (new Vector3 (-7f, 0f, 58f), ghost.transform.position);
		Run (0.5f);
		Assert.NotEqual (new Vector3 (-7f, 0f, 58f), ghost.transform.position);
		// The second and third ectoplasm finish the quest: Casper is raised to y = 0, and ghost 0,
		// the maze and its gate are destroyed.
		Touch ("Spinster", "Ectoplasm 2");
		Touch ("Spinster", "Ectoplasm 3");
		Assert.Equal (0f, Find ("Casper").transform.position.y);
		Assert.Null (Find ("Bulldog 0"));
		Assert.Null (Find ("Maze Gate"));
		Assert.Null (Find ("Maze"));
		Assert.Equal ("Quest Complete!", Shown ("Notice"));
	}

	[Fact]
	public void Fright_ends_after_six_seconds_and_a_fall_puts_the_ghosts_back_to_sleep () {
		Town ();
		GameObject ghost = Find ("Bulldog 0");
		Touch ("Spinster", "Ectoplasm 1");
		Touch ("Spinster", "Ghost Bone");
		// Left alone, the fright is over within 6.1 seconds. A fall then returns the ghost to (-7,
		// 0, 58), hidden, and the next ectoplasm shows it again.
		Run (6.1f);
		Assert.Equal ("solidwall", ghost.tag);
		Assert.False (ghost.GetComponent<Collider> ().isTrigger);
		Touch ("Spinster", "Lake Trigger");
		Run (3.5f);
		Assert.Equal (new Vector3 (-7f, 0f, 58f), ghost.transform.position);
		Assert.False (ghost.transform.GetChild (0).GetComponent<Renderer> ().enabled);
		Touch ("Spinster", "Ectoplasm 2");
		Assert.True (ghost.transform.GetChild (0).GetComponent<Renderer> ().enabled);
	}

	[Fact]
	public void A_fall_resets_even_a_ghost_waiting_to_respawn_and_a_bone_ends_scatter_for_sleeping_ghosts () {
		PlayerPrefs.SetInt ("speed", 1);
		// Scenes.Town is called directly so that Ectoplasm 4 to 8 exist before the first step,
		// which Town() would already have run.
		Scenes.Town ();
		for (int i = 4; i <= 8; i++) {
			Make ("Ectoplasm " + i, "ectoplasm").AddComponent<BoxCollider> ().isTrigger = true;
		}
		Host.Step (0.02f);
		GameObject ghost = Find ("Bulldog 0");
		for (int i = 1; i <= 7; i++) {
			Touch ("Spinster", "Ectoplasm " + i);
		}
		Touch ("Spinster", "Ghost Bone");
		// After seven ectoplasm the bone leaves ghost 2 out of scatter. Eating ghost 0 and then
		// falling still puts it at (-7, 0, 58) after 6.1 seconds.
		Assert.False (ai.ghosts [2].scatter);
		Touch ("Spinster", "Bulldog 0");
		Touch ("Spinster", "Lake Trigger");
		Run (6.1f);
		Assert.Equal (new Vector3 (-7f, 0f, 58f), ghost.transform.position);
	}

	[Fact]
	public void Ghosts_pick_left_before_straight_before_right_keep_to_the_house_rules_and_reverse () {
		Town ();
		Ghost chaser = ai.ghosts [0];
		chaser.scatter = false;
		her.transform.position = new Vector3 (-14f, 0f, 41f);
		// With her at (-14, 0, 41), behind a ghost at (-14, 0, 49) that is heading +z, the ghost
		// turns left.
		Assert.Equal (Vector3.left, ai.NextMove (0, new Vector3 (-14f, 0f, 49f), Vector3.forward));
		her.transform.position = new Vector3 (-13f, 0f, 48f);
		// Her at (-13, 0, 48), ahead of and to the right of the ghost at (-14, 0, 46), keeps the
		// ghost going straight. A ghost heading -x at (-7, 0, 58) keeps heading -x.
		Assert.Equal (Vector3.forward, ai.NextMove (0, new Vector3 (-14f, 0f, 46f), Vector3.forward));
		her.transform.position = new Vector3 (-8f, 0f, 66f);
		Assert.Equal (Vector3.left, ai.NextMove (0, new Vector3 (-7f, 0f, 58f), Vector3.left));
		chaser.scatter = true;
		// In scatter, the same spot and heading give +x. A set reverse flag gives -z and is
		// cleared by the call.
		Assert.Equal (Vector3.right, ai.NextMove (0, new Vector3 (-14f, 0f, 49f), Vector3.forward));
		chaser.reverse = true;
		Assert.Equal (Vector3.back, ai.NextMove (0, new Vector3 (-14f, 0f, 49f), Vector3.forward));
		Assert.False (chaser.reverse);
	}

	[Fact]
	public void Maze_walls_turn_by_quarters_and_shift_at_random () {
		Transform[] spun = Enumerable.Range (0, 8).Select (i => Add<MazeSpin> ("Spin").transform).ToArray ();
		Transform[] moved = Enumerable.Range (0, 8).Select (i => Add<MazeWallMover> ("Wall").transform).ToArray ();
		Host.Step (0.02f);
		// Each spun wall faces one of the four axis directions, and at least two facings differ.
		// Each moved wall sits at the origin or one unit along +z, and both positions occur.
		Assert.All (spun, t => Assert.Contains (t.forward, new[] { Vector3.forward, Vector3.right, Vector3.back, Vector3.left }));
		Assert.True (spun.Select (t => t.forward.ToString ()).Distinct ().Count () > 1);
		Assert.All (moved, t => Assert.True (t.position == Vector3.zero || t.position == Vector3.forward));
		Assert.Contains (moved, t => t.position == Vector3.zero);
		Assert.Contains (moved, t => t.position == Vector3.forward);
	}

	[Fact]
	public void The_cathedral_needs_sixteen_lights_and_says_how_many_more () {
		Town ();
		LightSwitchNew nave = Trigger ("Nave Switch").AddComponent<LightSwitchNew> ();
		nave.lightObjects = Lights (12, false);
		LightSwitchNew choir = Trigger ("Choir Switch").AddComponent<LightSwitchNew> ();
		choir.lightObjects = Lights (4, false);
		ChurchQuest altar = Trigger ("Altar").AddComponent<ChurchQuest> ();
		altar.churchCat = Make ("Church Cat", "Untagged", 0f, -1f, 0f);
		altar.delete = Make ("Darkness");
		// Only the nave switch is given as LightCounter. After its 12 lights the altar asks for 4
		// more, yet the choir's 4 lights then complete it, so lights from both switches count
		// toward 16.
		altar.LightCounter = nave;
		Host.Step (0.02f);
		Touch ("Spinster", "Nave Switch");
		Assert.All (nave.lightObjects, l => Assert.True (l.activeSelf));
		Touch ("Spinster", "Altar");
		Assert.Equal ("The way is dark. Bring 4 more lights into the world.", Shown ("Notice"));
		Touch ("Spinster", "Choir Switch");
		// On completion the church cat is raised to y = 0, the darkness and the altar are
		// destroyed, and the GUI sound plays.
		Touch ("Spinster", "Altar");
		Assert.Equal (0f, Find ("Church Cat").transform.position.y);
		Assert.Null (Find ("Darkness"));
		Assert.Null (Find ("Altar"));
		Assert.True (Find ("GUI").GetComponent<AudioSource> ().isPlaying);
	}

	[Fact]
	public void A_kicked_ball_flies_off_resets_out_of_the_yard_and_completes_in_the_goal () {
		Town ();
		BackYardBall ball = Make ("Quest Ball", "Untagged", 20f, 0f, 8f).AddComponent<BackYardBall> ();
		ball.gameObject.AddComponent<Rigidbody> ();
		ball.gameObject.AddComponent<AudioSource> ();
		ball.gameObject.AddComponent<BoxCollider> ();
		ball.targetCat = Scenes.MakeCat ("Yard Cat", false, -1f).gameObject;
		ball.girl = Make ("Girl");
		ball.questLinks = new[] { Make ("Yard Sign") };
		Trigger ("Back Yard", "backyardarea");
		Trigger ("Goal", "ballbackyard");
		Host.Step (0.02f);
		Vector3 from = her.transform.position;
		// The kick takes the direction from her earlier position to the ball, sets its y to 0.4
		// and scales it to length 10.
		Touch ("Quest Ball", "Spinster");
		Vector3 away = ball.transform.position - from;
		away.y = 0.4f;
		Near (away.normalized * 10f, ball.GetComponent<Rigidbody> ().velocity, 0.01f);
		ball.transform.position = new Vector3 (30f, 0f, 30f);
		// Leaving the back yard before the goal shows the notice and returns the ball to its start
		// at (20, 0, 8), at rest.
		Host.EndContact (ball.gameObject, Find ("Back Yard"));
		Assert.Equal ("Oops! Try again!", Shown ("Notice"));
		Assert.Equal (new Vector3 (20f, 0f, 8f), ball.transform.position);
		Assert.Equal (Vector3.zero, ball.GetComponent<Rigidbody> ().velocity);
		// The goal raises the yard cat to y = 0 and the girl to y = 2, destroys the sign and
		// retags the ball. After that, leaving the yard no longer resets the ball, and a second
		// goal touch must pass without an exception.
		Touch ("Quest Ball", "Goal");
		Assert.Equal (0f, Find ("Yard Cat").transform.position.y);
		Assert.Equal (2f, Find ("Girl").transform.position.y);
		Assert.Null (Find ("Yard Sign"));
		Assert.Equal ("ball", ball.tag);
		ball.transform.position = new Vector3 (30f, 0f, 30f);
		Host.EndContact (ball.gameObject, Find ("Back Yard"));
		Assert.Equal (new Vector3 (30f, 0f, 30f), ball.transform.position);
		Touch ("Quest Ball", "Goal");
	}

	[Fact]
	public void The_king_rises_for_six_gold_cats_and_the_hedge_quest_closes_itself () {
		Town (1, 0, 6);
		KingMewdas throne = Trigger ("Throne").AddComponent<KingMewdas> ();
		throne.theKing = Make ("The King", "Untagged", 0f, -1f, 0f);
		throne.theStatue = Make ("Statue");
		CleanupHedgeQuest hedge = Trigger ("Hedge Exit").AddComponent<CleanupHedgeQuest> ();
		hedge.quests = new[] { Make ("Hedge Sign") };
		Host.Step (0.02f);
		// The strays are made gold and caught one by one. After the fifth, the throne still leaves
		// the statue. After the sixth, the king is raised to y = 0 and the statue and throne are
		// destroyed.
		for (int i = 0; i < 6; i++) {
			Find ("Stray " + i).GetComponent<Cat> ().isGold = true;
			Touch ("Spinster", "Stray " + i);
			if (i == 4) {
				Touch ("Spinster", "Throne");
				Assert.NotNull (Find ("Statue"));
			}
		}
		Touch ("Spinster", "Throne");
		Assert.Equal (0f, Find ("The King").transform.position.y);
		Assert.Null (Find ("Statue"));
		Assert.Null (Find ("Throne"));
		// The hedge exit destroys its listed sign and then itself.
		Touch ("Spinster", "Hedge Exit");
		Assert.Null (Find ("Hedge Sign"));
		Assert.Null (Find ("Hedge Exit"));
	}

	[Fact]
	public void A_quest_area_holds_the_cats_at_its_point_and_its_finish_lets_them_follow_again () {
		Town ();
		QuestStart area = Trigger ("Pet Cemetary", "soloarea").AddComponent<QuestStart> ();
		area.questName = "Pet Cemetary";
		area.questDescription = "Something is stirring.";
		area.holdCats = true;
		area.toHold = new Vector3 (30f, 0f, 30f);
		Trigger ("Cemetary Gate", "soloareafinish");
		Host.Step (0.02f);
		// Ginger is caught and given 3 seconds before she enters the area. The area's name shows
		// at once, and its description follows within 2.1 seconds.
		Touch ("Spinster", "Ginger");
		Run (3f);
		Touch ("Spinster", "Pet Cemetary");
		Assert.Equal ("Pet Cemetary", Shown ("Message"));
		Run (2.1f);
		Assert.Equal ("Something is stirring.", Shown ("Notice"));
		// Inside the area Ginger is held at toHold, while Mittens, caught there, follows one tile
		// behind her.
		Near (area.toHold, Find ("Ginger").transform.position);
		Touch ("Spinster", "Mittens");
		Run (0.6f);
		Near (area.toHold, Find ("Ginger").transform.position);
		Near (her.transform.position - her.GetDirection (), Find ("Mittens").transform.position);
		// The finish object sets the GUI cat's following flag, and 0.8 seconds later Ginger is two
		// tiles behind her.
		Touch ("Spinster", "Cemetary Gate");
		Assert.True (Find ("GUI Cat").GetComponent<Animator> ().GetBool ("following"));
		Run (0.8f);
		Near (her.transform.position - her.GetDirection () * 2f, Find ("Ginger").transform.position);
	}

	[Fact]
	public void Mirror_areas_move_the_line_and_camera_triggers_change_the_offset () {
		Town ();
		Trigger ("Mirror", "mirrorcats").AddComponent<HoldPosition> ().toHold = new Vector3 (40f, 0f, 40f);
		Trigger ("Lookout", "cameratrigger").AddComponent<HoldPosition> ().toHold = new Vector3 (0f, 5f, 0f);
		Trigger ("Street", "cameratrigger").AddComponent<HoldPosition> ();
		Host.Step (0.02f);
		CameraScript camera = Find ("Main Camera").GetComponent<CameraScript> ();
		Touch ("Spinster", "Ginger");
		Find ("Ginger").GetComponent<Cat> ().MoveCat (new Vector3 (-20f, 0f, 0f), false);
		// The mirror area moves Ginger from (-20, 0, 0) straight to its toHold.
		Touch ("Spinster", "Mirror");
		Assert.Equal (new Vector3 (40f, 0f, 40f), Find ("Ginger").transform.position);
		Touch ("Spinster", "Lookout");
		// The camera offset is (0, 10, -4) plus the trigger's toHold, so (0, 5, 0) gives (0, 15,
		// -4). The street trigger, with toHold left unset, gives back (0, 10, -4).
		Assert.Equal (new Vector3 (0f, 15f, -4f), camera.offSet);
		Touch ("Spinster", "Street");
		Assert.Equal (new Vector3 (0f, 10f, -4f), camera.offSet);
	}
}
