/*
 * Holds a sensor's turn flags and heading. CompareDirections accepts a heading within 0.1 of
 * direction: (0.95, 0, 0.05) against (1, 0, 0) is about 0.07 away.
 */
using UnityEngine;

public class TrafficSensor : MonoBehaviour {
	public bool isRightTurn;
	public bool shortTurn;
	public bool isOptional;
	public Vector3 direction;

	public bool IsOptional () {
		return isOptional;
	}

	public bool IsRightTurn () {
		return isRightTurn;
	}

	public Vector3 GetPosition () {
		return transform.position;
	}

	public bool CompareDirections (Vector3 heading) {
		return Vector3.Distance (heading, direction) < 0.1f;
	}
}
