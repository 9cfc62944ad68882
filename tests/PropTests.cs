/*
 * Exercises single props in scenes built object by object: a light switch and a knocked bin,
 * barking dogs and a chasing hound, a kettle, a swaying sign, a scrolling texture, turning heads
 * and the controller check. Each scene is advanced through Host and checked through transforms,
 * components and velocities.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PropTests : Play {

	[Fact]
	public void Switches_toggle_light_range_and_knocked_objects_fly_away_from_her () {
		GameObject player = Make ("Spinster", "Player", 0f, 0f, 0f);
		player.AddComponent<BoxCollider> ();
		LightSwitch lamp = Add<LightSwitch> ("Lamp Switch");
		lamp.gameObject.AddComponent<BoxCollider> ().isTrigger = true;
		lamp.gameObject.AddComponent<AudioSource> ();
		lamp.brightness = 8f;
		lamp.lightObjects = new[] { Make ("Lamp") };
		Light light = lamp.lightObjects [0].AddComponent<Light> ();
		GameObject bin = Make ("Bin", "Untagged", 3f, 0f, 4f);
		bin.AddComponent<BoxCollider> ();
		bin.AddComponent<Rigidbody> ();
		bin.AddComponent<EnvironObject> ();
		Host.Step (0.02f);
		// Two touches on the switch take the light's range first to 0 and then back to the
		// brightness of 8.
		Touch ("Spinster", "Lamp Switch");
		Assert.Equal (0f, light.range);
		Touch ("Spinster", "Lamp Switch");
		Assert.Equal (8f, light.range);
		Touch ("Spinster", "Bin");
		// The bin is at (3, 0, 4) and she is at the origin, which gives the direction (3, 0.4, 4)
		// with a length of about 5.02. At speed 5 the expected velocity is therefore about (2.99,
		// 0.40, 3.99).
		Near (new Vector3 (3f, 0.4f, 4f).normalized * 5f, bin.GetComponent<Rigidbody> ().velocity);
	}

	[Fact]
	public void Dogs_bark_only_near_her_and_the_hound_chases_then_ascends () {
		PlayerPrefs.SetInt ("speed", 3);
		Make ("Spinster", "Player");
		AudioSource near = Add<AudioSource> ("Near Dog", "Untagged", 5f, 0f, 0f);
		near.gameObject.AddComponent<BarkingDog> ();
		AudioSource far = Add<AudioSource> ("Far Dog", "Untagged", 12f, 0f, 0f);
		far.gameObject.AddComponent<BarkingDog> ();
		GameObject hound = Make ("Hound");
		NavMeshAgent agent = hound.AddComponent<NavMeshAgent> ();
		Animator legs = hound.AddComponent<Animator> ();
		Hellhound chaser = hound.AddComponent<Hellhound> ();
		GameObject rabbit = Make ("Rabbit", "Untagged", 4f, 0f, 4f);
		Host.Step (0.02f);
		// The stored speed of 3 reaches the agent unchanged, and the animator runs at half of it.
		Assert.Equal (3f, agent.speed);
		Assert.Equal (1.5f, legs.speed);
		Run (2.1f);
		// After 2.1 seconds the dog 5 units from her is playing, while the one 12 units away is
		// not.
		Assert.True (near.isPlaying);
		Assert.False (far.isPlaying);
		// After Track, the agent's destination is the rabbit's position. After Ascend, a moved
		// rabbit is no longer followed, the agent is disabled, and the hound rises above y = 0.7
		// within a second. It is inactive 20 seconds later.
		chaser.Track (rabbit);
		Run (0.25f);
		Assert.Equal (rabbit.transform.position, agent.destination);
		rabbit.transform.position = new Vector3 (9f, 0f, 9f);
		chaser.Ascend ();
		Run (1f);
		Assert.NotEqual (rabbit.transform.position, agent.destination);
		Assert.False (agent.enabled);
		Assert.True (hound.transform.position.y > 0.7f);
		Run (20f);
		Assert.False (hound.activeSelf);
	}

	[Fact]
	public void The_kettle_jitters_objects_sway_textures_scroll_and_onlookers_turn_to_her () {
		KettleShake kettle = Add<KettleShake> ("Kettle");
		kettle.Shake (true);
		BackandForth sign = Add<BackandForth> ("Sign");
		Renderer water = Add<Renderer> ("Water");
		water.gameObject.AddComponent<OffSetTexture> ();
		Make ("Camera Focus", "camerafocus", 0f, 0f, 5f);
		GameObject body = Make ("Onlooker");
		GameObject head = Scenes.Make ("Head", "Untagged", body.transform);
		head.AddComponent<NPCWatchPlayer> ();
		GameObject other = Make ("Other Onlooker", "Untagged", 0f, 0f, 10f);
		GameObject otherHead = Scenes.Make ("Head", "Untagged", other.transform, 0f, 0f, 10f);
		otherHead.AddComponent<NPCWatchPlayer> ();
		Host.Step (0.02f);
		Host.Step (0.02f);
		// After two steps the kettle is offset along z by at most 0.002, and 0.2 seconds later by
		// at most 0.001.
		Assert.NotEqual (0f, kettle.transform.localPosition.z);
		Assert.True (System.Math.Abs (kettle.transform.localPosition.z) <= 0.002f);
		Assert.Equal (0.02f, water.material.mainTextureOffset.x, 3);
		Run (0.2f);
		Assert.True (System.Math.Abs (kettle.transform.localPosition.z) <= 0.001f);
		Run (6f);
		// Six seconds on, the sign stays within 0.255 of x = 0 and the texture offset stays within
		// magnitude 2.
		Assert.True (System.Math.Abs (sign.transform.position.x) <= 0.255f);
		Assert.True (water.material.mainTextureOffset.magnitude <= 2f);
		Run (0.16f);
		float sway = sign.transform.position.x;
		Run (0.3f);
		Assert.NotEqual (sway, sign.transform.position.x);
		// The head at the origin faces the focus at (0, 0, 5) and later turns to (0.6, 0, 0.8)
		// when the focus moves. The head at z = 10 keeps facing +z both times, although the focus
		// lies behind it.
		Near (Vector3.forward, head.transform.forward);
		Near (Vector3.forward, otherHead.transform.forward);
		Find ("Camera Focus").transform.position = new Vector3 (3f, 0f, 4f);
		Host.Step (0.02f);
		Near (new Vector3 (3f, 0f, 4f).normalized, head.transform.forward);
		Near (Vector3.forward, otherHead.transform.forward);
	}

	[Fact]
	public void The_controller_check_reads_the_stick_the_way_she_walks_and_pulses () {
		GetController pad = Add<GetController> ("Pad");
		Host.SetAxis ("Vertical", 1f);
		// Holding the stick up reports up on the first Check only; a second Check with the same
		// input reports it false.
		pad.Check ();
		Assert.True (pad.up);
		Assert.False (pad.down);
		pad.Check ();
		Assert.False (pad.up);
		Host.SetAxis ("Vertical", -1f);
		Host.SetAxis ("Horizontal", 1f);
		pad.Check ();
		Assert.True (pad.down);
		Assert.False (pad.up);
		Assert.True (pad.right);
		Assert.False (pad.left);
	}
}
