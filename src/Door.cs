/*
 * Swings a door 90 degrees about the world Z axis in 5-degree steps, driven by repeating invokes.
 * Player or ragdoll contact toggles it, while objects tagged tripover, zombie or idlecat can only
 * open it from fully closed. isOpening and isClosing block new toggles mid-swing.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    private bool isOpening;
    private bool isClosing;
	private bool isClosed = true;
	private float currentAngle;
	public bool startsOpen;

    private float rotateAmount = 5f;
	private AudioSource doorOpenAudio;
	private AudioSource doorCloseAudio;

    void Start()
    {
		// This object needs at least two AudioSources: the first plays on opening and the second
		// on closing.
		AudioSource[] temp = GetComponents<AudioSource>();
		doorOpenAudio = temp[0];
		doorCloseAudio = temp[1];
		temp = null;

        // At night, doors marked startsOpen begin at the full 90 degrees and count as open.
        if (PlayerPrefs.HasKey("nightActive") && PlayerPrefs.GetInt("nightActive") == 1 && startsOpen)
        {
            transform.Rotate(0, 0, 90, Space.World);
            isClosed = false;
            currentAngle = 90f;
        }
    }

	private void DoorOpen()
	{
			transform.Rotate(0, 0, rotateAmount, Space.World);
			currentAngle += rotateAmount;
			// Eighteen steps of 5 degrees reach 90. The check just below 90 absorbs float drift,
			// and the angle then snaps to exactly 90.
			if (currentAngle > 89.9f)
			{
				isOpening = false;
				currentAngle = 90f;
				CancelInvoke("DoorOpen");
			}
	}

	private void DoorClose()
	{
		transform.Rotate(0, 0, -rotateAmount, Space.World);
		currentAngle -= rotateAmount;
		if (currentAngle < 0.1f)
		{
			isClosing = false;
			isClosed = true;
			currentAngle = 0f;
			CancelInvoke("DoorClose");
		}
	}

    void OnCollisionEnter(Collision other)
    {
        if (!isOpening && !isClosing)
        {
            if (other.gameObject.tag == "Player" || other.gameObject.tag == "ragdolljoint")
            {
                if (isClosed)
                {
                    isClosed = false;
					doorOpenAudio.Play();
                    isOpening = true;
                    InvokeRepeating("DoorOpen", 0.01f, 0.01f);
                }
                else
                {
                    // isClosed stays false during the closing swing and turns true only when
                    // DoorClose finishes.
                    isClosing = true;
					doorCloseAudio.Play();
                    InvokeRepeating("DoorClose", 0.01f, 0.01f);
                }
            }
        }
    }

    //If a cat bumps into it
    void OnTriggerEnter(Collider other)
    {
        // The | operators bind tighter than &&, so this means isClosed and any one of the three
        // tags.
        if (isClosed && other.gameObject.tag == "tripover" | other.gameObject.tag == "zombie" | other.gameObject.tag == "idlecat")
        {
            isClosed = false;
            isOpening = true;
			doorOpenAudio.Play();
			InvokeRepeating("DoorOpen", 0.01f, 0.01f);
        }
    }

	void OnDestroy()
	{
		doorCloseAudio = null;
		doorOpenAudio = null;
	}
}
