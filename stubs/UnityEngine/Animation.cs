// Stand-in for UnityEngine's legacy Animation, AnimationState, AnimationClip and WrapMode (the engine is not here):
// nothing moves; a played clip counts as playing for its length in game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    /// <summary>An animation asset: a name, a length and a wrap mode (settable here: the start describes its clips).</summary>
    public class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
    }

    /// <summary>
    /// One clip inside an Animation. While enabled its time runs with scaled game time (Time.time) times speed; a
    /// clip that does not loop ends (disabled, rewound) when its length has passed.
    /// </summary>
    public class AnimationState
    {
        bool m_Enabled;
        float m_Time;
        float m_Stamp;    // Time.time when m_Time was brought up to date
        float m_Speed = 1f;

        internal AnimationState(AnimationClip clip, string name)
        {
            m_Clip = clip;
            this.name = name;
        }

        readonly AnimationClip m_Clip;

        public string name { get; set; }
        public float length { get { return m_Clip.length; } }

        bool Loops
        {
            get { var w = m_Clip.wrapMode; return w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever; }
        }

        void Advance()
        {
            float now = Time.time;
            if (m_Enabled)
            {
                m_Time += (now - m_Stamp) * m_Speed;
                if (!Loops && ((m_Speed >= 0f && m_Time >= length) || (m_Speed < 0f && m_Time <= 0f)))
                {
                    m_Enabled = false;
                    m_Time = 0f;
                }
            }
            m_Stamp = now;
        }

        /// <summary>True while it plays.</summary>
        public bool enabled
        {
            get { Advance(); return m_Enabled; }
            set { Advance(); m_Enabled = value; }
        }

        /// <summary>Playback rate; 0 holds the clip where it is.</summary>
        public float speed
        {
            get { return m_Speed; }
            set { Advance(); m_Speed = value; }
        }

        // Starts it from its beginning, unless it plays already (as Animation.Play does).
        internal void Start()
        {
            Advance();
            if (!m_Enabled) m_Time = m_Speed < 0f ? length : 0f;
            m_Enabled = true;
        }

        internal void Halt()
        {
            Advance();
            m_Enabled = false;
            m_Time = 0f;
        }

        /// <summary>Unity's TrackedReference test: `if (animation["name"])` is false for a missing clip.</summary>
        public static implicit operator bool(AnimationState state) { return !ReferenceEquals(state, null); }
    }

    /// <summary>
    /// Legacy animation component. Its clips come from AddClip, plus the default `clip`. When no clip was added
    /// with AddClip, any clip name asked for exists, with an unknown length that counts 1 s; once clips were
    /// added, only those exist and a missing name gives null (Play of it does nothing), as in Unity.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        // The clips are fields Instantiate copies; the play states are made per component on first use.
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        List<string> m_ClipNames = new List<string>();
        [NonSerialized] List<AnimationState> m_States;

        public Animation() { }

        /// <summary>The default clip.</summary>
        public AnimationClip clip { get; set; }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++) m_States.Add(new AnimationState(m_Clips[i], m_ClipNames[i]));
                }
                return m_States;
            }
        }

        AnimationState Find(string name, bool create)
        {
            if (name == null) return null;
            foreach (var s in States) if (s.name == name) return s;
            if (!ReferenceEquals(clip, null) && clip.name == name) return Add(clip, name);
            if (!create || m_Clips.Count > 0) return null;
            var c = new AnimationClip();
            c.name = name;
            return Add(c, name);
        }

        AnimationState Add(AnimationClip c, string name)
        {
            var s = new AnimationState(c, name);
            States.Add(s);
            return s;
        }

        public AnimationState this[string name] { get { return Find(name, true); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            if (ReferenceEquals(clip, null)) throw new ArgumentNullException("clip");
            int i = m_ClipNames.IndexOf(newName);
            if (i >= 0) { m_Clips.RemoveAt(i); m_ClipNames.RemoveAt(i); }
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
            States.RemoveAll(s => s.name == newName);
            Add(clip, newName);
        }

        public bool isPlaying
        {
            get
            {
                foreach (var s in States) if (s.enabled) return true;
                return false;
            }
        }

        /// <summary>Stops the other clips and plays this one (not rewound when it plays already).</summary>
        public bool Play(string animation)
        {
            AnimationState target = Find(animation, true);
            if (target == null) return false;
            foreach (var s in States) if (!ReferenceEquals(s, target)) s.Halt();
            target.Start();
            return true;
        }

        /// <summary>Fades to this clip; the fade itself is not timed here, so this is Play.</summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        /// <summary>Stops and rewinds every clip.</summary>
        public void Stop()
        {
            foreach (var s in States) s.Halt();
        }

        /// <summary>Goes over the AnimationStates.</summary>
        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }
    }
}
