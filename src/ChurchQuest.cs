/*
 * Gates a quest on a light count: when the player enters, it completes only if LightCounter
 * reports more than 15 lights, and otherwise it posts how many lights are still missing.
 */
using UnityEngine;

public class ChurchQuest : Quest
{
    public GameObject churchCat;
    public GameObject delete;
    public LightSwitchNew LightCounter;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // The quest needs 16 or more lights, and the shortfall below uses the same 16, so 10
            // lights reads "6 more".
            if (LightCounter.CountLights() > 15)
            {
                GetComponent<AudioSource>().Play();
                churchCat.transform.position += new Vector3(0, 1f, 0);
                myGUI.PostMessage(1, "Quest Complete!");
                delete.SetActive(false);
                //Null all class bound references
                churchCat = null;
                delete = null;
                // Deactivating itself stops later triggers, so completion runs only once.
                gameObject.SetActive(false);
            }
            else
                myGUI.PostMessage(1, string.Format("The way is dark. Bring {0} more lights into the world.", 16-LightCounter.CountLights()));
        }
    }

    void OnDestroy()
    {
        churchCat = null;
        delete = null;
        myGUI = null;
    }
}
