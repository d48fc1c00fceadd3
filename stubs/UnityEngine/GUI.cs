// Stand-in for UnityEngine's immediate-mode GUI, Event, GUIStyle, GUIStyleState and GUISkin (the engine is not here):
// nothing is drawn; each call is recorded for the screen listing, and a Button answers a tap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        /// <summary>
        /// What the OnGUI calls of this frame would have drawn, in call order: the screen rect (GUI coordinates,
        /// origin top-left), the text and the name of the texture drawn (null when none).
        /// </summary>
        public static readonly List<(Rect rect, string text, string textureName)> Recorded =
            new List<(Rect rect, string text, string textureName)>();

        static bool s_TapUsed;
        static string s_NextControlName;
        static string s_FocusedControl;

        /// <summary>Called by the engine loop before the frame's OnGUI calls: a new listing, a new tap.</summary>
        internal static void BeginFrame()
        {
            Recorded.Clear();
            s_TapUsed = false;
            TouchScreenKeyboard.EndFrame();
        }

        static void Record(Rect rect, string text, Texture texture)
        {
            Recorded.Add((rect, text, ReferenceEquals(texture, null) ? null : texture.name));
        }

        static Texture Background(GUIStyle style)
        {
            return style == null ? null : style.normal.background;
        }

        public static void Label(Rect position, string text) { Label(position, text, null); }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record(position, text, Background(style));
        }

        public static void Box(Rect position, string text)
        {
            Record(position, text, null);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Record(position, null, image);
        }

        /// <summary>
        /// True when a touch (mouse button 0) was lifted inside the rect this frame. Only the first button drawn
        /// under the tap takes it, as IMGUI uses up the event.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Record(position, text, null);
            if (s_TapUsed || !Input.GetMouseButtonUp(0)) return false;
            Vector3 m = Input.mousePosition;
            float x = m.x, y = Screen.height - m.y;
            float x0 = Math.Min(position.xMin, position.xMax), x1 = Math.Max(position.xMin, position.xMax);
            float y0 = Math.Min(position.yMin, position.yMax), y1 = Math.Max(position.yMin, position.yMax);
            if (x < x0 || x >= x1 || y < y0 || y >= y1) return false;
            s_TapUsed = true;
            return true;
        }

        /// <summary>No typing reaches a text field here (text comes through TouchScreenKeyboard): returns the text.</summary>
        public static string TextField(Rect position, string text, GUIStyle style)
        {
            Record(position, text, Background(style));
            return text;
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            Record(position, text, Background(style));
            return text;
        }

        /// <summary>Names the next control (for FocusControl); the names are only held.</summary>
        public static void SetNextControlName(string name) { s_NextControlName = name; }

        public static void FocusControl(string name) { s_FocusedControl = name; }
    }

    /// <summary>The GUI event being handled: the engine loop's one OnGUI pass a frame is the repaint.</summary>
    public class Event
    {
        public static Event current { get; } = new Event();

        public EventType type { get { return EventType.Repaint; } }
    }

    public enum EventType { Repaint }

    [Serializable]
    public class GUIStyleState
    {
        public GUIStyleState() { }

        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
    }

    public class GUISkin : Object
    {
        public GUISkin() { }

        public GUIStyle textArea { get; set; } = new GUIStyle();
    }
}
