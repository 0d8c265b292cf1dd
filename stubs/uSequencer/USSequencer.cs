// Part of the stand-in for uSequencer (WellFired), written from the game's callers: a cutscene sequence. It draws
// and animates nothing; played, it runs for its Duration in game time and then calls PlaybackFinished.
using UnityEngine;

namespace WellFired
{
    public class USSequencer : MonoBehaviour
    {
        public delegate void PlaybackDelegate(USSequencer sequencer);

        public PlaybackDelegate PlaybackFinished;
        public float Duration;

        public float RunningTime { get; private set; }
        public bool IsPlaying { get; private set; }

        public void Play()
        {
            RunningTime = 0f;
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
            RunningTime = 0f;
        }

        void Update()
        {
            if (!IsPlaying) return;
            RunningTime += Time.deltaTime;
            if (RunningTime < Duration) return;
            IsPlaying = false;
            if (PlaybackFinished != null) PlaybackFinished(this);
        }
    }
}
