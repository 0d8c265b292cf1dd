// Part of the stand-in for Unity's legacy animation, written from the game's callers: an Animation keeps its clips and
// their states and plays them on the frame clock; a clip has length 0 unless given one, so a clip that does not loop
// ends as soon as it is played and code waiting on it proceeds. Nothing is animated.
// A prefab names the clips of its Animation in the field m_ClipNames: names separated by spaces, each "name" or
// "name:seconds"; "*" answers any name with a clip of length 0.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; internal set; }
        public float frameRate { get; set; } = 30f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; } = true;
    }

    public sealed class AnimationState
    {
        readonly Animation m_animation;
        float m_time;
        float m_startedAt;
        bool m_enabled;
        float m_speed = 1f;
        WrapMode m_wrapMode;

        internal AnimationState(Animation animation, AnimationClip clip, string name)
        {
            m_animation = animation;
            this.clip = clip;
            this.name = name;
            m_wrapMode = clip.wrapMode;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float length { get { return clip.length; } }
        public float weight { get; set; } = 1f;
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
        public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

        public float speed
        {
            get { return m_speed; }
            set { Rebase(); m_speed = value; }
        }

        public float normalizedSpeed
        {
            get { return length > 0f ? m_speed * length : m_speed; }
            set { speed = length > 0f ? value / length : value; }
        }

        public bool enabled
        {
            get { Update(); return m_enabled; }
            set
            {
                Rebase();
                m_enabled = value;
            }
        }

        public float time
        {
            get { Update(); return Raw; }
            set { m_time = value; m_startedAt = Time.time; }
        }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : (enabled ? 0f : 1f); }
            set { time = value * length; }
        }

        public void AddMixingTransform(Transform mix) { }
        public void AddMixingTransform(Transform mix, bool recursive) { }
        public void RemoveMixingTransform(Transform mix) { }

        WrapMode Wrap
        {
            get
            {
                WrapMode w = m_wrapMode != WrapMode.Default ? m_wrapMode : m_animation.wrapMode;
                return w == WrapMode.Default ? WrapMode.Once : w;
            }
        }

        float Raw { get { return m_enabled ? m_time + (Time.time - m_startedAt) * m_speed : m_time; } }

        void Rebase()
        {
            m_time = Raw;
            m_startedAt = Time.time;
        }

        // A clip that plays once stops and rewinds at its end; a clamped one holds its last frame.
        void Update()
        {
            if (!m_enabled) return;
            WrapMode w = Wrap;
            if (w == WrapMode.Loop || w == WrapMode.PingPong) return;
            float t = Raw;
            bool ended = m_speed >= 0f ? t >= length : t <= 0f;
            if (!ended) return;
            if (w == WrapMode.ClampForever)
            {
                m_time = m_speed >= 0f ? length : 0f;
                m_startedAt = Time.time;
                return;
            }
            m_enabled = false;
            m_time = 0f;
        }

        internal void Start()
        {
            m_time = m_speed >= 0f ? 0f : length;
            m_startedAt = Time.time;
            m_enabled = true;
            weight = 1f;
        }

        internal void Stop()
        {
            m_enabled = false;
            m_time = 0f;
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] string m_ClipNames;
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [NonSerialized] List<AnimationState> m_states;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in States) if (s.enabled) return true;
                return false;
            }
        }

        public AnimationState this[string name] { get { return Find(name); } }

        public bool Play() { return Play(PlayMode.StopSameLayer); }

        public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null) return false;
            foreach (AnimationState s in States)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Stop();
            state.Start();
            return true;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation, mode); }

        public void Blend(string animation) { Blend(animation, 1f, 0.3f); }

        public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState state = Find(animation);
            if (state == null) return;
            if (!state.enabled) state.Start();
            state.weight = targetWeight;
        }

        // Queued clips start at once: the clips they would wait for have length 0.
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

        public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            AnimationState state = Find(animation);
            if (state == null) return null;
            if (queue == QueueMode.PlayNow) Play(animation, mode);
            else state.Start();
            return state;
        }

        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return PlayQueued(animation); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue) { return PlayQueued(animation, queue); }

        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { return PlayQueued(animation, queue, mode); }

        public void Stop() { foreach (AnimationState s in States) s.Stop(); }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null) state.Stop();
        }

        public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }

        public void Rewind(string name)
        {
            AnimationState state = Find(name);
            if (state != null) state.time = 0f;
        }

        public void Sample() { }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.enabled;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) return;
            RemoveClip(newName);
            m_Clips.Add(clip);
            States.Add(new AnimationState(this, clip, newName));
        }

        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }

        public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame, bool addLoopFrame) { AddClip(clip, newName); }

        public void RemoveClip(AnimationClip clip)
        {
            m_Clips.Remove(clip);
            States.RemoveAll(s => s.clip == clip);
        }

        public void RemoveClip(string clipName) { States.RemoveAll(s => s.name == clipName); }

        public int GetClipCount() { return States.Count; }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = Find(name);
            return state != null ? state.clip : null;
        }

        public IEnumerator GetEnumerator() { return new List<AnimationState>(States).GetEnumerator(); }

        List<AnimationState> States
        {
            get
            {
                if (m_states != null) return m_states;
                m_states = new List<AnimationState>();
                if (clip != null) m_states.Add(new AnimationState(this, clip, clip.name));
                foreach (AnimationClip c in m_Clips)
                    if (c != null && m_states.Find(s => s.name == c.name) == null) m_states.Add(new AnimationState(this, c, c.name));
                foreach (string entry in (m_ClipNames ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (entry == "*") continue;
                    int colon = entry.IndexOf(':');
                    string name = colon >= 0 ? entry.Substring(0, colon) : entry;
                    float length = colon >= 0 ? float.Parse(entry.Substring(colon + 1), System.Globalization.CultureInfo.InvariantCulture) : 0f;
                    if (m_states.Find(s => s.name == name) != null) continue;
                    AnimationClip c = new AnimationClip(name, length);
                    m_states.Add(new AnimationState(this, c, name));
                    if (clip == null) clip = c;
                }
                return m_states;
            }
        }

        AnimationState Find(string name)
        {
            if (name == null) return null;
            foreach (AnimationState s in States) if (s.name == name) return s;
            if (m_ClipNames == null || Array.IndexOf(m_ClipNames.Split(' ', ','), "*") < 0) return null;
            AnimationState made = new AnimationState(this, new AnimationClip(name, 0f), name);
            m_states.Add(made);
            return made;
        }
    }

    // Part of the stand-in for Unity's animation: the Mecanim component, kept only as a type that the code looks up.
    public class Animator : Behaviour { }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }
}
