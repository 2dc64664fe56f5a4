/*
 * Plays sound effects from anywhere through static calls. Start copies the inspector's audio
 * source and clip list into static fields. After that, any caller can play a clip by index.
 */
using UnityEngine;

public class SeManager_Local : MonoBehaviour
{
    //ゲームオブジェクトの参照
    [SerializeField]
    private AudioSource audiosource;
    [SerializeField]
    private AudioClip[] audioclips;
    private static AudioSource _as;
    private static AudioClip[] _ac;


    void Start()
    {
        _as = audiosource;
        _ac = audioclips;
    }

    public static void PlayOneShot(int clip_number, float clip_volume)
    {
        // Volume is set on the shared source, so it also applies to other clips played through it
        // until the next call.
        _as.volume = clip_volume;
        _as.PlayOneShot(_ac[clip_number]);
    }

    public static void PlayOneShot(int clip_number)
    {
        PlayOneShot(clip_number, 1.0f);
    }

}
