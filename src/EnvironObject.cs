/*
 * Knocks the object away from a player who bumps it: the horizontal offset plus a fixed 0.4 lift
 * is normalized and scaled to maxSpeed, which all instances share.
 */
using UnityEngine;

public class EnvironObject : MonoBehaviour
{
    public static float maxSpeed = 5f;

	void Start ()
    {
	
	}

    void OnCollisionEnter(Collision other)
    {
       if(other.gameObject.tag == "Player")
        {
            float xx = transform.position.x - other.transform.position.x;
            float yy = 0.4f;
            float zz = transform.position.z - other.transform.position.z;
            Vector3 vel = new Vector3(xx, yy, zz);
            vel = vel.normalized * maxSpeed;
            GetComponent<Rigidbody>().velocity = vel;
        }
    }
}
