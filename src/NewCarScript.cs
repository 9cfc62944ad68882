using UnityEngine;

public class NewCarScript : MonoBehaviour {
	float lookAhead = 4f;
	/// <summary>
	/// A field initializer may read a static, so every car starts at full speed.
	/// </summary>
	float currentSpeed =  maxSpeed;
	float turnAmount = 4f;
	bool turningRight = true;
	float turnTarget = 90f;
	static CarManager carManager;
	AudioSource engine;
	public int carNumber;
	/// <summary>
	/// Cars take turns casting forward rays, one per physics step, selected by the shared counter.
	/// </summary>
	static int currentCar = 1;
	static int totalCars;
	Vector3 turningPoint;
	public Vector3 direction;
	Vector3 endTurnPosition;
	Vector3 startTurnDirection;
	Vector3 endTurnDirection;
	float turnComplete=0;
	bool isTurning;
	bool hasCrashed;
	TrafficSensor t;

	float timeSinceStationary;
	bool initialCheck;
    RaycastHit forwardCheck;
	static float maxSpeed = 10f;
	static float preSensor = 1.3f;

	// Use this for initialization
	void Start () {
		// Only car number 1 counts the cars and advances the counter, so exactly one car must
		// carry that number.
		if (carNumber == 1) {
			GameObject[] cars = GameObject.FindGameObjectsWithTag ("movingcar");
			totalCars = cars.Length;
		}
		//The below is also very obnoxious.
		carManager = GameObject.FindGameObjectWithTag ("carmanager").GetComponent<CarManager> ();
		transform.GetChild (1).GetComponent<Renderer> ().material = carManager.GetRandomCarColour (gameObject.tag == "movingcar");
		transform.GetChild (1).name = "*This is why we invented pedestrian crossings.";
		engine = GetComponent<AudioSource> ();
		timeSinceStationary = Time.time - 5f;
	}
    bool sensor;
    // Update is called once per frame
    void FixedUpdate () {
        //Start the trace rays by seeing if there's another vehicle too close in front, only one car needs to do this a check.
        if (carNumber == 1)
        {
            //We don't want to be doing this every frame, because of how many cars there are, and how many frames there are per second. So each time a car runs this code, it will raise the currentCar value by 1, then if it's over the total car count set it to back the value of car number 1. So each car only gets checked every 25th physics step if there are 25 cars.
            //Also these rays are so ridiculously cheap comparatively it should barely matter. Maybe.
            currentCar++;
            if (currentCar > totalCars)
            {
                currentCar = 1;
            }
        }
		if (hasCrashed) {
			return;
		}
		//Trace the people are the cars in front.
		if (carNumber == currentCar) {
			//If number one is turning, the direction the rays are aimed are the most appropriate at the time.
			if (isTurning) {
				if (Physics.Raycast (transform.GetChild (2).position, Vector3.Lerp(direction, endTurnDirection, turnComplete / turnTarget), out forwardCheck, lookAhead)) {
					initialCheck = true;
				} else if (Physics.Raycast (transform.GetChild (3).position, Vector3.Lerp(direction, endTurnDirection, turnComplete / turnTarget), out forwardCheck, lookAhead)) {
					initialCheck = true;
				} else {
					initialCheck = false;
					sensor = false;
				}
			} else if (Physics.Raycast (transform.GetChild (2).position, direction, out forwardCheck, lookAhead)) {
				initialCheck = true;
			} else if (Physics.Raycast (transform.GetChild (3).position, direction, out forwardCheck, lookAhead)) {
				initialCheck = true;
			} else {
				initialCheck = false;
				sensor = false;
			}
			//Slow down if it sees another car or a human, otherwise not so much.
			if (initialCheck) {
				if (forwardCheck.collider.transform.tag == "pedestriancollider") {
					sensor = true;
				} else if (forwardCheck.collider.transform.tag == "carcollider") {
					// While turning, only a crashed car ahead slows this one, so cars passing
					// through the junction do not make it brake.
					if ((!isTurning) || forwardCheck.collider.GetComponentInParent<NewCarScript> ().HasCrashed ()) {
						sensor = true;
					}
				} else {
					sensor = false;
				}
			}
				


        }
		if (sensor) {
			// Braking at 1.2 per step outpaces acceleration at 1.0, so a blocked car stops within
			// a few steps.
			currentSpeed -= 1.2f;
		} else if (currentSpeed < maxSpeed) {
			currentSpeed += 1f;
		}
		//Restrict speed between full and 0.
		if (currentSpeed < 0) {
			currentSpeed = 0;
			// Standing still is recorded here so that for 5 seconds afterwards optional turns are
			// taken only to the right.
			timeSinceStationary = Time.time;
		}
		// Idle engines stay at 0.2 volume instead of going silent.
		engine.volume = (currentSpeed / maxSpeed) + 0.2f;
		//if the car's turning, do it differently.
		if (isTurning) {
			transform.RotateAround (turningPoint, Vector3.up, ((turningRight?10f:-10f)) * currentSpeed * Time.deltaTime);
			turnComplete += currentSpeed * Time.deltaTime * 10;
			// When the turn ends the car snaps to the exact end position and heading, which clears
			// any drift from the rotation.
			if (turnComplete > turnTarget) {
				transform.position = endTurnPosition;
				transform.LookAt (transform.position - endTurnDirection);
				FinishTurn ();
			}
		} else {
			transform.Translate (direction * currentSpeed * Time.deltaTime, Space.World);
		}
	}

	void IsStationary () {
		if (GetComponent<Rigidbody> ().velocity.magnitude < 0.5f) {
			timeSinceStationary = Time.time;
		}
	}

	public Vector3 GetDirection () {
		if (isTurning) {
			// During a turn this returns the unnormalised sum of the start and end directions, so
			// its length is greater than one.
			return (startTurnDirection + endTurnDirection);
		}
		return direction;
	}

	public float GetSpeed () {
		return currentSpeed;
	}

	public bool HasCrashed() {
		return hasCrashed;
	}


    //For when something's crashed INTO it.
    void OnCollisionEnter(Collision other)
	{
		if (!hasCrashed) {
			if (other.gameObject.tag == "movingcar" || other.gameObject.tag == "solidwall" || other.gameObject.tag == "tripover") {
				GetComponent<AudioSource> ().volume = 0;
				transform.GetChild (0).GetComponent<AudioSource> ().Play ();
				hasCrashed = true;
				CancelInvoke ("FinishTurn");
				CancelInvoke ("CanTurnAgain");
				// A crashed car keeps retrying its respawn every second after 7 seconds until the
				// car manager allows it.
				Invoke ("CheckRespawn", 7);
				if (isTurning) {
					GetComponent<Rigidbody> ().AddForce (500 * (other.transform.position - transform.position), ForceMode.Impulse);
				}
			}
		}
	}

	void CheckRespawn () {
		if (carManager.CheckCarRespawn(transform.position)) {
			transform.GetChild (1).GetComponent<Renderer> ().material = carManager.GetRandomCarColour (gameObject.tag == "movingcar");
			transform.position = carManager.GetRespawnPosition ();
			direction = carManager.GetRespawnDirection ();
			transform.LookAt (transform.position - direction);
			hasCrashed = false;
			isTurning = false;
			turnComplete = 0;
			turnTarget = 90f;
			lookAhead = 4f;
			GetComponent<AudioSource> ().volume = 1;
		} else {
			Invoke ("CheckRespawn", 1f);
		}
	}
	//Used to trigger a turn at a sensor
	void OnTriggerEnter(Collider other) {
		if (!hasCrashed && !isTurning) {
			if (other.gameObject.tag == "trafficsensor") {
				t = other.GetComponent<TrafficSensor> ();
				if (t.IsOptional () && Time.time - timeSinceStationary < 5f) {
					if (t.isRightTurn) {
						Turn ();
					}
				} else {
					if (t.IsOptional () && Random.Range (0, 2) == 1) {

					} else {
						Turn ();
					}
				}
			}
		}
	}

	void FinishTurn () {
		direction = endTurnDirection;
		isTurning = false;
		turnComplete = 0;
		turnTarget = 90f;
		lookAhead = 4f;
	}

	public bool IsTurning () {
		return isTurning;
	}

	//this is a pretty mad function... there are some inelegant sections which respond to how the cars fail to respond check the sensors' positions well
	void Turn() {
		if (t.CompareDirections(direction)) {
			startTurnDirection = direction;
			isTurning = true;
			if (t.IsRightTurn ()) {
				endTurnDirection = new Vector3 (direction.z, 0, direction.x * -1);
				turningRight = true;
				lookAhead = 2f;
			} else {
				endTurnDirection = new Vector3 (direction.z * -1, 0, direction.x);
				turningRight = false;
				lookAhead = 6f;
			}
			// The car pivots around a point turnAmount plus preSensor to the side, so the end lies
			// a quarter circle around it.
			endTurnPosition = t.GetPosition () + turnAmount * direction + endTurnDirection * (turnAmount + preSensor);
			turningPoint = transform.position + endTurnDirection * (turnAmount + preSensor);
			// Short turns make a U-turn, sweeping 180 degrees and rotating the final heading a
			// second time.
			if (t.shortTurn){
				turnTarget = 180f;
				endTurnPosition = t.GetPosition () + endTurnDirection * (2f * (turnAmount + preSensor));
				if (t.IsRightTurn ()) {
					endTurnDirection = new Vector3 (endTurnDirection.z, 0, endTurnDirection.x * -1);
				} else {
					endTurnDirection = new Vector3 (endTurnDirection.z * -1, 0, endTurnDirection.x);
				}
			}
			currentSpeed =  maxSpeed/3f;
		}
	}

	void OnDestroy () {
		carManager = null;
		engine = null;
		t = null;
	}
}
