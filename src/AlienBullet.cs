/*
 * Hides a pooled alien bullet when it hits anything except an object named Window or another
 * alienbullet. Two seconds later it moves the bullet back to where it started and turns its
 * renderer, physics, collider and sound back on.
 */
using UnityEngine;

public class AlienBullet: MonoBehaviour {

	Vector3 sourcePoint;
	Rigidbody rigid;
	Renderer rend;
	Collider coll;
	AudioSource sound;

	void Start () {
		sourcePoint = transform.position;
		rigid = GetComponent<Rigidbody>();
		rend = GetComponent<Renderer>();
		coll = GetComponent<Collider>();
		sound = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision other) {
		if ((other.collider.gameObject.name != "Window") && (other.collider.gameObject.tag != "alienbullet")) {
			Invoke("Return", 2);
			rigid.isKinematic = true;
			rend.enabled = false;
			coll.enabled = false;
			sound.Stop();
		}
	}

	void Return() {
		transform.position = sourcePoint;
		rend.enabled = true;
		rigid.isKinematic = false;
		coll.enabled = true;
		sound.Play();
	}

	void OnDestroy() {
		rend = null;
		coll = null;
		sound = null;
		rigid = null;
	}

}
