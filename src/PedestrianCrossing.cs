/*
 * Enables the first child's collider only while the player is inside this trigger.
 */
using UnityEngine;

public class PedestrianCrossing : MonoBehaviour {
	bool zombies = false;
	// Use this for initialization
	void Start () {
		transform.GetChild (0).GetComponent<Collider> ().enabled = false;
		if (PlayerPrefs.GetInt ("zombieActive") == 1) {
			zombies = true;
		} else if (PlayerPrefs.GetInt ("spinActive") == 1) {
			zombies = true;
		}
		if (zombies) {
			// Only this component is removed; the child collider stays disabled for the rest of
			// the scene.
			Destroy (this);
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "Player") {
			transform.GetChild (0).GetComponent<Collider> ().enabled = true;
		}
	}
	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player") {
			transform.GetChild (0).GetComponent<Collider> ().enabled = false;
		}
	}
}
