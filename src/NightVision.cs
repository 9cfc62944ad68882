using UnityEngine;
using UnityEngine.SceneManagement;

public class NightVision : MonoBehaviour {
	public GameObject[] toRemove;
	public GameObject loading;
	public GameObject theSun;
	int brightness;
	// Use this for initialization
	void Start () {
		Shader.WarmupAllShaders ();
		theSun.SetActive (false);
		if (!PlayerPrefs.HasKey ("brightness")) {
			brightness = 4;
		} else {
			brightness = PlayerPrefs.GetInt ("brightness");
		}
		// Brightness runs 1 to 9, so ambient intensity is between 0.05 and 0.45; the default of 4
		// gives 0.2.
		RenderSettings.ambientIntensity = (brightness / 20f);
		Cursor.visible = true;
	}
	//The instructions on the sign is that you're controlling the brightness, so the brighter button (towards a -10 brightness as per
	//the original game) adds to the intensity.
	public void Brighter () {
		GetComponent<AudioSource> ().Play ();
		brightness += 1;
		if (brightness == 10) {
			brightness = 9;
		}
		RenderSettings.ambientIntensity = (brightness / 20f);
	}
	public void Darker () {
		GetComponent<AudioSource> ().Play ();
		brightness -= 1;
		if (brightness == 0) {
			brightness = 1;
		}
		RenderSettings.ambientIntensity = (brightness / 20f);
	}

	public void BrightDone () {
		PlayerPrefs.SetInt ("brightness", brightness);
		for (int i = 0; i < toRemove.Length; i++) {
			toRemove [i].SetActive (false);
		}
		loading.SetActive (true);
		GetComponent<AudioSource> ().Play ();
		// The brightness choice is saved before the level loads, so the next scene can read it.
		SceneManager.LoadScene (2);
	}

	void OnDestroy () {
		toRemove = null;
		loading = null;
		theSun = null;
	}

}
