// Part of the stand-in for Unity's particles, written from the game's callers: a particle system keeps its settings,
// plays on the frame clock for its duration (and the lifetime of its last particles) and holds the particles that
// the code emits or sets, which age and die; nothing moves them and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        enum State { Stopped, Playing, Paused }

        [NonSerialized] State m_state;
        [NonSerialized] bool m_started;
        [NonSerialized] float m_time;
        [NonSerialized] float m_rebasedAt;
        [NonSerialized] float m_agedAt;
        [NonSerialized] List<Particle> m_particles = new List<Particle>();

        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; private set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float startRotation { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float gravityModifier { get; set; }
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public int maxParticles { get; set; } = 1000;
        public uint randomSeed { get; set; }
        public ParticleSystemSimulationSpace simulationSpace { get; set; }

        public bool isPlaying { get { Refresh(); return m_state == State.Playing; } }
        public bool isStopped { get { Refresh(); return m_state == State.Stopped; } }
        public bool isPaused { get { Refresh(); return m_state == State.Paused; } }

        public float time
        {
            get
            {
                Refresh();
                float t = Elapsed;
                return loop ? (duration > 0f ? t % duration : 0f) : Mathf.Min(t, duration);
            }
            set
            {
                Refresh();
                m_time = value;
                m_rebasedAt = Time.time;
            }
        }

        public int particleCount { get { Refresh(); return m_particles.Count; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Refresh();
                if (ps.m_state == State.Stopped) ps.m_time = 0f;
                ps.m_rebasedAt = Time.time;
                ps.m_state = State.Playing;
            }
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Refresh();
                ps.m_state = State.Stopped;
                ps.m_time = 0f;
            }
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Refresh();
                if (ps.m_state != State.Playing) continue;
                ps.m_time = ps.Elapsed;
                ps.m_state = State.Paused;
            }
        }

        public void Clear() { Clear(true); }

        public void Clear(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren)) ps.m_particles.Clear();
        }

        public bool IsAlive() { return IsAlive(true); }

        public bool IsAlive(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
                if (ps.isPlaying || ps.particleCount > 0) return true;
            return false;
        }

        // Advances the system by t seconds (from the start when restart is set) and leaves it paused.
        public void Simulate(float t) { Simulate(t, true, true); }

        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                ps.Refresh();
                if (restart)
                {
                    ps.m_particles.Clear();
                    ps.m_time = 0f;
                }
                else ps.m_time = ps.Elapsed;
                ps.m_time += t;
                ps.Age(t);
                ps.m_state = State.Paused;
                ps.m_rebasedAt = Time.time;
            }
        }

        public void Emit(int count)
        {
            Refresh();
            Vector3 position = simulationSpace == ParticleSystemSimulationSpace.World ? transform.position : Vector3.zero;
            for (int i = 0; i < count && m_particles.Count < maxParticles; i++)
                m_particles.Add(new Particle
                {
                    position = position,
                    velocity = transform.forward * startSpeed,
                    size = startSize,
                    rotation = startRotation,
                    color = startColor,
                    startLifetime = startLifetime,
                    lifetime = startLifetime
                });
        }

        public int GetParticles(Particle[] particles)
        {
            Refresh();
            if (particles == null) return 0;
            int n = Math.Min(particles.Length, m_particles.Count);
            m_particles.CopyTo(0, particles, 0, n);
            return n;
        }

        // As in Unity, a particle whose lifetime is not above zero is not kept.
        public void SetParticles(Particle[] particles, int size)
        {
            Refresh();
            m_particles.Clear();
            for (int i = 0; i < size && i < particles.Length && m_particles.Count < maxParticles; i++)
                if (particles[i].lifetime > 0f) m_particles.Add(particles[i]);
        }

        float Elapsed { get { return m_state == State.Playing ? m_time + (Time.time - m_rebasedAt) * playbackSpeed : m_time; } }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        // Starts a system that plays on awake when first seen in the scene, ends a finished one that does not loop,
        // and ages the particles by the time gone since the last look.
        void Refresh()
        {
            if (!m_started && gameObject.m_inScene)
            {
                m_started = true;
                if (playOnAwake && gameObject.activeInHierarchy)
                {
                    m_state = State.Playing;
                    m_time = 0f;
                    m_rebasedAt = Time.time;
                }
            }
            if (m_state == State.Playing && !loop && Elapsed >= startDelay + duration + startLifetime)
            {
                m_state = State.Stopped;
                m_time = 0f;
            }
            float now = Time.time;
            if (m_state != State.Paused) Age((now - m_agedAt) * playbackSpeed);
            m_agedAt = now;
        }

        void Age(float dt)
        {
            if (dt <= 0f || m_particles.Count == 0) return;
            for (int i = m_particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_particles[i];
                p.lifetime -= dt;
                if (p.lifetime <= 0f) m_particles.RemoveAt(i);
                else m_particles[i] = p;
            }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float startLifetime { get; set; }
            public float size { get; set; }
            public float rotation { get; set; }
            public float angularVelocity { get; set; }
            public Color32 color { get; set; }
            public uint randomSeed { get; set; }
        }
    }

    public enum ParticleSystemSimulationSpace { Local, World }
}
