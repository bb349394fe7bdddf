// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// ScriptableObject: a data asset. Assets made by the host (Host.Asset) and copies made by
// Instantiate get Awake and OnEnable, as Unity gives loaded and instantiated assets; Destroy
// gives OnDisable and OnDestroy at the end of the frame.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_On;
        [NonSerialized] MessageTable m_Messages;

        public ScriptableObject()
        {
            Engine.RegisterAsset(this);
        }

        internal MessageTable Messages => m_Messages ??= MessageTable.For(GetType());

        /// <summary>Awake then OnEnable, once.</summary>
        internal void EngineLoad()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Engine.Send(this, Messages.Awake);
            }
            if (!m_On && !m_Destroyed)
            {
                m_On = true;
                Engine.Send(this, Messages.OnEnable);
            }
        }

        internal void EngineUnload()
        {
            if (m_On)
            {
                m_On = false;
                Engine.Send(this, Messages.OnDisable);
            }
            if (m_Awoken) Engine.Send(this, Messages.OnDestroy);
        }
    }
}
