/*
 * A collectable that, on its first PickUp, plays a sound, reports to the shared MsBachmanAI if it
 * was found, then hides and untags itself; later pickups do nothing.
 */
using UnityEngine;

public class GhostBone : MonoBehaviour {

    static MsBachmanAI myAI;
    bool done = false;

	// Use this for initialization
	void Start () {
		if (myAI == null)
        {
            myAI = GameObject.FindGameObjectWithTag("bachmanAI").GetComponent<MsBachmanAI>();
        }
        GetComponent<AudioSource>().pitch = 1.0f;
	}

    public void PickUp()
    {
        if (!done)
        {
            if (myAI != null)
            {
                GetComponent<AudioSource>().Play();
                myAI.GhostBone();
            }

            gameObject.GetComponent<Renderer>().enabled = false;
            tag = "Untagged";
            done = true;
        }
    }

    void OnDestroy ()
    {
        // Lets a later Start look the AI up again.
        myAI = null;
    }
}
