// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// ParticleSystem holds its settings and a playing state. Play emits the first burst's count of
// particles from the system's position, spread evenly round a circle and moving out at the start
// speed until their lifetime ends; nothing is drawn. As in Unity, main and emission are views of
// the system: a module copied into a local and changed changes the system.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] float m_Duration = 5f;
        [SerializeField] bool m_Looping = true;
        [SerializeField] MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] MinMaxCurve m_StartSize = new MinMaxCurve(1f);
        [SerializeField] Burst[] m_Bursts = new Burst[0];
        [SerializeField] float m_StartSpeed = 5f;
        [SerializeField] float m_StartLifetime = 5f;

        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_PlayStartTime;
        [NonSerialized] Vector3 m_EmitPosition;
        [NonSerialized] int m_Emitted;

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>True from Play until Stop, or until duration has passed (game time) when the
        /// system does not loop.</summary>
        public bool isPlaying => m_Playing && (m_Looping || Time.time - m_PlayStartTime < m_Duration);

        /// <summary>Starts playing; a system already playing carries on.</summary>
        public void Play()
        {
            if (isPlaying) return;
            m_Playing = true;
            m_PlayStartTime = Time.time;
            m_EmitPosition = transform.position;
            m_Emitted = m_Bursts.Length > 0 ? (int)m_Bursts[0].count.constant : 0;
        }

        public void Stop() { m_Playing = false; }

        /// <summary>Copies the live particles into the array, as many as fit; returns their number.</summary>
        public int GetParticles(Particle[] particles)
        {
            if (particles == null) throw new ArgumentNullException(nameof(particles));
            float age = Time.time - m_PlayStartTime;
            if (m_Emitted == 0 || age >= m_StartLifetime) return 0;
            int count = Math.Min(m_Emitted, particles.Length);
            for (int i = 0; i < count; i++)
            {
                float angle = 2f * MathF.PI * i / m_Emitted;
                particles[i].position = m_EmitPosition + new Vector3(MathF.Cos(angle), MathF.Sin(angle), 0f) * (m_StartSpeed * age);
            }
            return count;
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public bool loop { get => m_System.m_Looping; set => m_System.m_Looping = value; }
            public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
            public MinMaxCurve startSize { get => m_System.m_StartSize; set => m_System.m_StartSize = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public Burst GetBurst(int index)
            {
                Burst[] bursts = m_System.m_Bursts;
                if (index < 0 || index >= bursts.Length)
                    throw new ArgumentOutOfRangeException(nameof(index), "The particle system has " + bursts.Length + " bursts.");
                return bursts[index];
            }
        }

        [Serializable]
        public struct MinMaxCurve
        {
            [SerializeField] float m_Constant;
            public MinMaxCurve(float constant) { m_Constant = constant; }
            public float constant { get => m_Constant; set => m_Constant = value; }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) { }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
        }

        [Serializable]
        public struct Burst
        {
            [SerializeField] MinMaxCurve m_Count;
            public MinMaxCurve count { get => m_Count; set => m_Count = value; }
        }

        public struct Particle
        {
            Vector3 m_Position;
            public Vector3 position { get => m_Position; set => m_Position = value; }
        }
    }
}
