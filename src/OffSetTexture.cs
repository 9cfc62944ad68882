using UnityEngine;

public class OffSetTexture : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Renderer> ().material.mainTextureOffset += new Vector2 (0.01f,0.01f);
		//Set back to 0 before it resets and jumps back the texture jumps back.
		if (GetComponent<Renderer> ().material.mainTextureOffset.magnitude > 2f) {
			GetComponent<Renderer> ().material.mainTextureOffset = Vector2.zero;
		}
	}
}
