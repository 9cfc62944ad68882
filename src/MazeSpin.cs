using UnityEngine;

public class MazeSpin : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Turns the object by a random multiple of 90 degrees, 0 to 270, about its own position.
		this.transform.RotateAround (this.transform.position, Vector3.up, 90f*Random.Range(0,4));
	}
}
