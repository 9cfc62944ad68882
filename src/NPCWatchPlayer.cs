using UnityEngine;

public class NPCWatchPlayer : MonoBehaviour {
	/// <summary>
	/// Shared across all watchers, so the camera focus is looked up only once for the scene.
	/// </summary>
	static GameObject player;
	static Vector3 forwardV;
	// Use this for initialization
	void Start () {
		if (player == null) {
			player = GameObject.FindGameObjectWithTag ("camerafocus");
		}
    }
	
	// Update is called once per frame
	void Update () {
		// Onlookers only turn their heads when the player is within 60 degrees of where their body
		// faces.
		if (Vector3.Angle (player.transform.position - transform.position, transform.parent.forward) < 60f) {
			transform.LookAt (player.transform.position);
		}
	}

	void OnDestroy () {
		player = null;
	}
}
