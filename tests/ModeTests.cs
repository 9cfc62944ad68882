/*
 * Tests the night, zombie and alien modes and the doors, gates and lever, mostly on hand-built
 * scenes. Make and Add create tagged objects, and MakeDoor and Alien give them the sources,
 * colliders and child bones these tests need. Invasion builds the alien scene and stores its
 * player and mothership in the static fields. Kick uses that player, so a test must set player
 * before calling it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ModeTests : Play {

	/// <summary>
	/// The tests expect the first source to play on opening and the second on closing.
	/// </summary>
	static Door MakeDoor (string name, bool startsOpen = false) {
		GameObject door = Make (name);
		door.AddComponent<AudioSource> ();
		door.AddComponent<AudioSource> ();
		door.AddComponent<BoxCollider> ();
		Door script = door.AddComponent<Door> ();
		script.startsOpen = startsOpen;
		return script;
	}

	[Fact]
	public void Night_swaps_the_sun_for_the_torch_and_sets_the_lights_doors_and_night_objects () {
		PlayerPrefs.SetInt ("nightActive", 1);
		NightManager night = Add<NightManager> ("Night");
		GameObject torch = night.torch = Make ("Torch"), sun = night.sunlight = Make ("Sun"), car = Make ("Extra Car"), headlight = Make ("Headlight");
		night.torchlight = Make ("Torchlight");
		night.extraCars = new[] { car };
		night.headlights = new[] { headlight };
		// Torch and headlight start inactive while sun and car start active, so each must flip at
		// night.
		torch.SetActive (false);
		headlight.SetActive (false);
		Add<NightSwitch> ("Washing Line").DayOnly = true;
		Add<NightSwitch> ("Lantern").NightOnly = true;
		Add<NightSwitch> ("Fox").nightSpot = new Vector3 (5f, 0f, 5f);
		LightSwitchNew lamps = Add<LightSwitchNew> ("Lamp Switch");
		lamps.lightObjects = new[] { Make ("Lamp") };
		Light lamp = lamps.lightObjects [0].AddComponent<Light> ();
		Door door = MakeDoor ("Shed Door", true);
		Host.Step (0.02f);
		Assert.True (torch.activeSelf);
		Assert.False (sun.activeSelf);
		Assert.False (car.activeSelf);
		Assert.True (headlight.activeSelf);
		Assert.Null (Find ("Washing Line"));
		Assert.NotNull (Find ("Lantern"));
		Assert.Equal (new Vector3 (5f, 0f, 5f), Find ("Fox").transform.position);
		Assert.False (lamp.gameObject.activeSelf);
		Assert.Equal (0.75f, lamp.intensity);
		Assert.Equal (15f, lamp.range);
		// A door that starts open ends a quarter turn about z, with its up pointing along -x.
		Near (Vector3.left, door.transform.rotation * Vector3.up);
		// After the reset, the same NightOnly object is expected to be removed.
		Host.Reset ();
		Add<NightSwitch> ("Lantern").NightOnly = true;
		Host.Step (0.02f);
		Assert.Null (Find ("Lantern"));
	}

	[Fact]
	public void At_night_she_drops_a_torch_when_she_falls () {
		PlayerPrefs.SetInt ("nightUnlock", 1);
		PlayerPrefs.SetInt ("nightActive", 1);
		Town ();
		Run (0.5f);
		Make ("Brick Wall", "solidwall").AddComponent<BoxCollider> ();
		// Touching a solid wall half a second in makes her fall. The test expects Dropped Torch 4,
		// moving towards -x, and no Dropped Torch 3.
		Touch ("Spinster", "Brick Wall");
		GameObject torch = Find ("Dropped Torch 4");
		Assert.NotNull (torch);
		Assert.True (torch.GetComponent<Rigidbody> ().velocity.x < 0f);
		Assert.Null (Find ("Dropped Torch 3"));
	}

	[Fact]
	public void Zombies_spread_over_free_beacons_chase_her_knock_her_down_and_stop_the_traffic () {
		PlayerPrefs.SetInt ("zombieActive", 1);
		PlayerPrefs.SetInt ("speed", 1);
		Scenes.Town ();
		for (int i = 1; i <= 2; i++) {
			// Zombies start at (100, 0, 100) and must each move onto a different beacon.
			GameObject zombie = Make ("Zombie " + i, "zombie", 100f, 0f, 100f);
			zombie.AddComponent<BoxCollider> ().isTrigger = true;
			zombie.AddComponent<NavMeshAgent> ();
			zombie.AddComponent<Zombie> ();
		}
		CarManager traffic = Add<CarManager> ("Car Manager", "carmanager");
		Scenes.Make ("Car", "movingcar", traffic.transform);
		GameObject crossing = Make ("Crossing");
		crossing.AddComponent<BoxCollider> ().isTrigger = true;
		Collider inner = Scenes.Make ("Stripes", "pedestriancollider", crossing.transform).AddComponent<BoxCollider> ();
		crossing.AddComponent<PedestrianCrossing> ();
		Add<NightSwitch> ("Skater").RemoveForZombies = true;
		Host.Step (0.02f);
		Vector3[] beacons = GameObject.FindGameObjectsWithTag ("catbeacon").Select (b => b.transform.position).ToArray ();
		// Idle cats and food count as taken only above y = -0.5, and positions are compared on x
		// and z only because food stands above its beacon.
		Vector3[] taken = GameObject.FindGameObjectsWithTag ("idlecat").Concat (GameObject.FindGameObjectsWithTag ("catfood"))
			.Select (g => g.transform.position).Where (p => p.y > -0.5f).ToArray ();
		Vector3 first = Find ("Zombie 1").transform.position, second = Find ("Zombie 2").transform.position;
		Assert.Contains (first, beacons);
		Assert.Contains (second, beacons);
		Assert.NotEqual (first, second);
		Assert.DoesNotContain (taken, p => p.x == first.x && p.z == first.z || p.x == second.x && p.z == second.z);
		// By 0.24 s, zombie 1's destination is within 0.2 of her.
		Run (0.24f);
		Near (her.transform.position, Find ("Zombie 1").GetComponent<NavMeshAgent> ().destination, 0.2f);
		// Her contact with a zombie shows the notice and removes the crossing script and the
		// RemoveForZombies skater. The car is gone 5 s later, and after 3 s more two Escape
		// presses request scene 1.
		Touch ("Spinster", "Zombie 2");
		Assert.Equal ("How rude! Young people these days!", Shown ("Notice"));
		Assert.Null (crossing.GetComponent<PedestrianCrossing> ());
		Assert.Null (Find ("Skater"));
		Assert.NotNull (Find ("Car"));
		Run (5f);
		Assert.Null (Find ("Car"));
		Run (3f);
		Key (KeyCode.Escape);
		Key (KeyCode.Escape);
		Assert.Equal (1, Host.sceneRequested);
	}

	[Fact]
	public void Zombies_stay_away_outside_zombie_mode () {
		Town ();
		GameObject zombie = Make ("Zombie", "zombie");
		zombie.AddComponent<NavMeshAgent> ();
		zombie.AddComponent<Zombie> ();
		Host.Step (0.02f);
		Assert.False (zombie.activeSelf);
	}

	static GameObject player;
	static AlienInvasion mothership;

	/// <summary>
	/// Puts a beacon with a renderer at (x, 0, z) and the alien at (50, 0, 50), with a chain of
	/// bones down to BlastSource, each one a child of the last.
	/// </summary>
	static GameObject Alien (string name, float x, float z) {
		Make (name + " Beacon", "alienbeacon", x, 0f, z).AddComponent<Renderer> ();
		GameObject alien = Make (name, "alien", 50f, 0f, 50f);
		alien.AddComponent<AudioSource> ();
		Transform part = alien.transform;
		foreach (string bone in "Stomach/Chest/Neck/R_UpperArm/R_LowerArm/R_Hand/RayGun/RayGunRed/BlastSource".Split ('/')) {
			part = Scenes.Make (bone, "Untagged", part, 50f, 0f, 50f).transform;
		}
		return alien;
	}

	static void Invasion () {
		// The aliens need spinActive. The three bullets wait at (0, -5, 0).
		PlayerPrefs.SetInt ("spinActive", 1);
		player = Make ("Spinster", "Player");
		player.AddComponent<BoxCollider> ();
		Alien ("Near Alien", 6f, 0f);
		Alien ("Far Alien", 0f, 12f);
		for (int i = 0; i < 3; i++) {
			GameObject bullet = Make ("Bullet " + i, "alienbullet", 0f, -5f, 0f);
			bullet.AddComponent<Rigidbody> ();
			bullet.AddComponent<Renderer> ();
			bullet.AddComponent<BoxCollider> ();
			bullet.AddComponent<AudioSource> ();
			bullet.AddComponent<AlienBullet> ();
		}
		mothership = Add<AlienInvasion> ("Mothership", "mothership", 0f, 5f, 0f);
		Host.Step (0.02f);
	}

	[Fact]
	public void Aliens_on_their_beacons_face_her_and_fire_with_lead_from_ten_until_past_fifteen () {
		Invasion ();
		GameObject near = Find ("Near Alien"), far = Find ("Far Alien");
		// Each alien moves onto one of the beacons, and the near one is retagged solidwall with
		// its beacon hidden.
		Assert.Equal (new[] { 0f, 6f }, new[] { near.transform.position.x, far.transform.position.x }.OrderBy (x => x));
		Assert.Equal ("solidwall", near.tag);
		Assert.False (Find ("Near Alien Beacon").GetComponent<Renderer> ().enabled);
		Run (0.1f);
		// The near alien at (6, 0, 0) turns to face her at the origin, which is -x.
		Near (Vector3.left, near.transform.forward);
		// The distances fit firing that starts within 10 and stops past 15. At the start, near at
		// 6 fires and far at 12 does not. With her at z = 3, far is 9 away and fires. With her at
		// z = -10, near at about 11.7 keeps firing and far at 22 stays silent.
		Run (2f);
		Assert.True (near.GetComponent<AudioSource> ().isPlaying);
		Assert.False (far.GetComponent<AudioSource> ().isPlaying);
		player.transform.position = new Vector3 (0f, 0f, 2f);
		Run (0.4f);
		// Bullet 0 leaves the near alien at 12 per second, aimed at about (0, 0, 5.16), ahead of
		// her at z = 2. Bullet 1 stays at rest.
		Rigidbody bullet = Find ("Bullet 0").GetComponent<Rigidbody> ();
		Assert.Equal (new Vector3 (6f, 0f, 0f), bullet.transform.position);
		Assert.Equal (12f, bullet.velocity.magnitude, 3);
		Assert.True (Vector3.Angle (new Vector3 (-6f, 0f, 5.16f), bullet.velocity) < 1f);
		Assert.Equal (Vector3.zero, Find ("Bullet 1").GetComponent<Rigidbody> ().velocity);
		player.transform.position = new Vector3 (0f, 0f, 3f);
		Run (1.6f);
		Assert.True (far.GetComponent<AudioSource> ().isPlaying);
		far.GetComponent<AudioSource> ().Stop ();
		near.GetComponent<AudioSource> ().Stop ();
		player.transform.position = new Vector3 (0f, 0f, -10f);
		Run (2f);
		Assert.True (near.GetComponent<AudioSource> ().isPlaying);
		Assert.False (far.GetComponent<AudioSource> ().isPlaying);
	}

	/// <summary>
	/// Contact kicks the ball: with her at the origin and the ball at z = -3, it goes off at 10
	/// along (0, 0.4, -3).
	/// </summary>
	static GameObject Kick () {
		GameObject ball = Make ("Ball", "ball", 0f, 0f, -3f);
		ball.AddComponent<Rigidbody> ();
		ball.AddComponent<AudioSource> ();
		ball.AddComponent<BoxCollider> ();
		ball.AddComponent<BouncyBall> ();
		Host.Step (0.02f);
		Host.Contact (ball, player);
		return ball;
	}

	[Fact]
	public void A_hit_bullet_hides_and_returns_and_a_kicked_ball_draws_fire_for_five_seconds () {
		Invasion ();
		GameObject bullet = Find ("Bullet 2");
		bullet.transform.position = new Vector3 (1f, 0f, 1f);
		// A hit hides and disables the bullet, and 2.1 s later it is visible again at (0, -5, 0).
		Host.Contact (bullet, player);
		Assert.False (bullet.GetComponent<Renderer> ().enabled);
		Assert.False (bullet.GetComponent<Collider> ().enabled);
		Run (2.1f);
		Assert.True (bullet.GetComponent<Renderer> ().enabled);
		Assert.Equal (new Vector3 (0f, -5f, 0f), bullet.transform.position);
		GameObject ball = Kick ();
		Near (new Vector3 (0f, 0.4f, -3f).normalized * 10f, ball.GetComponent<Rigidbody> ().velocity);
		Host.Step (0.02f);
		// After the kick, the near alien turns to the ball along (-6, 0, -3) and fires at it.
		// About 5 s after the kick it faces her again.
		Transform near = Find ("Near Alien").transform;
		Assert.True (Vector3.Angle (new Vector3 (-6f, 0f, -3f), near.forward) < 1f);
		Run (2.3f);
		Assert.True (Vector3.Angle (new Vector3 (-6f, 0f, -3f), Find ("Bullet 1").GetComponent<Rigidbody> ().velocity) < 1f);
		Run (2.8f);
		Near (Vector3.left, near.forward);
		// With no aliens or mothership, the last kick has no assert and passes as long as it does
		// not throw.
		Host.Reset ();
		player = Make ("Spinster", "Player");
		player.AddComponent<BoxCollider> ();
		Kick ();
	}

	[Fact]
	public void The_mothership_drifts_and_wraps_and_stays_away_unless_set () {
		Invasion ();
		Run (1f);
		// The mothership drifts about 0.1 along z per second, and beyond z = 100 it wraps to -150.
		Assert.Equal (0.1f, mothership.transform.position.z, 2);
		mothership.transform.position = new Vector3 (0f, 5f, 100f);
		Run (0.1f);
		Assert.Equal (-150f, mothership.transform.position.z, 1);
		// Without spinActive, the mothership is removed and the alien beacon is hidden.
		Host.Reset ();
		Make ("Beacon", "alienbeacon").AddComponent<Renderer> ();
		Add<AlienInvasion> ("Mothership", "mothership");
		Host.Step (0.02f);
		Assert.Null (Find ("Mothership"));
		Assert.False (Find ("Beacon").GetComponent<Renderer> ().enabled);
	}

	[Fact]
	public void Doors_and_gates_swing_in_steps_and_cats_and_zombies_only_push_them_open () {
		Door door = MakeDoor ("Door");
		GameObject gate = Make ("Gate");
		gate.AddComponent<AudioSource> ();
		gate.AddComponent<AudioSource> ();
		gate.AddComponent<BoxCollider> ();
		gate.AddComponent<Gate> ();
		GameObject cat = Make ("Cat", "idlecat");
		cat.AddComponent<BoxCollider> ().isTrigger = true;
		Make ("Spinster", "Player").AddComponent<BoxCollider> ();
		Host.Step (0.02f);
		// One 0.02 s step turns the door 10°. At that rate 90° takes 0.18 s, so each 0.2 s wait
		// lets a swing finish.
		Touch ("Spinster", "Door");
		Assert.True (door.GetComponents<AudioSource> () [0].isPlaying);
		Host.Step (0.02f);
		Near (Quaternion.Euler (0f, 0f, 10f) * Vector3.up, door.transform.rotation * Vector3.up, 0.01f);
		Touch ("Spinster", "Door");
		Run (0.2f);
		Near (Vector3.left, door.transform.rotation * Vector3.up, 0.01f);
		// Cats only open: a cat against the open door leaves it open, her touch closes it with the
		// second sound, and the cat then opens it again.
		Touch ("Cat", "Door");
		Run (0.2f);
		Near (Vector3.left, door.transform.rotation * Vector3.up, 0.01f);
		Touch ("Spinster", "Door");
		Assert.True (door.GetComponents<AudioSource> () [1].isPlaying);
		Run (0.2f);
		Near (Vector3.up, door.transform.rotation * Vector3.up, 0.01f);
		Touch ("Cat", "Door");
		Run (0.2f);
		Near (Vector3.left, door.transform.rotation * Vector3.up, 0.01f);
		// Retagged as a zombie, the same object swings the gate from facing +z to +x, and her
		// touch swings it back.
		cat.tag = "zombie";
		Touch ("Cat", "Gate");
		Run (0.2f);
		Near (Vector3.right, gate.transform.forward, 0.01f);
		Touch ("Spinster", "Gate");
		Run (0.2f);
		Near (Vector3.forward, gate.transform.forward, 0.01f);
	}

	[Fact]
	public void The_switch_swings_the_gate_reverses_it_mid_swing_and_renames_it_with_a_hint () {
		GameObject gate = Make ("Iron Gate");
		gate.AddComponent<Renderer> ().materials = new[] { new Material (), new Material () };
		DoorSwitch lever = Add<DoorSwitch> ("Lever");
		lever.door = gate;
		lever.gameObject.AddComponent<AudioSource> ();
		lever.gameObject.AddComponent<BoxCollider> ().isTrigger = true;
		Make ("Spinster", "Player").AddComponent<BoxCollider> ();
		Host.Step (0.02f);
		// A touch flips the lever from up to down, starts the gate swinging, renames the gate with
		// a hint and makes the second material half clear.
		Touch ("Spinster", "Lever");
		Assert.Equal ("*Maybe you should wait for it to finish opening first?", gate.name);
		Assert.Equal (0.5f, gate.GetComponent<Renderer> ().materials [1].color.a);
		Near (Vector3.down, lever.transform.rotation * Vector3.up);
		Run (0.5f);
		float opened = Vector3.Angle (Vector3.up, gate.transform.rotation * Vector3.up);
		Assert.True (opened > 20f);
		// A touch mid-swing reverses the gate, and once it is closed the hint changes.
		Touch ("Spinster", "Lever");
		Run (0.2f);
		Assert.True (Vector3.Angle (Vector3.up, gate.transform.rotation * Vector3.up) < opened);
		Run (1f);
		Assert.Equal ("*There must be a way to open this.", gate.name);
		Touch ("Spinster", "Lever");
		Run (2f);
		Assert.Equal (90f, Vector3.Angle (Vector3.up, gate.transform.rotation * Vector3.up), 0);
		// A touch when the gate is fully open gives the last hint and sets the alpha back to 1.
		Touch ("Spinster", "Lever");
		Assert.Equal ("*Indiana Jones you are not.", gate.name);
		Assert.Equal (1f, gate.GetComponent<Renderer> ().materials [1].color.a);
	}
}
