// Stand-in for UnityEngine's Input (the engine is not here): one finger driven by the start through SetTouch/ClearTouch,
// mirrored as mouse button 0 and mousePosition, as Unity does on a phone; no keys; a phone lying still and flat.
using System;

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
        static bool s_Touching;          // a finger is on the screen (or lifted this frame)
        static Touch s_Touch;
        static bool s_MouseHeld, s_MouseDown, s_MouseUp;
        static Vector3 s_MousePosition;

        // ---- stand-in setters, used by the start ----

        /// <summary>Finger 0 at pos (screen pixels, origin bottom-left) in that phase for this frame: Began presses
        /// (mouse button 0 down), Moved/Stationary hold, Ended/Canceled lift (mouse button 0 up).</summary>
        public static void SetTouch(Vector2 pos, TouchPhase phase)
        {
            s_Touch = new Touch { fingerId = 0, position = pos, phase = phase, tapCount = 1 };
            s_Touching = true;
            s_MousePosition = new Vector3(pos.x, pos.y, 0f);
            if (phase == TouchPhase.Began) { s_MouseDown = !s_MouseHeld; s_MouseHeld = true; }
            else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) { s_MouseUp = s_MouseHeld; s_MouseHeld = false; }
            else s_MouseHeld = true;
        }

        /// <summary>No finger on the screen (mousePosition stays where it was).</summary>
        public static void ClearTouch()
        {
            s_Touching = false;
            s_MouseHeld = s_MouseDown = s_MouseUp = false;
        }

        /// <summary>End of frame (Engine.Step): a begun or moved touch becomes stationary, a lifted one goes away.</summary>
        internal static void EndFrame()
        {
            s_MouseDown = s_MouseUp = false;
            if (!s_Touching) return;
            if (s_Touch.phase == TouchPhase.Ended || s_Touch.phase == TouchPhase.Canceled) { s_Touching = false; return; }
            s_Touch.phase = TouchPhase.Stationary;
        }

        // ---- Unity API ----

        public static int touchCount { get { return s_Touching ? 1 : 0; } }
        public static Touch[] touches { get { return s_Touching ? new[] { s_Touch } : new Touch[0]; } }
        public static Touch GetTouch(int index)
        {
            if (!s_Touching || index != 0) throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }

        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static bool GetMouseButton(int button) { return button == 0 && s_MouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

        public static bool GetKeyDown(KeyCode key) { return false; }

        public static Vector3 acceleration { get { return new Vector3(0f, 0f, -1f); } }
        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.LandscapeLeft; } }
    }
}
