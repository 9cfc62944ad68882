/*
 * Moves a player figure one grid unit at a time and pulls a line of caught cats behind her. Start
 * reads saved settings and puts every tagged cat into one array. Update turns edge-detected input
 * into a queue of unit steps and lerps her between grid points every timeToTravel seconds.
 * Triggers and collisions handle catching cats, pickups, quests, taxis and falls. The first score
 * entries of the cats array are always the caught cats, and each step hands positions down that
 * line. A fall spawns a ragdoll and costs a life unless the fiddle bonus is on, then schedules
 * TimeToGetUp to respawn or GameOver to show the scoreboard.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatLady : MonoBehaviour {

	/// <summary>
	/// Remaining lives; UpdateLives ends the run once this drops below zero.
	/// </summary>
	int lives;
	/// <summary>
	/// Replaced in Start by the number of objects tagged idlecat.
	/// </summary>
	int totalCats = 100;

	/// <summary>
	/// Holds every cat. Indices below score are the caught cats in the order they were caught; the
	/// rest are still waiting to be found.
	/// </summary>
	Cat[] cats;
	/// <summary>
	/// Count of caught cats, which is also the index of the first uncaught cat in cats.
	/// </summary>
	int score;
	int goldscore;
	int catFood;
	/// <summary>
	/// Cats caught since the last respawn; compared with fiddleCheck.
	/// </summary>
	int catsThisRun;
	/// <summary>
	/// While true, falls cost no life and drop no torch; TimeToGetUp clears it.
	/// </summary>
	bool fiddle;
	int fiddleCheck;
	/// <summary>
	/// Catch count at which the detector van is raised into view.
	/// </summary>
	int vanCheck;

	/// <summary>
	/// Impulse applied to the ragdoll and to dropped torches.
	/// </summary>
	float fallForce = 200f;
	/// <summary>
	/// Seconds spent lying down before TimeToGetUp or GameOver runs.
	/// </summary>
	float timeToStayDown = 3f;

	CameraScript myCamera;
	MusicManager voice;
	MsBachmanAI myAI;
	FoodManager myFood;

	Vector3 homePoint;
	Vector3 sourcePoint;
	Vector3 destinationPoint;
	Vector3 direction;
	/// <summary>
	/// Queue of steps requested between grid moves; Update consumes at most one entry per step.
	/// </summary>
	List<Vector3> moveBuffer;
	int speed;

	/// <summary>
	/// arrivalTime is when the current one-unit step ends; departureTime is when it began.
	/// </summary>
	float arrivalTime;
	float departureTime;
	float timeToTravel;

	bool demo;
	bool fallenOver;

	Animator animator;
	Animator GUICat;
	public GameObject ragdoll;
	Rigidbody bone;

	public GameObject sourceTaxi;
	public GameObject destinationTaxi;
	public GameObject catDetectorVan;
	/// <summary>
	/// Index of a caught or detected cat, shared between the branches of OnTriggerEnter.
	/// </summary>
	int tempNum = 0;
	float distanceScan;
	/// <summary>
	/// Index of the cat the GUI detector points at; -1 until one is chosen.
	/// </summary>
	int currentDetectedCat = -1;
	Vector3 sourceTaxiPosition = Vector3.zero;
	Vector3 destinationTaxiPosition;
	Vector3 destinationTaxiRotation;
	Vector3 newSource;
	Vector3 newDestination;
	Vector3 newDirection;

	Vector3 deathPosition;

	float movementPortion;

	GUIManager myGUI;
	bool victory;
	bool skip;
	bool catsToFollow = true;
	bool questCatFollowing = false;
	/// <summary>
	/// Where caught cats wait while a quest area holds them.
	/// </summary>
	Vector3 catHoldPoint = Vector3.zero;
	public GameObject[] lifeProps;
	public ParticleSystem [] catMeowVisual;
	/// <summary>
	/// Next meow particle system to reuse; Update cycles it through 0, 1 and 2.
	/// </summary>
	int catMeowCurrent;
	string fallMessage = string.Empty;
	QuestStart thisQuest;

	int scoreMultiplier = 1;
	int HighScore;
	bool announceHigh = true;
	bool nightUnlock = false;
	bool zombieUnlock = false;
	bool spinUnlock = false;
	bool nightActive = false;
	public GameObject [] dropTorches;

	//2 is gameover
	//1 is pause
	//0 is go
	int GameState = 0;

	bool directionalControls = true;
	bool up,down,left,right;
	/// <summary>
	/// Each flag re-arms its direction once the axis falls back under 0.3, so holding a stick
	/// queues one step, not one per frame.
	/// </summary>
	bool upAllowed, downAllowed, leftAllowed, rightAllowed = true;

	void Start() {

		Shader.WarmupAllShaders ();

		// A saved brightness of 20 gives ambient intensity 1.0.
		RenderSettings.ambientIntensity = PlayerPrefs.GetInt ("brightness") / 20.0f;

		Cursor.visible = false;

		lives = 3;
		score = 0;

		GameObject[] tempList = GameObject.FindGameObjectsWithTag("idlecat");
		totalCats = tempList.Length;
		// Any cat count other than 101 marks a demo level, which changes the van threshold and is
		// passed to the scoreboard.
		if (totalCats != 101) {
			demo = true;
		}
		cats = new Cat[totalCats];

		for (int i = 0; i < tempList.Length; i++) {
			cats[i] = tempList[i].GetComponent<Cat>();
			// Each cat is told its slot so OnTriggerEnter can find it again after the array is
			// reshuffled.
			cats [i].AssignNumber (i);
		}
		tempList = null;
		System.GC.Collect();



		// Each active unlocked mode adds 1 to the multiplier, and a mode counts only if it was
		// unlocked.
		if (PlayerPrefs.GetInt ("spinUnlock") == 1) {
			spinUnlock = true;
			if (PlayerPrefs.GetInt ("spinActive") == 1) {
				scoreMultiplier += 1;
			}
		}
		if (PlayerPrefs.GetInt ("nightUnlock") == 1) {
			nightUnlock = true;
			if (PlayerPrefs.GetInt ("nightActive") == 1) {
				nightActive = true;
				scoreMultiplier += 1;
			}
		}
		if (PlayerPrefs.GetInt ("zombieUnlock") == 1) {
			zombieUnlock = true;
			if (PlayerPrefs.GetInt ("zombieActive") == 1) {
				scoreMultiplier += 1;
			}
		}

		moveBuffer = new List<Vector3>();
		moveBuffer.Capacity = 10;
		homePoint = transform.position;
		sourcePoint = homePoint;
		direction = Vector3.right;
		destinationPoint = sourcePoint + direction;

		// Speed 2 adds 1 and speed 3 adds 2 to the multiplier; for example night mode on at speed
		// 3 gives 1 + 1 + 2 = 4.
		speed = PlayerPrefs.GetInt("speed");
		if (speed == 1) {
			timeToTravel = 0.265f;
		} else if (speed == 2) {
			scoreMultiplier += 1;
			timeToTravel = 0.225f;
		} else if (speed == 3) {
			scoreMultiplier += 2;
			timeToTravel = 0.185f;
		}
		// With 101 cats at speed 2 the van appears at 101 - (4 - 2) * 9 = 83 caught cats; a demo
		// level uses 3 per speed step instead of 9.
		if (demo) {
			vanCheck = totalCats - (4-speed) * 3;
		} else {
			vanCheck = totalCats - (4 - speed) * 9;
		}

		// At speed 2, catching 18 cats in one run without falling earns the fiddle bonus.
		fiddleCheck = speed * 9;

		departureTime = Time.time;
		arrivalTime = departureTime + timeToTravel;
		animator = GetComponent<Animator>();


		// Life props start hidden; UpdateLives shows them one by one as lives are lost.
		for (int i = 0; i < lifeProps.Length; i++) {
			if(lifeProps[i].GetComponent<Renderer>() != null) {
				lifeProps[i].GetComponent<Renderer>().enabled = false;
			} else {
				lifeProps[i].GetComponentInChildren<Renderer>().enabled = false;
			}
		}
		HighScore = PlayerPrefs.GetInt("highscore");

		myCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraScript>();
		myCamera.SetSpeed(timeToTravel);
		myCamera.UpdatePosition(arrivalTime, destinationPoint);

		myGUI = GameObject.FindGameObjectWithTag("guimanager").GetComponent<GUIManager>();
		voice = GameObject.FindGameObjectWithTag("camerafocus").GetComponent<MusicManager>();
		myAI = GameObject.FindGameObjectWithTag("bachmanAI").GetComponent<MsBachmanAI> ();
		myFood = GameObject.FindGameObjectWithTag ("foodmanager").GetComponent<FoodManager> ();

		GUICat = GameObject.FindGameObjectWithTag ("guicat").GetComponent<Animator> ();

		if (PlayerPrefs.GetInt ("controls") == 1) {
			directionalControls = false;
		}
		voice.Begin();
	}


	void Update() {

	
		// Escape in pause or game over leaves to scene 1 via ClearGarbage(0); while playing it
		// pauses. Time.timeScale 0 also freezes Time.time, so the step timer pauses too.
		if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Joystick1Button6) || Input.GetKeyDown (KeyCode.Joystick1Button10)) {
			if (GameState > 0) {
				Time.timeScale = 1;
				ClearGarbage (0);
				return;
			} else {
				GameState = 1;
				myGUI.PauseGame (true);
				Time.timeScale = 0;
				Cursor.visible = true;
			}
		} else if (Input.GetKeyDown (KeyCode.Space) || Input.GetKeyDown (KeyCode.Joystick1Button7) || Input.GetKeyDown (KeyCode.Joystick1Button9)) {
			if (GameState == 0) {
				GameState = 1;
				myGUI.PauseGame (true);
				Time.timeScale = 0;
				Cursor.visible = true;
			} else if (GameState == 1) {
				Time.timeScale = 1;
				GameState = 0;
				myGUI.PauseGame (false);
				Cursor.visible = false;
			} else {
				Time.timeScale = 1;
				ClearGarbage (1);
				return;
			}
		}


		if (fallenOver == false && victory == false && GameState == 0) {

				// A direction is true for one frame only: it fires when the axis passes 0.5 and
				// then stays off until the axis returns under 0.3.
				if (!up && upAllowed && Input.GetAxisRaw ("Vertical") > 0.5f) {
					up = true;
					upAllowed = false;
				} else if (!upAllowed && Input.GetAxisRaw ("Vertical") < 0.3f) {
					up = false;
					upAllowed = true;
				} else {
					up = false;
				}

				if (!down && downAllowed && Input.GetAxisRaw ("Vertical") < -0.5f) {
					down = true;
					downAllowed = false;
				} else if (!downAllowed && Input.GetAxisRaw ("Vertical") > -0.3f) {
					down = false;
					downAllowed = true;
				} else {
					down = false;
				}

				if (!left && leftAllowed && Input.GetAxisRaw ("Horizontal") < -0.5f) {
					left = true;
					leftAllowed = false;
				} else if (!leftAllowed && Input.GetAxisRaw ("Horizontal") > -0.3f) {
					left = false;
					leftAllowed = true;
				} else {
					left = false;
				}

				if (!right && rightAllowed && Input.GetAxisRaw ("Horizontal") > 0.5f) {
					right = true;
					rightAllowed = false;
				} else if (!rightAllowed && Input.GetAxisRaw ("Horizontal") < 0.3f) {
					right = false;
					rightAllowed = true;
				} else {
					right = false;
				}
				
				// In directional mode a step is a world direction, checked in the order up, right,
				// down, left, so only one is queued per frame.
				if (directionalControls) {
					if (up) {
					moveBuffer.Add (Vector3.forward);
					} else if (right) {
					moveBuffer.Add (Vector3.right);
					} else if (down) {
					moveBuffer.Add (Vector3.back);
					} else if (left) {
					moveBuffer.Add (Vector3.left);
					}
				} else {
					// In relative mode left and right are encoded as turns, and down is a U-turn
					// marker scaled by 5, so its length of about 7.07 sets it apart from the
					// turns.
					if (left) {
						moveBuffer.Add (Vector3.left + Vector3.forward);
					} else if (right) {
						moveBuffer.Add (Vector3.right + Vector3.back);
					} else if (down) {
						moveBuffer.Add ((Vector3.left + Vector3.back)*5f);
					}
				}

			// Steps are chained from the previous arrivalTime, not from Time.time, so frame jitter
			// does not make later steps drift.
			if (Time.time > arrivalTime) {

				departureTime = arrivalTime;
				arrivalTime = departureTime + timeToTravel;
				sourcePoint = destinationPoint;

				if (moveBuffer.Count > 0) {
					if (directionalControls == false) {

						// U-turns are thrown away while any cats follow, so she cannot turn back
						// into her own line.
						while (moveBuffer.Count > 0 && (Vector3.Magnitude (moveBuffer[0]) > 5f) && (score > 0) && (catsToFollow || questCatFollowing)) {
							moveBuffer.RemoveAt(0);
						}

						if (moveBuffer.Count > 0) {
							if (Vector3.Magnitude (moveBuffer[0]) > 5f) {
								direction = direction * -1f;
							} else {
								// The turn rotates the heading by 90 degrees. Facing right
								// (1,0,0), left (-1,0,1) gives (0*-1, 0, 1*1) = forward; right
								// (1,0,-1) gives back. Facing forward, left gives (1*-1, 0, 0) =
								// left.
								direction = new Vector3 (direction.z * moveBuffer [0].x, 0f, direction.x * moveBuffer [0].z);
							}
							moveBuffer.RemoveAt (0);
						}
					} else {

						// Two opposite unit vectors are a distance of 2 apart, so anything over
						// 1.95 is a U-turn. It is dropped while cats are following. Inputs equal
						// to the current heading are discarded so they do not use up a step.
						while (moveBuffer.Count > 0 && ((Vector3.Distance (moveBuffer[0], direction) > 1.95f) && (score > 0) && (catsToFollow || questCatFollowing) || Vector3.Distance(moveBuffer[0], direction) < 0.05f)) {
							moveBuffer.RemoveAt(0);
						}

						if (moveBuffer.Count > 0) {
							direction = moveBuffer[0];
							moveBuffer.RemoveAt(0);
						}
					}
				}
					// With nothing queued she keeps going in the same direction, so she never
					// stops between steps.
					destinationPoint = sourcePoint + direction;

					myCamera.UpdatePosition(arrivalTime, destinationPoint);

					// The newest caught cat moves to the grid point she just left, or to the hold
					// point while a quest holds the line.
					if (score > 0) {

						if (catsToFollow || questCatFollowing) {
							cats[score-1].UpdatePosition(arrivalTime, sourcePoint);
						} else {
							cats[score-1].UpdatePosition(arrivalTime, catHoldPoint);
						}

						// Each older cat takes the position the next newer cat reports through
						// GetSource. This pass is skipped on the step after a catch, and skip is
						// cleared afterward.
						if (score != 1 && !skip) {

							if(questCatFollowing) {
								// While a quest cat follows her, the cat before it is sent to the
								// hold point so the held group stays put.
								cats[score-2].UpdatePosition (catHoldPoint);
							} else {
								cats[score-2].UpdatePosition (cats[score-1].GetSource ());
							}
							for (int i = score-3; i >= 0; i-=1) {
								cats[i].UpdatePosition(cats[i+1].GetSource());
							}
							
						}
						skip = false;
					}
				}

			// Fraction of the current step done; with timeToTravel 0.225, 0.1125 s after departure
			// gives 0.5. Vector3.Lerp clamps anything above 1, so a long frame leaves her at the
			// destination.
			movementPortion = (Time.time - departureTime) / timeToTravel;
			cats[0].SetMovementPortion(movementPortion);
			transform.position = Vector3.Lerp(sourcePoint, destinationPoint, movementPortion);
			transform.LookAt(destinationPoint);

			for (int i = 0; i < score; i++) {
				cats[i].Shift();
			}
			cats[0].SetSpinsterPoint(transform.position);
			// Only uncaught cats, from index score up, may meow at her; each meow reuses the next
			// of three particle systems.
			for (int i = score; i<totalCats; i+=1) {
				if (cats[i].FaceSpinsterMeow()) {
					catMeowVisual[catMeowCurrent].transform.position = cats[i].transform.position+Vector3.up*0.25f;
					catMeowVisual[catMeowCurrent].Play();
					catMeowCurrent = catMeowCurrent + 1;
					if(catMeowCurrent == 3) {
						catMeowCurrent = 0;
					}
				}
			}

		} else {
			// While she is down, paused or has won, every cat just turns to face her.
			for (int i = 0; i < totalCats; i++) {
				cats[i].FaceSpinster();
			}
		}
	}

	void TimeToGetUp() {

		System.GC.Collect();

		// The death position is tested against map regions in order, and the first match picks
		// where the taxi drops her. Overlapping boxes go to the earlier one.
		if (deathPosition.x > -23f && deathPosition.z > 37f && deathPosition.x < 10f && deathPosition.z < 70f) {

			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (12.5f, 0f, 58f);
			destinationTaxiRotation = new Vector3 (0f, 0f, 0f);
			newSource = new Vector3 (9f, 0f, 55f);
			newDestination = new Vector3 (8f, 0f, 55f);
			newDirection = newDestination - newSource;

		} else if (deathPosition.x > 19f && deathPosition.z > 23f && deathPosition.x < 94f && deathPosition.z < 84f) {
			
			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (63f, 0f, 53.5f);
			destinationTaxiRotation = new Vector3 (0f, -90f, 0f);
			newSource = new Vector3 (66f, 0f, 53f);
			newDestination = new Vector3 (66f, 0f, 54f);
			newDirection = newDestination - newSource;

		} else if (deathPosition.x > 61f && deathPosition.z > -33f && deathPosition.x < 94f && deathPosition.z < 14f) {
			
			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (79f, 0f, 16.5f);
			destinationTaxiRotation = new Vector3 (0f, -90f, 0f);
			newSource = new Vector3 (82f, 0f, 13f);
			newDestination = new Vector3 (82f, 0f, 12f);
			newDirection = newDestination - newSource;
		} else if (deathPosition.x < 10f && deathPosition.z > 79f) {
			
			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (12.5f, 0f, 87f);
			destinationTaxiRotation = new Vector3 (0f, 0f, 0f);
			newSource = new Vector3 (9f, 0f, 84f);
			newDestination = new Vector3 (8f, 0f, 84f);
			newDirection = newDestination - newSource;

		} else if (deathPosition.x < -32f && deathPosition.z > 37f) {
			
			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (12.5f, 0f, 87f);
			destinationTaxiRotation = new Vector3 (0f, 0f, 0f);
			newSource = new Vector3 (9f, 0f, 84f);
			newDestination = new Vector3 (8f, 0f, 84f);
			newDirection = newDestination - newSource;
		} else if (deathPosition.z < -42f) {
						
			sourceTaxiPosition = new Vector3 (12.5f, 0f, 9f);
			destinationTaxiPosition = new Vector3 (-23f, 0f, -43.5f);
			destinationTaxiRotation = new Vector3 (0f, 90f, 0f);
			newSource = new Vector3 (-26f, 0f, -43f);
			newDestination = new Vector3 (-26f, 0f, -44f);
			newDirection = newDestination - newSource;
						
		} else {
			// Outside every region the start taxi is parked at height -2, and the drop-off values
			// from the previous respawn stay as they were.
			sourceTaxiPosition = new Vector3 (12.5f, -2f, 9f);
		}
		sourceTaxi.transform.position = sourceTaxiPosition;

		myCamera.FocusOn ();
		myCamera.ChangeOffset ();

		Time.timeScale = 1;
		fallenOver = false;
		direction = Vector3.right;
		transform.position = homePoint;
		transform.LookAt(homePoint + Vector3.right);
		animator.enabled = true;

		// Without the fiddle bonus the animator's stage integer goes up by one each time she gets
		// up.
		if (fiddle == false) {
			animator.SetInteger ("stage", animator.GetInteger ("stage") + 1);
		}
		if (score > 0) {
			for (int i = 0; i < score; i++) {
				// Caught cats are gathered one unit left of home, behind her starting heading.
				cats [i].MoveCat(homePoint + Vector3.left, false);
				cats [i].SetRunningAnim (true);
			}
		}
		cats[0].View (gameObject);

		myGUI.ClearBuffers ();
		sourcePoint = homePoint;
		destinationPoint = sourcePoint + direction;
		departureTime = Time.time;
		arrivalTime = departureTime + timeToTravel;
		// Inputs queued before or during the fall are dropped so she starts moving right.
		moveBuffer.Clear ();
		if (score > 0) {
			cats [score - 1].UpdatePosition (arrivalTime, sourcePoint);
		}
		catsToFollow = true;
		questCatFollowing = false;
		// Per-run counters reset, so the fiddle bonus needs a fresh run of catches.
		catsThisRun = 0;
		fiddle = false;
		voice.Begin ();
	}

	void OnTriggerEnter(Collider other) {

		if (other.gameObject.tag == "idlecat") {
			Cat tempCat = other.GetComponent<Cat> ();
			tempNum = tempCat.ReturnNumber ();
			// Swap the caught cat with the first uncaught slot so caught cats stay packed at the
			// front. With score 5 and cat 40 caught, the cat at slot 5 moves to 40, the caught cat
			// to 5, and score becomes 6.
			cats [tempNum] = cats [score];
			cats [tempNum].AssignNumber (tempNum);
			cats [score] = tempCat;
			cats [score].AssignNumber (score);

			cats [score].StartFollowing ();

			// The GUI material comes from child 1 for pig cats and child 0 for the rest; the cat
			// with this name gets the no-argument call.
			if (cats [score].checkPig ()) {
				myGUI.Mat2Cat (cats [score].transform.GetChild (1).gameObject.GetComponent<Renderer> ().material, false);
			} else if (cats [score].name == "MewBron James") {
				myGUI.Mat2Cat ();
			} else {
				myGUI.Mat2Cat (cats [score].transform.GetChild (0).gameObject.GetComponent<Renderer> ().material, cats [score].HasCollar ());
			}

			if (cats [score].checkGold () == true) {
				myGUI.PostMessage(0, cats[score].name);
				voice.FoundSpecial ();
				GUICat.SetTrigger ("jump");
				goldscore++;
			} else {
				myGUI.PostMessage(0, cats[score].name);
				voice.FoundNormal ();
			}


			// An unlock is saved to PlayerPrefs at once, and at most one unlock is awarded per
			// catch.
			if (zombieUnlock == false && cats[score].name == "Catrick Swayze" ) {
				zombieUnlock = true;
				PlayerPrefs.SetInt("zombieUnlock", 1);
				myGUI.PostMessage(1, "Zombie Apocalypse Unlocked!");
				myGUI.Harp ();
			} else if (nightUnlock == false && cats[score].name == "Saint Gertrude of Nivettes") {
				nightUnlock = true;
				PlayerPrefs.SetInt("nightUnlock", 1);
				myGUI.PostMessage(1, "Night Mode Unlocked!");
				myGUI.Harp ();
			} else if (spinUnlock == false && cats[score].name == "King Mewdas") {
				spinUnlock = true;
				PlayerPrefs.SetInt("spinUnlock", 1);
				myGUI.PostMessage(1, "Alien Invasion Unlocked!");
				myGUI.Harp ();
			}

			score++;
			catsThisRun++;
			if (catsThisRun == fiddleCheck) {
				myGUI.Fiddle ();
				fiddle = true; 

				myGUI.PostMessage(1, "Fit as a Fiddle!");
			}
			// The new high score message is posted at most once per scene load, using the same
			// formula as GameOver.
			if (announceHigh == true && (score + catFood) * scoreMultiplier > HighScore) {
				myGUI.PostMessage(1, "New High Score!");
				announceHigh = false;
			}

			for (int i = 0; i < score; i++) {
				cats[i].FixPosition ();
			} 

			// A catch during a quest makes the new cat follow her alone; otherwise the next step
			// moves only the new cat.
			if (catsToFollow == false) {
				questCatFollowing = true;
			} else {
				skip = true;
			}

			myGUI.PostMessageNow (2, score.ToString ());

			if (score == vanCheck) {
				catDetectorVan.transform.Translate (Vector3.up*3f);
				myGUI.PostMessage(1, "Almost there! Find the Cat Dectector Van!", 3f);
			}

			// Victory is checked before the detector scan, because at score == totalCats
			// cats[score] would be past the end of the array.
			if (score == totalCats) {
				myGUI.ClearBuffers ();
				GetComponent<Rigidbody>().detectCollisions = false;
				GetComponent<Rigidbody> ().isKinematic = true;
				animator.enabled = false;

				for (int i = 0; i < score; i++) {
					cats [i].SetRunningAnim (false);
					cats [i].View (gameObject);
				}
				victory = true;
				myGUI.ShowSelfie ();
				Invoke ("GameOver", 0.5f);
			} else if(currentDetectedCat == tempNum) {
				distanceScan = Vector3.Distance(cats[score].transform.position, transform.position);
				tempNum = score;
				for (int searchDetect = score+1; searchDetect < totalCats; searchDetect++) {
					if (Vector3.Distance(cats[searchDetect].transform.position, transform.position) < distanceScan) {
						distanceScan = Vector3.Distance(cats[searchDetect].transform.position, transform.position);
						tempNum = searchDetect;
					}
				}
				myGUI.SetCatDetector(cats[tempNum].gameObject);
				currentDetectedCat = tempNum;
			} else if(currentDetectedCat == score - 1) {
				// The swap moved the detected cat from the caught cat's new slot into its old one.
				currentDetectedCat = tempNum;
			}
		} else if (other.gameObject.tag == "catfood") {
			myFood.AddFood ();
			catFood += 1;
			// Food is moved one unit down rather than deactivated.
			other.gameObject.transform.Translate(Vector3.down);
			myGUI.PostMessage (1, other.gameObject.name);
			GUICat.SetTrigger ("lick");
		} else if (!fallenOver && other.gameObject.tag == "tripover") {
			// Random.Range with integers excludes the maximum, so this picks one of five messages,
			// 0 to 4.
			int rndResult = Random.Range (0, 5);
			if (rndResult == 0) {
				fallMessage = other.gameObject.name + "! Naughty Cat!";
			} else if (rndResult == 1) {
				fallMessage = "You tripped over " + other.gameObject.name + "!";
			} else if (rndResult == 2) {
				fallMessage = "Whoops! Sorry " + other.gameObject.name + "!";
			} else if (rndResult == 3) {
				fallMessage = other.gameObject.name + " is always underfoot!";
			} else {
				fallMessage = other.gameObject.name + " tripped you!";
			}
			FallOver(false);
		} else if (!fallenOver && other.gameObject.tag == "zombie") {
			// The message is chosen from lives before FallDown takes one away.
			if (lives == 3) {
				fallMessage = "How rude! Young people these days!";
			} else if (lives == 2) {
				fallMessage = "Elders should be treated with respect, not hunted down for flesh.";
			} else if (lives == 1) {
				fallMessage = "Typical youth. #greymatters.";
			} else {
				fallMessage = "As the saying goes, if you can't eat them, join them.";
			} 
			FallOver();
		} else if (!fallenOver && other.gameObject.tag == "suddendrop") {

			if (other.gameObject.name == "Death") {
				fallMessage = "Didn't you see the signs?";
			} else if (other.gameObject.name == "Lake Trigger") {
				fallMessage = "You're looking for cats, not catfish!";
			}
			FallOver();
		} else if (other.gameObject.tag == "ectoplasm") {
			voice.Ectoplasm();
			myAI.AddEctoplasm();
			other.gameObject.SetActive(false);
		} else if (other.gameObject.tag == "ghostbone") {
			other.gameObject.GetComponent<GhostBone>().PickUp();
		} else if (other.gameObject.tag == "frightenedghost") {
			other.gameObject.GetComponent<Ghost>().Die();
		} else if (other.gameObject.tag == "soloarea" && catsToFollow == true && goldscore < 6) {
			thisQuest = other.GetComponent<QuestStart>();
			if (thisQuest.HoldCats() == true) {
				catsToFollow = false;
				catHoldPoint = thisQuest.GetPosition ();
			}
			myGUI.PostMessage (0, thisQuest.GetName ());
			myGUI.PostMessage (1, thisQuest.GetDescription (), 2f);

		} else if (other.gameObject.tag == "soloareafinish" && catsToFollow == false) {
			// If a quest cat was following, the next step skips the line shift while the held cats
			// rejoin.
			if (questCatFollowing == true) {
				skip = true;
			}
			catsToFollow = true;
			GUICat.SetTrigger ("following");
			questCatFollowing = false;
		} else if (other.gameObject.tag == "cameratrigger") {
			// A hold position shorter than 1 unit means the camera goes back to its default
			// offset.
			if(other.gameObject.GetComponent<HoldPosition>().GetPosition().magnitude < 1f) {
				myCamera.ChangeOffset ();
			} else {
				myCamera.ChangeOffset (other.gameObject.GetComponent<HoldPosition>().GetPosition());
			}
		} else if (other.gameObject.tag == "mirrorcats") {
			int catsToMove = score;
			// The quest cat that follows her is left out of the move.
			if (questCatFollowing == true) {
				catsToMove -= 1;
			}
			if (score > 0 && Vector3.Distance (sourcePoint, cats [0].GetSource ()) > 10f) { //saves hugging and moving over sourcepoint to 0
				for (int i = 0; i < catsToMove; i++) {
					cats [i].MoveCat (other.gameObject.GetComponent<HoldPosition> ().GetPosition (), false);
				}
			}
			catHoldPoint = other.GetComponent<HoldPosition> ().GetPosition ();
		} else if (other.gameObject.tag == "taxi") {
			// The taxi moves her to the drop-off chosen in TimeToGetUp and hides the start taxi
			// again.
			destinationTaxi.transform.position = destinationTaxiPosition;
			destinationTaxi.transform.rotation = Quaternion.Euler (destinationTaxiRotation);

			sourcePoint = newSource;
			destinationPoint = newDestination;
			direction = newDirection;

			myCamera.FocusOn ();
			sourceTaxiPosition.x = 12.5f;
			sourceTaxiPosition.y = -2f;
			sourceTaxiPosition.z = 9f;
			sourceTaxi.transform.position = sourceTaxiPosition;

			for (int i = 0; i < score; i++) {
				// Caught cats are placed one step behind her new position.
				cats[i].MoveCat(sourcePoint - direction, false);
			}

		} else if (other.gameObject.tag == "catdetectorvan") {
			other.gameObject.SetActive(false);
			myGUI.SetCatDetector(cats[totalCats-1].gameObject);
			tempNum = score;
			voice.FoundSpecial ();
			// Needs at least one uncaught cat; the van is raised at vanCheck catches, below
			// totalCats.
			distanceScan = Vector3.Distance(cats[score].transform.position, transform.position);
			for (int searchDetect = score+1; searchDetect < totalCats; searchDetect++) {
				if (Vector3.Distance(cats[searchDetect].transform.position, transform.position) < distanceScan) {
					distanceScan = Vector3.Distance(cats[searchDetect].transform.position, transform.position);
					tempNum = searchDetect;
				}
			}
			myGUI.SetCatDetector(cats[tempNum].gameObject);
			currentDetectedCat = tempNum;
		}

	}

	public bool HasFallen() {
		return fallenOver;
	}

	public Vector3 GetDirection() {
		return direction;
	}

	public float GetSpeed() {
		return timeToTravel;
	}

	void OnCollisionEnter(Collision other) {

		// A collider whose name starts with '*' supplies its own fall message, the name with
		// leading asterisks removed; any other collider clears the message.
		if (other.collider.gameObject.name [0] == '*') {
			fallMessage = other.collider.gameObject.name.TrimStart (new char[]{ '*' });
		} else {
			fallMessage = string.Empty;
		}
			

		if (fallenOver == false && other.gameObject.tag == "solidwall") {
			FallOver(true);
		} else if (fallenOver == false && other.gameObject.tag == "tripover") {
			
			FallOver(false);
		} else if (fallenOver == false && other.gameObject.tag == "movingcar") {
			// A car moving faster than 2 units per second throws her like a hit; a slower one only
			// trips her.
			Vector3 tempVelocity = other.gameObject.GetComponent<NewCarScript>().GetSpeed() * other.gameObject.GetComponent<NewCarScript>().GetDirection();
			if (tempVelocity.magnitude > 2f) {
				HitByCar(tempVelocity, false);
			} else {
				FallOver(false);
			}	
		} else if (fallenOver == false && other.gameObject.tag == "alienbullet") {
			Vector3 tempVelocity = other.rigidbody.velocity;
			// An alien bullet hits three times harder and marks the fall as a laser death.
			HitByCar(tempVelocity * 3f, true);
		} else if (fallenOver == false && other.gameObject.tag == "suddendrop") {
			FallOver ();
		}
	}

	/// <summary>
	/// Shared start of every fall. It takes a life unless fiddle is on, shows the message, spawns
	/// the ragdoll and moves the real body away, points the camera and the cats at the ragdoll, and
	/// schedules either TimeToGetUp or GameOver. It returns the ragdoll's first child rigidbody so
	/// the caller can push it.
	/// </summary>
	Rigidbody FallDown(bool laser) {
		fallenOver = true;
		GUICat.SetTrigger ("fall");
		if (fiddle == false) {
			lives--;
			if (UpdateLives(lives) == true) {
				myGUI.PostMessageNow (0, "Game Over");
				// After the last life, GameOver runs once she has lain down for timeToStayDown
				// seconds.
				Invoke("GameOver", timeToStayDown);
			}
		}
		myGUI.PostMessageNow (1, fallMessage);
		animator.enabled = false;
		deathPosition = transform.position;
		// The ragdoll spawns 0.1 units behind her, in her rotation.
		GameObject temp = (GameObject)Instantiate(ragdoll, transform.position - direction*0.1f, transform.rotation);
		if (laser == true) {
			temp.transform.GetChild (1).GetComponent<Renderer> ().material.color = Color.black;
			voice.End (0);
		} else {
			voice.End (lives);
		}
		// The ragdoll's removal timer is set only when the run goes on.
		if (!IsInvoking ("GameOver")) {
			temp.GetComponent<RemoveMyRagdoll> ().SetTime (timeToStayDown);
		}
	
		// The real body drops 10 units so it is out of the way while the ragdoll is shown.
		transform.Translate(Vector3.down * 10);
		Rigidbody bone = temp.GetComponentInChildren<Rigidbody>();
		myCamera.FocusOn (bone);
		myCamera.ChangeOffset ();
		cats [0].View (bone.gameObject);
		if (score > 0) {
			for (int i = 0; i < score; i++) {
				cats[i].SetRunningAnim (false);
			}
		}
		if (!IsInvoking ("GameOver")) {
			Invoke ("TimeToGetUp", timeToStayDown);
		}
		return bone;
	}

	/// <summary>
	/// bounce true throws the ragdoll backward and up at half force, as off a wall; false throws it
	/// forward and fully up, as a trip.
	/// </summary>
	void FallOver(bool bounce) {
		
		bone = FallDown (false);
		if (bounce == true) {
			bone.AddForce(-(direction*fallForce) + (Vector3.up*fallForce/2), ForceMode.Impulse);
			if (nightActive == true && !fiddle) {
				// The torch index is lives + 1 after the decrement, so falls go through torches 3,
				// 2, 1 and 0 from a start of 3 lives.
				dropTorches [lives + 1].SetActive (true);
				dropTorches [lives + 1].transform.position = bone.transform.position + direction*0.5f;
				dropTorches [lives + 1].GetComponent<Rigidbody> ().AddForce (-(direction * fallForce) + (Vector3.up * fallForce / 2), ForceMode.Impulse);
				dropTorches [lives + 1].GetComponent<Rigidbody> ().AddTorque (Vector3.right * Random.Range (20f, 100f));
			}
		} else {
			bone.AddForce(direction*fallForce + (Vector3.up*fallForce), ForceMode.Impulse);
			if (nightActive == true && !fiddle) {
				dropTorches [lives + 1].SetActive (true);
				dropTorches [lives + 1].transform.position = bone.transform.position + direction*0.5f;
				dropTorches [lives + 1].GetComponent<Rigidbody> ().AddForce ((direction * fallForce) + (Vector3.up * fallForce / 2), ForceMode.Impulse);
				dropTorches [lives + 1].GetComponent<Rigidbody> ().AddTorque (Vector3.right * Random.Range(20f, 100f));
			}
		}
		bone = null;
	}
	
	/// <summary>
	/// Used by drops and zombies: a flat forward push with no upward part.
	/// </summary>
	void FallOver() {
		bone = FallDown (false);
		bone.AddForce(direction*fallForce, ForceMode.Impulse);
		if (nightActive == true && !fiddle) {
			dropTorches [lives + 1].SetActive (true);
			dropTorches [lives + 1].transform.position = bone.transform.position + direction*0.5f;
			dropTorches [lives + 1].GetComponent<Rigidbody> ().AddForce (direction * fallForce, ForceMode.Impulse);
			dropTorches [lives + 1].GetComponent<Rigidbody> ().AddTorque (Vector3.right * Random.Range(20f, 100f));
		}
		bone = null;
	}

	void HitByCar(Vector3 impact, bool laser) {
		// She is lifted 0.35 units before the ragdoll spawns from her position.
		transform.position += new Vector3(0f, 0.35f, 0f);
		bone = FallDown (laser);
		// The push follows the impact direction at twice fallForce, plus an upward fallForce.
		bone.AddForce (impact.normalized*fallForce*2 + fallForce*Vector3.up , ForceMode.Impulse);
		if (nightActive == true && !fiddle) {
			dropTorches [lives + 1].SetActive (true);
			dropTorches [lives + 1].transform.position = bone.transform.position + direction*0.5f;
			dropTorches [lives + 1].GetComponent<Rigidbody> ().AddForce (impact.normalized*fallForce*2 + fallForce*Vector3.up , ForceMode.Impulse);
			dropTorches [lives + 1].GetComponent<Rigidbody> ().AddTorque (Vector3.right * Random.Range(20f, 100f));
		}
		bone = null;
	}

	/// <summary>
	/// Shows the prop for the life just lost and frees the previous one as a physics object. From 3
	/// lives: at 2, prop 2 shows; at 1, prop 2 falls and prop 1 shows; at 0, prop 1 falls and prop
	/// 0 shows; at -1, prop 0 falls and true ends the run.
	/// </summary>
	bool UpdateLives(int l) {
		if (l < 2) {
			lifeProps[l+1].transform.parent = null;
			if(lifeProps[l+1].GetComponent<Rigidbody>() != null) {
				lifeProps[l+1].GetComponent<Rigidbody>().isKinematic = false;
			} else {
				lifeProps[l+1].GetComponentInChildren<Rigidbody>().isKinematic = false;
			}
			if(lifeProps[l+1].GetComponent<Collider>() != null) {
				lifeProps[l+1].GetComponent<Collider>().enabled = true;
			} else {
				lifeProps[l+1].GetComponentInChildren<BoxCollider>().enabled = true;
			}
		}
		if (l < 0) {
			return true;
		} else {
			if(lifeProps[l].GetComponent<Renderer>() != null) {
				lifeProps[l].GetComponent<Renderer>().enabled = true;
			} else {
				lifeProps[l].GetComponentInChildren<Renderer>().enabled = true;
			}
			return false;
		}
	}

	public int CountGold() {
		return goldscore;
	}

	public float GetDownTime() {
		return timeToStayDown;
	}

	/// <summary>
	/// GameState 2 makes Escape and Space leave the scene. The final score is (cats + food) *
	/// multiplier and is saved only if it beats the stored high score.
	/// </summary>
	void GameOver() {
		GameState = 2;
		GetComponent<Rigidbody> ().isKinematic = true;
		if ((score + catFood) * scoreMultiplier > HighScore) {
			PlayerPrefs.SetInt ("highscore", ((score + catFood) * scoreMultiplier));
			myGUI.ScoreBoard (score, goldscore, catFood, scoreMultiplier, true, demo);
		} else {
			myGUI.ScoreBoard (score, goldscore, catFood, scoreMultiplier, false, demo);
		}
	}

	/// <summary>
	/// Clears the shared managers, drops this object's references, forces a collection and unloads
	/// unused assets before loading a scene. Level 0 loads scene 1, and any other value loads scene
	/// 2.
	/// </summary>
	void ClearGarbage(int level) {

		cats[0].ClearAll();
		myFood.ClearAll();
		myAI.ClearAll();
		voice.ClearAll();
		myGUI.ClearAll();

		cats = null;
		dropTorches = null;
		lifeProps = null;
		ragdoll = null;
		myCamera = null;
		voice = null;
		myAI = null;
		myFood = null;
		myGUI = null;
		moveBuffer = null;
		catMeowVisual = null;
		sourceTaxi = null;
		destinationTaxi = null;
		catDetectorVan = null;

		System.GC.Collect ();

		Resources.UnloadUnusedAssets ();
		if (level == 0) {
			UnityEngine.SceneManagement.SceneManager.LoadScene (1);
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadScene (2);
		}
	}


	/// <summary>
	/// Drops the same references when the object is destroyed.
	/// </summary>
	void OnDestroy() {
		cats = null;
		dropTorches = null;
		lifeProps = null;
		ragdoll = null;
		myCamera = null;
		voice = null;
		myAI = null;
		myFood = null;
		myGUI = null;
		moveBuffer = null;
		catMeowVisual = null;
		sourceTaxi = null;
		destinationTaxi = null;
		catDetectorVan = null;
	}
}
