/*
 * Makes a dog bark at random intervals of one to three seconds while the player is near. It checks
 * each second until the player is within 10 units, and it stops barking once the player is over 15
 * away.
 */
using UnityEngine;

public class BarkingDog: MonoBehaviour {

	static GameObject player = null;

	void Start () {
		if (player == null) {
			player = GameObject.FindGameObjectWithTag("Player");
		}
		// Larger dogs bark lower: at scale 1.5 the pitch is 1.66 - 0.5, minus up to 0.5, so 0.66
		// to 1.16.
		GetComponent<AudioSource>().pitch = 1.66f - (transform.localScale.x/3.0f) - Random.Range(0.0f, 0.5f);
		InvokeRepeating("CheckBark", 1.0f, 1.0f);
	}

	void CheckBark() {
		if (Vector3.Distance(player.transform.position, transform.position) < 10) {
			CancelInvoke("CheckBark");
			InvokeRepeating("Bark", Random.Range(0.0f, 1.0f), Random.Range(1.0f, 3.0f));
		}
	}

	void Bark() {
		GetComponent<AudioSource>().Play();
		if (Vector3.Distance(player.transform.position, transform.position) > 15) {
			CancelInvoke("Bark");
			InvokeRepeating("CheckBark", 1.0f, 1.0f);
		}
	}

	void OnDestroy() {
		player = null;
	}

}
