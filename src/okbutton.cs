/*
 * Works as a hover button: keeping the pointer over it for more than three seconds hides the
 * canvas named "bildVerCanvas". The pointer enter and exit events set a flag. Update adds up time
 * while that flag is set and shows the time on a slider. Leaving the button resets the time to
 * zero, so the slider drops back to empty.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class okbutton : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
{
    private string url="https://www.project-site.example/research/eyemot-3d";
    float time;
    /// <summary>
    /// 1 while the pointer is over this object, 0 after it leaves; only these two values are set.
    /// </summary>
    int Enter;
    Slider slider;
    public GameObject UseSlider;
    AudioSource SE;
    bool SE_flag;
    public GameObject button;
    // Use this for initialization
    void Start()
    {
        slider = UseSlider.GetComponent<Slider>();
        SE_flag = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (Enter == 1)
        {
            time += Time.deltaTime;
            // Passes once more than 3 seconds of continuous hover have built up.
            if (time%60>3&&!SE_flag)
            {
                Click();
            }
        }
        if (Enter == 0)
        {
            time = 0;
        }
        slider.value = time;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        Enter = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Enter = 0;
    }
    public void Click()
    {   
        GameObject.Find("bildVerCanvas").SetActive(false);
    }
    public void Link()
    {
        // Opens the stored link in the system browser.
        Application.OpenURL(url);
    }
}
