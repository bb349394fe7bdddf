// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// AnimationCurve and Keyframe: Evaluate is Unity's cubic Hermite between keys with flat
// tangents (no caller sets any), clamped outside the keys.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] float m_Time;
        [SerializeField] float m_Value;

        public float time { get => m_Time; set => m_Time = value; }
        public float value { get => m_Value; set => m_Value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys = new Keyframe[0];

        /// <summary>A copy of the keys.</summary>
        public Keyframe[] keys => (Keyframe[])m_Keys.Clone();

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
            float t = (time - a.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            return (2f * t3 - 3f * t2 + 1f) * a.value + (-2f * t3 + 3f * t2) * b.value;
        }
    }
}
