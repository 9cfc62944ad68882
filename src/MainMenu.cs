/*
 * Runs the title screen: a delayed intro camera pan, menu navigation by moving or turning the
 * camera, option toggles saved to PlayerPrefs, and scene loading with a rotating loading tip.
 * Start reads the saved settings and reflects them in labels, kettle materials, steam objects and
 * the score meter, then schedules the intro pan. GameState is the hub: each button handler sets it
 * together with departureTime, arrivalTime and sometimes target, and Update reads it every frame
 * to move or rotate the camera until arrivalTime passes. Setting changes are written straight to
 * PlayerPrefs, so Start restores them on the next load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {

	public Camera mainCamera;
	/// <summary>
	/// Main-menu camera position: set in Start to the scene position offset by (1, -0.35, 0.1), or
	/// to a fixed point if a key skips the intro; the Options and Scores targets are measured from
	/// it.
	/// </summary>
	Vector3 origin;
	/// <summary>
	/// Starts as the camera's scene position, which is where the intro pan begins; Options and
	/// Scores later replace it with their own destinations.
	/// </summary>
	Vector3 target;
	bool cameraMoving = false;
	/// <summary>
	/// departureTime and arrivalTime bracket each camera move: Update interpolates from
	/// departureTime and stops all motion once Time.time passes arrivalTime.
	/// </summary>
	float arrivalTime;
	float departureTime;
	float timeToTravel = 1.0f;
	public GameObject defaultButton;
	public GameObject[] mainMenuButtons;
	/// <summary>
	/// Must hold at least seven entries: index 0 is selected on entering Options, index 1 on
	/// entering Scores and index 6 on entering the credits.
	/// </summary>
	public GameObject[] optionsButtons;
	/// <summary>
	/// Also takes 4 while turning toward the credits and 3 while turning back; Update promotes them
	/// to 2 and 1 on arrival, and only -2 accepts the skip key.
	/// </summary>
	int GameState = -2; // Indicates where the camera is at, and whether the game is starting or not.  0 = starting position, 1 = Options, -1 = Scores, 2 = Credits.

	int HighScore;
	public Text highScoreText;
	public Text highScoreRank;
	public GameObject scoreMeter;
	public GameObject speedSelect;
	/// <summary>
	/// The meter's unraised position, kept so Test can place the meter from a fixed base instead of
	/// adding to an already raised one.
	/// </summary>
	Vector3 scoreMeterOrigin;
	int speed;
	public GameObject[] steam; //2 Arrays, the first 3 are the regular speeds, the next three are the Zombie ones.
	public GameObject kettleLidObj; // Need to pass the shake command to the kettle lid.
	public GameObject kettleObj;
	KettleShake kettle;
	public GameObject kettleSpin; // For Alien Mode
	public Material kettleGold; //For night mode
	public Material kettleBlack;
	/// <summary>
	/// Unlock flags decide whether a toggle button may act; active flags mirror PlayerPrefs and
	/// choose which steam set and kettle look are shown.
	/// </summary>
	bool nightUnlock, zombieUnlock, spinUnlock, nightActive, zombieActive, spinActive;

	public Text controlText;
	public Text nightText;
	public Text zombieText;
	public Text spinText;
	public Text volumeText;
	public Text description; // To explain what the currently selected option is for.
	bool directControls = true;

	/// <summary>
	/// Debug sweep of the score meter and rank text; it runs only if runRankTest is true when Start
	/// runs.
	/// </summary>
	int test = 0;
	bool runRankTest = false;

	Rank rank;
	public GameObject LoadingPanel;
	public Text tip;
	bool creditsRunning = false;
	Vector3 creditsPosition;
	public GameObject credits;

	AudioSource click;
	int volume;

	public GameObject demotag;
	/// <summary>
	/// Set when demotag is active at Start; it blocks the mode toggles and switches GetTip to
	/// welcome text.
	/// </summary>
	bool demo = false;

	void Start () {
		int brightness;
		// A missing brightness falls back to 4, giving an ambient intensity of 4/20 = 0.2; a saved
		// 10 would give 0.5.
		if (!PlayerPrefs.HasKey("brightness")) {
			brightness = 4;
		} else {
			brightness = PlayerPrefs.GetInt("brightness");
		}
		RenderSettings.ambientIntensity = brightness/20f;
		RenderSettings.ambientSkyColor = Color.white;
		Cursor.visible = true;
		Physics.gravity = new Vector3(0f, -9.81f, 0f); //Fix this for quick launches that didn't reset gravity.
		// Computed before the camera moves, so origin is the end of the intro pan and target is
		// its start.
		origin = mainCamera.transform.position + new Vector3 (1.0f, -0.35f, 0.1f);
		target = mainCamera.transform.position;
		// Options buttons start hidden; OptionsButton and ScoresButton reveal them and BackButton
		// hides them again.
		for (int i = 0; i < optionsButtons.Length; i++) {
			optionsButtons[i].SetActive(false);
		}
		HighScore = PlayerPrefs.GetInt("highscore");
		speed = PlayerPrefs.GetInt("speed");
		// A first launch saves the loudest level, 3, so the music volume below comes out as 3/3 *
		// 0.5 = 0.5.
		if (!PlayerPrefs.HasKey("volume")) {
			PlayerPrefs.SetInt("volume", 3);
		}
		volume = PlayerPrefs.GetInt("volume");
		mainCamera.GetComponent<AudioSource>().volume = (volume/3f)*.5f;
		// Regular steam for speed s sits at index s-1, so speed 2 lights index 1; the zombie swap
		// further down may replace it.
		steam[speed-1].SetActive(true);
		// The speed marker moves 2.5 units per step: speed 1 puts it at y 9.5, speed 2 at 7, speed
		// 3 at 4.5.
		speedSelect.transform.localPosition = new Vector3(speedSelect.transform.localPosition.x, 12f - speed*2.5f, speedSelect.transform.localPosition.z);
		rank = new Rank();
		click = GetComponent<AudioSource>();

		highScoreText.text = HighScore.ToString();
		highScoreRank.text = rank.GetRank(HighScore);
		scoreMeterOrigin = scoreMeter.transform.position;
		// The meter rises in proportion to score with 666 as full scale: 666 lifts it 0.645 units
		// and 333 about 0.32.
		scoreMeter.transform.position += new Vector3 (0f, (HighScore/666f)*.645f, 0f);
		kettle = kettleLidObj.GetComponent<KettleShake>();
		// Only the fastest speed shakes the kettle lid, matching SpeedButton.
		if (speed == 3) {
			kettle.Shake(true);
		} else {
			kettle.Shake(false);
		}
		// With demotag active, all three modes are switched off in PlayerPrefs before they are
		// read below, so unlocked modes show as OFF.
		if (demotag.activeSelf) {
			demo = true;
			PlayerPrefs.SetInt("spinActive", 0);
			PlayerPrefs.SetInt("nightActive", 0);
			PlayerPrefs.SetInt("zombieActive", 0);
		}

		// A saved 1 means turn controls; any other value keeps the directional default and its
		// label.
		if (PlayerPrefs.GetInt("controls") == 1) {
			directControls = false;
			controlText.text = "Left/Right Turns";
			kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(-1f); // This is so the kettle appears to not change rotation when toggled.
		}

		// Each mode label changes only when that mode is unlocked, and its active flag is read
		// only after the unlock check passes.
		if (PlayerPrefs.GetInt("spinUnlock") == 1) {
			spinUnlock = true;
			spinText.text = "ALIENS OFF";
			if (PlayerPrefs.GetInt("spinActive") == 1) {
				spinActive = true;
				spinText.text = "ALIENS ON";
				kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(20f);
			}
		}
		if (PlayerPrefs.GetInt("nightUnlock") == 1) {
			nightUnlock = true;
			nightText.text = "NIGHT OFF";
			if (PlayerPrefs.GetInt("nightActive") == 1) {
				nightActive = true;
				nightText.text = "NIGHT ON";
				kettleObj.GetComponent<Renderer>().material = kettleBlack;
				kettleLidObj.GetComponent<Renderer>().material = kettleBlack;
			}
		}
		if (PlayerPrefs.GetInt("zombieUnlock") == 1) {
			zombieUnlock = true;
			zombieText.text = "ZOMBIES OFF";
			if (PlayerPrefs.GetInt("zombieActive") == 1) {
				zombieActive = true;
				zombieText.text = "ZOMBIES ON";
				// Swap the regular steam at speed-1 for the zombie one three slots later at
				// speed+2; speed 3 swaps index 2 for index 5.
				steam[speed-1].SetActive(false);
				steam[speed+2].SetActive(true);
			}
		}
		// Values outside 0 to 3 leave the label as it was set in the scene.
		if (volume == 0) {
			volumeText.text = "None";
		} else if (volume == 1) {
			volumeText.text = "Quiet";
		} else if (volume == 2) {
			volumeText.text = "Medium";
		} else if (volume == 3) {
			volumeText.text = "Loud";
		}

		if (runRankTest) {
			// Steps the meter every 0.1 s after a 1 s delay; the 666 steps take about 67 seconds.
			InvokeRepeating ("Test", 1.0f, 0.1f);
		}

		creditsPosition = credits.transform.position;
		// The intro pan starts after 2 s unless a key press cancels it first.
		Invoke ("StartCamera", 2.0f);
	}

	void Test() {
		// Caps at 666, the meter's full scale, then keeps redrawing that value.
		if (test < 666) {
			test += 1;
		}
		scoreMeter.transform.position = scoreMeterOrigin + new Vector3 (0f, (test/666f)*.645f, 0f);
		highScoreText.text = test.ToString();
		highScoreRank.text = rank.GetRank(test);
	}

	void Update() {
		// Credits scroll up 0.2 units per second and jump back once 10.7 units above the start, so
		// one loop lasts about 53.5 seconds.
		if (creditsRunning) {
			if (credits.transform.position.y > creditsPosition.y + 10.7f) {
				credits.transform.position = creditsPosition;
			} else {
				credits.transform.Translate (0f, 0.2f*Time.deltaTime, 0f);
			}
		}

		//This is the entry key down after the camera pan is finished.
		if (GameState == -2 && Input.anyKeyDown) {
			// Skipping sets state 0 and stops motion at once; the pending StartCamera call is
			// cancelled so it cannot restart the pan later.
			GameState = 0;
			cameraMoving = false;
			if (IsInvoking("StartCamera")) {
				CancelInvoke("StartCamera");
			}
			// The camera field can be null after Clear, so it is found again by tag before use.
			if (mainCamera == null) {
				mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
			}
			// The camera snaps to a fixed menu position and origin follows it, so later Options
			// and Scores targets are measured from there rather than from the pan's end point.
			mainCamera.transform.position = new Vector3(-7f, 1.15f, 4.17f);
			origin = mainCamera.transform.position;
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultButton);
		}
		//Esc Key (or Back on an Xbox controller).
		else if ( (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown (KeyCode.Joystick1Button6) || Input.GetKeyDown(KeyCode.Joystick1Button10)) ) {
			// Escape acts by state: quit from the main menu, leave the credits, or return from
			// Options or Scores; during the credits turns (3 and 4) it does nothing.
			if (GameState == 0) {
				Clear ();
				Application.Quit();
			} else if (GameState == 2) {
				CreditsBackButton();
			} else if (Mathf.Abs(GameState) == 1) {
				BackButton();
			}
		}
		else if (GameState == 0 && Input.GetKeyDown (KeyCode.B)) { //B key AKA PLAY.
			// Unlike PlayButton, this shortcut always loads scene 3 and does not call Clear.
			LoadingPanel.transform.Translate(0f, 0f, -1f);
			tip.text = GetTip ();
			click.Play();
			SceneManager.LoadScene(3);
		}

		// Checked every frame whatever cameraMoving is: once arrivalTime passes, any move stops
		// and a finished turn settles into credits (2) or back into Options (1).
		if (Time.time > arrivalTime) {
			cameraMoving = false;
			if (GameState == 3) {
				GameState = 1;
			} else if (GameState == 4) {
				GameState = 2;
			}
		}

		if (cameraMoving && mainCamera != null) {
			// Moving toward Options or Scores interpolates origin to target; Vector3.Lerp clamps
			// the fraction, so the camera holds at target once a full timeToTravel has passed.
			if (GameState == -1 | GameState == 1) {
				mainCamera.transform.position = Vector3.Lerp (origin, target, ((Time.time - departureTime) / timeToTravel));
			} else if (GameState == 0) {
				// Returning to the menu runs the same path backwards; the intro pan also uses this
				// branch, reaching origin after 1 s while arrivalTime allows 2 s.
				mainCamera.transform.position = Vector3.Lerp (target, origin, ((Time.time - departureTime) / timeToTravel));
			} else if (GameState == 4) {
				// Credits are reached by turning in place at 90 degrees per second for
				// timeToTravel, roughly a quarter turn whose exact size depends on frame timing;
				// state 3 turns back the other way.
				mainCamera.transform.RotateAround (mainCamera.transform.position, Vector3.up, 90f*Time.deltaTime);
			} else if (GameState == 3) {
				mainCamera.transform.RotateAround (mainCamera.transform.position, Vector3.up, -90f*Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Invoked from Start after 2 s; it puts the menu in state 0 with motion on, so Update pans
	/// from target to origin.
	/// </summary>
	void StartCamera() {
		cameraMoving = true;
		GameState = 0;
		departureTime = Time.time;
		arrivalTime = Time.time + timeToTravel*2f;
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultButton);
	}

	//Play Button
	public void PlayButton() {
		// These steps run before Clear, which nulls LoadingPanel and click.
		LoadingPanel.transform.Translate(0f, 0f, -1f);
		tip.text = GetTip ();
		click.Play();
		Clear();
		// Scene 2 is loaded only when a brightness value has been saved; without one, scene 3 is
		// loaded.
		if (PlayerPrefs.HasKey("brightness")) {
			SceneManager.LoadScene(2);
		} else {
			SceneManager.LoadScene(3);
		}
	}

	//Quit Button
	public void QuitButton() {
		click.Play();
		// Clear drops references and forces unloading and garbage collection before the quit.
		Clear ();
		Application.Quit();
	}

	//Options Button
	public void OptionsButton() {
		// Only works from the main menu state, so presses during a move or in another screen are
		// ignored.
		if (GameState == 0) {
			click.Play();
			GameState = 1;
			cameraMoving = true;
			departureTime = Time.time;
			arrivalTime = Time.time + timeToTravel;
			// Target is 1.75 units forward of origin; BackButton leaves target alone so the return
			// lerp retraces this path.
			target = origin + Vector3.forward*1.75f;

			for (int i = 0; i < mainMenuButtons.Length; i++) {
				mainMenuButtons[i].SetActive(false);
			}
			for (int i = 0; i < optionsButtons.Length; i++) {
				optionsButtons[i].SetActive(true);
			}

			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(optionsButtons[0]);
		}
	}

	//Credits Button
	public void CreditsButton() {
		// Only from Options; state 4 makes Update turn the camera and becomes 2 on arrival.
		if (GameState == 1) {
			click.Play();
			cameraMoving = true;
			GameState = 4;
			departureTime = Time.time;
			arrivalTime = Time.time + timeToTravel;
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(optionsButtons[6]);
			creditsRunning = true;
		}
	}

	public void CreditsBackButton() {
		// Only from the credits state; the credits are rewound so the next visit starts from the
		// beginning.
		if (GameState == 2) {
			click.Play();
			cameraMoving = true;
			GameState = 3;
			departureTime = Time.time;
			arrivalTime = Time.time + timeToTravel;
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(optionsButtons[0]);
			creditsRunning = false;
			credits.transform.position = creditsPosition;
		}
	}

	//BackButton
	public void BackButton() {
		// Works from Options or Scores but not from the credits or during their turns, where
		// CreditsBackButton applies.
		if (GameState == 1 | GameState == -1) {
			click.Play();
			GameState = 0;
			cameraMoving = true;
			departureTime = Time.time;
			arrivalTime = Time.time + timeToTravel;

			for (int i = 0; i < mainMenuButtons.Length; i++) {
				mainMenuButtons[i].SetActive(true);
			}
			for (int i = 0; i < optionsButtons.Length; i++) {
				optionsButtons[i].SetActive(false);
			}

			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(defaultButton);
		}
	}

	//Scoreboard Button
	public void ScoresButton() {
		if (GameState == 0) {
			click.Play();
			GameState = -1;
			cameraMoving = true;
			departureTime = Time.time;
			arrivalTime = Time.time + timeToTravel;
			// Scores sit 1.85 units back and 0.15 down from origin, the opposite direction from
			// Options.
			target = (origin - Vector3.forward*1.85f) - Vector3.up*.15f;

			for (int i = 0; i < mainMenuButtons.Length; i++) {
				mainMenuButtons[i].SetActive(false);
			}
			for (int i = 0; i < optionsButtons.Length; i++) {
				optionsButtons[i].SetActive(true);
			}

			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(optionsButtons[1]);
		}
	}

	//Speed Options
	public void SpeedButton(int x) {
		// Re-selecting the current speed skips the sound, marker move and save but still refreshes
		// the shake and description.
		if ( x != speed) {
			click.Play();
			int offset = 0;
			// With zombies on, steam indices shift by 3 into the zombie set: speed 2 uses index 4
			// instead of 1.
			if (zombieActive) {
				offset = 3;
			}
			speedSelect.transform.localPosition = new Vector3(speedSelect.transform.localPosition.x, 12f - x*2.5f, speedSelect.transform.localPosition.z);
			// The old speed's steam is turned off before speed changes, since both indices are
			// computed from the speed field.
			steam[speed-1 + offset].SetActive(false);
			speed = x;
			steam[speed-1 + offset].SetActive(true);
			PlayerPrefs.SetInt("speed", speed);
		}
		if (speed == 3) {
			kettle.Shake(true);
			description.text = "Out of the way! Old lady coming through!\n+2 Score Multiplier.";
		} else {
			kettle.Shake(false);
		}
		if (speed == 1) {
			description.text = "Slow and Steady wins the race.\nNo Score Multiplier.";
		} else if (speed == 2) {
			description.text = "Haste not Waste.\n+1 Score Multiplier.";
		}
	}

	//Control Options
	public void ControlsButton() {
		click.Play();
		// Toggles and saves controls as 0 for directional or 1 for turning, the value Start and
		// GetTip read back.
		if (directControls) {
			directControls = false;
			controlText.text = "Left/Right Turns";
			PlayerPrefs.SetInt("controls", 1);
			description.text = "Control your character using only two buttons to turn left and right. A/D, Left/Right Arrow Keys or Gamepad Left Analog Stick.";
			kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(-1f);
		} else {
			directControls = true;
			controlText.text = "Directional";
			PlayerPrefs.SetInt("controls", 0);
			description.text = "Control your character using four buttons to go up, down, left and right or Gamepad Left Analog Stick.";
			kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(-1f);
		}
	}

	public void NightButton() {
		click.Play();
		// Checks run in order: the demo text first, then the unlock, then the toggle, so in the
		// demo the mode never changes.
		if (demo) {
			description.text = "Night Mode and the Cat-hedral Quest available in the full game!";
		} else if (!nightUnlock) {
			description.text = "Complete the Cathedral Quest to unlock NIGHT MODE.";
		} else if (nightActive) {
			nightText.text = "NIGHT OFF";
			nightActive = false;
			PlayerPrefs.SetInt("nightActive", 0);
			description.text = "Is it dawn already?";
			// Body and lid switch together between kettleGold and kettleBlack.
			kettleObj.GetComponent<Renderer>().material = kettleGold;
			kettleLidObj.GetComponent<Renderer>().material = kettleGold;
		} else {
			nightText.text = "NIGHT ON";
			nightActive = true;
			PlayerPrefs.SetInt("nightActive", 1);
			description.text = "For the night is dark, and full of terriers.\n+1 Score Multiplier.";
			kettleObj.GetComponent<Renderer>().material = kettleBlack;
			kettleLidObj.GetComponent<Renderer>().material = kettleBlack;
		}
	}

	public void ZombieButton() {
		click.Play();
		if (demo) {
			description.text = "Zombies and the Pet Cemetary Quest available in the full game!";
		} else if (!zombieUnlock) {
			description.text = "Complete the Pet Cemetary Quest to unlock the ZOMBIE APOCALYPSE.";
		} else if (zombieActive) {
			zombieText.text = "ZOMBIES OFF";
			zombieActive = false;
			PlayerPrefs.SetInt("zombieActive", 0);
			description.text = "Was it all a dream?\nThe young people are now minding their own business again.";
			// Same index swap as in Start, reversed: speed-1 is the regular steam and speed+2 its
			// zombie counterpart.
			steam[speed-1].SetActive(true);
			steam[speed+2].SetActive(false);
		} else {
			zombieText.text = "ZOMBIES ON";
			zombieActive = true;
			PlayerPrefs.SetInt("zombieActive", 1);
			description.text = "The latest fad among young people seems to be...brains? Dodge the undead to rescue your cats!\n+1 Score Multiplier.";
			steam[speed-1].SetActive(false);
			steam[speed+2].SetActive(true);
		}
	}

	public void SpinButton() {
		click.Play();
		if (demo) {
			description.text = "Alien Invasion and the King Mewdas Quest available in the full game!";
		} else if (!spinUnlock) {
			description.text = "Complete ALL Quests in a single game to unlock the ALIEN INVASION.";
		} else if (spinActive) {
			spinText.text = "ALIENS OFF";
			spinActive = false;
			PlayerPrefs.SetInt("spinActive", 0);
			description.text = "If you'd wanted little grey men, you wouldn't have become a Spinster!";
			// The spin value is set to 0.05 when off and 20 when on, the same 20 Start applies
			// when aliens were saved active.
			kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(0.05f);
		} else {
			spinText.text = "ALIENS ON";
			spinActive = true;
			PlayerPrefs.SetInt("spinActive", 1);
			description.text = "Little grey men have set up camp in Downton Tabby!\n+1 Score Multiplier.";
			kettleSpin.GetComponent<RotatingObjectUp>().AdjustRotation(20f);
		}
	}

	public void VolumeButton() {
		// Cycles 0, 1, 2, 3 and back to 0; the step from 3 wraps to 0 and sets the None label.
		volume += 1;
		if (volume > 3) {
			volume = 0;
			volumeText.text = "None";
		} else if (volume == 1) {
			volumeText.text = "Quiet";
		} else if (volume == 2) {
			volumeText.text = "Medium";
		} else if (volume == 3) {
			volumeText.text = "Loud";
		}
		// Same 0.5 ceiling as Start, so level 0 mutes the music.
		mainCamera.GetComponent<AudioSource>().volume = (volume/3f)*.5f;
		PlayerPrefs.SetInt("volume", volume);
		description.text = "Volume Adjusted";
	}

	public void SteamButton() {
		Application.OpenURL ("http://studio.example/greenlight.php");
	}

	public void FacebookButton() {
		Application.OpenURL ("https://www.facebook.com/spinstergame/");
	}


	/// <summary>
	/// Drops the inspector references, then unloads unused assets and forces a garbage collection;
	/// handlers that use these fields would fail afterwards, so it is only called right before
	/// quitting or loading a scene.
	/// </summary>
	void Clear () {
		mainCamera = null;
		defaultButton = null;
		mainMenuButtons = null;
		optionsButtons = null;
		scoreMeter = null;
		speedSelect = null;
		steam = null;
		kettleLidObj = null;
		kettleObj = null;
		kettle = null;
		kettleSpin = null;
		kettleGold = null;
		kettleBlack = null;
		controlText = null;
		nightText = null;
		zombieText = null;
		spinText = null;
		description = null;
		credits = null;
		click = null;
		LoadingPanel = null;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Clears the same references as Clear, without unloading assets or collecting.
	/// </summary>
	void OnDestroy() {
		mainCamera = null;
		defaultButton = null;
		mainMenuButtons = null;
		optionsButtons = null;
		scoreMeter = null;
		speedSelect = null;
		steam = null;
		kettleLidObj = null;
		kettleObj = null;
		kettle = null;
		kettleSpin = null;
		kettleGold = null;
		kettleBlack = null;
		controlText = null;
		nightText = null;
		zombieText = null;
		spinText = null;
		description = null;
		credits = null;
		click = null;
		LoadingPanel = null;
	}

	string GetTip() {
		// The tip counter lives in PlayerPrefs, so tips continue in order across sessions.
		if (!PlayerPrefs.HasKey("tip")) {
			PlayerPrefs.SetInt("tip", 0);
		}
		// Incremented before the switch, so the very first call shows tip 1.
		PlayerPrefs.SetInt("tip", PlayerPrefs.GetInt("tip")+1);
		if (!demo) {
			// Counts 1 to 23 each give a tip; 24 hits the default, which resets the counter to 0
			// so the next call shows tip 1 again, a cycle of 24.
			switch (PlayerPrefs.GetInt("tip")) {
			case 1:
				// The welcome text follows the saved control scheme, 0 being directional.
				if (PlayerPrefs.GetInt("controls") == 0) {
					return "Welcome to Downton Tabby. Use arrow keys, WASD or Left Analog Stick to control your Spinster.";
				}
				return "Welcome to Downton Tabby. Use arrow left and right, A/D, or Gamepad X/B to control your Spinster.";
			case 2:
				return "You can change Difficulty(for bonus points) and Mode Unlocks(for more bonus points) in the OPTIONS menu.";
			case 3:
				return "Injuries may inconvenience you, but they won't slow you down on your path to true Spinsterhood.";
			case 4:
				return "Lightweight objects like small chairs, cardboard boxes, garbage bags and vases won't cause you to trip.";
			case 5:
				return "Watch out for young people; whether they're loitering or running around, they'll get in your way.";
			case 6:
				return "Most cats are content to laze about or sit in the sun, but nine cats roam the neighbourhood. Catch them if you can!";
			case 7:
				return "Downton Tabby is home to houses, parks, forests and farms, as well as its famous Shopping Mall, Cathedral and Pet Cemetary.";
			case 8:
				return "The higher the difficulty, the faster your Spinster and the higher your score multiplier.";
			case 9:
				return "The drivers of Downton Tabby are young and reckless. Pedestrian crossings are marginally safer when crossing roads.";
			case 10:
				return "Sourpuss Scraps cat food may not have the best flavours, but when you're on a pension the price can't be beaten!";
			case 11:
				return "Unlocks can be found in the OPTIONS menu. More unlocks = bigger challenge = higher score.";
			case 12:
				return "Tsk. Young people and their fads. This month it's...brains? Unlock Zombie Mode for extra challenge.";
			case 13:
				return "Night Mode adds the extra challenge of searching for your cats in the dark. Free torch provided!";
			case 14:
				return "Little Grey Men? It's Alien Invasion Mode! Unlock their lasers for a larger score multiplier!";
			case 15:
				return "A unique cat can be found in each block, and can be discovered on the completion of a special Quest.";
			case 16:
				return "Cats can be found anywhere, even your own back yard.";
			case 17:
				return "Your first ever cat is buried in the Pet Cemetary, where strange things are stirring...";
			case 18:
				return "Saint Catherine's Cathedral can be an illuminating experience.";
			case 19:
				return "Enjoy a game of bones in Downton Tabby's own hedge maze.";
			case 20:
				return "A special delivery has arrived at the Downton Tabbey Mall's warehouse. Or has it?";
			case 21:
				return "Other animals just aren't as marvellous as cats. Though there's always the exception the proves the rule.";
			case 22:
				return "Legend tells a tale of a cat with shiny gold fur, only found by the most dedicated of cat hoarders.";
			case 23:
				return "Got to catch them all? The Cat Detector Van can help you pick up the stragglers!";
			default:
				PlayerPrefs.SetInt("tip", 0);
				return "The highest possible score requires all cats and food to be found, with aliens and zombies at night time. Good luck...you'll need it.";
			}
		} else {
			// In the demo the counter still advances, but the welcome text is always returned and
			// the demotag is hidden.
			demotag.SetActive(false);
			if (PlayerPrefs.GetInt("controls") == 0) {
				return "Welcome to the Spinster Demo! Use arrow keys, WASD or Left Analog Stick to control your Spinster.";
			}
			return "Welcome to the Spinster Demo! Use arrow left and right, A/D, or Gamepad X/B to control your Spinster.";
		}
	}
}
