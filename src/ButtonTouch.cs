/*
 * A dwell-to-click button. While the pointer stays over it, FixedUpdate adds Time.deltaTime to a
 * timer and shows it on the linked Slider. Once the timer passes settimes, the button's onClick
 * listeners are invoked and the count resets. Entering or leaving the pointer restarts the count
 * from zero, and Click plays the attached AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonTouch : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    float time;
    private int Enter;            // ポインターが乗ってるか
    private Slider slider;     // StayBar攻撃
    public GameObject UseSlider;

    private AudioSource SE;
    private bool SE_flag;
    private Button btn;

    const float settimes = 3.0f;         // ボタンとボタンの間の時間

    void Start()
    {
        // sliderオブジェクトのslider情報をゲット
        slider = UseSlider.GetComponent<Slider>();
        // The slider range matches the dwell time, so a full bar means the click is about to fire.
        slider.maxValue = settimes;
        SE = GetComponent<AudioSource>();
        btn = GetComponent<Button>();
        SE_flag = false;
    }

    void FixedUpdate()
    {
        if (Enter == 1)
        {
            time += Time.deltaTime;   // タイム更新
            slider.value = time;

            // With settimes at 3, the time stays far below 60 here, so the modulo leaves it
            // unchanged and this fires after a bit over 3 seconds of hover.
            if(time % 60 > settimes)
            {

                time = 0;
                slider.value = 0;
                // Enter is cleared so the timer stops after firing, and a new pointer entry is
                // needed to start another count.
                Enter = 0;
                btn.onClick.Invoke();

            }
        }

        if (Enter == 0)
        {
            time = 0;
            slider.value = 0;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        time = 0;
        slider.value = 0;
        Enter = 1;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        time = 0;
        slider.value = 0;
        Enter = 0;
    }

    public void Click()
    {
        SE.Play();
    }
}
