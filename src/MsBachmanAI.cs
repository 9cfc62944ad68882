/*
 * Runs a maze-chase minigame on a 26 by 26 grid of walkable cells. AddEctoplasm counts pickups,
 * wakes the four ghosts at set counts and ends the quest once every "ectoplasm"-tagged object
 * counted at Start is collected. Each ghost asks NextMove for its next step. NextMove chooses
 * among turning left, going straight, turning right or reversing, using the ghost's fright and
 * scatter flags and a target cell. Timed Invoke calls switch all ghosts between scatter and chase,
 * run the frighten period and reset the ghosts after the player is knocked down.
 */
using UnityEngine;
using UnityEngine.AI;

public class MsBachmanAI : MonoBehaviour {
	public Ghost[] ghosts;
	public Material frightMaterial;
	public GameObject[] toDestroy;
	CatLady player;
	public Cat casper;
	GUIManager myGUI;
	int ectoplasm;
	int collected;
	/// <summary>
	/// Pickup counts at which ghosts 0 to 3 wake, in order; ResetGhosts rewrites them relative to
	/// the current count.
	/// </summary>
	int[] triggerGhosts;
	/// <summary>
	/// Indexed [x, y]; true marks a cell a ghost may step into, and NextMove rejects any cell left
	/// false.
	/// </summary>
	bool [,] maze;
	bool isScatter =true;
	// Use this for initialization
	void Start () {
		player = GameObject.FindGameObjectWithTag ("Player").GetComponent<CatLady> ();
		myGUI = GameObject.FindGameObjectWithTag ("guimanager").GetComponent<GUIManager> ();
		BuildMaze ();
		triggerGhosts = new int[4];
		triggerGhosts [0] = 1;
		triggerGhosts [1] = 7;
		triggerGhosts [2] = 17;
		triggerGhosts [3] = 32;
		// Counted once here, so ectoplasm added to or removed from the scene later does not change
		// the count that ends the quest.
		ectoplasm = GameObject.FindGameObjectsWithTag ("ectoplasm").Length;
	}

	public void AddEctoplasm () {
		collected++;
		// Only equality is tested, so each trigger fires once as collected passes it; the first
		// wake also starts the scatter and chase timer.
		if (collected == triggerGhosts[0]) {
			ghosts [0].WakeGhost (player.GetSpeed () * 1.3f);
			Invoke ("SwitchScatter", 7f);
		}
		else if (collected == triggerGhosts[1]) {
			ghosts [1].WakeGhost (player.GetSpeed () * 1.3f);
		}
		else if (collected == triggerGhosts[2]) {
			ghosts [2].WakeGhost (player.GetSpeed () * 1.3f);
		}
		else if (collected == triggerGhosts[3]) {
			ghosts [3].WakeGhost (player.GetSpeed () * 1.3f);
		}
		// Completion: Casper is lifted one unit, the ghosts and the listed objects are hidden, and
		// this component's object is deactivated.
		if (collected == ectoplasm) {
			casper.transform.position += Vector3.up;
			casper.FixPosition();
			for (int i = 0; i < ghosts.Length; i++) {
				ghosts [i].gameObject.SetActive (false);
			}
			for (int i = 0; i < toDestroy.Length; i++) {
				toDestroy [i].SetActive (false);
			}
			myGUI.PostMessage (1, "Quest Complete!");
			gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Alternates 7 seconds of scatter with 20 seconds of chase, and reverses every ghost on each
	/// switch.
	/// </summary>
	void SwitchScatter () {
		isScatter = !isScatter;
		for (int i = 0; i < ghosts.Length; i++) {
			ghosts [i].scatter = isScatter;
			ghosts [i].Reverse ();
		}
		if (isScatter) {
			Invoke ("SwitchScatter", 7f);
		} else {
			Invoke ("SwitchScatter", 20f);
		}
	}

	/// <summary>
	/// Cancels any pending frighten end and mode switch, so a second bone within 6 seconds restarts
	/// the full 6 seconds.
	/// </summary>
	public void GhostBone (){
		CancelInvoke ("CancelFrighten");
		CancelInvoke ("SwitchScatter");
		isScatter = false;
		for (int i = 0; i < ghosts.Length; i++) {
			ghosts [i].scatter = isScatter;
			ghosts [i].SwitchMaterial (frightMaterial);
		}
		Invoke ("CancelFrighten", 6f);
	}

	/// <summary>
	/// Restores each ghost's material and resumes the cycle with a 20 second chase before the next
	/// switch.
	/// </summary>
	void CancelFrighten () {
		Invoke ("SwitchScatter", 20f);
		for (int i = 0; i < ghosts.Length; i++) {
			ghosts [i].SwitchMaterial ();
		}
	}

	/// <summary>
	/// direction is a unit step in x or z, and ghostPos + direction is the cell the ghost is
	/// entering. The returned vector is one of four turn codes from PointToVector3: 0 turns left, 1
	/// goes straight, 2 turns right and 3 reverses.
	/// </summary>
	public Vector3 NextMove (int whichGhost, Vector3 ghostPos, Vector3 direction) {
		// A player below -1 in height counts as knocked down; one ResetGhosts is scheduled while
		// they stay down.
		if (player.transform.position.y < -1f && !IsInvoking ("ResetGhosts")) {
			Invoke ("ResetGhosts", player.GetDownTime ());
		}
		//which couple of spaces are directly in front of the current one (variable direction will let you know where the ghost is looking)
		Point current = Vector3toPoint (ghostPos + direction);

		//Flip for corridors only
		if (ghosts [whichGhost].reverse) {
			ghosts [whichGhost].reverse = false;
			// check is the ghost's own cell, one step behind current; it reverses only if that
			// cell is walkable and allowed by IsValid.
			Point check = new Point (current.x - (int)direction.x, current.y - (int)direction.z);
			if (!check.OutsideBounds () && maze [check.x, check.y] && IsValid (check.x, check.y, current.y)) {
				return PointToVector3 (3, direction);
			}
		}

		// Each index matches a PointToVector3 code. For direction (1,0,0), attempt 0 is (cx,
		// cy+1), attempt 1 is (cx+1, cy) and attempt 2 is (cx, cy-1).
		Point[] forwardAttempts = new Point[3];
		forwardAttempts [0] = new Point (current.x + (int)direction.z * -1, current.y + (int)direction.x);
		forwardAttempts [1] = new Point (current.x + (int)direction.x, current.y + (int)direction.z);
		forwardAttempts [2] = new Point (current.x + (int)direction.z, current.y + (int)direction.x * -1);

		// Every attempt is dropped, set to null, if it lies off the grid, is not walkable or is
		// blocked by IsValid for the row being entered.
		int attempts = 3;
		for (int i = 0; i < 3; i++) {
			if (forwardAttempts [i].OutsideBounds ()) {
				forwardAttempts [i] = null;
				attempts--;
			} else if (!maze [forwardAttempts [i].x, forwardAttempts [i].y]) {
				forwardAttempts [i] = null;
				attempts--;
			}
			else if (!IsValid(forwardAttempts [i].x, forwardAttempts [i].y, current.y)) {
				forwardAttempts [i] = null;
				attempts--;
			}
		}

		// With only one way open, it is taken without weighing a target.
		if (attempts == 1) {
			for (int i = 0; i < 3; i++) {
				if (forwardAttempts [i] != null) {
					return PointToVector3 (i, direction);
				}
			}
		}
		int intent = 0;
		Point target = new Point (0, 0);
		//As soon as an attempt is viable, set it as the target destination to compare the others
		if (forwardAttempts [0] != null) {
			intent = 0;
		} else {
			intent = 1;
		}

		// A frightened ghost draws turn codes 0 to 2 until it hits an open one; Random.Range with
		// int arguments excludes the upper bound.
		if (ghosts [whichGhost].fright) {
			//Select a random intent
			int attemptLock = 0;
			do {
				intent = Random.Range (0, 3);
				attemptLock++;
				//Incase something goes wrong, after 100 wrong attempts, just let it go straight on.
				if (attemptLock > 100) {
					return PointToVector3 (1, direction);
				}
			} while(forwardAttempts [intent] == null);
			return PointToVector3 (intent, direction);
		} else if (ghosts [whichGhost].scatter) {
			//Ignoring the player, target a corner of the map
			if (whichGhost == 0) {
				target = new Point (26, 26);
			} else if (whichGhost == 1) {
				target = new Point (0, 26);
			} else if (whichGhost == 2) {
				target = new Point (26, 0);
			} else {
				target = new Point (0, 0);
			}
		} else if (whichGhost == 0) {
			//Head straight for Spencer
			target = Vector3toPoint (player.transform.position);
		} else if (whichGhost == 1) {
			//Take a left at Spencer
			target = Vector3toPoint (player.transform.position + (4f * player.GetDirection ()));
		} else if (whichGhost == 2) {
			//Opposite of the other ghost's target
			target = Vector3toPoint (player.transform.position + (2f * player.GetDirection ()));
			// Reflects ghost 0's cell through the point two steps ahead of the player; see
			// Point.SubtractPoint.
			target.SubtractPoint (Vector3toPoint (ghosts [0].transform.position));
		} else {
			//Get within 8 of Spencer or wander back to the top left
			if ((Vector3.Distance (player.transform.position, ghosts [3].transform.position) > 8f)) {
				target = Vector3toPoint (player.transform.position);
			} else {
				target = new Point (0, 0);
			}
		}

		//Check each valid attempt to see which one's closest to the target and setting that
		for (int i = 0; i < 3; i++) {
			if ((forwardAttempts [i] != null) && (forwardAttempts [i].DistanceBetween (target) < forwardAttempts [intent].DistanceBetween (target))) {
				intent = i;
			}
		}
		return PointToVector3 (intent, direction);
	}

	//Converts the 2D array position into a finer grain 3D co-ordinate
	Point Vector3toPoint (Vector3 pos) {
		return new Point ((int)(pos.x + 19), (int)(pos.z - 41));
	}

	/// <summary>
	/// Codes 0 and 2 rotate the direction a quarter turn in the x-z plane; any other value besides
	/// 1 reverses it.
	/// </summary>
	Vector3 PointToVector3(int turn, Vector3 direction) {
		if (turn == 0) {
			return new Vector3 (direction.z * -1, 0, direction.x);
		} else if (turn == 1) {
			return direction;
		} else if (turn == 2) {
			return new Vector3 (direction.z, 0, direction.x * -1);
		} else {
			return (-1f * direction);
		}
	}

	/// <summary>
	/// Ghosts wake again after 1, 5, 9 and 13 further pickups; at 10 collected the triggers become
	/// 11, 15, 19 and 23. The scatter cycle restarts only when the first of these wakes a ghost.
	/// </summary>
	void ResetGhosts () {
		for (int i = 0; i < ghosts.Length; i++) {
			ghosts [i].SwitchMaterial ();
			ghosts [i].Initialize ();
		}
		triggerGhosts[0] = collected + 1;
		triggerGhosts[1] = collected + 5;
		triggerGhosts[2] = collected + 9;
		triggerGhosts[3] = collected + 13;
		CancelInvoke ("SwitchScatter");
		isScatter = true;
	}

	//Builds the (bool) maze
	void BuildMaze () {
		maze = new bool[26,26];
		for (int x = 0; x < 26; x++) {
			for (int y = 0; y < 26; y++) {
				maze [x, y] = false;
			}
		}
		for (int i = 0; i < 26; i++) {
			maze [i, 0] = true;
		}
		for (int i = 0; i < 6; i++) {
			maze [i, 3] = true;
		}
		for (int i = 8; i < 12; i++) {
			maze [i, 3] = true;
		}
		for (int i = 14; i < 18; i++) {
			maze [i, 3] = true;
		}
		for (int i = 20; i < 26; i++) {
			maze [i, 3] = true;
		}
		for (int i = 0; i < 3; i++) {
			maze [i, 6] = true;
		}
		for (int i = 5; i < 21; i++) {
			maze [i, 6] = true;
		}
		for (int i = 23; i < 26; i++) {
			maze [i, 6] = true;
		}
		for (int i = 0; i < 12; i++) {
			maze [i, 9] = true;
		}
		for (int i = 14; i < 26; i++) {
			maze [i, 9] = true;
		}
		for (int i = 8; i < 18; i++) {
			maze [i, 12] = true;
		}
		for (int i = 5; i < 9; i++) {
			maze [i, 14] = true;
		}
		for (int i = 17; i < 21; i++) {
			maze [i, 14] = true;
		}
		for (int i = 8; i < 18; i++) {
			maze [i, 17] = true;
		}
		for (int i = 0; i < 6; i++) {
			maze [i, 19] = true;
		}
		for (int i = 8; i < 12; i++) {
			maze [i, 19] = true;
		}
		for (int i = 14; i < 18; i++) {
			maze [i, 19] = true;
		}
		for (int i = 20; i < 26; i++) {
			maze [i, 19] = true;
		}
		for (int i = 0; i < 26; i++) {
			maze [i, 22] = true;
		}
		for (int i = 0; i < 12; i++) {
			maze [i, 25] = true;
		}
		for (int i = 14; i < 26; i++) {
			maze [i, 25] = true;
		}
		for (int i = 1; i < 3; i++) {
			maze [0, i] = true;
		}
		for (int i = 7; i < 9; i++) {
			maze [0, i] = true;
		}
		for (int i = 20; i < 25; i++) {
			maze [0, i] = true;
		}
		for (int i = 4; i < 6; i++) {
			maze [2, i] = true;
		}
		for (int i = 4; i < 26; i++) {
			maze [5, i] = true;
		}
		for (int i = 4; i < 6; i++) {
			maze [8, i] = true;
		}
		for (int i = 10; i < 18; i++) {
			maze [8, i] = true;
		}
		for (int i = 20; i < 22; i++) {
			maze [8, i] = true;
		}
		for (int i = 1; i < 3; i++) {
			maze [11, i] = true;
		}
		for (int i = 7; i < 9; i++) {
			maze [11, i] = true;
		}
		maze [11, 18] = true;
		for (int i = 23; i < 25; i++) {
			maze [11, i] = true;
		}
		for (int i = 1; i < 3; i++) {
			maze [14, i] = true;
		}
		for (int i = 7; i < 9; i++) {
			maze [14, i] = true;
		}
		maze [14, 18] = true;
		for (int i = 23; i < 25; i++) {
			maze [14, i] = true;
		}
		for (int i = 4; i < 6; i++) {
			maze [17, i] = true;
		}
		for (int i = 10; i < 18; i++) {
			maze [17, i] = true;
		}
		for (int i = 20; i < 22; i++) {
			maze [17, i] = true;
		}
		for (int i = 4; i < 26; i++) {
			maze [20, i] = true;
		}
		for (int i = 4; i < 6; i++) {
			maze [23, i] = true;
		}
		for (int i = 1; i < 3; i++) {
			maze [25, i] = true;
		}
		for (int i = 7; i < 9; i++) {
			maze [25, i] = true;
		}
		for (int i = 20; i < 25; i++) {
			maze [25, i] = true;
		}
		maze [11, 16] = true;
		maze [14, 16] = true;
		for (int i = 10; i < 12; i++) {
			maze [i, 14] = true;
		}
		for (int i = 14; i < 16; i++) {
			maze [i, 14] = true;
		}
		for (int i = 10; i < 12; i++) {
			maze [i, 15] = true;
		}
		for (int i = 14; i < 16; i++) {
			maze [i, 15] = true;
		}
	}

	//Forbids the ghosts from crossing a specific point, ensuring they stay stuck in the house in the middle
	bool IsValid (int a, int b, int threshold){
		if (a == 11 && b == 14 && threshold > 14) {
			return false;
		}
		if (a == 14 && b == 14 && threshold > 14) {
			return false;
		}
		if (a == 10 && b == 15) {
			return false;
		}
		if (a == 15 && b == 15) {
			return false;
		}
		if (a == 11 && b == 18 && threshold < 18) {
			return false;
		}
		if (a == 14 && b == 18 && threshold < 18) {
			return false;
		}
		if (a == 11 && b == 7 && threshold < 7) {
			return false;
		}
		if (a == 14 && b == 7 && threshold < 7) {
			return false;
		}
		if (a == 11 && b == 16 && threshold > 16) {
			return false;
		}
		if (a == 14 && b == 16 && threshold > 16) {
			return false;
		}
		return true;
	}

	public void ClearAll () {
		ghosts = null;
		frightMaterial = null;
		toDestroy = null;
		player = null;
		casper = null;
		myGUI = null;
		triggerGhosts = null;
		maze = null;
	}

	void OnDestroy () {
		ghosts = null;
		frightMaterial = null;
		toDestroy = null;
		player = null;
		casper = null;
		myGUI = null;
		triggerGhosts = null;
		maze = null;
	}
}
