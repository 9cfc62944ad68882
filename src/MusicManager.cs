/*
 * Plays clips held as AudioSource components on this object, chosen by their index in the
 * component list. Night mode swaps track 0 for index 18. Update runs a frame-by-frame crossfade:
 * it lowers the current source by 0.02 each frame until it drops below 0.1, then starts the next
 * track at zero volume and raises it until it passes maxVolume.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	AudioSource[] musicLibrary;
	float maxVolume = 0.5f;
	float currentVolume = 0.5f;
	int current;
	float fadeAmount = 0.02f;
	bool fadeOut= true;
	int nextTrack;
	bool switching = false;
	bool night = false;
	// Use this for initialization
	void Start () {
		musicLibrary = gameObject.GetComponents<AudioSource> ();
		if (PlayerPrefs.GetInt("nightActive") == 1) {
			night = true;
		}
		if (night) {
			current = 18;
		}
		// Saved volume 3 gives 0.5, and 0 or a missing key gives silence.
		maxVolume = (PlayerPrefs.GetInt ("volume")/3f)*0.5f;
		currentVolume = maxVolume;
		musicLibrary [current].volume = currentVolume;
		musicLibrary [current].Play ();
	}

	void Update () {
		if (switching) {
			if (fadeOut) {
				musicLibrary [current].volume = musicLibrary [current].volume - fadeAmount;
				if (musicLibrary [current].volume < 0.1f) {
					musicLibrary [current].Stop ();
					fadeOut = false;
					current = nextTrack;
					musicLibrary [current].volume = 0f;
					musicLibrary [current].Play ();
				}
			} else {
				musicLibrary [current].volume = musicLibrary [current].volume + fadeAmount;
				if (musicLibrary [current].volume > maxVolume) {
					switching = false;
				}
			}
		}
	}
	//Fade out and change the current song
	public void SwitchSongs (int track) {
		// Track 0 is mapped to 18 at night before the check, so asking for the track already
		// playing starts no fade.
		if (track == 0 && night) {
			track = 18;
		}
		if (track != current) {
			switching = true;
			fadeOut = true;
			nextTrack = track;
		}
	}

	public void Begin () {
		Invoke ("BeginAfterPause", 0.5f);
	}

	void BeginAfterPause (){
		musicLibrary [Random.Range (2, 5)].Play ();
	}

	public void End (int lives) {
		for (int i = 2; i < 6; i++) {
			musicLibrary [i].Stop ();
		}
		musicLibrary [11].Stop ();
		// With no lives left, only sources 9 or 10 are chosen; otherwise any of 5 to 10 may play.
		if (lives == 0) {
			musicLibrary [(Random.Range (9, 11))].Play ();
		} else {
			musicLibrary [(Random.Range (5, 11))].Play ();
		}
	}

	public void FoundSpecial () {
		musicLibrary [11].Play ();
	}

	public void FoundNormal () {
		musicLibrary [Random.Range (12, 16)].Play ();
	}

	public void Ectoplasm () {
		musicLibrary [16].Play ();
	}

	public void WhereIsBeef () {
		musicLibrary [17].Play ();
	}

	public void ClearAll () {
		musicLibrary = null;
	}

	void OnDestroy () {
		musicLibrary = null;
	}
}
