/*
 * Shows times each frame with no decimals, plays the warning sound once when times is between 1
 * and 4 while goaleffectmanager.Goal_flag is 0, and at 0.1 or below stops the sound, re-arms it
 * and shows GameSetCanvas.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TimeCount : MonoBehaviour
{
    Text Text;

    TextMeshProUGUI TMP_text;

    bool timelimit;

    AudioSource Limit_Se;

    public GameObject GameSetCanvas;

    float times;

    void Start()
    {
        timelimit = false;
        TMP_text = GetComponentInChildren<TextMeshProUGUI>();
        Limit_Se = GetComponentInChildren<AudioSource>();
    }

    void Update()
    {
        // F0 rounds to a whole number, so 3.6 shows as 4.
        TMP_text.text = "Time:" + times.ToString("F0");
        if (timelimit == false)
        {
            if (times < 4 && times >1)
            {
                if (goaleffectmanager.Goal_flag == 0)
                {
                    Limit_Se.Play();
                    timelimit = true;
                }
            }
        }
        if (times > 0.1)
        {

            GameSetCanvas.SetActive(false);
        }
        else
        {

            timelimit = false;
            Limit_Se.Stop();
            GameSetCanvas.SetActive(true);

        }

    }
}
