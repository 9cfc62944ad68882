/*
 * Counts food pickups. Each AddFood shows the next item in food, posts the count times 10 to GUI
 * slot 4 and picks a voice line.
 */
using UnityEngine;

public class FoodManager : MonoBehaviour
{
    public GameObject[] food;
    public GameObject beef;
    private int foodCount;
    private GUIManager myGUI;
    private MusicManager voice;

	void Start ()
    {
        myGUI = GameObject.FindGameObjectWithTag("guimanager").GetComponent<GUIManager>();
        voice = GameObject.FindGameObjectWithTag("camerafocus").GetComponent<MusicManager>();
	}

    public void AddFood ()
    {
        // food needs an entry for each call, indexed by the calls made so far.
        food[foodCount].SetActive(true);
        foodCount++;
        myGUI.PostMessageNow(4, (foodCount * 10).ToString());
        // At 9 pickups, beef rises one unit and is retagged catfood, and 3, 6 and 9 also play
        // WhereIsBeef. The 10th plays FoundSpecial and returns early, releasing food.
        if (foodCount == 9)
        {
            beef.transform.Translate(Vector3.up);
            beef.tag = "catfood";
        }
        else if (foodCount == 10) //10th piece of food
        {
            voice.FoundSpecial();
            food = null;
            return;
        }
        if (foodCount % 3 == 0)
            voice.WhereIsBeef();
        else
            voice.FoundNormal();
    }

    public void ClearAll()
    {
        food = null;
        beef = null;
        myGUI = null;
        voice = null;
    }
    void OnDestroy()
    {
        food = null;
        beef = null;
        myGUI = null;
        voice = null;
    }
}
