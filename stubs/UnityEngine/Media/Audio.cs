// Stand-in for UnityEngine's AudioSource, AudioClip and AudioListener (Unity engine API); records plays, makes no sound.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        private AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Loop;
        private bool playing;
        private float startTime;

        /// <summary>Stand-in's own: the clip last given to PlayOneShot and how many one-shots played.</summary>
        public AudioClip lastPlayedOneShot;
        public int oneShotCount;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        // Playing from Play until Stop, or until a clip with a length has run out when not looping.
        public bool isPlaying => playing && enabled && gameObject.activeInHierarchy
            && (m_Loop || m_Clip == null || m_Clip.length <= 0f || Time.time - startTime < m_Clip.length);

        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            lastPlayedOneShot = clip;
            oneShotCount++;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
