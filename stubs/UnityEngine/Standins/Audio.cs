// Part of the stand-in for Unity's audio, written from the game's callers: sources keep what the code sets; no sound is
// heard, and a clip has length 0, so a sound ends as soon as it starts.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; } = 1;
        public bool isReadyToPlay { get { return true; } }
    }

    public class AudioSource : Behaviour
    {
        float m_playedAt = -1f;
        float m_pausedTime = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float pan { get { return panStereo; } set { panStereo = value; } }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public bool bypassEffects { get; set; }

        // A sound plays while its clip lasts (never, for a clip of length 0), or on and on when it loops.
        public bool isPlaying { get { return m_playedAt >= 0f && clip != null && clip.length > 0f && (loop || Elapsed < clip.length); } }

        public float time
        {
            get
            {
                if (!isPlaying && m_pausedTime < 0f) return 0f;
                float t = m_pausedTime >= 0f ? m_pausedTime : Elapsed;
                return loop && clip != null && clip.length > 0f ? t % clip.length : t;
            }
            set
            {
                if (m_pausedTime >= 0f) m_pausedTime = value;
                else if (m_playedAt >= 0f) m_playedAt = Time.unscaledTime - value / Mathf.Max(pitch, 1e-4f);
            }
        }

        float Elapsed { get { return (Time.unscaledTime - m_playedAt) * Mathf.Abs(pitch); } }

        public void Play()
        {
            if (m_pausedTime >= 0f) m_playedAt = Time.unscaledTime - m_pausedTime / Mathf.Max(Mathf.Abs(pitch), 1e-4f);
            else m_playedAt = Time.unscaledTime;
            m_pausedTime = -1f;
        }

        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            m_pausedTime = -1f;
            m_playedAt = Time.unscaledTime + delay;
        }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_playedAt = -1f;
            m_pausedTime = -1f;
        }

        public void Pause()
        {
            if (!isPlaying) return;
            m_pausedTime = Elapsed;
            m_playedAt = -1f;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

        // Unity plays the clip on a new object that is destroyed when the clip ends: at once, for a clip of length 0.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip != null ? clip.length : 0f);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
}
