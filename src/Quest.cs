/*
 * Base class that finds the GUI manager once and shares it through a static field with subclasses.
 */
using UnityEngine;

public class Quest : MonoBehaviour {
	protected static GUIManager myGUI;
	// Use this for initialization
	void Start () {
		if (myGUI == null) {
			myGUI = GameObject.FindGameObjectWithTag ("guimanager").GetComponent<GUIManager> ();
		}
	}

	void OnDestroy() {
		myGUI = null;
	}
}
