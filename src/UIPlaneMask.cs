/*
 * Makes an image plane whose shader takes a second texture as a mask. Create instantiates the
 * ImageMask prefab and sets the background texture, force flag, mask, position and size. Mask2D
 * reads and writes the mask through the renderer's material under the shader property "_Mask", so
 * the prefab's shader must expose that property.
 */
using UnityEngine;

public class UIPlaneMask : GUIPlaneController, IUITransform, IUIDrawAble
{
    public Texture2D mask2d;
    
    /// <summary>
    /// This overload always passes force as false, so TextureSelector remaps the x position.
    /// </summary>
    public new static UIPlaneMask Create(Rect createRect, Texture2D bg, Texture2D mask)
    {
        return Create(createRect, bg, mask, false);
    }
   public new static UIPlaneMask Create(Rect createRect, Texture2D bg, Texture2D mask, bool force)
    {
        MonoBehaviour b = GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.ImageMask].gameObject).GetComponent<MonoBehaviour>();
        IUIDrawAble idr = (IUIDrawAble)b;
        idr.Tex2d = bg;
        idr.Rotation3d = Vector3.zero;
        idr.ForcePosition = force;
        ((UIPlaneMask)b).Mask2D = mask;
        idr.ScreenPosition = new Vector2(createRect.x, createRect.y);
        idr.Width = createRect.width;
        idr.Height = createRect.height;

        return (UIPlaneMask)b;
    }


    public Texture Mask2D
    {
        // In Unity, renderer.material gives this object its own material instance, so a mask set
        // here does not change other planes that share the prefab's material.
        get {  return renderer.material.GetTexture("_Mask");}
        set { renderer.material.SetTexture("_Mask", value); }
    }
}
