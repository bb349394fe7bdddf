// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Input as fed by the host, one frame at a time (Host.PressKey, Host.Click,
// Host.SetMouse): a key pressed is down (GetKeyDown and GetKey) for the next frame only; a
// click is a button down in the next frame and up in the frame after. The mouse position is
// in screen coordinates, which the stand-in's camera maps one to one to world coordinates.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_PendingDown = new HashSet<KeyCode>();
        static readonly bool[] s_MouseDown = new bool[3];
        static readonly bool[] s_MouseUp = new bool[3];
        static readonly bool[] s_PendingMouseDown = new bool[3];
        static readonly bool[] s_PendingMouseUp = new bool[3];
        static Vector3 s_MousePosition;

        public static bool GetKey(KeyCode key) => s_Down.Contains(key);

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);

        public static bool GetMouseButtonDown(int button) => button >= 0 && button < 3 && s_MouseDown[button];

        public static bool GetMouseButtonUp(int button) => button >= 0 && button < 3 && s_MouseUp[button];

        public static Vector3 mousePosition => s_MousePosition;

        // ---- The host's feed ----

        internal static void PressKey(KeyCode key) => s_PendingDown.Add(key);

        internal static void Click(int button)
        {
            if (button < 0 || button >= 3) throw new System.ArgumentOutOfRangeException(nameof(button));
            s_PendingMouseDown[button] = true;
        }

        internal static void SetMousePosition(Vector3 screen) => s_MousePosition = screen;

        internal static void BeginFrame()
        {
            s_Down = s_PendingDown;
            s_PendingDown = new HashSet<KeyCode>();
            for (int b = 0; b < 3; b++)
            {
                s_MouseUp[b] = s_PendingMouseUp[b];
                s_PendingMouseUp[b] = false;
                s_MouseDown[b] = s_PendingMouseDown[b];
                s_PendingMouseDown[b] = false;
                if (s_MouseDown[b]) s_PendingMouseUp[b] = true;
            }
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            for (int b = 0; b < 3; b++)
            {
                s_MouseDown[b] = false;
                s_MouseUp[b] = false;
            }
        }

        internal static void Reset()
        {
            s_Down.Clear();
            s_PendingDown.Clear();
            for (int b = 0; b < 3; b++)
            {
                s_MouseDown[b] = s_MouseUp[b] = s_PendingMouseDown[b] = s_PendingMouseUp[b] = false;
            }
            s_MousePosition = new Vector3(0f, 0f, 0f);
        }
    }
}
