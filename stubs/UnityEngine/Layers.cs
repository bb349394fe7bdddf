// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Not a Unity type: the stand-in's own table of layer names (what Unity keeps in the project's
// Tags and Layers settings). LayerMask.NameToLayer/GetMask read it. The host may add names.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Not Unity: the stand-in's layer table (name to index 0..31).</summary>
    public static class Layers
    {
        static readonly Dictionary<string, int> by_name = new Dictionary<string, int>();
        static readonly string[] by_index = new string[32];

        static Layers() { Reset(); }

        /// <summary>Back to Unity's built-in layers plus "Enemy" = 7 (the game's project setting).</summary>
        public static void Reset()
        {
            by_name.Clear();
            for (int i = 0; i < 32; i++) by_index[i] = null;
            Set(0, "Default");
            Set(1, "TransparentFX");
            Set(2, "Ignore Raycast");
            Set(4, "Water");
            Set(5, "UI");
            Set(7, "Enemy");
        }

        /// <summary>Names layer <paramref name="index"/> (the host adds its own layers this way).</summary>
        public static void Set(int index, string name)
        {
            if (index < 0 || index > 31) throw new System.ArgumentOutOfRangeException(nameof(index));
            if (by_index[index] != null) by_name.Remove(by_index[index]);
            by_index[index] = name;
            by_name[name] = index;
        }

        /// <summary>The index of a named layer, or -1 (as Unity's NameToLayer).</summary>
        public static int NameToIndex(string name)
        {
            return name != null && by_name.TryGetValue(name, out int i) ? i : -1;
        }
    }
}
