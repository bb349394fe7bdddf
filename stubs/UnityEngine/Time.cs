// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Time: the game clock advances by the frame's unscaled length (Host.FrameTime, 1/60 s) times
// timeScale; at timeScale 0 it stops and no fixed step runs. Inside a fixed step (FixedUpdate,
// trigger messages, WaitForFixedUpdate) time is the fixed clock and deltaTime is
// fixedDeltaTime, as in Unity.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time;
        static double s_FixedTime;
        static float s_DeltaTime;
        static float s_FixedDeltaTime = 0.02f;
        static float s_TimeScale = 1f;

        /// <summary>Game time in seconds since the start (the fixed clock inside a fixed step).</summary>
        public static float time => (float)CurrentTime;

        /// <summary>This frame's scaled length (fixedDeltaTime inside a fixed step).</summary>
        public static float deltaTime => Engine.InFixed ? s_FixedDeltaTime : s_DeltaTime;

        public static float fixedDeltaTime
        {
            get => s_FixedDeltaTime;
            set => s_FixedDeltaTime = Math.Max(0.0001f, value);
        }

        /// <summary>How fast game time passes: 1 normal, 0 paused (negative values are refused).</summary>
        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f || float.IsNaN(value))
                {
                    Engine.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = Math.Min(value, 100f);
            }
        }

        internal static double CurrentTime => Engine.InFixed ? s_FixedTime : s_Time;

        internal static void BeginFrame(float unscaledDeltaTime)
        {
            s_DeltaTime = unscaledDeltaTime * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        internal static bool NextFixedStepDue() => s_FixedTime + s_FixedDeltaTime <= s_Time + 1e-7;

        internal static void BeginFixedStep() => s_FixedTime += s_FixedDeltaTime;

        internal static void Reset()
        {
            s_Time = 0;
            s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_TimeScale = 1f;
        }
    }
}
