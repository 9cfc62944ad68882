/*
 * Sets four direction flags from the raw axes on each Check, using 0.5 as the threshold.
 */
using UnityEngine;

//Simply checks for Xbox360 controller inputs
public class GetController : MonoBehaviour
{
    public bool up;
    public bool down;
    public bool left;
    public bool right;

    public void Check()
    {
        // A flag set on one call is cleared on the next even while the stick is held, so a held
        // direction reads true on every other call.
        if (!up && Input.GetAxisRaw("Vertical") > 0.5f)
            up = true;
        else
            up = false;
        if (!down && Input.GetAxisRaw("Vertical") < -0.5f)
            down = true;
        else
            down = false;
        if (!left && Input.GetAxisRaw("Horizontal") < -0.5f)
            left = true;
        else
            left = false;
        if (!right && Input.GetAxisRaw("Horizontal") > 0.5f)
            right = true;
        else
            right = false;
    }
}
