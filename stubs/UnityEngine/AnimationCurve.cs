// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// AnimationCurve and Keyframe: Evaluate is Unity's cubic Hermite between keys with their
// tangents (a key made with only time and value has flat tangents), clamped outside the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;
        [SerializeField] float m_InTangent;
        [SerializeField] float m_OutTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
        public float inTangent { get => m_InTangent; set => m_InTangent = value; }
        public float outTangent { get => m_OutTangent; set => m_OutTangent = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>A copy of the keys in time order; setting copies and sorts them.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                Keyframe[] copy = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Keys = copy;
            }
        }

        public int length => m_Keys.Length;

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (time >= k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float m0 = a.outTangent * dt, m1 = b.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * m0
                 + (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * m1;
        }
    }
}
