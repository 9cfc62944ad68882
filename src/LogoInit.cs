/*
 * Controls the logo scene. It seeds default preferences on the first run, drops objects by
 * changing global gravity in two timed stages, and moves to scene 1 when any key is pressed or
 * something enters its trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LogoInit : MonoBehaviour {
    public GameObject[] walls;
    public GameObject[] chaosfollowing;
    public GameObject[] games;
    public Material black;

	// Use this for initialization
	void Start () {
        Physics.gravity = Vector3.zero;

        // A missing speed key marks a first run, so every preference gets its default at once.
        if (!PlayerPrefs.HasKey("speed"))
        {
            PlayerPrefs.SetInt("speed", 1);
            PlayerPrefs.SetInt("highscore", 0);
            PlayerPrefs.SetInt("controls", 0);
            PlayerPrefs.SetInt("spinUnlock", 0);
            PlayerPrefs.SetInt("spinActive", 0);
            PlayerPrefs.SetInt("nightUnlock", 0);
            PlayerPrefs.SetInt("nightActive", 0);
            PlayerPrefs.SetInt("zombieUnlock", 0);
            PlayerPrefs.SetInt("zombieActive", 0);
        }

        // Gravity stays zero for two seconds, then points down at 10; four seconds later it gains
        // a -10 z part, giving (0, -10, -10).
        Invoke("GravityOn", 2);
    }

    private void GravityOn ()
    {
        Physics.gravity = new Vector3(0, -10, 0);
        Invoke("GravityOff", 4);
    }

    private void GravityOff ()
    {
        Physics.gravity += new Vector3(0, 0, -10);
    }
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKey)
        {
            // Index 1 refers to the scene order in the build settings.
            SceneManager.LoadScene(1);
        }
	}

    void OnTriggerEnter (Collider other)
    {
        for (int a = 0; a < walls.Length; a++)
        {
            walls[a].GetComponent<Renderer>().material = black;
        }
        SceneManager.LoadScene(1);
    }

    void OnDestroy ()
    {
        walls = null;
        chaosfollowing = null;
        games = null;
        black = null;
    }
}
