// Stand-in for UnityEngine's Input (the engine is not here): fingers driven by the start through SetTouch,
// finger 0 mirrored as mouse button 0 and mousePosition, as Unity does on a phone; no keys; a phone lying still and
// flat until the start tilts it (SetAcceleration).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum KeyCode { None = 0, RightArrow = 275, LeftArrow = 276 }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
        public int tapCount { get; internal set; }
    }

    public static class Input
    {
        static readonly List<Touch> s_Touches = new List<Touch>();   // the fingers on the screen (or lifted this frame)
        static Vector3 s_Acceleration = new Vector3(0f, 0f, -1f);
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static Vector3 s_MousePosition;

        // ---- stand-in setters, used by the start ----

        /// <summary>The finger at pos (screen pixels, origin bottom-left) in that phase for this frame: Began presses
        /// (for finger 0 mouse button 0 down), Moved/Stationary hold, Ended/Canceled lift (mouse button 0 up).</summary>
        public static void SetTouch(Vector2 pos, TouchPhase phase, int finger = 0)
        {
            Touch touch = new Touch { fingerId = finger, position = pos, phase = phase, tapCount = 1 };
            int i = s_Touches.FindIndex(t => t.fingerId == finger);
            if (i < 0) s_Touches.Add(touch); else s_Touches[i] = touch;
            if (finger != 0) return;
            s_MousePosition = new Vector3(pos.x, pos.y, 0f);
            if (phase == TouchPhase.Began) { s_MouseDown = !s_MouseHeld; s_MouseHeld = true; }
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) { s_MouseUp = s_MouseHeld; s_MouseHeld = false; }
            else s_MouseHeld = true;
        }

        /// <summary>The phone's tilt, as acceleration reports it.</summary>
        public static void SetAcceleration(Vector3 a) { s_Acceleration = a; }

        /// <summary>End of frame (Engine.Step): a begun or moved touch becomes stationary, a lifted one goes away.</summary>
        internal static void EndFrame()
        {
            s_MouseDown = s_MouseUp = false;
            s_Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < s_Touches.Count; i++) { Touch t = s_Touches[i]; t.phase = TouchPhase.Stationary; s_Touches[i] = t; }
        }

        // ---- Unity API ----

        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static Vector3 acceleration { get { return s_Acceleration; } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
    }
}
