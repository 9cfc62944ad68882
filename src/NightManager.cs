/*
 * When the saved night flag is 1, turns on the torch, its light and the listed headlights, hides
 * the sun and the extra cars, and then drops the references.
 */
using UnityEngine;

public class NightManager : MonoBehaviour {
	public GameObject torch;
	public GameObject torchlight;
	public GameObject sunlight;
	public GameObject[] extraCars;
	public GameObject[] headlights;
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("nightActive") == 1) {
			torch.SetActive (true);
			torchlight.SetActive (true);
			sunlight.SetActive (false);
			for (int i = 0; i < extraCars.Length; i++) {
				extraCars [i].SetActive (false);
			}
			for (int i = 0; i < headlights.Length; i++) {
				headlights [i].SetActive (true);
			}
			torch = null;
			torchlight = null;
			sunlight = null;
			extraCars = null;
			headlights = null;
		}
	}
}
