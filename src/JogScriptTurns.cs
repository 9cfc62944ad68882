/*
 * Drives an object forward and, at traffic sensors, makes a smooth quarter-circle turn. Turn sets
 * up a pivot, an end position and an end heading. Update then rotates around the pivot and counts
 * degrees until 90 are done, snaps to the end pose and calls FinishTurn, which resumes straight
 * motion. Sensors are ignored while a turn is in progress.
 */
using UnityEngine;

public class JogScriptTurns : MonoBehaviour {

    private float maxSpeed = 4.5f;
    public Vector3 direction;
    public float turnAmount = 2;
    private Vector3 turningPoint;
    bool turningRight = true;
    private float turnTarget = 90f;
    private Vector3 endTurnPosition;
    private Vector3 startTurnDirection;
    private Vector3 endTurnDirection;
    private float turnComplete;
    private bool isTurning;
    private TrafficSensor t;
    public float preSensor;
    public bool doubleSpeed;

    // Use this for initialization
    void Start()
    {
        if (PlayerPrefs.HasKey("speed"))
        {
            if (PlayerPrefs.GetInt("speed") == 1)
            {
                maxSpeed = 3f;
            }
            else if (PlayerPrefs.GetInt("speed") == 2)
            {
                maxSpeed = 4f;
            }
            else if (PlayerPrefs.GetInt("speed") == 3)
            {
                maxSpeed = 5f;
            }
        }
        if (doubleSpeed)
        {
            // Applied after the preference, so setting 3 becomes 10.
            maxSpeed *= 2f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isTurning)
        {
            // Turns at 20 × maxSpeed degrees per second, clockwise from above when turning right.
            // At maxSpeed 4.5 that is 90 degrees per second, so a turn lasts one second.
            transform.RotateAround(turningPoint, Vector3.up, (turningRight ? 20 : -20) * maxSpeed * Time.deltaTime);
            // Heading is blended from the start direction to the end direction by the fraction of
            // the 90 degrees already done.
            transform.LookAt(Vector3.Lerp(transform.position + startTurnDirection, transform.position + endTurnDirection, turnComplete / turnTarget));
            turnComplete += maxSpeed * Time.deltaTime * 20;
            if (turnComplete > turnTarget)
            {
                // Snapping removes the overshoot from the last frame, which can push turnComplete
                // past 90.
                transform.position = endTurnPosition;
                transform.LookAt(transform.position + endTurnDirection);
                FinishTurn();
            }
        }
        else
        {
            transform.Translate(direction * maxSpeed * Time.deltaTime, Space.World);
        }
    }

    public Vector3 GetDirection()
    {
        if (!isTurning)
        {
            return direction;
        }
        else
        {
            // Mid-turn this is a diagonal that is not normalized, e.g. (0,0,1) + (1,0,0) =
            // (1,0,1).
            return startTurnDirection + endTurnDirection;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!isTurning && other.gameObject.tag == "trafficsensor")
        {
            t = other.GetComponent<TrafficSensor>();
            if (t.IsOptional() && Random.Range(0, 2) == 1)
            {
                return;
            }
            Turn();
        }
    }

    void FinishTurn()
    {
        direction = endTurnDirection;
        isTurning = false;
        turnComplete = 0f;
        turnTarget = 90f;
    }

    public bool IsTurning ()
    {
        return isTurning;
    }

    void Turn()
    {
        if (t.CompareDirections(direction))
        {
            startTurnDirection = direction;
            isTurning = true;
            if (t.IsRightTurn())
            {
                endTurnDirection = new Vector3(direction.z, 0, direction.x * -1);
                turningRight = true;
            }
            else
            {
                endTurnDirection = new Vector3(direction.z * -1, 0, direction.x);
                turningRight = false;
            }
            // The end point is the sensor position, plus turnAmount along the old heading, plus
            // turnAmount + preSensor along the new one. With the sensor at the origin, heading
            // (0,0,1), a right turn, turnAmount 2 and preSensor 0, it is (2,0,2).
            endTurnPosition = t.GetPosition() + (turnAmount * direction) + (endTurnDirection * (turnAmount + preSensor));
            // The pivot lies turnAmount + preSensor from the current position in the new heading's
            // direction, and the object swings round it.
            turningPoint = transform.position + endTurnDirection * (turnAmount + preSensor);
        }
    }

    void OnDestroy ()
    {
        t = null;
    }
}
