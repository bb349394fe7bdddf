// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Camera: nothing is drawn. Screen and world coordinates are the same (x and y one to one,
// z kept), so the host feeds the mouse in world units. Camera.main is the first enabled camera
// on an active object (Unity's is the one tagged MainCamera; the game has one camera).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> s_Enabled = new List<Camera>();

        public static Camera main
        {
            get
            {
                foreach (Camera c in s_Enabled)
                    if (c.m_On && !c.m_Destroyed) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => position;

        public Vector3 WorldToScreenPoint(Vector3 position) => position;

        internal override void EngineEnable()
        {
            if (!s_Enabled.Contains(this)) s_Enabled.Add(this);
        }

        internal override void EngineDisable() => s_Enabled.Remove(this);

        internal static void Reset() => s_Enabled.Clear();
    }
}
