/*
 * Confirms the entered name when the pointer rests on the enter key. After a short dwell a gaze
 * circle appears and shrinks, and when it closes the letters in PlayerNameManager.NameList are
 * joined, shown, saved under the "PlayerName" key, and the keyboard is hidden. Start looks up the
 * sound, the keyboard panel and the name text by name and path, replacing any values set in the
 * inspector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class EnterPanelController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    Image gazeCircle;
    [SerializeField]
    TMP_Text nameText;
    [SerializeField]
    GameObject keyBoardPanel;

    const float STARTTIME = 0.2f;
    const float MAXTIME = 1.2f;
    public string key;
    const string NAMEKEY = "PlayerName";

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

        // The starting scale is kept so the circle can shrink from it and be restored on exit or
        // confirm.
        gazeCircleScale = gazeCircle.transform.localScale;
        selectSE = GameObject.Find("Script_Object").GetComponent<AudioSource>();
        keyBoardPanel = GameObject.Find("Canvas/KeyBoardBackground");
        nameText = GameObject.Find("Canvas/NamePanel/PlayerNameText").GetComponent<TMP_Text>();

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

                // The circle shrinks linearly from full size at 0.2 s to zero at 1.2 s; with a
                // starting scale of 1, time 0.7 gives 0.5.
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
            time = 0;
            // Clearing mouseOver stops the dwell timer, so the pointer must leave and re-enter
            // before it can confirm again.
            mouseOver = false;
            if(key == "Enter")
            {
                // Joins the one-letter entries in order, e.g. ["a","B","c"] gives "aBc"; an empty
                // list saves an empty name.
                string saveName = "";
                for(int i = 0; i < PlayerNameManager.NameList.Count; i++){
                        saveName += PlayerNameManager.NameList[i];
                }

                gazeCircle.transform.localScale = gazeCircleScale;
                gazeCircle.enabled = false;
                nameText.text = saveName;
                // PlayerNameManager.Awake loads this same key, so the saved name appears the next
                // time the scene loads.
                BayatGames.SaveGameFree.SaveGame.Save<string>(NAMEKEY, saveName);
                keyBoardPanel.SetActive(false);
            }
            // The sound plays for any key value, not only "Enter".
            selectSE.PlayOneShot(selectSE.clip);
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
        time = 0;

        delayFlag = true;
        yield return new WaitForSeconds(1.0f);
        delayFlag = false;
    }
}
