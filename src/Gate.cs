/*
 * Swings a gate 90 degrees about a vertical axis through a pivot taken at Start, in 5-degree steps
 * run by repeating invokes. Player or ragdoll contact toggles it when it is not mid-swing. Objects
 * tagged tripover, zombie or idlecat open it only from fully closed.
 */
using UnityEngine;

public class Gate : MonoBehaviour
{
    private bool isOpening;
    private bool isClosing;
    private bool isClosed = true;
    private Vector3 hinge;
    private float rotateAmount = 5f;
    private float currentAngle;
    private AudioSource doorOpenAudio;
    private AudioSource doorCloseAudio;

    void Start()
    {
        // This object needs two AudioSources, the first for opening and the second for closing,
        // and at least one Collider.
        AudioSource[] temp = GetComponents<AudioSource>();
        doorOpenAudio = temp[0];
        doorCloseAudio = temp[1];
        Collider[] tempC = GetComponents<Collider>();
        // The pivot is the world-space center of the first collider's bounds, measured once here,
        // so the gate's own turning does not shift it.
        hinge = tempC[0].bounds.center;
        temp = null;
        tempC = null;
    }

    private void DoorOpen()
    {
        
            transform.RotateAround(hinge, Vector3.up, rotateAmount);
            currentAngle += rotateAmount;
            // Eighteen steps of 5 degrees reach 90. The tolerance absorbs float error, and the
            // angle then snaps to exactly 90.
            if (currentAngle > 89.9f)
            {
                isOpening = false;
                currentAngle = 90f;
                CancelInvoke("DoorOpen");
            }
        
    }

    private void DoorClose()
    {
        transform.RotateAround(hinge, Vector3.up, -rotateAmount);
        currentAngle -= rotateAmount;
        if (currentAngle < 0.1f)
        {
            // isClosed turns true only here, so the trigger path cannot reopen the gate while it
            // is still closing.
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
                else if (other.gameObject.tag != "zombie")
                {
                    isClosing = true;
                    doorCloseAudio.Play();
                    InvokeRepeating("DoorClose", 0.01f, 0.01f);
                }
            }
        }
    }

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
        doorOpenAudio = null;
        doorCloseAudio = null;
    }
}
