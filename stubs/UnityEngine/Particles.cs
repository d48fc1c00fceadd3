// Stand-in for UnityEngine's ParticleSystem and the legacy ParticleEmitter/ParticleAnimator/ParticleRenderer
// (the engine is not here): no particles exist; the settings are held and a system knows whether it plays.
using System;

namespace UnityEngine
{
    /// <summary>
    /// A particle system. Play starts it (and the systems below it, as Unity's Play does) on scaled game time
    /// (Time.time); it plays until Stop or, when it does not loop, until startDelay + duration + startLifetime
    /// (its last particles dying) has passed. Unity adds a ParticleSystemRenderer with it.
    /// </summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        bool m_Playing;
        float m_Start;   // Time.time at Play

        public ParticleSystem() { }

        public bool loop { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10f;
        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public float startSize { get; set; } = 1f;
        public float gravityModifier { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && Time.time - m_Start >= startDelay + duration + startLifetime) m_Playing = false;
                return m_Playing;
            }
        }

        /// <summary>Starts this system and those below it; one that plays already keeps going.</summary>
        public void Play()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps.isPlaying) continue;
                ps.m_Playing = true;
                ps.m_Start = Time.time;
            }
        }

        public void Stop()
        {
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) ps.m_Playing = false;
        }

        /// <summary>Removes the particles (there are none here); whether it plays does not change.</summary>
        public void Clear() { }
    }

    /// <summary>Legacy particle emitter: its settings, held.</summary>
    public class ParticleEmitter : Component
    {
        public ParticleEmitter() { }

        public bool emit { get; set; } = true;
        public bool useWorldSpace { get; set; } = true;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
        public float angularVelocity { get; set; }
        public float rndAngularVelocity { get; set; }
    }

    /// <summary>Legacy particle animator: its settings, held.</summary>
    public class ParticleAnimator : Component
    {
        // Replaced, never changed in place, so a field-by-field copy of the component can share it.
        Color[] m_ColorAnimation = { Color.white, Color.white, Color.white, Color.white, Color.white };

        public ParticleAnimator() { }

        public Vector3 force { get; set; }

        /// <summary>The five colors over a particle's life; reads and writes copies, as in Unity.</summary>
        public Color[] colorAnimation
        {
            get { return (Color[])m_ColorAnimation.Clone(); }
            set { m_ColorAnimation = value == null ? new Color[0] : (Color[])value.Clone(); }
        }
    }

    /// <summary>Legacy particle renderer.</summary>
    public class ParticleRenderer : Renderer
    {
        public ParticleRenderer() { }
    }
}
