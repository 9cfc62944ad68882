using UnityEngine;

public class OffSetTexture : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		GetComponent<Renderer> ().material.mainTextureOffset += new Vector2 (0.01f,0.01f);
		//Set back to 0 at a whole tile, where the texture looks the same, so it doesn't jump back.
		if (GetComponent<Renderer> ().material.mainTextureOffset.x >= 1f) {
			GetComponent<Renderer> ().material.mainTextureOffset = Vector2.zero;
		}
	}
}
