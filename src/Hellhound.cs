/*
 * A navmesh chaser that re-aims at a tracked object every 0.2 seconds and, when told to ascend,
 * stops chasing and floats upward until it deactivates.
 */
using UnityEngine;
using UnityEngine.AI;

public class Hellhound : MonoBehaviour {

    private NavMeshAgent agent;
    private GameObject target;

    // Use this for initialization
    void Start () {
        agent = GetComponent<NavMeshAgent>();

        if (PlayerPrefs.HasKey("speed"))
        {
            // This uses integer division: a setting of 3 gives 3/2 = 1 plus 2, a speed of 3; a
            // setting of 1 gives a speed of 2.
            agent.speed = (PlayerPrefs.GetInt("speed") / 2) + 2;
        }
        else
        {
            agent.speed = 2.5f;
        }

        GetComponent<Animator>().speed = agent.speed / 2;
	}

    public void Track (GameObject t)
    {
        if (IsInvoking("Chase"))
        {
            CancelInvoke("Chase");
        }
        target = t;
        InvokeRepeating("Chase", 0.2f, 0.2f);
    }

    void Chase ()
    {
        agent.destination = target.transform.position;
    }

    public void Ascend ()
    {
        if (IsInvoking("Chase"))
        {
            CancelInvoke("Chase");
        }
        // The agent is disabled so it stops steering the body while Rise moves it.
        GetComponent<NavMeshAgent>().enabled = false;
        InvokeRepeating("Rise", 0.2f, 0.2f);
    }

    void Rise ()
    {
        transform.Translate(Vector3.up * 0.2f);
        // Rises 1 unit per second in steps of 0.2; once above height 20 it stops and deactivates.
        if (transform.position.y > 20)
        {
            CancelInvoke("Rise");
            gameObject.SetActive(false);
        }
    }

    void OnDestroy ()
    {
        agent = null;
        target = null;
    }
}
