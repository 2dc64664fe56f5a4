/*
 * A dwell-to-click room button. While the pointer is over an interactable button, a timer runs and
 * is shown on the linked Slider each Update. After more than 3 seconds, the button's onClick is
 * invoked. Hovering tints the image light grey, and leaving restores white or dark grey depending
 * on the colour before the hover. Click and JoinOrWach read the child TextMeshPro label and hand
 * it, or a flag derived from it, to RC.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class RoomButtonSlider : MonoBehaviour,IPointerEnterHandler, IPointerExitHandler
{
    float time;
    private int Enter;            // ポインターが乗ってるか
    private Slider slider;     // StayBar攻撃
    public GameObject UseSlider;

    private bool SE_flag;

    private Button NextButton;
    private Image button_img;
    private bool wasWhite;

    private RoomCreate RC;
    void Start()
    {
        // sliderオブジェクトのslider情報をゲット
        slider = UseSlider.GetComponent<Slider>();
        NextButton = GetComponent<Button>();
        button_img = GetComponent<Image>();
        RC = FindObjectOfType<RoomCreate>();
        SE_flag = false;
    }

    void Update()
    {
        if (Enter == 1)
        {
            time += Time.deltaTime;   // タイム更新
            // SE_flag is set after the first invoke and reset only in Start, so onClick is not
            // invoked again on later frames.
            if(time % 60 > 3  && SE_flag == false)
            {
                NextButton.onClick.Invoke();
                SE_flag = true;
            }
        }

        // Time drops to 0 whenever the pointer is outside, so a click needs over 3 continuous
        // seconds of hover.
        if (Enter == 0)
        {
            time = 0;
        }
        // The slider is written every frame, so the bar falls back to 0 as soon as the pointer
        // leaves.
        slider.value = time; 
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A non-interactable button never starts the timer, but it still gets the hover tint.
        if(NextButton.interactable == true) Enter = 1;

        // wasWhite remembers that the button was white before the hover. On exit it goes back to white,
        // otherwise to the darker grey, and hovering shows a 200/255 grey.
        if (button_img.color == new Color(1f, 1f, 1f, 1f))
        {
            wasWhite = true;
        }
        button_img.color = new Color(0.78431372549f, 0.78431372549f, 0.78431372549f, 1);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Enter = 0;
        if (wasWhite) { button_img.color = new Color(1f, 1f, 1f, 1f); wasWhite = false; }
        else {

            button_img.color = new Color(0.368627450980f, 0.368627450980f, 0.368627450980f, 1f);
        }
    }

    public void Click()
    {
        RC.RoomSelect(0, GetComponentInChildren<TextMeshProUGUI>().text);
    }

    public void JoinOrWach()
    {
        // A label of exactly Join passes true to RC.Tag_; any other label passes false.
        if (GetComponentInChildren<TextMeshProUGUI>().text == "Join")
        {
            RC.Tag_(true);
        }
        else
        {
            RC.Tag_(false);
        }
    }

}
