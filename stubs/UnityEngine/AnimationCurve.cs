// Stand-in for UnityEngine's AnimationCurve and Keyframe (the engine is not here): keys sorted by time, evaluated with
// cubic Hermite segments using each key's tangents; before the first / after the last key the curve holds the end value.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        // Keys added with AddKey(time, value) get smooth tangents that follow their neighbours.
        internal bool autoTangents;

        public Keyframe(float time, float value)
        {
            this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; autoTangents = false;
        }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; autoTangents = false;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { SetKeys(keys); }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set { SetKeys(value); }
        }

        public int length { get { return m_Keys.Count; } }

        void SetKeys(Keyframe[] keys)
        {
            m_Keys.Clear();
            if (keys != null) m_Keys.AddRange(keys);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            UpdateAutoTangents();
        }

        /// <summary>Adds a key with smooth tangents; answers its index, or -1 when a key already sits at that time.</summary>
        public int AddKey(float time, float value)
        {
            Keyframe k = new Keyframe(time, value);
            k.autoTangents = true;
            return AddKey(k);
        }

        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time) index++;
            if (index < m_Keys.Count && m_Keys[index].time == key.time) return -1;
            m_Keys.Insert(index, key);
            UpdateAutoTangents();
            return index;
        }

        public void RemoveKey(int index)
        {
            m_Keys.RemoveAt(index);
            UpdateAutoTangents();
        }

        /// <summary>
        /// Smooth tangents of auto keys: an inner key takes the mean of the slopes to its two neighbours, an end key the
        /// slope to its only neighbour (so a curve of two such keys is a straight line).
        /// </summary>
        void UpdateAutoTangents()
        {
            int n = m_Keys.Count;
            for (int i = 0; i < n; i++)
            {
                Keyframe k = m_Keys[i];
                if (!k.autoTangents) continue;
                float slope;
                if (n < 2) slope = 0f;
                else if (i == 0) slope = Slope(m_Keys[0], m_Keys[1]);
                else if (i == n - 1) slope = Slope(m_Keys[n - 2], m_Keys[n - 1]);
                else slope = 0.5f * (Slope(m_Keys[i - 1], k) + Slope(k, m_Keys[i + 1]));
                k.inTangent = k.outTangent = slope;
                m_Keys[i] = k;
            }
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt != 0f ? (b.value - a.value) / dt : 0f;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (float.IsNaN(time)) return m_Keys[0].value;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;

            int i = 1;
            while (m_Keys[i].time < time) i++;
            Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped key

            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }
    }
}
