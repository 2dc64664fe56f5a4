/*
 * Keeps a mute button's sprite in step with an audio setting held by AudioSetting_Canvas. Start
 * registers the click handler and copies the serialized references into static fields so that the
 * static methods can reach them. It then waits one frame, 0.1 s and another frame before setting
 * the first sprite. A click plays the select sound and calls AudioSetting_Canvas.MixerChange. It
 * then waits two frames and picks the sprite from AudioSetting_Canvas.num_static.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BGM_SE_MuteManagement : MonoBehaviour {
    [SerializeField] private AudioSource selectSE;
    [SerializeField] private Button muteState_Button;
    [SerializeField] private Sprite[] muteState_Sprite;
    private static AudioSource staticSlectSE_AudioSource;
    private static Image staticMuteState_Image;
    private static Sprite[] staticmuteState_Sprite;

    private IEnumerator Start() {
        // Canvas中のミュートボタンをタップした時の挙動を追加
        muteState_Button.onClick.AddListener(() => {
            StartCoroutine(MuteStateChange());
        });
        //staticライブラリへ格納
        staticSlectSE_AudioSource = selectSE;
        staticMuteState_Image = muteState_Button.GetComponent<Image>();
        staticmuteState_Sprite = muteState_Sprite;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(.1f);
        yield return new WaitForEndOfFrame();
        MuteStateImageCheck();
    }

    public static IEnumerator MuteStateChange() {
        staticSlectSE_AudioSource.Play();

        AudioSetting_Canvas.MixerChange();

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        MuteStateImageCheck();
    }

    public static void MuteStateImageCheck() {
        // num_static is used directly as an index, so muteState_Sprite needs a sprite at every
        // value it can take.
        staticMuteState_Image.sprite = staticmuteState_Sprite[AudioSetting_Canvas.num_static];
        Debug.Log("AudioSetting_Canvas.num_static::" + AudioSetting_Canvas.num_static);
    }
}
