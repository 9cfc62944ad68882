using UnityEngine;

public class HoldPosition : MonoBehaviour {
    public Vector3 toHold;

	// Use this for initialization
	void Start () {
		
	}
	
    /// <summary>
    /// Returns the inspector-set position.
    /// </summary>
    public Vector3 GetPosition ()
    {
        return toHold;
    }
}
