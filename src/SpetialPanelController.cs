/*
 * Runs the arrow keys of the name keyboard. Pointer dwell grows a timer, a shrinking circle
 * appears at 0.2 s, and Clicked fires at 1.2 s. The key string set by CreateWordPad chooses the
 * action: "UpArrow" swaps the case of every letter key and "LeftArrow" deletes the last entered
 * letter. After either action the key is locked for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SpetialPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Image gazeCircle;
    [SerializeField]
    Text thisWordText;

    const float STARTTIME = 0.2f;
    const float MAXTIME = 1.2f;
    public string key;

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

                // The scale falls linearly from full size at 0.2 s to zero at 1.2 s; with a
                // starting scale of 1, time 0.45 gives 0.75.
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
            switch(key)
            {
                case "UpArrow":
                    // Each letter key swaps its two strings, so pressing twice restores the
                    // original case.
                    foreach(GameObject wordPad in PlayerNameManager.WordPadList){
                            wordPad.GetComponent<WordPanelController>().ConvertWord();
                    }
                    break;
                case "LeftArrow":
                    // The count check makes backspace on an empty name do nothing instead of
                    // throwing.
                    if(PlayerNameManager.NameList.Count != 0){
                            PlayerNameManager.NameList.RemoveAt(PlayerNameManager.NameList.Count - 1); 
                    }
                    break;
                default:
                    break;

            }
            selectSE.PlayOneShot(selectSE.clip);
            // The coroutine is started by its method name, so renaming Delay breaks this call only
            // at run time.
            StartCoroutine("Delay");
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
        // Resetting time and blocking Update for a second means a held pointer repeats the key
        // about every 2.2 s: 1 s locked plus 1.2 s of dwell.
        time = 0;

        delayFlag = true;
        yield return new WaitForSeconds(1.0f);
        delayFlag = false;
    }
}
