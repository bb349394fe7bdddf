// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// LayerMask as Unity defines it: a 32-bit mask of layers, converting to and from int. Layer
// names come from the stand-in's table in Layers.cs ("Enemy" is 7).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        /// <summary>The index of the named layer, or -1 when no layer has that name.</summary>
        public static int NameToLayer(string layerName) => Layers.NameToIndex(layerName);

        /// <summary>The mask with a bit set for each named layer; unknown names are skipped.</summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }

        public override string ToString() => m_Mask.ToString();
    }
}
