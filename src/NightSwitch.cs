/*
 * Deactivates its object at Start according to the saved night flag and the two marks. At night it
 * moves the object to nightSpot instead, and it also deactivates the object in zombie or spin mode
 * when RemoveForZombies is set.
 */
using UnityEngine;

public class NightSwitch : MonoBehaviour {
	public bool NightOnly;
	public bool DayOnly;
	public bool RemoveForZombies;
	public Vector3 nightSpot = Vector3.zero;
	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("nightActive") == 0) {
			if (NightOnly) {
				gameObject.SetActive (false);
			}
		} else {
			if (DayOnly) {
				gameObject.SetActive (false);
			} else if (nightSpot != Vector3.zero) {
				transform.position = nightSpot;
			}
		}
		if (RemoveForZombies && ((PlayerPrefs.GetInt("zombieActive") == 1) | (PlayerPrefs.GetInt("spinActive") == 1))) {
			gameObject.SetActive (false);
		}
	}
}
