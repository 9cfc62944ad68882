/*
 * Moves the object 0.005 along its local x every 0.1 seconds and reverses once it is more than
 * 0.25 from its starting world x.
 */
using UnityEngine;

public class BackandForth: MonoBehaviour {

	Vector3 amount = new Vector3(0.005f, 0.0f, 0.0f);
	bool forward = true;
	float startPos;

	void Start () {
		startPos = transform.position.x;
		InvokeRepeating("Go", 0.1f, 0.1f);
	}

	void Go() {
		transform.Translate(forward ? amount : -amount);
		if (transform.position.x > startPos + 0.25f || transform.position.x < startPos - 0.25f) {
			forward = !forward;
		}
	}
}
