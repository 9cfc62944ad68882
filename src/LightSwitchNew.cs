/*
 * Toggles a group of lights by activating and deactivating their objects. At start it adjusts them
 * for night mode, and it keeps a count, shared by all switches, of the lights turned on by touch.
 * Switch toggles the same lights without changing the count.
 */
using UnityEngine;

public class LightSwitchNew : MonoBehaviour {
    public GameObject[] lightObjects;
    /// <summary>
    /// Static, so it sums over every switch; each Start resets it to 0, so it only reflects touches
    /// made after the scene starts.
    /// </summary>
    private static int numberOfLights;
    public bool onAtNight;

	// Use this for initialization
	void Start () {
        numberOfLights = 0;
        if (PlayerPrefs.HasKey("nightActive"))
        {
            if (PlayerPrefs.GetInt("nightActive") == 1)
            {
                for (int a = 0; a < lightObjects.Length; a++)
                {
                    // Night mode dims each light to three quarters and widens its reach by half,
                    // e.g. range 10 becomes 15, then shows it only if onAtNight is set.
                    lightObjects[a].GetComponent<Light>().intensity *= 0.75f;
                    lightObjects[a].GetComponent<Light>().range *= 1.5f;
                    if (onAtNight)
                    {
                        lightObjects[a].SetActive(true);
                    }
                    else
                    {
                        lightObjects[a].SetActive(false);
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "ragdolljoint")
        {
            GetComponent<AudioSource>().Play();
            for (int a = 0; a < lightObjects.Length; a++)
            {
                if (lightObjects[a].activeSelf)
                {
                    lightObjects[a].SetActive(false);
                    // Counts changes, not states: switching off a light that was active from the
                    // start drives the count below zero.
                    numberOfLights--;
                }
                else
                {
                    lightObjects[a].SetActive(true);
                    numberOfLights++;
                }
            }
            transform.Rotate(180, 0, 0, Space.Self);
        }
    }

    public int CountLights ()
    {
        return numberOfLights;
    }

    public void Switch ()
    {
        for (int a = 0; a < lightObjects.Length; a++)
        {
            if (lightObjects[a].activeSelf)
            {
                lightObjects[a].SetActive(false);
            }
            else
            {
                lightObjects[a].SetActive(true);
            }
        }
        transform.Rotate(180, 0, 0, Space.Self);
    }

    void OnDestroy ()
    {
        lightObjects = null;
    }
}
