/*
 * SetTime schedules destruction of this component's whole object after the given number of
 * seconds.
 */
using UnityEngine;

public class RemoveMyRagdoll : MonoBehaviour {

	public void SetTime (float seconds) {
		Destroy (gameObject, seconds);
	}
}
