// Stand-in for UnityEngine's AudioClip and AudioSource (the engine is not here): nothing is heard; a playing
// source reports isPlaying until its clip's length has passed.
using System;

namespace UnityEngine
{
    /// <summary>A sound asset. A blank placeholder (as Resources makes them) lasts 1 s.</summary>
    public class AudioClip : Object
    {
        public AudioClip() { }

        /// <summary>Length in seconds; settable here so the start can give a placeholder its real length.</summary>
        public float length { get; set; } = 1f;
    }

    /// <summary>
    /// Plays a clip on unscaled game time (Time.realtimeSinceStartup, which advances with the frames): audio is
    /// not slowed by Time.timeScale, as in Unity. A looping clip plays until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        float m_Start;   // Time.realtimeSinceStartup at Play

        public AudioSource() { }

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && !loop && Time.realtimeSinceStartup - m_Start >= (ReferenceEquals(clip, null) ? 0f : clip.length))
                    m_Playing = false;
                return m_Playing;
            }
        }

        /// <summary>Starts the clip from its beginning (restarts it when it plays); no clip, no sound.</summary>
        public void Play()
        {
            if (ReferenceEquals(clip, null)) { m_Playing = false; return; }
            m_Playing = true;
            m_Start = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
