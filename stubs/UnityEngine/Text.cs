// Stand-in for UnityEngine's TextMesh, GUIText, TextAnchor, TextAlignment and FontStyle (the engine is not here):
// text settings are held; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    public enum TextAlignment { Left = 0, Center = 1, Right = 2 }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    /// <summary>3D text. Its MeshRenderer's bounds give an estimate of the text block (see Renderer.bounds).</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public TextMesh() { }

        string m_Text = "";

        /// <summary>Like the engine's native string, null is kept as an empty text.</summary>
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public Color color { get; set; } = Color.white;
        public TextAnchor anchor { get; set; } = TextAnchor.UpperLeft;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;

        // Unity's text mesh: one font pixel is 0.1 world unit at characterSize 1; a font size of 0 means the font's
        // own size (16 here). An average glyph is taken as 0.55 of the font size wide.
        internal Bounds EstimateBounds(Vector3 position, Vector3 scale)
        {
            string s = text ?? "";
            if (s.Length == 0) return new Bounds(position, Vector3.zero);
            string[] lines = s.Replace("\r", "").Split('\n');
            int longest = 0;
            // Spaces that end a line draw nothing, so they add no width.
            foreach (var l in lines) longest = Math.Max(longest, l.Replace("\t", "    ").TrimEnd().Length);
            float unit = (fontSize > 0 ? fontSize : 16) * 0.1f * characterSize;
            float w = longest * 0.55f * unit * Math.Abs(scale.x);
            float h = lines.Length * lineSpacing * unit * Math.Abs(scale.y);

            // The anchor is where the object's position sits on the block.
            int col = (int)anchor % 3, row = (int)anchor / 3;
            float cx = col == 0 ? w * 0.5f : col == 2 ? -w * 0.5f : 0f;
            float cy = row == 0 ? -h * 0.5f : row == 2 ? h * 0.5f : 0f;
            return new Bounds(position + new Vector3(cx, cy, 0f), new Vector3(w, h, 0f));
        }
    }

    /// <summary>Legacy screen text element.</summary>
    public class GUIText : Behaviour
    {
        public GUIText() { }

        public string text { get; set; } = "";
    }
}
