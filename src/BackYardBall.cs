/*
 * Builds a quest ball on BouncyBall's kick behaviour. While the ball is still untagged, entering a
 * ballbackyard trigger completes the quest: the target cat is lifted, the girl may be lifted, the
 * quest links are hidden and a message is posted. Leaving the backyardarea before that sends the
 * ball back to its start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackYardBall: BouncyBall {

	public GameObject targetCat;
	public GameObject girl;
	public GameObject[] questLinks;
	GUIManager complete;
	Vector3 startPosition;

	void Start () {
		complete = GameObject.FindGameObjectWithTag("guimanager").GetComponent<GUIManager>();
		startPosition = transform.position;
		ballrigidbody = GetComponent<Rigidbody>();
		bounce = GetComponent<AudioSource>();
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "ballbackyard" && gameObject.tag == "Untagged") {
			targetCat.transform.position += Vector3.up;
			targetCat.GetComponent<Cat>().FixPosition();
			// The girl is raised two units only when she is below y = 1.
			if (girl.transform.position.y < 1.0f) {
				girl.transform.position += Vector3.up * 2.0f;
			}
			// Changing the tag stops the reset in OnTriggerExit and this branch, because both only
			// run while the tag is "Untagged".
			gameObject.tag = "ball";
			for(int i=0; i<questLinks.Length; i++) {
				if(questLinks[i] != null) {
					questLinks[i].SetActive(false);
				}
			}
			complete.PostMessage(1, "Quest Complete!");
			// These references are dropped because the retag means this branch cannot run again.
			questLinks = null;
			complete = null;
			targetCat = null;
			girl = null;
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "backyardarea" && gameObject.tag == "Untagged") {
			GetComponent<AudioSource>().Play();
			complete.PostMessage(1, "Oops! Try again!");
			transform.position = startPosition;
			// Only linear velocity is cleared, so any spin the ball had is kept.
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
	}

	void OnDestroy() {
		ballrigidbody = null;
		bounce = null;
		targetCat = null;
		girl = null;
		complete = null;
		questLinks = null;
	}

}
