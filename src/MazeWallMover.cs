using UnityEngine;

public class MazeWallMover : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the top value, so this is a one in two chance of a
		// shift.
		if (Random.Range(0, 2) == 1) {
			this.transform.Translate(Vector3.forward);
		}
	}
}
