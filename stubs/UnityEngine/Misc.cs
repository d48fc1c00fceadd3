// Stand-in for UnityEngine's TouchScreenKeyboard and Handheld (the engine is not here): the on-screen keyboard
// takes its text from the start (`type` command); a vibration is printed on standard output.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The phone's on-screen keyboard. The start plays the user with TouchScreenKeyboard.Type(text): the open
    /// keyboard gets the text and `done`; it stays `active` for that frame's Update (so the game reads the text
    /// as it would have read it keystroke by keystroke) and is closed when the frame's GUI begins.
    /// </summary>
    public class TouchScreenKeyboard
    {
        static readonly List<TouchScreenKeyboard> s_Open = new List<TouchScreenKeyboard>();

        bool m_Active;

        TouchScreenKeyboard(string text)
        {
            this.text = text ?? "";
        }

        public static bool hideInput { get; set; }

        public static TouchScreenKeyboard Open(string text)
        {
            var k = new TouchScreenKeyboard(text) { m_Active = true };
            s_Open.Add(k);
            return k;
        }

        public string text { get; set; }
        public bool done { get; private set; }

        /// <summary>The user here never cancels: false.</summary>
        public bool wasCanceled { get { return false; } }

        /// <summary>Setting false closes the keyboard (without done).</summary>
        public bool active
        {
            get { return m_Active; }
            set
            {
                m_Active = value;
                if (!value) s_Open.Remove(this);
                else if (!s_Open.Contains(this)) s_Open.Add(this);
            }
        }

        /// <summary>
        /// Stand-in for the user: the most recently opened keyboard still waiting takes `text` and is done.
        /// Returns false (and says so on standard error) when no keyboard is open.
        /// </summary>
        public static bool Type(string text)
        {
            for (int i = s_Open.Count - 1; i >= 0; i--)
            {
                var k = s_Open[i];
                if (k.m_Active && !k.done)
                {
                    k.text = text ?? "";
                    k.done = true;
                    return true;
                }
            }
            Console.Error.WriteLine("TouchScreenKeyboard.Type: no keyboard is open");
            return false;
        }

        // Keyboards that are done close (active false) once the frame's Update has seen them.
        internal static void EndFrame()
        {
            for (int i = s_Open.Count - 1; i >= 0; i--)
            {
                var k = s_Open[i];
                if (k.done)
                {
                    k.m_Active = false;
                    s_Open.RemoveAt(i);
                }
            }
        }
    }

    public static class Handheld
    {
        /// <summary>The phone would vibrate: printed as "Vibrate" on standard output.</summary>
        public static void Vibrate()
        {
            Console.WriteLine("Vibrate");
        }
    }
}
