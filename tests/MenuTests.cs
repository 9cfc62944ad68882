/*
 * Drives the logo, main menu and brightness screens through the Play base class, checking saved
 * preferences, gravity, camera moves, button states, texts and the scene each screen asks for.
 * Preferences go into PlayerPrefs before a screen is built. Host.sceneRequested reads back the
 * request: -1 while none is made, 1 from the logo, 3 when no brightness is saved yet, and 2 once
 * one is.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play {

	/// <summary>
	/// The demo tag is set before the first Host.Step, and the demo test expects a saved
	/// nightActive to be cleared after that step.
	/// </summary>
	static MainMenu Menu (bool demo = false) {
		MainMenu menu = Scenes.Menu ().GetComponent<MainMenu> ();
		menu.demotag.SetActive (demo);
		Host.Step (0.02f);
		return menu;
	}

	static Transform Camera => Find ("Main Camera").transform;

	[Fact]
	public void Logo_writes_the_defaults_drops_gravity_in_turn_and_leaves_on_a_key () {
		// Gravity is zero at first, straight down by 2.1 s, and down plus towards -z by 6.1 s. No
		// scene is requested until a key press, which then requests scene 1.
		Scenes.Logo ();
		Host.Step (0.02f);
		Assert.Equal (1, PlayerPrefs.GetInt ("speed"));
		Assert.True (PlayerPrefs.HasKey ("zombieActive"));
		Assert.Equal (Vector3.zero, Physics.gravity);
		Run (2.1f);
		Assert.Equal (new Vector3 (0, -10, 0), Physics.gravity);
		Run (4f);
		Assert.Equal (new Vector3 (0, -10, -10), Physics.gravity);
		Assert.Equal (-1, Host.sceneRequested);
		Key (KeyCode.Space);
		Assert.Equal (1, Host.sceneRequested);
	}

	[Fact]
	public void Logo_keeps_saved_preferences_and_a_trigger_blackens_the_walls () {
		// A speed already saved survives the logo's defaults, and highscore is not written.
		PlayerPrefs.SetInt ("speed", 3);
		LogoInit logo = Scenes.Logo ().GetComponent<LogoInit> ();
		Host.Step (0.02f);
		Assert.Equal (3, PlayerPrefs.GetInt ("speed"));
		Assert.False (PlayerPrefs.HasKey ("highscore"));
		// A trigger touch gives the right wall the black material, and the next step requests
		// scene 1.
		Touch ("Game", "Logo");
		Assert.Same (logo.black, Find ("Right Wall").GetComponent<Renderer> ().material);
		Host.Step (0.02f);
		Assert.Equal (1, Host.sceneRequested);
	}

	[Fact]
	public void Menu_views_move_the_camera_swap_the_buttons_and_escape_backs_out_then_quits () {
		PlayerPrefs.SetInt ("speed", 1);
		MainMenu menu = Menu ();
		Key (KeyCode.Space);
		// Space skips the intro to the main view at (-7, 1.15, 4.17). Options moves the camera to
		// z = 5.92, scores to z = 2.32 at y = 1, and credits turns it to face +x.
		Near (new Vector3 (-7f, 1.15f, 4.17f), Camera.position);
		// Options selects its first button and swaps the button sets at once, before the camera
		// arrives.
		menu.OptionsButton ();
		Assert.Same (menu.optionsButtons [0], UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
		Assert.False (menu.mainMenuButtons [0].activeSelf);
		Assert.True (menu.optionsButtons [6].activeSelf);
		Run (1.1f);
		Near (new Vector3 (-7f, 1.15f, 5.92f), Camera.position);
		menu.CreditsButton ();
		Run (1.1f);
		Assert.True (Vector3.Angle (Vector3.right, Camera.forward) < 5f);
		// Escape backs out one view at a time: from credits to facing +z, then to main with its
		// buttons back, and from scores to main. Only Escape on the main view quits.
		Key (KeyCode.Escape);
		Run (1.1f);
		Assert.True (Vector3.Angle (Vector3.forward, Camera.forward) < 5f);
		Key (KeyCode.Escape);
		Assert.True (menu.mainMenuButtons [0].activeSelf);
		Assert.False (menu.optionsButtons [0].activeSelf);
		Run (1.1f);
		Near (new Vector3 (-7f, 1.15f, 4.17f), Camera.position);
		menu.ScoresButton ();
		Run (1.1f);
		Near (new Vector3 (-7f, 1f, 2.32f), Camera.position);
		Key (KeyCode.Escape);
		Run (1.1f);
		Assert.False (Host.quitRequested);
		Key (KeyCode.Escape);
		Assert.True (Host.quitRequested);
	}

	[Fact]
	public void Intro_pans_to_the_main_view_by_itself () {
		PlayerPrefs.SetInt ("speed", 1);
		// With no key pressed, the intro reaches the main view within 3.1 s.
		Menu ();
		Run (3.1f);
		Near (new Vector3 (-7f, 1.15f, 4.17f), Camera.position);
	}

	[Fact]
	public void Play_shows_a_tip_and_loads_the_brightness_screen_until_a_brightness_is_saved () {
		PlayerPrefs.SetInt ("speed", 1);
		MainMenu menu = Menu ();
		Key (KeyCode.Space);
		// With no brightness saved, the first tip is the welcome text and scene 3 is requested.
		menu.PlayButton ();
		Assert.StartsWith ("Welcome to Downton Tabby. Use arrow keys", menu.tip.text);
		Assert.Equal (3, Host.sceneRequested);
		Host.Step (0.02f);
		// Clears the first request so the second play can be read.
		Host.sceneRequested = -1;
		// With brightness 4 and tip 23 saved, the highest-score tip shows, the counter comes back
		// as 0 and scene 2 is requested.
		PlayerPrefs.SetInt ("brightness", 4);
		PlayerPrefs.SetInt ("tip", 23);
		menu = Menu ();
		Key (KeyCode.Space);
		menu.PlayButton ();
		Assert.StartsWith ("The highest possible score", menu.tip.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("tip"));
		Assert.Equal (2, Host.sceneRequested);
	}

	[Fact]
	public void B_plays_from_the_main_view () {
		PlayerPrefs.SetInt ("speed", 1);
		PlayerPrefs.SetInt ("tip", 1);
		MainMenu menu = Menu ();
		// With tip 1 saved, the first B press requests nothing, and the second plays and shows
		// that tip.
		Key (KeyCode.B);
		Assert.Equal (-1, Host.sceneRequested);
		Key (KeyCode.B);
		Assert.StartsWith ("You can change Difficulty", menu.tip.text);
		Assert.Equal (3, Host.sceneRequested);
	}

	[Fact]
	public void Settings_show_the_high_score_and_set_speed_controls_and_volume () {
		PlayerPrefs.SetInt ("speed", 1);
		PlayerPrefs.SetInt ("highscore", 333);
		MainMenu menu = Menu ();
		// A high score of 333 shows the rank Crazy Cat Lady. Speed 1 puts the selector at y 9.5
		// and speed 3 at 4.5.
		Assert.Equal ("333", menu.highScoreText.text);
		Assert.Equal ("Crazy Cat Lady", menu.highScoreRank.text);
		Near (new Vector3 (0f, 0.3225f, 0f), menu.scoreMeter.transform.position, 0.001f);
		Assert.Equal (9.5f, menu.speedSelect.transform.localPosition.y, 3);
		Assert.Equal ("Loud", menu.volumeText.text);
		menu.SpeedButton (3);
		Assert.Equal (4.5f, menu.speedSelect.transform.localPosition.y, 3);
		// Steam indices fit speed − 1, plus 3 with zombies on; the next test has speed 2 giving 4
		// and speed 3 giving 5. Only speed 3 shakes the lid.
		Assert.False (menu.steam [0].activeSelf);
		Assert.True (menu.steam [2].activeSelf);
		Assert.True (menu.kettleLidObj.GetComponent<KettleShake> ().shaking);
		Assert.Equal (3, PlayerPrefs.GetInt ("speed"));
		Assert.StartsWith ("Out of the way!", menu.description.text);
		menu.SpeedButton (2);
		Assert.False (menu.kettleLidObj.GetComponent<KettleShake> ().shaking);
		Assert.StartsWith ("Haste not Waste.", menu.description.text);
		Transform spin = menu.kettleSpin.transform;
		// The spinning kettle faces +x after 0.5 s and -x a second later.
		Run (0.5f);
		Assert.True (spin.forward.x > 0f);
		// Controls toggles between Left/Right Turns, saved as 1, and Directional.
		menu.ControlsButton ();
		Assert.Equal ("Left/Right Turns", menu.controlText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("controls"));
		Run (1f);
		Assert.True (spin.forward.x < 0f);
		menu.ControlsButton ();
		Assert.Equal ("Directional", menu.controlText.text);
		// Volume starts at Loud, and each press steps round None, Quiet, Medium and Loud. Level 3
		// is saved and sets the main camera's source to 0.5.
		foreach (string volume in new[] { "None", "Quiet", "Medium", "Loud" }) {
			menu.VolumeButton ();
			Assert.Equal (volume, menu.volumeText.text);
		}
		Assert.Equal (3, PlayerPrefs.GetInt ("volume"));
		Assert.Equal (0.5f, Find ("Main Camera").GetComponent<AudioSource> ().volume, 3);
	}

	[Fact]
	public void Mode_toggles_are_locked_until_unlocked_and_then_switch () {
		PlayerPrefs.SetInt ("speed", 2);
		PlayerPrefs.SetInt ("nightUnlock", 1);
		PlayerPrefs.SetInt ("zombieUnlock", 1);
		MainMenu menu = Menu ();
		Assert.Equal ("NIGHT OFF", menu.nightText.text);
		// Spin is not unlocked, so it only shows the quest hint and leaves spinActive at 0.
		menu.SpinButton ();
		Assert.StartsWith ("Complete ALL Quests", menu.description.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("spinActive"));
		// Night on gives the lid the black material, and night off gives the kettle the gold one.
		menu.NightButton ();
		Assert.Equal ("NIGHT ON", menu.nightText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("nightActive"));
		Assert.Same (menu.kettleBlack, menu.kettleLidObj.GetComponent<Renderer> ().material);
		menu.NightButton ();
		Assert.Same (menu.kettleGold, menu.kettleObj.GetComponent<Renderer> ().material);
		menu.ZombieButton ();
		Assert.Equal ("ZOMBIES ON", menu.zombieText.text);
		Assert.False (menu.steam [1].activeSelf);
		Assert.True (menu.steam [4].activeSelf);
		menu.SpeedButton (3);
		Assert.False (menu.steam [4].activeSelf);
		Assert.True (menu.steam [5].activeSelf);
		menu.ZombieButton ();
		Assert.Equal (0, PlayerPrefs.GetInt ("zombieActive"));
		Assert.True (menu.steam [2].activeSelf);
		Assert.False (menu.steam [5].activeSelf);
	}

	[Fact]
	public void Aliens_speed_the_kettle_spin_and_the_demo_refuses_every_mode () {
		PlayerPrefs.SetInt ("speed", 1);
		PlayerPrefs.SetInt ("spinUnlock", 1);
		PlayerPrefs.SetInt ("spinActive", 1);
		MainMenu menu = Menu ();
		Assert.Equal ("ALIENS ON", menu.spinText.text);
		RotatingObjectUp spin = menu.kettleSpin.GetComponent<RotatingObjectUp> ();
		// Aliens on makes the kettle spin 20 times as fast as with aliens off.
		float fast = spin.speed;
		menu.SpinButton ();
		Assert.Equal ("ALIENS OFF", menu.spinText.text);
		Assert.Equal (fast / 20f, spin.speed, 3);
		Host.Reset ();
		PlayerPrefs.SetInt ("speed", 1);
		PlayerPrefs.SetInt ("nightUnlock", 1);
		PlayerPrefs.SetInt ("nightActive", 1);
		// In the demo, a saved nightActive is reset to 0, Night shows the demo hint without
		// turning on, and Play shows the demo tip and hides the demo tag.
		menu = Menu (true);
		Assert.Equal (0, PlayerPrefs.GetInt ("nightActive"));
		menu.NightButton ();
		Assert.StartsWith ("Night Mode and the Cat-hedral Quest available", menu.description.text);
		Assert.Equal (0, PlayerPrefs.GetInt ("nightActive"));
		Key (KeyCode.Space);
		menu.PlayButton ();
		Assert.StartsWith ("Welcome to the Spinster Demo!", menu.tip.text);
		Assert.False (menu.demotag.activeSelf);
	}

	[Fact]
	public void Brightness_screen_steps_between_1_and_9_and_saves_when_done () {
		// Brightness levels 1 to 9 fit ambient = 0.05 per level. It starts at 0.2 (level 4), eight
		// steps up stop at 9 (0.45), ten down stop at 1 (0.05), and one up then saves 2. The sun
		// is off on this screen.
		NightVision vision = Scenes.Brightness ().GetComponent<NightVision> ();
		Host.Step (0.02f);
		Assert.Equal (0.2f, RenderSettings.ambientIntensity, 3);
		Assert.False (vision.theSun.activeSelf);
		for (int i = 0; i < 8; i++) {
			vision.Brighter ();
		}
		Assert.Equal (0.45f, RenderSettings.ambientIntensity, 3);
		for (int i = 0; i < 10; i++) {
			vision.Darker ();
		}
		Assert.Equal (0.05f, RenderSettings.ambientIntensity, 3);
		vision.Brighter ();
		vision.BrightDone ();
		Assert.Equal (2, PlayerPrefs.GetInt ("brightness"));
		Assert.False (vision.toRemove [0].activeSelf);
		Assert.True (vision.loading.activeSelf);
		Assert.Equal (2, Host.sceneRequested);
	}
}
