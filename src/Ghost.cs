/*
 * Moves a maze ghost one grid step at a time, easing from a source point to a destination point
 * over a travel time shared by all ghosts, and asking a shared MsBachmanAI for its next move at
 * the end of each step. WakeGhost starts motion and sets that travel time. Die sends the ghost
 * back to its start point hidden, and NewLife revives it six seconds later.
 * SwitchMaterial(Material) enters a blinking fright mode and SwitchMaterial() leaves it. Start
 * must run before Initialize, which uses the child mesh that Start looks up.
 */
using UnityEngine;

public class Ghost : MonoBehaviour {

    public int ghostRef;
    Vector3 startPoint;
    Vector3 sourcePoint;
    Vector3 destinationPoint;
    float departureTime;
    Vector3 direction;
    Vector3 nextDirection;
    /// <summary>
    /// Static and shared by every ghost, and set only by WakeGhost, so a ghost revived through
    /// NewLife moves at the last speed given to any ghost.
    /// </summary>
    static float timeToTravel;
    bool awake = false;
    public bool reverse = false;
    public bool fright = false;
    public bool scatter = true;
    /// <summary>
    /// Blocks Reverse for five seconds after each wake or respawn; it starts true, so nothing
    /// reverses before the first wake.
    /// </summary>
    bool reverseImmunity = true;
    bool blink = false;
    Material myMaterial;
    static MsBachmanAI AI;
    GameObject bulldogMesh;

	// Use this for initialization
	void Start () {
        // The AI reference is static: it is found once by tag and reused by every ghost until
        // OnDestroy clears it.
        if (AI == null)
        {
            AI = GameObject.FindGameObjectWithTag("bachmanAI").GetComponent<MsBachmanAI>();
        }
        startPoint = gameObject.transform.position;
        bulldogMesh = gameObject.transform.GetChild(0).gameObject;
        bulldogMesh.GetComponent<Renderer>().enabled = false;
        // Captured before any fright material is swapped in, so SwitchMaterial() can restore it.
        myMaterial = bulldogMesh.GetComponent<Renderer>().material;
        Initialize();
	}

    public void Initialize()
    {
        awake = false;
        fright = false;
        blink = false;
        scatter = true;
        reverse = false;
        // Stops any blink loop left from a fright that was still running when the ghost was reset,
        // and a respawn still pending from a death.
        CancelInvoke("Blink");
        CancelInvoke("NewLife");
        bulldogMesh.GetComponent<Renderer>().enabled = false;

        transform.position = startPoint;
        sourcePoint = startPoint;
        destinationPoint = sourcePoint;
        // Ghosts starting left of x = -8 head right first; all others head left.
        if (sourcePoint.x < -8)
        {
            direction = Vector3.right;
        }
        else
        {
            direction = Vector3.left;
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (awake)
        {
            // Lerp clamps its fraction to 0..1. With timeToTravel 0.5 and departure at 10.0, at
            // time 10.25 the ghost sits halfway between the two points.
            transform.position = Vector3.Lerp(sourcePoint, destinationPoint, (Time.time - departureTime) / timeToTravel);
            if (Time.time > departureTime + timeToTravel)
            {
                // The step has finished, so the next one is chained from the reached destination
                // along the direction chosen last time, and only then is the AI asked for the move
                // after that.
                UpdatePosition(destinationPoint + nextDirection);
                nextDirection = AI.NextMove(ghostRef, transform.position, direction);
            }
        }
	}

    public void UpdatePosition(Vector3 dPoint)
    {
        departureTime = Time.time;
        sourcePoint = destinationPoint;
        // Y is forced to 0 so every step stays on the floor plane.
        destinationPoint = new Vector3(dPoint.x, 0, dPoint.z);
        transform.LookAt(destinationPoint);
        // Direction takes the previously chosen move only now, so the AI call in Update sees the
        // heading of the step just started.
        direction = nextDirection;
    }

    public void Reverse ()
    {
        if (!reverseImmunity && awake)
        {
            reverse = true;
        }
    }

    public void Die ()
    {
        GetComponent<AudioSource>().Play();
        awake = false;
        SwitchMaterial();
        transform.position = startPoint;
        sourcePoint = startPoint;
        destinationPoint = sourcePoint;
        if (sourcePoint.x < -8)
        {
            direction = Vector3.right;
        }
        else
        {
            direction = Vector3.left;
        }
        // SwitchMaterial() above leaves the renderer off because awake is false, so the ghost
        // stays hidden until NewLife runs six seconds later.
        Invoke("NewLife", 6);
    }

    private void NewLife ()
    {
        bulldogMesh.GetComponent<Renderer>().enabled = true;
        awake = true;
        // Restarts the step cycle from the start point along the initial direction set in Die.
        destinationPoint = sourcePoint + direction;
        departureTime = Time.time;
        nextDirection = AI.NextMove(ghostRef, transform.position, direction);
        reverseImmunity = true;
        Invoke("RemoveReverseImmunity", 5);
    }

    public void WakeGhost (float speed)
    {
        bulldogMesh.GetComponent<Renderer>().enabled = true;

        awake = true;
        destinationPoint = sourcePoint + direction;
        departureTime = Time.time;
        timeToTravel = speed;
        nextDirection = AI.NextMove(ghostRef, transform.position, direction);
        reverseImmunity = true;
        Invoke("RemoveReverseImmunity", 5);
    }

    public void SwitchMaterial (Material m)
    {
        if (awake)
        {
            fright = true;
            scatter = false;
            Reverse();
            // The frightened tag and trigger collider are undone by SwitchMaterial().
            gameObject.tag = "frightenedghost";
            GetComponent<Collider>().isTrigger = true;
            CancelInvoke("Blink");
            // Cancelling first keeps a repeated fright from stacking two loops. The first Blink at
            // 0.25 s flips blink to true, so the mesh then alternates between visible and hidden
            // every quarter second.
            InvokeRepeating("Blink", 0.25f, 0.25f);
            bulldogMesh.GetComponent<Renderer>().material = m;
            blink = false;
        }
    }

    private void Blink ()
    {
        blink = !blink;
        bulldogMesh.GetComponent<Renderer>().enabled = blink;
    }

    public void SwitchMaterial ()
    {
        CancelInvoke("Blink");
        fright = false;
        gameObject.tag = "solidwall";
        GetComponent<Collider>().isTrigger = false;
        bulldogMesh.GetComponent<Renderer>().material = myMaterial;
        // When this is called from Die the ghost is asleep, so the mesh stays hidden until
        // NewLife.
        bulldogMesh.GetComponent<Renderer>().enabled = awake;
    }

    private void RemoveReverseImmunity ()
    {
        reverseImmunity = false;
    }

    void OnDestroy ()
    {
        bulldogMesh = null;
        myMaterial = null;
        // Clearing the static reference makes the next Start, such as after a scene reload, look
        // the AI up again.
        AI = null;
    }
}
