/*
 * Counts down a break after its toggle is switched on. The first frame stops the exercise manager.
 * Later frames show the whole seconds left, and at zero the manager resumes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable 0219
#pragma warning disable 0168

public class managebreakv2 : MonoBehaviour
{
    public Toggle tog;
    float time;
    public TextMeshProUGUI tmptime;
    public int duration;
    public manageexov2 manager;
    bool notstart = true;

    void Update()
    {
        if (tog.isOn)
        {
            if (notstart)
            {
                time = 0f;
                notstart = false;
                manager.forcestop();
            }
            else
            {
                time += Time.deltaTime;
                // Elapsed time is truncated before subtracting, so with duration 30 and 2.7 s
                // elapsed the label shows 28.
                int iremain = (duration - (int)time);
                tmptime.text = iremain.ToString();
                if (iremain == 0)
                {
                    manager.gowaitandsnap();
                    // Removes the break entry so the countdown can't run again.
                    Destroy(gameObject);
                }
            }
        }
    }
}
