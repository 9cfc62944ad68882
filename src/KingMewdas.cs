/*
 * Completes a quest when the player enters this trigger holding exactly six gold. It plays a
 * sound, lifts the king one unit, hides the statue, posts a message through the GUIManager found
 * by tag, and deactivates itself so it fires only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class KingMewdas : MonoBehaviour {
    public GameObject theKing;
    public GameObject theStatue;
    private GUIManager complete;

    void Start() {
        complete = GameObject.FindGameObjectWithTag("guimanager").GetComponent<GUIManager>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && other.GetComponent<CatLady>().CountGold() == 6)
        {
            GetComponent<AudioSource>().Play();
            theKing.transform.position += new Vector3(0, 1, 0);
            theStatue.SetActive(false);
            complete.PostMessage(1, "Quest Complete!");
            gameObject.SetActive(false);
        }
    }

    void OnDestroy ()
    {
        theKing = null;
        theStatue = null;
        complete = null;
    }
}
