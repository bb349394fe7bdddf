// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// LineRenderer holds its points, widths and colour gradient; nothing is drawn.
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        [SerializeField] Gradient m_ColorGradient = new Gradient();
        [SerializeField] float m_StartWidth = 1f;
        [SerializeField] float m_EndWidth = 1f;

        /// <summary>Number of points; growing keeps the existing ones and adds zeros.</summary>
        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                if (value < 0) value = 0;
                Vector3[] next = new Vector3[value];
                Array.Copy(m_Positions, next, Math.Min(value, m_Positions.Length));
                m_Positions = next;
            }
        }

        /// <summary>Sets one point; an index outside [0, positionCount) is ignored (Unity logs
        /// an error and carries on).</summary>
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) return;
            m_Positions[index] = position;
        }

        /// <summary>Copies the first positionCount points of the array (fewer if it is shorter).</summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null) throw new ArgumentNullException(nameof(positions));
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }

        /// <summary>A copy of the gradient, as in Unity: change it, then assign it back.</summary>
        public Gradient colorGradient
        {
            get => Gradient.Copy(m_ColorGradient);
            set => m_ColorGradient = Gradient.Copy(value);
        }

        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
    }
}
