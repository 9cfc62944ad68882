/*
 * Jitters the object along its local z axis while shaking, and every 0.2 seconds snaps it back to
 * its starting local position so the jitter cannot drift.
 */
using UnityEngine;

public class KettleShake : MonoBehaviour {

    public bool shaking;
    Vector3 startPos;

	void Start () {
        startPos = transform.localPosition;
        InvokeRepeating("Fix", 0.2f, 0.2f);
    }
	
	void Update () {
		if (shaking)
        {
            transform.Translate(0, 0, Random.Range(-0.001f, 0.001f));
        }
	}

    void Fix ()
    {
        transform.localPosition = startPos;
    }

    public void Shake(bool s)
    {
        shaking = s;
    }
}
