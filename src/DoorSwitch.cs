/*
 * Toggles a separate door object when the player enters this trigger. The door rotates about its
 * own position along direction until its total turn passes about 90 degrees, and the switch itself
 * flips half a turn. Entering mid-swing reverses the motion. Otherwise an open door closes and a
 * closed one opens, and the door's name and the alpha of its second material change.
 */
using UnityEngine;

public class DoorSwitch : MonoBehaviour
{
    public GameObject door;
    public Vector3 direction = Vector3.forward;
    private bool doorOpen;
    private float openAmount = 25f;
    private Color holdColor;
    private float openTotal;
    private AudioSource dooraudio;


    void Start()
    {
        // holdColor is read from the door's first material, and its RGB is reused for materials[1]
        // with only the alpha changed.
        holdColor = door.GetComponent<Renderer>().material.color;
        dooraudio = GetComponent<AudioSource>();
    }

    private void DoorOpen()
    {
        door.transform.RotateAround(door.transform.position, direction, openAmount * Time.deltaTime);
        // Each call adds 25 degrees times the frame's deltaTime, so the running total, not a step
        // count, decides when the swing stops.
        openTotal += openAmount * Time.deltaTime;
        if (openTotal > 89.5f)
        {
            doorOpen = true;
            dooraudio.Stop();
            CancelInvoke("DoorOpen");
        }
    }

    private void DoorClose()
    {
        door.transform.RotateAround(door.transform.position, direction, -openAmount * Time.deltaTime);
        openTotal -= openAmount * Time.deltaTime;
        if (openTotal < 0.5f)
        {
            door.name = "*There must be a way to open this.";
            doorOpen = false;
            dooraudio.Stop();
            CancelInvoke("DoorClose");
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // A reversal keeps the current openTotal, so the door turns back from wherever it is.
            // doorOpen changes only when a swing finishes.
            if (IsInvoking("DoorOpen"))
            {
                CancelInvoke("DoorOpen");
                InvokeRepeating("DoorClose", 0.01f, 0.01f);
            }
            else if (IsInvoking("DoorClose"))
            {
                CancelInvoke("DoorClose");
                InvokeRepeating("DoorOpen", 0.01f, 0.01f);
            }
            else if (doorOpen)
            {
                door.name = "*Indiana Jones you are not.";
                dooraudio.Play();
                holdColor.a = 1f;
                // Alpha 1 is set while closing and 0.5 while opening.
                door.GetComponent<Renderer>().materials[1].color = holdColor;
                InvokeRepeating("DoorClose", 0.01f, 0.01f);

            }
            else
            {
                door.name = "*Maybe you should wait for it to finish opening first?";
                dooraudio.Play();
                holdColor.a = 0.5f;
                door.GetComponent<Renderer>().materials[1].color = holdColor;
                InvokeRepeating("DoorOpen", 0.01f, 0.01f);
            }
            this.transform.Rotate(180, 0, 0, Space.World); //have always being doing it this way, may not work if gate is not backward facing
        }
    }

    void OnDestroy()
    {
        door = null;
        dooraudio = null;
    }
}
