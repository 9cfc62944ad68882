using UnityEngine;

public class RandomCarColour : MonoBehaviour {
	//Accessing Car manager to loan its colour
	CarManager carManager;
	// Use this for initialization
	void Start () {
		carManager = GameObject.FindGameObjectWithTag ("carmanager").GetComponent<CarManager> ();
		// Cars tagged movingcar ask the car manager for a different colour set than parked ones.
		GetComponent<Renderer> ().material = carManager.GetRandomCarColour (gameObject.tag == "movingcar");
		carManager = null;
		//Why isn't the cube flying around since it doesn't have a rigidbody? It's all kinematic! Tch.
		Destroy (this);
	}
}
