// Stand-in for UnityEngine's Time (the engine is not here): frame-stepped clocks. Each Engine.Step is Engine.FrameStep
// (1/30 s) of real time; game time advances by that times timeScale. realtimeSinceStartup counts frames, not the wall
// clock, so runs repeat exactly.
using System;

namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_Realtime;
        static float s_DeltaTime = Engine.FrameStep;
        static float s_TimeScale = 1f;

        /// <summary>Game seconds of this frame (Time.fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime { get { return Engine.inFixedUpdate ? fixedDeltaTime : s_DeltaTime; } }
        public static float time { get { return (float)s_Time; } }
        internal static double timeD { get { return s_Time; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
        public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
        public static float fixedDeltaTime { get; set; } = Engine.FrameStep;
        public static int frameCount { get; private set; }

        internal static void Advance(float realStep)
        {
            s_Realtime += realStep;
            s_DeltaTime = realStep * s_TimeScale;
            s_Time += s_DeltaTime;
            frameCount++;
        }
    }
}
