/*
 * Plays a bounce sound on hard impacts and sends the ball away from the player at a fixed speed
 * when the player touches it. With the alien invasion on, that touch also makes the shared
 * mothership target this ball.
 */
using UnityEngine;

public class BouncyBall : MonoBehaviour {

	public static float maxSpeed = 10.0f;
	protected Rigidbody ballrigidbody;
	protected AudioSource bounce;

	protected static AlienInvasion mothership;
	/// <summary>
	/// The static flag is set only while a live mothership is found, so with aliens off NewTarget is
	/// never called.
	/// </summary>
	static bool aliens;

	void Start() {
		if ((mothership == null) && (PlayerPrefs.GetInt("spinActive") == 1)) {
			mothership = GameObject.FindGameObjectWithTag("mothership").GetComponent<AlienInvasion>();
			aliens = true;
		} else if (mothership == null) {
			aliens = false;
		}
		ballrigidbody = GetComponent<Rigidbody>();
		bounce = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision other) {
		// The sound plays only above 2 units per second.
		if (ballrigidbody.velocity.magnitude > 2.0f) {
			bounce.Play();
		}
		if (other.gameObject.tag == "Player") {
			float travelX;
			travelX = transform.position.x - other.transform.position.x;
			float travelY = 0.4f;
			float travelZ;
			travelZ = transform.position.z - other.transform.position.z;
			Vector3 travelDirection = new Vector3(travelX, travelY, travelZ);
			// A ball 3 to the right and 4 ahead of the player gives (3, 0.4, 4). That normalizes
			// to about (0.6, 0.08, 0.8), which becomes (6, 0.8, 8) at maxSpeed 10.
			travelDirection = travelDirection.normalized * maxSpeed;
			ballrigidbody.velocity = travelDirection;
			if (aliens) {
				mothership.NewTarget(gameObject);
			}
		}
	}

	void OnDestroy() {
		bounce = null;
		ballrigidbody = null;
	}
}
