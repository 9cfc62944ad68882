/*
 * Edit-mode tests that build small traffic scenes from bare game objects and step the host clock
 * to check cars, sensors, crossings, parked cars, joggers and a collision with her. Each test
 * starts from the helpers: Traffic sets up the manager and camera focus, Car builds a car with its
 * children, and Sensor places a trigger. Tests then advance time with Host.Step or Run and fire
 * collisions with Touch or Host.Contact. The camera focus is kept in a static field so that the
 * respawn test can move it later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests : Play {

	static GameObject focus;

	/// <summary>
	/// Builds the car manager with five blank materials for cars to pick colours from. It also
	/// replaces the shared camera focus, so each test that resets the host calls this again.
	/// </summary>
	static CarManager Traffic () {
		focus = Make ("Camera Focus", "camerafocus");
		CarManager manager = Add<CarManager> ("Car Manager", "carmanager");
		manager.Materials = Enumerable.Range (0, 5).Select (i => new Material ()).ToArray ();
		return manager;
	}

	/// <summary>
	/// Builds a car heading forward at (x, 0, z). The child order is relied on by the tests: child
	/// 0 is the crash audio source and child 1 is the body renderer. Frame is the 2.4-unit box
	/// tagged carcollider, and the two eyes sit 0.9 ahead of the car, 0.5 to either side.
	/// </summary>
	static NewCarScript Car (string name, int number, float x, float z) {
		GameObject car = Make (name, "movingcar", x, 0f, z);
		car.AddComponent<BoxCollider> ();
		car.AddComponent<Rigidbody> ();
		car.AddComponent<AudioSource> ();
		Scenes.Make ("Crash", "Untagged", car.transform, x, 0f, z).AddComponent<AudioSource> ();
		Scenes.Make ("Body", "Untagged", car.transform, x, 0f, z).AddComponent<Renderer> ();
		Scenes.Make ("Left Eye", "Untagged", car.transform, x - 0.5f, 0f, z + 0.9f);
		Scenes.Make ("Right Eye", "Untagged", car.transform, x + 0.5f, 0f, z + 0.9f);
		Scenes.Make ("Frame", "carcollider", car.transform, x, 0f, z).AddComponent<BoxCollider> ().size = Vector3.one * 2.4f;
		NewCarScript script = car.AddComponent<NewCarScript> ();
		script.carNumber = number;
		script.direction = Vector3.forward;
		return script;
	}

	/// <summary>
	/// Places a trigger sensor facing forward. In these tests, right=false with uTurn=true gives a
	/// U-turn and right=false without it gives a left turn; optional marks a turn the car may skip.
	/// </summary>
	static TrafficSensor Sensor (float x, float z, bool right, bool optional = false, bool uTurn = false) {
		TrafficSensor sensor = Add<TrafficSensor> ("Sensor", "trafficsensor", x, 0f, z);
		sensor.gameObject.AddComponent<BoxCollider> ().isTrigger = true;
		sensor.direction = Vector3.forward;
		sensor.isRightTurn = right;
		sensor.isOptional = optional;
		sensor.shortTurn = uTurn;
		return sensor;
	}

	/// <summary>
	/// Steps in 0.02 s ticks and returns only once the car's z reaches the target, so the car must
	/// be moving forward when this is called.
	/// </summary>
	static void DriveTo (NewCarScript car, float z) {
		while (car.transform.position.z < z) {
			Host.Step (0.02f);
		}
	}

	[Fact]
	public void Cars_drive_and_turn_or_u_turn_at_the_sensors_onto_the_next_lane () {
		Traffic ();
		NewCarScript car = Car ("Car", 1, 0f, 0f);
		// One 0.02 s step plus 0.5 s gives 0.52 s of driving; reaching z of about 5.2 matches a
		// speed of 10 units per second.
		Host.Step (0.02f);
		Run (0.5f);
		Assert.Equal (5.2f, car.transform.position.z, 1);
		Sensor (0f, 10f, true);
		DriveTo (car, 8.7f);
		Touch ("Car", "Sensor");
		Assert.True (car.IsTurning ());
		// A turning car runs at a third of that speed, 10/3.
		Assert.Equal (10f / 3f, car.GetSpeed (), 3);
		Run (2f);
		Assert.False (car.IsTurning ());
		Assert.Equal (Vector3.right, car.GetDirection ());
		// The right turn finishes heading +x at z 14, four units past the sensor at z 10.
		Assert.Equal (14f, car.transform.position.z, 1);
		Assert.True (car.transform.position.x > 6f);
		// The second half repeats the run from a fresh host with a U-turn sensor, which ends
		// heading back along x of about -10.6.
		Host.Reset ();
		Traffic ();
		car = Car ("Car", 1, 0f, 0f);
		Sensor (0f, 10f, false, false, true);
		Host.Step (0.02f);
		DriveTo (car, 8.7f);
		Touch ("Car", "Sensor");
		Run (3f);
		Assert.Equal (Vector3.back, car.GetDirection ());
		Assert.Equal (-10.6f, car.transform.position.x, 1);
		Assert.True (car.transform.position.z < 9f);
	}

	[Fact]
	public void Sensors_for_other_headings_are_passed_by () {
		Traffic ();
		NewCarScript car = Car ("Car", 1, 0f, 0f);
		// The sensor faces left while the car heads forward, so touching it must not start a turn.
		Sensor (0f, 2f, true).direction = Vector3.left;
		Host.Step (0.02f);
		Touch ("Car", "Sensor");
		Assert.False (car.IsTurning ());
	}

	[Fact]
	public void Cars_brake_for_pedestrians_and_take_only_right_turns_for_five_seconds_after_stopping () {
		Traffic ();
		NewCarScript car = Car ("Car", 1, 0f, 0f);
		GameObject walker = Make ("Walker", "pedestriancollider", 0f, 0f, 6f);
		walker.AddComponent<BoxCollider> ();
		Host.Step (0.02f);
		Run (1f);
		Assert.Equal (0f, car.GetSpeed ());
		Assert.True (car.transform.position.z < 4f);
		walker.SetActive (false);
		Run (0.2f);
		Assert.True (car.GetSpeed () > 0f);
		// An optional left-turn sensor is placed at the car's current position. Touching it twenty
		// times within the five-second window after the stop must still give no turn; once it is
		// flipped to a right turn, one touch is enough.
		Sensor (0f, car.transform.position.z, false, true);
		for (int i = 0; i < 20; i++) {
			Touch ("Car", "Sensor");
		}
		Assert.False (car.IsTurning ());
		Find ("Sensor").GetComponent<TrafficSensor> ().isRightTurn = true;
		Touch ("Car", "Sensor");
		Assert.True (car.IsTurning ());
	}

	[Fact]
	public void Cars_brake_for_a_crashed_car_seen_mid_turn_but_not_for_one_driving () {
		Traffic ();
		NewCarScript car = Car ("Car", 1, 0f, 0f);
		NewCarScript other = Car ("Other", 2, 0f, 3.5f);
		// A zero direction keeps Other parked 3.5 ahead, so Car passes it at full speed until the
		// wall crash.
		other.direction = Vector3.zero;
		Sensor (0f, 1.3f, true);
		Host.Step (0.02f);
		Touch ("Car", "Sensor");
		Run (0.1f);
		float speed = car.GetSpeed ();
		Assert.True (speed > 8f);
		Make ("Wall", "solidwall", 0f, 0f, 5f).AddComponent<BoxCollider> ();
		Touch ("Other", "Wall");
		// Two 0.02 s ticks are enough for Car to slow once Other has crashed.
		Run (0.04f);
		Assert.True (car.GetSpeed () < speed);
	}

	[Fact]
	public void Crashed_cars_stop_and_respawn_out_of_sight_with_a_new_colour () {
		Traffic ();
		NewCarScript car = Car ("Car", 1, 0f, 0f);
		Make ("Wall", "solidwall", 0f, 0f, 3f).AddComponent<BoxCollider> ();
		Sensor (0f, 0f, true, false, true);
		Host.Step (0.02f);
		Material colour = car.transform.GetChild (1).GetComponent<Renderer> ().material;
		Touch ("Car", "Sensor");
		Touch ("Car", "Wall");
		Assert.True (car.HasCrashed ());
		Assert.True (car.transform.GetChild (0).GetComponent<AudioSource> ().isPlaying);
		Vector3 crash = car.transform.position;
		// For eight seconds the crashed car stays where it hit. Moving the focus to z 30 then lets
		// it respawn within one second.
		Run (8f);
		Assert.Equal (crash, car.transform.position);
		focus.transform.position = new Vector3 (0f, 0f, 30f);
		Run (1f);
		Assert.False (car.HasCrashed ());
		Assert.Equal (Vector3.right, car.GetDirection ());
		Assert.True (car.transform.position.x > -69.5f && car.transform.position.z == -39f);
		// The respawned car must have a different body material from the one it had before the
		// crash.
		Assert.NotSame (colour, car.transform.GetChild (1).GetComponent<Renderer> ().material);
		// A corner sensor facing +x at the respawn point checks that the car drives on and turns
		// right onto heading back.
		TrafficSensor corner = Sensor (car.transform.position.x, -39f, true);
		corner.direction = Vector3.right;
		Host.Contact (car.gameObject, corner.gameObject);
		Run (1.2f);
		Assert.Equal (Vector3.back, car.GetDirection ());
	}

	[Fact]
	public void Crossings_hold_their_inner_collider_on_only_while_she_is_on_them () {
		GameObject crossing = Make ("Crossing");
		crossing.AddComponent<BoxCollider> ().isTrigger = true;
		Collider inner = Scenes.Make ("Stripes", "pedestriancollider", crossing.transform).AddComponent<BoxCollider> ();
		crossing.AddComponent<PedestrianCrossing> ();
		Make ("Spinster", "Player").AddComponent<BoxCollider> ();
		Host.Step (0.02f);
		// The inner collider starts disabled, turns on while the Player-tagged object touches the
		// crossing, and turns off when the contact ends.
		Assert.False (inner.enabled);
		Touch ("Spinster", "Crossing");
		Assert.True (inner.enabled);
		Host.EndContact (Find ("Spinster"), crossing);
		Assert.False (inner.enabled);
	}

	[Fact]
	public void Parked_cars_take_a_parked_colour_once () {
		CarManager manager = Traffic ();
		Renderer parked = Add<Renderer> ("Parked Car");
		parked.gameObject.AddComponent<RandomCarColour> ();
		Host.Step (0.02f);
		// The parked colour comes from the first four of the manager's five materials. The
		// component then removes itself, so the colour is picked only once.
		Assert.Contains (parked.material, manager.Materials.Take (4));
		Assert.Null (parked.GetComponent<RandomCarColour> ());
	}

	[Fact]
	public void Joggers_run_at_the_speed_setting_and_turn_at_the_sensors () {
		PlayerPrefs.SetInt ("speed", 2);
		JogScript jogger = Add<JogScript> ("Jogger");
		jogger.direction = Vector3.forward;
		jogger.gameObject.AddComponent<BoxCollider> ();
		jogger.gameObject.AddComponent<Rigidbody> ();
		Host.Step (0.02f);
		Run (1f);
		// With speed setting 2, 1.02 s of running gives z of about 4.08, which is 4 units per
		// second.
		Assert.Equal (4.08f, jogger.transform.position.z, 1);
		Sensor (1f, 5f, true);
		Touch ("Jogger", "Sensor");
		// The jogger snaps to the sensor's position and turns. A second touch of the same sensor
		// leaves the heading unchanged.
		Assert.Equal (new Vector3 (1f, 0f, 5f), jogger.transform.position);
		Assert.Equal (Vector3.right, jogger.direction);
		Assert.Equal (Vector3.right, jogger.GetComponent<Rigidbody> ().velocity);
		Touch ("Jogger", "Sensor");
		Assert.Equal (Vector3.right, jogger.direction);
	}

	[Fact]
	public void Sweeping_joggers_turn_round_the_corner_at_double_speed () {
		PlayerPrefs.SetInt ("speed", 1);
		// The jogger starts 0.5 short of the sensor at z 10, matching preSensor. The left sweep
		// finishes within 0.8 s at z 12, heading -x.
		JogScriptTurns jogger = Add<JogScriptTurns> ("Jogger", "Untagged", 0f, 0f, 9.5f);
		jogger.direction = Vector3.forward;
		jogger.preSensor = 0.5f;
		jogger.doubleSpeed = true;
		jogger.gameObject.AddComponent<BoxCollider> ();
		Sensor (0f, 10f, false);
		Host.Step (0.02f);
		Touch ("Jogger", "Sensor");
		Assert.True (jogger.IsTurning ());
		Run (0.8f);
		Assert.False (jogger.IsTurning ());
		Assert.Equal (Vector3.left, jogger.GetDirection ());
		Assert.Equal (12f, jogger.transform.position.z, 2);
		Assert.True (jogger.transform.position.x < -2.5f);
	}

	[Fact]
	public void A_fast_car_throws_her_and_a_stopped_one_only_knocks_her_over () {
		Town ();
		Traffic ();
		NewCarScript car = Car ("Car", 1, 30f, 30f);
		GameObject walker = Make ("Walker", "pedestriancollider", 30f, 0f, 33f);
		walker.AddComponent<BoxCollider> ();
		GameObject body = car.transform.GetChild (1).gameObject;
		body.AddComponent<BoxCollider> ();
		Host.Step (0.02f);
		Run (0.5f);
		// The first contact comes after half a second of driving from z 30 towards the walker at z
		// 33.
		Host.Contact (her.gameObject, body);
		Assert.True (her.HasFallen ());
		Assert.Equal ("This is why we invented pedestrian crossings.", Shown ("Notice"));
		Near (new Vector3 (200f, 200f, 0f), GameObject.FindGameObjectWithTag ("ragdolljoint").GetComponent<Rigidbody> ().velocity);
		Run (3.1f);
		walker.SetActive (false);
		Run (0.5f);
		// The notice is cleared so that the next assertion only passes if the second contact shows
		// the notice again.
		Find ("Notice").GetComponent<UnityEngine.UI.Text> ().text = "";
		Host.Contact (her.gameObject, body);
		Assert.Equal ("This is why we invented pedestrian crossings.", Shown ("Notice"));
		Near (new Vector3 (0f, 200f, 400f), GameObject.FindGameObjectWithTag ("ragdolljoint").GetComponent<Rigidbody> ().velocity);
		// Hitting her never counts as a crash for the car.
		Assert.False (car.HasCrashed ());
	}
}
