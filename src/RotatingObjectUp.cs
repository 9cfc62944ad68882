/*
 * Spins the object about the world up axis at speed degrees per second; AdjustRotation multiplies
 * that speed.
 */
using UnityEngine;

public class RotatingObjectUp : MonoBehaviour {
	public float speed = 10f;

	void Update () {
		transform.Rotate (0, speed * Time.deltaTime, 0, Space.World);
	}

	public void AdjustRotation (float factor) {
		speed *= factor;
	}
}
