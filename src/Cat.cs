/*
 * Controls a cat that watches the player, meows when near, may roam a NavMesh, and moves along a
 * path once it is following. One named cat is treated as a pig with legacy Animation clips, while
 * all others use an Animator. While following, Shift places the cat between sourcePoint and
 * destinationPoint by a fraction shared by all cats, and UpdatePosition moves on to the next
 * segment. The player, watch target, manager, pig animation and player point are static and shared
 * by every instance.
 */
using UnityEngine;
using UnityEngine.AI;

public class Cat: MonoBehaviour {

	private static Animation pigAnim = null;
	Vector3 sourcePoint, destinationPoint;
	Animator animator;
	static GameObject player;
	public static GameObject watchTarget;  //static to avoid cat count multiples!!!
	bool isWatching = true;	
	bool hasMeowed;
	public bool isGold;
	public bool canRoam;
	bool isRoaming;
	Vector3 roamTarget = Vector3.zero;
	NavMeshAgent agent;
	bool isPig;
	bool hasCollar;
	int arrayPosition;
	static float movementPortion;
	Vector3 checkStuck = Vector3.zero;
	static CatManager manager;
	static Vector3 playerPoint;
	AudioSource meow;
	
	void Start() {
		if (player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
			watchTarget = player;
		}
		gameObject.tag = "idlecat";
		// Starts as a trigger tagged idlecat. StartFollowing clears the tag, and two seconds later
		// BecomeSolid tags the cat tripover, except for one named cat.
		GetComponent<Collider>().isTrigger = true;
		if (gameObject.name == "Scarlett Johamsson") {
			isPig = true;
			pigAnim = GetComponent<Animation>();
			hasCollar = false;
		}
		else {
			if (animator == null) {
				animator = GetComponent<Animator>();
			}
			// A collar is detected when the head bone has exactly four children.
			hasCollar = (gameObject.transform.Find("cu_cat_spine/cu_cat_spine1/cu_cat_spine2/cu_cat_neck0/cu_cat_neck1/cu_cat_head").childCount == 4);
		}
		meow = GetComponent<AudioSource>();
		// At scale 1 this gives 1.66 - 0.33, minus up to 0.3, so a pitch of about 1.03 to 1.33.
		meow.pitch = 1.66f - (transform.localScale.x/3.0f) - Random.Range(0.0f, 0.3f);

		if (manager == null) {
			manager = GameObject.FindGameObjectWithTag("catmanager").GetComponent<CatManager>();
		}
		if (canRoam) {
			Invoke("StartRoaming", 5.0f);
		}

		// Only gold cats record their start here; other cats keep the default until MoveCat or
		// FixPosition sets it.
		if (isGold) {
			sourcePoint = transform.position;
		}
	}

	public void Shift() {
		// movementPortion is static, so one SetMovementPortion call moves every cat by the same
		// fraction.
		transform.position = Vector3.Lerp(sourcePoint, destinationPoint, movementPortion);
	}

	public bool IsWatching() {
		return isWatching;
	}

	public void AssignNumber(int x) {
		arrayPosition = x;
	}

	public void SetMovementPortion(float f) {
		movementPortion = f;
	}

	public int ReturnNumber() {
		return arrayPosition;
	}

	public void FaceSpinster() {
		if(!isRoaming) {
			transform.LookAt(watchTarget.transform.position);
		}
	}

	public void SetSpinsterPoint(Vector3 spinster) {
		playerPoint = spinster;
	}

	public bool FaceSpinsterMeow() {
		if (!isRoaming) {
			transform.LookAt(watchTarget.transform.position);
			// Meows at most once per 60 seconds, and only when the shared player point is within 6
			// of this cat's source point and that point is above -0.5. Returning true reports that
			// a meow started.
			if (!hasMeowed && Vector3.Distance(playerPoint, sourcePoint) < 6.0f && sourcePoint.y > -0.5f) {
				meow.Play();
				hasMeowed = true;
				Invoke("ResetMeow", 60.0f);
				return true;
			}
		}
		return false;
	}

	public void StartFollowing() {
		// There are three cases. If roaming has not started yet, the pending start is cancelled.
		// If roaming is under way, RoamCheck stops and the agent is turned off; the running
		// animation is already on from StartRoaming. Otherwise the cat was idle.
		if (IsInvoking("StartRoaming")) {
			CancelInvoke("StartRoaming");
			agent = null;
			isRoaming = false;
			SetRunningAnim(true);
  	}
		else if (IsInvoking("RoamCheck")) {
			CancelInvoke("RoamCheck");
			agent.enabled = false;
			isRoaming = false;
		}
		else {
			SetRunningAnim(true);
		}
		gameObject.tag = "Untagged";
		if (IsInvoking("ResetMeow")) {
			CancelInvoke("ResetMeow");
		}
		Invoke("BecomeSolid", 2.0f);
	}

	void ResetMeow() {
		hasMeowed = false;
	}

	void BecomeSolid() {
		if (gameObject.name != "Catrick Swayze") {
			gameObject.tag = "tripover";
		}
	}

	public void FixPosition() {
		sourcePoint = transform.position;
		destinationPoint = transform.position;
	}

	/// <summary>
	/// The time argument is ignored.
	/// </summary>
	public void UpdatePosition(float aTime, Vector3 dPoint) {
		UpdatePosition(dPoint);
	}

	public void UpdatePosition(Vector3 dPoint) {
		// The old destination becomes the new source and the new point is flattened to y = 0, so
		// Shift follows the next segment.
		sourcePoint = destinationPoint;
		destinationPoint.x = dPoint.x;
		destinationPoint.y = 0.0f;
		destinationPoint.z = dPoint.z;
		transform.LookAt(destinationPoint);
	} 

	public void SetRunningAnim(bool run) {
		if (!isPig) {
			animator.SetBool("startRunning", run);
		}
		else if (run) {
			pigAnim.Play("walk");
		}
		else {
			pigAnim.Play("stand");
		}
		// A cat counts as watching exactly when it is not running.
		isWatching = !run;
	}

	public Vector3 GetSource() {
		return sourcePoint;
  	}

  	public void MoveCat(Vector3 sC, Vector3 dC) {
	sourcePoint = sC;
	destinationPoint = dC;
	transform.position = sC;
	isWatching = false;
	}

	public void MoveCat(Vector3 sC, bool watching) {
		sourcePoint = sC;
		destinationPoint = sC;
		transform.position = sC;
		isWatching = watching;
	}

	public void View(GameObject target) {
		watchTarget = target;
	}

	public bool checkGold() {
		return isGold;
	}

	public bool checkPig() {
		return isPig;
	}

	public bool HasCollar() {
		return hasCollar;
	}

	void StartRoaming() {
		agent = GetComponent<NavMeshAgent>();
		agent.enabled = true;
		// Integer division halves the speed preference, so a value of 5 gives 2 + 3.5 = 5.5.
		agent.speed = (PlayerPrefs.GetInt("speed") / 2) + 3.5f;
		SetRunningAnim(true);
		roamTarget = manager.GetRoamTarget();
		agent.destination = roamTarget;
		isRoaming = true;
		InvokeRepeating("RoamCheck", Random.Range(0.1f, 2.0f), 2.0f);
	}

	void RoamCheck() {
		// Picks a new roam target when the cat is within 0.3 of its destination, or when it moved
		// less than 0.3 since the check two seconds earlier, which counts as stuck.
		if (Vector3.Distance(agent.destination, transform.position) < 0.3f | Vector3.Distance(transform.position, checkStuck) < 0.3f) {
			roamTarget = manager.GetRoamTarget();
			agent.destination = roamTarget;
		}
		checkStuck = transform.position;
	}

  	public void ClearAll() {
	  	pigAnim = null;
	  	player = null;
	  	watchTarget = null;
	  	agent = null;
	  	// Calls the manager's ClearAll before dropping the shared reference to it.
	  	manager.ClearAll();
	  	manager = null;
	}

	void OnDestroy() {
		pigAnim = null;
		player = null;
		watchTarget = null;
		agent = null;
		manager = null;
	}

}
