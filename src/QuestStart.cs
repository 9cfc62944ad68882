/*
 * Holds a quest's name, description, hold position and cat-holding flag set on the object, and
 * returns them through getters.
 */
using UnityEngine;

public class QuestStart : MonoBehaviour {
	public Vector3 toHold;
	public string questName;
	public string questDescription;
	public bool holdCats;
	// Use this for initialization
	void Start () {
	
	}

	public string GetName(){
		return questName;
	}

	public string GetDescription(){
		return questDescription;
	}

	public Vector3 GetPosition(){
		return toHold;
	}

	public bool HoldCats (){
		return holdCats;
	}

	void OnDestroy () {
		questName = null;
		questDescription = null;
	}
}
