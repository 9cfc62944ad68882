/*
 * A toggle switch: each entry by the player or a ragdoll joint plays a sound, switches every
 * listed light between range 0 and the configured brightness, and flips the switch 180 degrees
 * about its local x axis.
 */
using UnityEngine;

public class LightSwitch : MonoBehaviour {
    public GameObject[] lightObjects;
    public float brightness;

	// Use this for initialization
	void Start () {
		
	}
	
    void OnTriggerEnter (Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "ragdolljoint")
        {
            GetComponent<AudioSource>().Play();
            for (int a = 0; a < lightObjects.Length; a++)
            {
                // Any range above 0.1 counts as on, so the light is switched off.
                if (lightObjects[a].GetComponent<Light>().range > 0.1f)
                {
                    lightObjects[a].GetComponent<Light>().range = 0f;
                }
                else
                {
                    lightObjects[a].GetComponent<Light>().range = brightness;
                }
            }
            transform.Rotate(180, 0, 0, Space.Self);
        }
    }

    void OnDestroy ()
    {
        lightObjects = null;
    }
}
