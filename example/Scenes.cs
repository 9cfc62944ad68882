/*
 * Build picks a builder by index and falls back to Town for any index other than 0, 1 and 3. Every
 * object comes from Make, which sets its name, tag, parent and world position. With and Trigger
 * each add one component on top of Make. The builders wire these objects into the public fields of
 * the scene's scripts, all before the first Step, in which those scripts' Start methods run. Menu
 * and Brightness return the object carrying MainMenu or NightVision; Logo returns an object with
 * neither.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The scenes' data, the part that Unity's scene files would hold: each builder creates the objects
// that a scene's scripts look up or are wired with. Art is a blank placeholder.
public static class Scenes {

	// Builds scene 0 (logo), 1 (main menu), 2 (town) or 3 (brightness screen) and returns the
	// object whose script the scene's buttons call.
	public static GameObject Build (int scene) {
		if (scene == 0) {
			return Logo ();
		} else if (scene == 1) {
			return Menu ();
		} else if (scene == 3) {
			return Brightness ();
		}
		return Town ();
	}

	/// <summary>
	/// The parent is set before the position, so x, y and z are world coordinates: Camera Focus at
	/// (12, 0, 5) under the camera at (12, 10, 0) gets local position (0, -10, 5).
	/// </summary>
	public static GameObject Make (string name, string tag = "Untagged", Transform parent = null, float x = 0f, float y = 0f, float z = 0f) {
		GameObject g = new GameObject (name);
		g.tag = tag;
		g.transform.parent = parent;
		g.transform.position = new Vector3 (x, y, z);
		return g;
	}

	/// <summary>
	/// Returns the component, not its object, which is why callers add .gameObject.
	/// </summary>
	static T With<T> (string name, Transform parent = null) where T : Component, new() {
		return Make (name, "Untagged", parent).AddComponent<T> ();
	}

	static GameObject Trigger (string name, string tag, float x, float y, float z) {
		GameObject g = Make (name, tag, null, x, y, z);
		g.AddComponent<BoxCollider> ().isTrigger = true;
		return g;
	}

	public static GameObject Logo () {
		GameObject logo = Make ("Logo");
		logo.AddComponent<BoxCollider> ().isTrigger = true;
		LogoInit init = logo.AddComponent<LogoInit> ();
		init.walls = new[] { With<Renderer> ("Left Wall").gameObject, With<Renderer> ("Right Wall").gameObject };
		init.chaosfollowing = new GameObject[0];
		init.games = new[] { With<BoxCollider> ("Game").gameObject };
		init.black = new Material ();
		return logo;
	}

	public static GameObject Menu () {
		GameObject camera = Make ("Main Camera", "MainCamera", null, -8f, 1.5f, 4.07f);
		camera.AddComponent<AudioSource> ();
		GameObject menu = Make ("Menu");
		menu.AddComponent<AudioSource> ();
		MainMenu m = menu.AddComponent<MainMenu> ();
		m.mainCamera = camera.AddComponent<Camera> ();
		// Four main buttons are parented to the menu, and defaultButton is the first of them,
		// Play.
		m.mainMenuButtons = new[] { "Play", "Options", "Scores", "Quit" }.Select (n => Make (n, "Untagged", menu.transform)).ToArray ();
		m.defaultButton = m.mainMenuButtons [0];
		m.optionsButtons = new[] { "Speed", "Back", "Controls", "Volume", "Night", "Zombies", "Credits Back", "Credits" }.Select (n => Make (n, "Untagged", menu.transform)).ToArray ();
		m.highScoreText = With<Text> ("High Score");
		m.highScoreRank = With<Text> ("Rank");
		m.scoreMeter = Make ("Score Meter");
		m.speedSelect = Make ("Speed Selector");
		// Indices 0 to 2 give Steam 1 to Steam 3, and 3 to 5 give Zombie Steam 1 to Zombie Steam
		// 3; all start inactive.
		m.steam = Enumerable.Range (0, 6).Select (i => Make (i < 3 ? "Steam " + (i + 1) : "Zombie Steam " + (i - 2))).ToArray ();
		foreach (GameObject s in m.steam) {
			s.SetActive (false);
		}
		m.kettleObj = With<Renderer> ("Kettle").gameObject;
		m.kettleLidObj = With<Renderer> ("Kettle Lid").gameObject;
		m.kettleLidObj.AddComponent<KettleShake> ();
		m.kettleSpin = With<RotatingObjectUp> ("Kettle Spin").gameObject;
		m.kettleGold = new Material ();
		m.kettleBlack = new Material ();
		// These Texts reuse the names of options buttons (Controls, Night, Zombies, Volume).
		// GameObject.Find here searches in creation order, so those names return the button.
		m.controlText = With<Text> ("Controls");
		m.nightText = With<Text> ("Night");
		m.zombieText = With<Text> ("Zombies");
		m.spinText = With<Text> ("Aliens");
		m.volumeText = With<Text> ("Volume");
		m.description = With<Text> ("Description");
		m.LoadingPanel = Make ("Loading Panel");
		m.tip = With<Text> ("Tip");
		m.credits = Make ("Credits Roll");
		m.demotag = Make ("Demo Tag");
		m.demotag.SetActive (false);
		return menu;
	}

	public static GameObject Brightness () {
		GameObject screen = Make ("Brightness Screen");
		screen.AddComponent<AudioSource> ();
		NightVision vision = screen.AddComponent<NightVision> ();
		vision.toRemove = new[] { Make ("Sign"), Make ("Buttons") };
		vision.loading = Make ("Loading");
		vision.loading.SetActive (false);
		vision.theSun = Make ("Sun");
		return screen;
	}

	public static GameObject Town () {
		GameObject camera = Make ("Main Camera", "MainCamera", null, 12f, 10f, 0f);
		camera.AddComponent<Camera> ();
		camera.AddComponent<CameraScript> ().offSet = new Vector3 (0f, 10f, -4f);
		GameObject focus = Make ("Camera Focus", "camerafocus", camera.transform, 12f, 0f, 5f);
		for (int i = 0; i < 19; i++) {
			focus.AddComponent<AudioSource> ();
		}
		focus.AddComponent<MusicManager> ();

		GameObject gui = Make ("GUI", "guimanager");
		gui.AddComponent<AudioSource> ();
		GUIManager manager = gui.AddComponent<GUIManager> ();
		manager.myGUIs = new[] { "Message", "Notice", "Cats", "Cat Arrow", "Food", "Catnip", "Catnip Collar", "Bowl", "Screen", "Selfie", "Selfie Frame" }.Select (n => Make (n, "Untagged", gui.transform)).ToArray ();
		// These are indices into the eleven GUIs above: Message, Notice, Cats, Food and Screen
		// each get a Text, and Catnip, index 5, gets a Renderer next.
		foreach (int i in new[] { 0, 1, 2, 4, 8 }) {
			manager.myGUIs [i].AddComponent<Text> ();
		}
		manager.myGUIs [5].AddComponent<Renderer> ();
		manager.basketball = new Material ();
		manager.catFlare = With<ParticleSystem> ("Cat Flare", gui.transform);
		manager.dishFlare = With<ParticleSystem> ("Dish Flare", gui.transform);
		manager.arrowFlare = With<ParticleSystem> ("Arrow Flare", gui.transform);
		manager.fiddleFlare = With<ParticleSystem> ("Fiddle Flare", gui.transform);
		manager.fiddle = Make ("Fiddle", "Untagged", gui.transform);
		Make ("GUI Cat", "guicat", gui.transform).AddComponent<Animator> ();

		FoodManager food = Make ("Food Manager", "foodmanager").AddComponent<FoodManager> ();
		// Ten food pieces are parented to the GUI object and all made inactive.
		food.food = Enumerable.Range (1, 10).Select (i => Make ("Food Piece " + i, "Untagged", gui.transform)).ToArray ();
		foreach (GameObject piece in food.food) {
			piece.SetActive (false);
		}
		food.beef = Trigger ("Roast Beef", "Untagged", 20f, -1f, 20f);

		Make ("Cat Manager", "catmanager").AddComponent<CatManager> ();
		for (int i = 0; i < 10; i++) {
			// Ten beacons lie along x = 4i - 6, with z stepping 12, 15, 18 by i % 3: beacon 0 is
			// at (-6, 0, 12), beacon 4 at (10, 0, 15) and beacon 9 at (30, 0, 12).
			Make ("Beacon " + i, "catbeacon", null, 4f * i - 6f, 0f, 12f + 3f * (i % 3)).AddComponent<Renderer> ();
		}
		MakeCat ("Ginger", false);
		MakeCat ("Mittens", true);
		MakeCat ("Tom", false);
		MakeCat ("Whiskers", true);
		Trigger ("Sourpuss Scraps", "catfood", 0f, 0f, 0f);
		Trigger ("Sourpuss Scraps Deluxe", "catfood", 0f, 0f, 0f);

		MsBachmanAI ai = Make ("Maze", "bachmanAI").AddComponent<MsBachmanAI> ();
		ai.frightMaterial = new Material ();
		ai.toDestroy = new[] { Make ("Maze Gate") };
		// Casper is built by MakeCat, so it is tagged idlecat too, and a tag search for idlecat
		// finds five cats; Casper stands at y = -1.
		ai.casper = MakeCat ("Casper", false, -1f);
		ai.ghosts = new Ghost[4];
		for (int i = 0; i < 4; i++) {
			// Four solid, non-trigger boxes stand at x = -7 to -4 and z = 58, so contacts with
			// them are collisions; ghostRef holds each one's index, 0 to 3.
			GameObject ghost = Make ("Bulldog " + i, "solidwall", null, -7f + i, 0f, 58f);
			ghost.AddComponent<BoxCollider> ();
			ghost.AddComponent<AudioSource> ();
			With<Renderer> ("Bulldog Mesh", ghost.transform);
			ai.ghosts [i] = ghost.AddComponent<Ghost> ();
			ai.ghosts [i].ghostRef = i;
		}
		for (int i = 1; i <= 3; i++) {
			// Ectoplasm 1 to 3 sit at x = -15, -11 and -7, with z = 41.
			Trigger ("Ectoplasm " + i, "ectoplasm", -19f + 4f * i, 0f, 41f);
		}
		GameObject bone = Trigger ("Ghost Bone", "ghostbone", -19f, 0f, 44f);
		bone.AddComponent<Renderer> ();
		bone.AddComponent<AudioSource> ();
		bone.AddComponent<GhostBone> ();
		Trigger ("Lake Trigger", "suddendrop", 30f, 0f, 30f);

		// The ragdoll is built inactive, so a search for the ragdolljoint tag misses its hips
		// until it is activated.
		GameObject ragdoll = Make ("Ragdoll");
		ragdoll.AddComponent<RemoveMyRagdoll> ();
		Make ("Ragdoll Hips", "ragdolljoint", ragdoll.transform).AddComponent<Rigidbody> ();
		With<Renderer> ("Ragdoll Body", ragdoll.transform);
		ragdoll.SetActive (false);

		// The Player starts at (12, 0, 5), which Program reports as tile 12, 5.
		GameObject lady = Make ("Spinster", "Player", null, 12f, 0f, 5f);
		lady.AddComponent<BoxCollider> ();
		lady.AddComponent<Rigidbody> ();
		lady.AddComponent<Animator> ();
		CatLady her = lady.AddComponent<CatLady> ();
		her.ragdoll = ragdoll;
		her.sourceTaxi = Trigger ("Taxi", "taxi", 12.5f, -2f, 9f);
		her.destinationTaxi = Make ("Taxi Stop");
		her.catDetectorVan = Trigger ("Cat Detector Van", "catdetectorvan", 40f, -3f, 0f);
		// Three Injury props are parented to the Player, each with a kinematic rigidbody and a
		// disabled collider; while disabled, that collider keeps them out of Raycast and Contact.
		her.lifeProps = Enumerable.Range (1, 3).Select (i => Make ("Injury " + i, "Untagged", lady.transform)).ToArray ();
		foreach (GameObject prop in her.lifeProps) {
			prop.AddComponent<Renderer> ();
			prop.AddComponent<Rigidbody> ().isKinematic = true;
			prop.AddComponent<BoxCollider> ().enabled = false;
		}
		her.catMeowVisual = Enumerable.Range (1, 3).Select (i => With<ParticleSystem> ("Meow " + i)).ToArray ();
		her.dropTorches = Enumerable.Range (1, 4).Select (i => With<Rigidbody> ("Dropped Torch " + i).gameObject).ToArray ();
		foreach (GameObject torch in her.dropTorches) {
			torch.SetActive (false);
		}
		// Returns the GUI object, which has neither MainMenu nor NightVision, so click is refused
		// in this scene.
		return gui;
	}

	// A cat with the bones that Cat and CatLady look up: its body mesh first, then the spine to the
	// head, whose fourth child is a collar.
	public static Cat MakeCat (string name, bool collar, float y = 0f) {
		GameObject cat = Make (name, "idlecat", null, 0f, y, 0f);
		cat.AddComponent<BoxCollider> ();
		cat.AddComponent<AudioSource> ();
		cat.AddComponent<Animator> ();
		cat.AddComponent<NavMeshAgent> ().enabled = false;
		With<Renderer> ("Body", cat.transform);
		Transform bone = cat.transform;
		// Six bones are made, each the child of the one before, so bone ends as cu_cat_head, six
		// levels under the cat.
		foreach (string part in new[] { "cu_cat_spine", "cu_cat_spine1", "cu_cat_spine2", "cu_cat_neck0", "cu_cat_neck1", "cu_cat_head" }) {
			bone = Make (part, "Untagged", bone).transform;
		}
		// The head gets Ear 0, Ear 1, Ear 2 and, for collared cats only, Collar, so a head without
		// a collar has just three children.
		for (int i = 0; i < (collar ? 4 : 3); i++) {
			Make (i == 3 ? "Collar" : "Ear " + i, "Untagged", bone);
		}
		return cat.AddComponent<Cat> ();
	}
}
