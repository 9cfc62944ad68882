using UnityEngine;

/// <summary>
/// Scatters cats, food, zombies and balls over the hidden "catbeacon" spots so no two land on the
/// same spot, then frees every spot for roam targets.
/// </summary>
public class CatManager : MonoBehaviour
{
    private Vector3[] positionList;
    private bool[] checkList;
    private int num;
    private GameObject[] zombies;
    private GameObject[] cats;
    private GameObject[] catFood;
    private GameObject[] balls;
    private GameObject[] beacons;

    /// <summary>
    /// Each placement loop below retries random slots until it finds a free one, so if cats, food,
    /// zombies and balls outnumber the beacons, Start never returns.
    /// </summary>
    void Start()
	{
        beacons = GameObject.FindGameObjectsWithTag("catbeacon");
        positionList = new Vector3[beacons.Length];
        checkList = new bool[beacons.Length];
        num = 0;
        for (int i = 0; i < beacons.Length; i++)
        {
            positionList[i] = beacons[i].transform.position;
            checkList[i] = true;
            // Beacons only mark spots; hiding their renderers keeps them out of view while their
            // positions stay in use.
            beacons[i].GetComponent<Renderer>().enabled = false;
        }

        //Cats: setting position
        cats = GameObject.FindGameObjectsWithTag("idlecat");
        beacons = null; //done with this array

        //Go through cat array and give position from position list
        for(int i = 0; i < cats.Length; i++)
        {
            // Only cats above -0.5 on y take a beacon, so cats placed below that height keep their
            // spot and use up no slot.
            if (cats[i].transform.position.y > -0.5f)
            {
                //Get randomized position no dupes
                do
                {
                    num = Random.Range(0, checkList.Length);
                } while (!checkList[num]);
                // Gold cats stay where they are, but the slot is still marked as taken on the next
                // line.
                if (!cats[i].GetComponent<Cat>().checkGold())
                {
                    cats[i].GetComponent<Cat>().MoveCat(positionList[num], true);
                }
                checkList[num] = false;
            }
        }
        cats = null; //done with this array

        //CatFood: setting position
        catFood = GameObject.FindGameObjectsWithTag("catfood");
        //Go through food array and give position from position list
        for (int i = 0; i < catFood.Length; i++)
        {
            //Get randomized position no dupes
            do
            {
                num = Random.Range(0, checkList.Length);
            } while (!checkList[num]);
            catFood[i].transform.position = positionList[num];
            // Lifts food 0.15 units off the beacon point, along the object's own up axis.
            catFood[i].transform.Translate(Vector3.up * 0.15f);
            checkList[num] = false;
        }
        catFood = null; //done with this array
        //Zombies: setting position
        if (PlayerPrefs.GetInt("zombieActive") == 1)
        {
            zombies = GameObject.FindGameObjectsWithTag("zombie");
            for (int i = 0; i < zombies.Length; i++)
            {
                zombies[i].SetActive(false);
            }


            //Go through zombie array and give position from position list
            for (int i = 0; i < zombies.Length; i++)
            {
                //Get randomized position no dupes
                do
                {
                    num = Random.Range(0, checkList.Length);
                } while (!checkList[num]);
                zombies[i].transform.position = positionList[num];
                checkList[num] = false;
            }

            for (int i = 0; i < zombies.Length; i++)
            {
                zombies[i].SetActive(true);
            }
        }




        //Balls: setting position
        balls = GameObject.FindGameObjectsWithTag("ball");
        //Go through ball array and give position from position list
        for (int i = 0; i < balls.Length; i++)
        {
            //Get randomized position no dupes
            do
            {
                num = Random.Range(0, checkList.Length);
            } while (!checkList[num]);
            balls[i].transform.position = positionList[num];
            checkList[num] = false;
        }

        //reset checks to allow for duplicates of roam targets
        for (int i = 0; i < checkList.Length; i++)
            checkList[i] = true;

        balls = null; //done with this array
	}

    /// <summary>
    /// Returns any beacon position; Start must have run first, and the position list is empty after
    /// ClearAll.
    /// </summary>
    public Vector3 GetRoamTarget()
    {
        //Get randomized position
        do
        {
            num = Random.Range(0, checkList.Length);
        } while (!checkList[num]);
        return positionList[num];
    }

    public void ClearAll()
    {
        positionList = null;
        checkList = null;
        // Zombies are only looked up when this setting was 1 in Start, so the same setting must
        // still hold here.
        if (PlayerPrefs.GetInt("zombieActive") == 1)
        {
            for (int i = 0; i < zombies.Length; i++)
            {
                if (zombies[i] != null)
                    zombies[i].GetComponent<Zombie>().Clear();
            }
            
        }
        zombies = null;
        cats = null;
        catFood = null;
        balls = null;
        beacons = null;
    }
    void OnDestroy()
    {
        positionList = null;
        checkList = null;
        zombies = null;
        cats = null;
        catFood = null;
        balls = null;
        beacons = null;
    }
}
