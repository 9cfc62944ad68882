/*
 * When the zombieActive pref is nonzero, the zombie steers its NavMeshAgent to the Player's
 * position every 0.2 s; if the pref is 0 or unset, it deactivates at Start. Clear stops the chase.
 */
using UnityEngine;
using UnityEngine.AI;

public class Zombie : MonoBehaviour {

	NavMeshAgent agent;
	GameObject player;

	void Start () {
		if (PlayerPrefs.GetInt ("zombieActive") == 0) {
			gameObject.SetActive (false);
			return;
		}
		agent = GetComponent<NavMeshAgent> ();
		player = GameObject.FindGameObjectWithTag ("Player");
		InvokeRepeating ("Chase", 0.2f, 0.2f);
	}

	void Chase () {
		agent.destination = player.transform.position;
	}

	public void Clear () {
		CancelInvoke ("Chase");
		agent = null;
		player = null;
	}
}
