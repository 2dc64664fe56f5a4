/*
 * Plays a timed reveal. Awake gives each panel a random semi-transparent colour and hides it. The
 * specials coroutine, stepped once per fixed update, turns the panels on one by one over EndTime,
 * then shows EncountPanel with a sound. After the loading time it plays a final sound and sets
 * SpecialEnd_flag a second later. Restart_Game re-randomizes the panels and clears the flags so
 * the sequence can run again. Special_SE must hold sources at indices 0 to 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SpecialManager : Photon.MonoBehaviour
{
    [SerializeField]
    private float EndTime = 1.2f;    //時間で終了するまで[s]

    [SerializeField]
    private float  LoadingTime = 3f;    //リセットからゲームを再開させるまでに掛かる猶予時間[s]

    public GameObject[] Panels;
    Color[] Panelcolors;

    float ActiveTime;
    float SetTime;          //内部用時間変数
    int i;

    bool Set_bool;
    bool SEaction_bool;
    bool Encount_bool;

    public AudioSource[] Special_SE;

    public GameObject EncountPanel;

    public static bool SpecialEnd_flag;

    private float r;
    private float g;
    private float b;
    private static bool special_start_flag;

    private void Awake()
    {
        EncountPanel.SetActive(false);

        i = 0;
        while (i < Panels.Length)
        {
            r = Random.Range(0f, 255f);
            g = Random.Range(0f, 255f);
            b = Random.Range(0f, 255f);

            // Random 0–255 channels are scaled back to the 0–1 range Color uses, and alpha is
            // fixed at 200/255.
            Panels[i].GetComponent<Image>().color = new Color(r / 255f, g / 255f, b / 255f,200f/255f);
            Panels[i].SetActive(false);
            i++;
        }
        i = 0;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Each panel gets an equal share of EndTime; with the default 1.2 s and 4 panels, they
        // appear 0.3 s apart.
        ActiveTime = EndTime / Panels.Length;
        SetTime = 0;
        i = 0;
    }


    public IEnumerator specials()
    {
        SetTime = 0;
        i = 0;
        while (true)
        {
            yield return new WaitForFixedUpdate();
            SetTime += Time.deltaTime;
            if (SetTime < ActiveTime * Panels.Length)
            {
                if (SEaction_bool == false)
                {
                    Special_SE[1].Play();
                    SEaction_bool = true;
                }

                // Panel i appears once SetTime passes i·ActiveTime, so panel 0 shows on the first
                // step and at most one panel appears per step.
                if (SetTime > ActiveTime * i)
                {
                    Panels[i].SetActive(true);
                    i++;
                }

                if (i == Panels.Length)
                {
                    if(Encount_bool == false)
                    {
                        Special_SE[2].Play();
                        EncountPanel.SetActive(true);
                        Encount_bool = true;
                    }
                }
            }
            else
            {
                // After the panels, the coroutine runs until EndTime + ActiveTime + LoadingTime;
                // with the defaults and 4 panels, that is 1.2 + 0.3 + 3 = 4.5 s.
                if (SetTime > EndTime + ActiveTime + LoadingTime)
                {
                    break;
                }
            }
        }
        Special_SE[0].Play();
        // Re-running Awake re-randomizes and hides the panels and hides EncountPanel as well.
        Awake();
        // Invoke looks the method up by name, so this string must match SpcialEnd's spelling.
        Invoke("SpcialEnd", 1);
        Set_bool = true;
    }

    private void SpcialEnd()
    {
        SpecialEnd_flag = true;
    }

    public void Restart_Game()
    {
        Awake();
        Set_bool = false;
        SEaction_bool = false;
        Encount_bool = false;
        SpecialEnd_flag = false;
    }

}
