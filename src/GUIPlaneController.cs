using UnityEngine;

/// <summary>
/// An image on the UI camera: a textured quad (the UIElement.Image prefab: this component and a
/// MeshRenderer with a material) placed by a screen rect given by its centre, top-left origin.
/// rect keeps the rect as given (design coordinates); currentRect is the rect on screen: unless
/// forcePosition is set, x and width are mapped into the 4:3 area through TextureSelector.OffSetX
/// and WidthPercent. Z is the distance from the UI camera: smaller is nearer, drawn on top.
/// </summary>
public class GUIPlaneController : MonoBehaviour, IUITransform, IUIDrawAble
{
    protected Rect rect;
    protected Rect currentRect;
    protected bool forcePosition;
    protected float z = UICamera.distanseUI;
    protected Vector3 rotation;
    protected Vector2[] uv;
    protected PackedFrame frame;
    protected bool isInverse;

    public static GUIPlaneController Create(Rect centerRect, Texture2D tex)
    {
        return Create(centerRect, tex, false);
    }

    /// <summary>
    /// A new image plane at centerRect (centre x, y, width, height in screen pixels, top-left
    /// origin). With force the rect is used as it is, without the 4:3 mapping.
    /// </summary>
    public static GUIPlaneController Create(Rect centerRect, Texture2D tex, bool force)
    {
        GameObject go = (GameObject)GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.Image].gameObject);
        GUIPlaneController plane = go.GetComponent<GUIPlaneController>();
        UICamera.AddElement((IUITransform)plane);
        plane.forcePosition = force;
        plane.Tex2d = tex;
        plane.Rotation3d = Vector3.zero;
        plane.ScreenRect = centerRect;
        return plane;
    }

    /// <summary>
    /// An empty plane without an image: a holder to parent other UI elements to.
    /// </summary>
    public static GUIPlaneController Create(Rect centerRect)
    {
        GUIPlaneController plane = Create(centerRect, null, false);
        plane.Visible = false;
        return plane;
    }

    public virtual Rect ScreenRect
    {
        get { return rect; }
        set
        {
            rect = value;
            currentRect = ToScreen(value);
            Transform3D.position = UICamera.ConvertCoordinates(new Vector2(value.x, value.y), z, forcePosition);
            transform.localScale = new Vector3(UICamera.ConvertWidth(value.width, forcePosition), UICamera.ConvertHeight(value.height), transform.localScale.z);
        }
    }

    public virtual Vector2 ScreenPosition
    {
        get { return new Vector2(rect.x, rect.y); }
        set
        {
            Transform3D.position = UICamera.ConvertCoordinates(value, z, forcePosition);
            rect.x = value.x;
            rect.y = value.y;
            Rect screen = ToScreen(rect);
            currentRect.x = screen.x;
            currentRect.y = screen.y;
        }
    }

    public virtual float Width
    {
        get { return rect.width; }
        set
        {
            rect.width = value;
            currentRect.width = ToScreen(rect).width;
            transform.localScale = new Vector3(UICamera.ConvertWidth(value, forcePosition), transform.localScale.y, transform.localScale.z);
        }
    }

    public virtual float Height
    {
        get { return rect.height; }
        set
        {
            rect.height = value;
            currentRect.height = value;
            transform.localScale = new Vector3(transform.localScale.x, UICamera.ConvertHeight(value), transform.localScale.z);
        }
    }

    /// <summary>Setting Z moves the plane to the new depth at the same screen position.</summary>
    public float Z
    {
        get { return z; }
        set
        {
            z = value;
            ScreenPosition = ScreenPosition;
        }
    }

    public Transform Transform3D
    {
        get { return transform; }
    }

    /// <summary>The rect on screen, given by its centre, top-left origin.</summary>
    public Rect GetCurrentRect
    {
        get { return currentRect; }
    }

    /// <summary>
    /// Changing it re-places the plane, so the rect given before is mapped the new way.
    /// </summary>
    public bool ForcePosition
    {
        get { return forcePosition; }
        set
        {
            if (forcePosition == value)
                return;
            forcePosition = value;
            ScreenRect = rect;
        }
    }

    public Vector3 Rotation3d
    {
        get { return rotation; }
        set
        {
            rotation = value;
            UICamera.ConvertRotation(value, this);
        }
    }

    /// <summary>
    /// This plane's own material. Setting it takes a copy of the given material (the shared UI
    /// materials of UICamera.GetMaterialByType stay untouched); the texture, tiling and offset of
    /// the plane are kept, the colour comes from the new material.
    /// </summary>
    public Material Mat
    {
        get { return renderer.material; }
        set
        {
            Material old = renderer.material;
            Material copy = new Material(value);
            copy.mainTexture = old.mainTexture;
            copy.mainTextureScale = old.mainTextureScale;
            copy.mainTextureOffset = old.mainTextureOffset;
            renderer.material = copy;
        }
    }

    public bool Visible
    {
        get { return renderer.enabled; }
        set { renderer.enabled = value; }
    }

    /// <summary>
    /// The image. Typed Texture2D, so that chained assignments like
    /// button.UnpressedTex2d = button.Tex2d = tex compile; IUIDrawAble sees it as a Texture.
    /// </summary>
    public Texture2D Tex2d
    {
        get { return renderer.material.mainTexture as Texture2D; }
        set { renderer.material.mainTexture = value; }
    }

    Texture IUIDrawAble.Tex2d
    {
        get { return renderer.material.mainTexture; }
        set { renderer.material.mainTexture = value; }
    }

    public float Alpha
    {
        get { return renderer.material.color.a; }
        set
        {
            Material m = renderer.material;
            Color c = m.color;
            m.color = new Color(c.r, c.g, c.b, value);
        }
    }

    public Color MainColor
    {
        get { return renderer.material.color; }
        set { renderer.material.color = value; }
    }

    /// <summary>The part of the texture shown, as a fraction of it (texture scale).</summary>
    public Vector2 Tile
    {
        get { return renderer.material.mainTextureScale; }
        set { renderer.material.mainTextureScale = value; }
    }

    public Vector2 OffSet
    {
        get { return renderer.material.mainTextureOffset; }
        set { renderer.material.mainTextureOffset = value; }
    }

    /// <summary>The UV corners of the quad when it shows a frame of an atlas (see MyOpen).</summary>
    public Vector2[] UV
    {
        get { return uv; }
        set { uv = value; }
    }

    public PackedFrame Frame
    {
        get { return frame; }
        set { frame = value; }
    }

    public virtual void Remove()
    {
        UICamera.RemoveElement((IUITransform)this);
        Destroy(gameObject);
    }

    Rect ToScreen(Rect r)
    {
        if (forcePosition)
            return r;
        return new Rect(r.x * TextureSelector.WidthPercent + TextureSelector.OffSetX, r.y, r.width * TextureSelector.WidthPercent, r.height);
    }
}
