// Part of the engine stand-in for Unity, written from the game's callers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Keys stay sorted by time; between two keys the value follows a cubic Hermite segment
    // built from the keys' out and in tangents (an infinite tangent holds the value as a step).
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null)
                for (int i = 0; i < keys.Length; i++) AddKey(keys[i]);
        }

        public AnimationCurve() { }

        public WrapMode preWrapMode { get; set; }
        public WrapMode postWrapMode { get; set; }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys.Clear();
                if (value != null)
                    for (int i = 0; i < value.Length; i++) AddKey(value[i]);
            }
        }

        public int length { get { return m_Keys.Count; } }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        // Returns the index of the new key, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        // When another key already sits at the new time, the moved key keeps its old time.
        public int MoveKey(int index, Keyframe key)
        {
            float oldTime = m_Keys[index].time;
            m_Keys.RemoveAt(index);
            int i = AddKey(key);
            if (i >= 0) return i;
            key.time = oldTime;
            return AddKey(key);
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time;
            float end = m_Keys[n - 1].time;
            if (time < start)
            {
                if (preWrapMode != WrapMode.Loop) return m_Keys[0].value;
                time = start + Mathf.Repeat(time - start, end - start);
            }
            else if (time > end)
            {
                if (postWrapMode != WrapMode.Loop) return m_Keys[n - 1].value;
                time = start + Mathf.Repeat(time - start, end - start);
            }
            int k = 0;
            while (k < n - 2 && time > m_Keys[k + 1].time) k++;
            return Hermite(m_Keys[k], m_Keys[k + 1], time);
        }

        private static float Hermite(Keyframe k0, Keyframe k1, float time)
        {
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }
    }
}
