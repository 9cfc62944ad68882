/*
 * Moves an object in a straight world-space line and turns it 90 degrees at traffic sensors.
 * Entering a sensor stores it, optional sensors are skipped about half the time, and Turn asks the
 * sensor whether the current heading should turn and which way.
 */
using UnityEngine;

public class JogScript : MonoBehaviour {

    /// <summary>
    /// Used when no speed setting exists or the setting is outside 1 to 3.
    /// </summary>
    private float maxSpeed = 4.5f;
    public Vector3 direction;
    private TrafficSensor t;

	// Use this for initialization
	void Start () {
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
	}
	
	// Update is called once per frame
	void Update () {
        transform.Translate(direction * maxSpeed * Time.deltaTime, Space.World);
	}

    void OnTriggerEnter (Collider other)
    {
        if (other.gameObject.tag == "trafficsensor")
        {
            t = other.GetComponent<TrafficSensor>();
            // Random.Range with integer bounds returns 0 or 1, so an optional sensor is ignored on
            // about half of its entries.
            if (t.IsOptional() && Random.Range(0, 2) == 1)
            {
                return;
            }
            Turn();
        }
    }

    void Turn ()
    {
        if (t.CompareDirections(direction))
        {
            // Snaps onto the sensor in x and z so the turn starts from the sensor's point; height
            // is kept.
            transform.position = new Vector3(t.GetPosition().x, transform.position.y, t.GetPosition().z);
            if (t.IsRightTurn())
            {
                // A right turn maps (x, z) to (z, -x), so heading (0,0,1) becomes (1,0,0).
                direction = new Vector3(direction.z, 0, direction.x * -1);
            }
            else
            {
                // A left turn maps (x, z) to (-z, x), so heading (0,0,1) becomes (-1,0,0).
                direction = new Vector3(direction.z * -1, 0, direction.x);
            }
            transform.LookAt(transform.position + direction);
            GetComponent<Rigidbody>().velocity = direction;
        }
    }

    void OnDestroy ()
    {
        t = null;
    }
}
