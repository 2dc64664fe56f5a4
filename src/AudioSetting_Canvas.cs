using UnityEngine;

/// <summary>
/// Sound switch shared by the mute button and the B keys. num_static is the mute button's sprite
/// index: 0 while sound is on, 1 while it is off.
/// </summary>
public static class AudioSetting_Canvas
{
    public static int num_static = 0;

    public static void MixerChange()
    {
        num_static = num_static == 0 ? 1 : 0;
        AudioListener.volume = num_static == 0 ? 1f : 0f;
    }
}
