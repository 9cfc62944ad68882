using UnityEngine;

public class CameraScript: MonoBehaviour {

	public Vector3 offSet;

	Vector3 defaultOffset;  //store the original offset value

	bool isFollowing;
	Vector3 startPoint;
	Vector3 sourcePoint, destinationPoint;
	float departureTime;
	float timeToTravel;
	Rigidbody target;
	Vector3 temp = new Vector3(0.0f, 0.0f, 0.0f);

	void Start() {

		defaultOffset = offSet;

		startPoint = transform.position;
		isFollowing = true;
		sourcePoint = transform.position;
		destinationPoint = transform.position + Vector3.right;
	}

	void LateUpdate() {
		if (isFollowing) {  //for sequential atrribute movement updates
			// Interpolates over timeToTravel. If that is zero the ratio is infinite, and Lerp
			// clamps it to the destination.
			transform.position = Vector3.Lerp(sourcePoint + Vector3.back, destinationPoint + Vector3.back, (Time.time - departureTime) / (timeToTravel)) ;
		}
		else {  //for trampoline camera locking on ability (or anything else!!!)
			if (target != null) {
				temp.x = target.transform.position.x;
				temp.y = offSet.y;
				temp.z = target.transform.position.z;
				// Both modes sit one unit back along z from the computed point.
				temp += Vector3.back;
				transform.position = temp;
   		}
		}
	}

	public void ChangeOffset(Vector3 change) {
		offSet = defaultOffset + change;
	}

	public void ChangeOffset() {
		offSet = defaultOffset;
	}  //for automated resetting

	public void UpdatePosition(float aTime, Vector3 dPoint) {
		// Backdating the start time by the travel time makes the Lerp ratio reach 1 as the new
		// segment begins.
		departureTime = aTime - timeToTravel;
		sourcePoint = destinationPoint;   //if you do this here instead of Lerp, no empty values on disable!!!
		destinationPoint = dPoint + offSet;
	}

	public void SetSpeed(float speed) {
		timeToTravel = speed;
	}

	public void FocusOn() {
		isFollowing = true;
		transform.position = startPoint;
		sourcePoint = transform.position;
		destinationPoint = transform.position + Vector3.right;
		target = null;
  }

	public void FocusOn(Rigidbody t) {
		target = t;
		isFollowing = false;
	}

	void OnDestroy() {
		target = null;
	}
}
