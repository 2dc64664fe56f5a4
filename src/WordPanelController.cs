/*
 * Acts as one letter key of the name keyboard, showing the two strings given by CreateWordPad.
 * When the pointer dwells for 1.2 s, it appends its current first string to
 * PlayerNameManager.NameList. A circle that appears at 0.2 s and shrinks to nothing marks the
 * dwell. ConvertWord is called from the up-arrow key and swaps the two strings so the key enters
 * the other case.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class WordPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Image gazeCircle;
    [SerializeField]
    TMP_Text firstWordText;
    [SerializeField]
    TMP_Text secondWordText;
    public string thisFirstWord;
    public string thisSecondWord;



    const float STARTTIME = 0.2f;
    const float MAXTIME = 1.2f;

    bool mouseOver;
    bool delayFlag;
    float circleScale;
    float time;
    float gazeDelayTime;
    Vector3 gazeCircleScale;
    AudioSource selectSE;

    // Start is called before the first frame update
    void Start()
    {
        time = 0;
        gazeDelayTime = 0.1f;
        circleScale = 0;

        delayFlag = false;
        mouseOver = false;

        gazeCircleScale = gazeCircle.transform.localScale;
        // CreateWordPad assigns the strings right after Instantiate, before this Start runs, so
        // the labels show them.
        firstWordText.text = thisFirstWord;
        secondWordText.text = thisSecondWord;
        selectSE = GameObject.Find("Script_Object").GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        if (mouseOver && !delayFlag)
        {
            time += Time.deltaTime;

            if (time >= STARTTIME)
            {
                if (!gazeCircle.enabled)
                {
                    gazeCircle.enabled = true;
                }

                // The scale shrinks linearly with dwell time; with a starting scale of 1, time
                // 0.95 gives 0.25.
                circleScale = gazeCircleScale.x - (time - STARTTIME) * gazeCircleScale.x;
                gazeCircle.transform.localScale = new Vector3(circleScale, circleScale);

                if (time >= MAXTIME)
                {
                    Clicked();
                }
            }
        }
    }

    public void Clicked(){
        // The flag check also stops direct calls from adding letters while the key is locked.
        if (!delayFlag)
        {
            // Appends the string currently shown first, so after ConvertWord the other case is
            // entered.
            PlayerNameManager.NameList.Add(thisFirstWord);
            selectSE.PlayOneShot(selectSE.clip);
                StartCoroutine("Delay");
        }
    }

    public void ConvertWord()
    {
        string temp = thisFirstWord;
        thisFirstWord = thisSecondWord;
        thisSecondWord = temp; 
        firstWordText.text = thisFirstWord;
        secondWordText.text = thisSecondWord;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        mouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        mouseOver = false;
        gazeCircle.transform.localScale = gazeCircleScale;
        gazeCircle.enabled = false;
        if (gazeCircle.enabled)
        {
            gazeCircle.enabled = false;
        }
        time = 0;
    }

    IEnumerator Delay()
    {
        // While locked, Update skips the dwell, and time restarts at zero, so a held pointer types
        // again after 1 s plus 1.2 s.
        time = 0;

        delayFlag = true;
        yield return new WaitForSeconds(1.0f);
        delayFlag = false;
    }
}
