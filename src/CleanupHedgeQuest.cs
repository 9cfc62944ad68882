/*
 * When the player enters, it posts completion, deactivates every object in quests and then itself,
 * so it completes only once.
 */
using UnityEngine;

public class CleanupHedgeQuest : Quest
{
    public GameObject[] quests;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            myGUI.PostMessage(1, "Quest Complete!");
            for (int i=0; i<quests.Length; i++)
                quests[i].SetActive(false);
            gameObject.SetActive(false);
            quests = null;
        }
    }

    void OnDestroy()
    {
        quests = null;
        myGUI = null;
    }
}
