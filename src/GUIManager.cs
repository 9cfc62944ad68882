/*
 * Drives the HUD kept in myGUIs by index: fading message lines at 0 and 1, each with a queue,
 * counters at 2 and 4, a detector arrow at 3 turned toward a found object, a cat preview at 5 with
 * a collar at 6, and a central panel at 8 for pause and score. FixedUpdate fades the message lines
 * in and out and pulls queued text as each one fades out. ScoreBoard writes the final panel and
 * nulls the arrays, and after that FixedUpdate does nothing.
 */
using UnityEngine;
using UnityEngine.UI; //must include this now with newer version of unity
using System.Collections;
using System.Collections.Generic;

public class GUIManager : MonoBehaviour
{
    private GameObject player;
    public GameObject[] myGUIs;
    public Material basketball;
    public ParticleSystem catFlare;
    public ParticleSystem dishFlare;
    public ParticleSystem arrowFlare;
    public ParticleSystem fiddleFlare;
    public GameObject fiddle;
    /// <summary>
    /// This is the alpha change per FixedUpdate step for the message lines.
    /// </summary>
    private float fadeAmount = 0.015f;
    private bool[] fadeDirection;
    private Vector3 temp;
    private float restingSpot;
    private Vector2 bearing = Vector2.zero;
    private Quaternion reset = new Quaternion();
    private GameObject detected;
    private float angle;
    private float alpha;
    private List<string>[] buffers = new List<string>[2];
    private bool[] activeTexts = new bool[2];
    private Rank rank;
    private AudioSource questHarp;

    void Start ()
    {
        player = GameObject.FindGameObjectWithTag("camerafocus");
        // Start indexes myGUIs up to 10, so the array needs at least eleven entries. fadeDirection
        // gets a slot for each entry, though only 0 and 1 are used.
        fadeDirection = new bool[myGUIs.GetLength(0)];
        myGUIs[0].GetComponent<Text>().color = new Color(1,1,1,0);
        myGUIs[1].GetComponent<Text>().color = new Color(1,1,1,0);
        myGUIs[2].GetComponent<Text>().text = "0";
        myGUIs[4].GetComponent<Text>().text = "0";
        myGUIs[3].SetActive(false);
        activeTexts[0] = false;
        activeTexts[1] = false;
        buffers[0] = new List<string>(10);
        buffers[1] = new List<string>(10);
        myGUIs[6].SetActive(false);
        myGUIs[8].SetActive(false);
        myGUIs[9].SetActive(false);
        myGUIs[10].SetActive(false);
        fiddle.SetActive(false);
        rank = new Rank();
        questHarp = GetComponent<AudioSource>();
    }



    void FixedUpdate()
    {
        if (activeTexts != null)
        {
            for (int i = 0; i < 2; i++)
            {
                if (activeTexts[i])// for each message activated
                {
                    if (fadeDirection[i])
                    {
                        // The step that would pass 0.98 only flips the direction and is not
                        // applied, so a fade from zero peaks at 0.975 after 65 steps.
                        alpha = myGUIs[i].GetComponent<Text>().color.a + fadeAmount;
                        if (alpha > 0.98f)
                            fadeDirection[i] = false;
                        else
                            myGUIs[i].GetComponent<Text>().color = new Color(1, 1, 1, alpha);
                    }
                    else if (myGUIs[i].GetComponent<Text>().color.a > 0)
                    {
                        alpha = myGUIs[i].GetComponent<Text>().color.a - fadeAmount;
                        myGUIs[i].GetComponent<Text>().color = new Color(1, 1, 1, alpha);
                        // Once a line has faded out, it takes the oldest queued message and fades
                        // it in, or goes idle if the queue is empty.
                        if (alpha < 0.001f)
                        {
                            if (buffers[i].Count > 0)
                            {
                                myGUIs[i].GetComponent<Text>().text = buffers[i][0];
                                buffers[i].RemoveAt(0);
                                fadeDirection[i] = true;
                            }
                            else
                            {
                                activeTexts[i] = false;
                            }

                        }

                    }

                }
            }
            if (detected != null)
            {
                // bearing is the player-to-target offset on the ground plane, with world x in x
                // and world z in y.
                bearing.x = detected.transform.position.x - player.transform.position.x;
                bearing.y = detected.transform.position.z - player.transform.position.z;
                // Vector2.Angle is unsigned, from 0 to 180 measured from +z. Negating it when the
                // target lies toward -x gives a signed heading: an offset of (1, 0) gives 90 and
                // (-1, 0) gives -90.
                angle = Vector2.Angle(Vector2.up, bearing);
                if (bearing.x < 0)
                    angle = -angle;
                // The rotation is replaced before turning, so each step sets the heading afresh
                // rather than adding to the last turn.
                myGUIs[3].transform.rotation = reset;
                myGUIs[3].transform.RotateAround(myGUIs[3].transform.position, Vector3.up, angle);
            }
        }
    }

    public void Harp()
    {
        questHarp.Play();
    }

    public void Fiddle()
    {
        fiddle.SetActive(true);
        fiddleFlare.Play();
    }

    public void PostMessage(int whichGUI, string message)
    {
        // The harp plays for this exact text only, whichever line it is sent to.
        if(message == "Quest Complete!")
        {
            questHarp.Play();
        }
        //Picking up cats (directed towards cat count) or food
        if (whichGUI > 1)
        {
            // Lines above 1 are plain labels: the text is swapped at once, with no fade and no
            // flare, unlike PostMessageNow.
            myGUIs[whichGUI].GetComponent<Text>().text = message;
        }
        else //Quest updates and catnip cues
        {
            // A busy line queues the message behind the one showing. An idle line shows it at once
            // and fades it in from its current alpha.
            if (activeTexts[whichGUI])
                buffers[whichGUI].Add(message);
            else
            {
                myGUIs[whichGUI].GetComponent<Text>().text = message;
                fadeDirection[whichGUI] = true;
                activeTexts[whichGUI] = true;
            }
        }
    }

    public void PostMessageNow(int whichGUI, string message)
    {
        //Picking up cats (directed towards cat count) or food
        if (whichGUI > 1)
        {
            if (whichGUI == 2)
            {
                catFlare.Play();
            }
            else if (whichGUI == 4)
                dishFlare.Play();

            myGUIs[whichGUI].GetComponent<Text>().text = message;
        }
        else //Quest updates and catnip cues
        {
            // Queued messages are dropped and the showing text is replaced, fading in from its
            // current alpha, so this message never waits behind older ones.
            if (activeTexts[whichGUI])
                buffers[whichGUI].Clear();
            myGUIs[whichGUI].GetComponent<Text>().text = message;
            fadeDirection[whichGUI] = true;
            activeTexts[whichGUI] = true;
        }
    }

    public void PostMessage(int whichGUI, string message, float delay)
    {
        StartCoroutine(DelayedMessage(whichGUI, message, delay));
    }

    //CatSelect controls what catnip is displayed for power text
    public void Mat2Cat(Material forGUICat, bool collar)
    {
        // The given material is shown on the preview at slot 5, and the collar at slot 6 is shown
        // only when collar is true. The activeSelf checks skip redundant SetActive calls.
        myGUIs[5].GetComponent<Renderer>().material = forGUICat;
        if(collar && !myGUIs[6].activeSelf)
            myGUIs[6].SetActive(true);
        else if(!collar && myGUIs[6].activeSelf)
            myGUIs[6].SetActive(false);
    }

    public void Mat2Cat()
    {
        myGUIs[5].GetComponent<Renderer>().material = basketball;
        if(myGUIs[6].activeSelf)
            myGUIs[6].SetActive(false);
    }

    /// <summary>
    /// After the wait it follows PostMessage's queue-or-show rule, but it has no harp check and no
    /// label branch, so whichGUI must be 0 or 1.
    /// </summary>
    private IEnumerator DelayedMessage(int whichGUI, string message, float delay)
    {
        yield return new WaitForSeconds(delay);
        if (activeTexts[whichGUI])
            buffers[whichGUI].Add(message);
        else
        {
            myGUIs[whichGUI].GetComponent<Text>().text = message;
            fadeDirection[whichGUI] = true;
            activeTexts[whichGUI] = true;
        }
    }

    public void ClearBuffers()
    {
        // The lines stay active, so a fade in progress finishes on empty text, finds no queue and
        // goes idle.
        buffers[0].Clear();
        buffers[1].Clear();
        myGUIs[0].GetComponent<Text>().text = string.Empty;
        myGUIs[1].GetComponent<Text>().text = string.Empty;
        fiddle.SetActive(false);
    }

    public void ShowSelfie()
    {
        myGUIs[10].SetActive(true);
        myGUIs[9].SetActive(true);
    }

    /// <summary>
    /// Score is (cats + food) times the multiplier, e.g. (40 + 10) × 3 = 150, shown as 22% of 666
    /// through integer division.
    /// </summary>
    public void ScoreBoard(int allCats, int uniqueCats, int food, int multiplier, bool high, bool demo)
    {
        int totalScore = (allCats + food) * multiplier;

        // This hides all entries except the last three. With exactly eleven entries, the fewest
        // Start allows, slots 8, 9 and 10 keep their state, so the slot 9 checks below read what
        // ShowSelfie left.
        for (int i = 0; i < myGUIs.Length - 3; i++)
        {
            myGUIs[i].SetActive(false);
        }
        if (!demo)
        {
            // When slot 9 is active, as after ShowSelfie, the closing texts apply: exactly 666,
            // below 556, or any other score. Otherwise high selects the line with New High Score.
            // A score of 333 shows as 50%.
            if (myGUIs[9].activeSelf && totalScore == 666)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nWe weren't sure if this was even pussible.\nYou have achieved the highest of high scores.\nCongratulations! You are now ready to adopt a real life cat!");
            else if (myGUIs[9].activeSelf && totalScore < 556)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nThat wasn't easy...\nYou found all the cats for a grand score of {0} out of 666!\nAdd score multipliers for a greater challenge!", totalScore);
            else if (myGUIs[9].activeSelf)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nSo Close!\nYou found all the cats for a grand score of {0} out of 666!\nFind all the food for a purrfect score!", totalScore);
            else if (high)
                myGUIs[8].GetComponent<Text>().text = string.Format("Cats: {0}\nUnique Cats: {1}\nSourpuss Scraps: {2}\nScore Multiplier: {3}\nTotal Score: {4} ({5}%)\nNew High Score!!!\nRank: {6}\n\nSpace/Start to retry, Escape/Back for Main Menu", allCats - uniqueCats, uniqueCats, food, multiplier, totalScore, (totalScore * 100) / 666, rank.GetRank(totalScore));
            else
                myGUIs[8].GetComponent<Text>().text = string.Format("Cats: {0}\nUnique Cats: {1}\nSourpuss Scraps: {2}\nScore Multiplier: {3}\nTotal Score: {4} ({5}%)\n\nRank: {6}\n\nSpace/Start to retry, Escape/Back for Main Menu", allCats - uniqueCats, uniqueCats, food, multiplier, totalScore, (totalScore * 100) / 666, rank.GetRank(totalScore));
        }
        else
        {
            // The demo uses 99 as its full mark and 67 as the lower cut, and percentages divide by
            // 99, so a score of 50 shows 50%.
            if (myGUIs[9].activeSelf && totalScore == 99)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nYou've completed the Demo!\n\nThe Full Version has 101 cats, a whole town,\n traffic, zombies, aliens and more!");
            else if (myGUIs[9].activeSelf && totalScore < 67)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nThat wasn't easy...\nYou found all the cats in this demo for a score of {0} out of 99!\nTry a faster speed for a greater challenge!", totalScore);
            else if (myGUIs[9].activeSelf)
                myGUIs[8].GetComponent<Text>().text = string.Format("\n\n\n\nSo Close!\nYou found all the cats in this demo for a grand score of {0} out of 99!\nFind all the food for a purrfect score!", totalScore);
            else if (high)
                myGUIs[8].GetComponent<Text>().text = string.Format("Cats: {0}\nUnique Cats: {1}\nSourpuss Scraps: {2}\nScore Multiplier: {3}\nTotal Score: {4} ({5}%)\nNew High Score!!!\nRank: {6}\n\nSpace/Start to retry, Escape/Back for Main Menu", allCats - uniqueCats, uniqueCats, food, multiplier, totalScore, (totalScore * 100) / 99, rank.GetRank(totalScore));
            else
                myGUIs[8].GetComponent<Text>().text = string.Format("Cats: {0}\nUnique Cats: {1}\nSourpuss Scraps: {2}\nScore Multiplier: {3}\nTotal Score: {4} ({5}%)\n\nRank: {6}\n\nSpace/Start to retry, Escape/Back for Main Menu", allCats - uniqueCats, uniqueCats, food, multiplier, totalScore, (totalScore * 100) / 99, rank.GetRank(totalScore));

        }
        // After the panel is shown the arrays are released. FixedUpdate then stops at its
        // activeTexts null check, so ScoreBoard ends the HUD's work.
        myGUIs[8].SetActive(true);
        myGUIs = null;
        buffers = null;
        fadeDirection = null;
        activeTexts = null;
    }

    public void SetCatDetector(GameObject c)
    {
        // The arrow is shown on the first detection only. Later calls just retarget it, while the
        // flare plays on every call.
        if (detected == null)
            myGUIs[3].SetActive(true);
        detected = c;
        arrowFlare.Play();
    }

    public void PauseGame(bool pause)
    {
        if (pause)
        {
            myGUIs[8].SetActive(true);
            myGUIs[8].GetComponent<Text>().text = string.Format("Game Pawsed\n\nPress Space/Start to Unpawse\n\nPress Escape/Back for Main Menu");
        }
        else
        {
            myGUIs[8].SetActive(false);
        }
    }

    public void ClearAll()
    {
        catFlare = null;
        dishFlare = null;
        fiddleFlare = null;
        arrowFlare = null;
        myGUIs = null;
        player = null;
        basketball = null;
        buffers = null;
        detected = null;
        rank = null;
        activeTexts = null;
    }
    void OnDestroy()
    {
        catFlare = null;
        dishFlare = null;
        fiddleFlare = null;
        arrowFlare = null;
        myGUIs = null;
        player = null;
        basketball = null;
        buffers = null;
        detected = null;
        rank = null;
        activeTexts = null;
    }
}
