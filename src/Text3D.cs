/*
 * Shows text through a TextMesh placed in 3D so that it lines up with a rectangle given in screen
 * coordinates. The rectangle is kept in screenRect, and UICamera.ConvertCoordinates turns its
 * corner and the depth z into a world position. Setting ScreenPosition, ScreenRect or Z, or
 * calling SetTextToRect, each redoes that conversion. CreateText instantiates the UIText prefab,
 * sets the font and depth, and then word-wraps the text into the rect. SetFont wraps again from
 * the stored raw text. The texture, tiling, UV, material and frame members return empty values and
 * ignore writes.
 */
using UnityEngine;

public class Text3D : MonoBehaviour, IUITransform, IUIDrawAble
{
    private bool visible = true;
    public TextMesh mesh;
    private Vector3 rot;
    private float z;
    private Rect screenRect;
    /// <summary>
    /// Unwrapped text from SetTextToRect or the Text setter, so SetFont can wrap again from the
    /// original words rather than the inserted line breaks.
    /// </summary>
    private string rawText;

    public Texture Tex2d { get { return null; } set { } }

    public Color MainColor { get { return mesh.color; } set { mesh.color = value; } }

    public Vector2 OffSet { get { return Vector2.zero; } set { } }

    public Vector2 Tile { get { return Vector2.zero; } set { } }

    public Vector2[] UV { get { return null; } set { } }

    public Material Mat { get { return null; } set { } }

    public PackedFrame Frame { get { return null; } set { } }

    public void Remove()
    {
        GameObject.Destroy(gameObject);
    }

    public Vector2 ScreenPosition
    {
        get
        {
            return new Vector2(screenRect.x, screenRect.y);
        }
        set
        {
            screenRect.x = value.x;
            screenRect.y = value.y;
            Transform3D.position = UICamera.ConvertCoordinates(new Vector2(value.x, value.y), Z, true);
        }
    }

    public Transform Transform3D { get { return transform; } }

    public Vector3 Rotation3d { get { return rot; } set { rot = value; UICamera.ConvertRotation(value, this); } }

    public Rect ScreenRect { get { return screenRect; } set { screenRect = value; Transform3D.position = UICamera.ConvertCoordinates(new Vector2(value.x, value.y), Z, true); } }

    public bool ForcePosition { get { return true; } set { } }

    public float Width { get { return screenRect.width; } set { screenRect.width = value; } }

    public float Height { get { return screenRect.height; } set { screenRect.height = value; } }

    public bool Visible
    {
        get { return visible; }
        set { visible = value; renderer.enabled = visible; }
    }

    /// <summary>
    /// Assigning ScreenPosition to itself recomputes the world position using the new depth.
    /// </summary>
    public float Z { get { return z; } set { z = value; ScreenPosition = ScreenPosition; } }

    public float Alpha { get { return mesh.color.a; } set { mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, value); } }

    public static Text3D CreateText(Rect rect, string text, Font font, FontStyle fontStyle, int fontSize)
    {
        Text3D result = ((GameObject)GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.UIText].gameObject)).GetComponent<Text3D>();
        result.mesh.font = font;
        result.mesh.renderer.material = font.material;
        result.mesh.fontStyle = fontStyle;
        result.mesh.fontSize = fontSize;
        result.screenRect = rect;
        // z must be set before SetTextToRect, which uses it to position the transform.
        result.z = UICamera.distanseUI - 50;
        result.SetTextToRect(text, rect);
        return result;
    }

    public void SetFont(Font font, FontStyle fontStyle, int fontSize)
    {
        mesh.font = font;
        mesh.renderer.material = font.material;
        mesh.fontStyle = fontStyle;
        mesh.fontSize = fontSize;
        // rawText stays null until SetTextToRect or the Text setter has run, so the text already
        // on the mesh is used instead.
        SetTextToRect(rawText ?? Text, screenRect);
    }

    public static Text3D CreateText(Rect rect, string text)
    {
        return CreateText(rect, text, TextureSelector.CurrentFont, TextureSelector.CurrentFontStyle, TextureSelector.DefaultSize);
    }

    public static Text3D CreateText(Rect rect, string text, int fontSize)
    {
        return CreateText(rect, text, TextureSelector.CurrentFont, TextureSelector.CurrentFontStyle, fontSize);
    }

    public void SetTextToRect(string text, Rect to)
    {
        transform.position = UICamera.ConvertCoordinates(new Vector2(to.x, to.y), z, true);
        transform.rotation = Quaternion.identity;
        screenRect = to;
        rawText = text;

        string textGen = string.Empty;
        mesh.text = textGen;

        // Greedy wrap: each word is shown after the text built so far, and the rendered width is
        // measured; if it reaches to.width, the word starts a new line. For example, with a width
        // of 100 where "a b" measures 120, the result is "a \nb ". Only the width is checked.
        string[] words = text.Split(' ');
        for (int i = 0; i < words.Length; i++)
        {
            mesh.text += words[i];
            if (mesh.renderer.bounds.extents.x * 2 * UICamera.KoefWidth >= to.width)
            {
                textGen = textGen + "\n" + words[i] + " ";
            }
            else
            {
                textGen = textGen + words[i] + " ";
            }
            mesh.text = textGen;
        }
    }

    public float GetLengthWidth
    {
        get
        {
            // extents is half the bounds size, so doubling it gives the full width, which
            // KoefWidth then scales.
            return mesh.renderer.bounds.extents.x * 2 * UICamera.KoefWidth;
        }
    }

    /// <summary>
    /// The getter returns the wrapped mesh text, and the setter writes the text unwrapped.
    /// </summary>
    public string Text { get { return mesh.text; } set { rawText = value; mesh.text = value; } }

    public TextAnchor Anchor { get { return mesh.anchor; } set { mesh.anchor = value; } }

    public TextAlignment Alignment { get { return mesh.alignment; } set { mesh.alignment = value; } }
}
