/*
 * Runs a button drawn from a packed texture atlas. On press and release it swaps between two UV
 * sets, not two textures. Create builds both UV sets from PackedFrame values, mirrored
 * horizontally when inverse is set, and registers the button with UICamera's press detector. Child
 * pressables attached with AddChild are switched off and get their press and release only through
 * this button. The Enabled setter adds or removes the button from UICamera only when the value
 * actually changes.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIButtonPressableAtlas : UIButtonMy, IUITransform, IClickAble, IPressAble
{
    protected bool pressed;

    public Texture2D pressedTex2D;

    public Texture2D unpressedTex2D;
    /// <summary>
    /// These hide the base class's fields, so code that reaches this button through a base-class
    /// reference uses different delegate fields.
    /// </summary>
    public new Action<int> OnPressFunc;
    public new Action<int> OnReleaseFunc;

    public Vector2[] pressedUVs;
    public Vector2[] unpressedUVs;

	public List<IPressAble> childs = new List<IPressAble>();

    /// <summary>
    /// Setting Enabled to false on a child of this class removes it from UICamera, so it reacts
    /// only when this parent forwards events.
    /// </summary>
    public void AddChild(IPressAble press)
    {
        childs.Add(press);
        press.Enabled = false;
    }

    public void RemoveChild(IPressAble press)
    {
        childs.Remove(press);
        press.Enabled = true;
    }

    public void OnPressImplementation(int idx)
    {
        pressed = true;
        UV = pressedUVs;
		foreach (IPressAble press in childs) 
		{
			// Each child gets its own area index, not the idx passed to the parent.
			press.OnPress(press.areaClick.Index);
		}
    }

    public  void OnReleaseImplementation(int idx)
    {
        pressed = false;
        UV = unpressedUVs;
		// Release writes a debug log line each time it runs.
		Debug.Log("OnRElase");
		foreach (IPressAble press in childs) 
		{
			press.OnRelease(press.areaClick.Index);
		}
    }

    public static UIButtonPressableAtlas Create(Rect createRect, PackedFrame frame, Material mat, Action<int> func,
        PackedFrame pressed, Action<int> onPress, Action<int> onRelease, bool inverse)
    {
        MonoBehaviour b = GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.ButtonPressAtlas].gameObject).GetComponent<MonoBehaviour>();
        ((IClickAble)b).areaClick = new Area(UICamera.CenterRectToTopLeftRect(createRect));
        ((IClickAble)b).OnClick += func;
        UIButtonPressableAtlas ibl = (UIButtonPressableAtlas)b;
        // Texture slots stay null because the look comes from the material, the frame and the UV
        // sets set below.
        ibl.PressedTex2d = null;
        ibl.UnpressedTex2d = null;
        ibl.OnPressFunc += ibl.OnPressImplementation;
        ibl.OnPressFunc += onPress;
        ibl.OnReleaseFunc += ibl.OnReleaseImplementation;
        ibl.OnReleaseFunc += onRelease;


        // The cast picks the IPressAble overload, which adds the button to the element list and
        // the press detector.
        UICamera.AddElement((IPressAble)ibl);
        IUIDrawAble idr = (IUIDrawAble)b;
        idr.Mat = mat;
        idr.Frame = frame;
        idr.UV = (!inverse) ? MyOpen.GetUVs(frame) : MyOpen.GetUVsInverseHorizontal(frame);
        ibl.isInverse = inverse;
		// The unpressed set matches the UVs assigned at creation, so a release restores the first
		// look.
		ibl.unpressedUVs = (!inverse) ? MyOpen.GetUVs(frame) : MyOpen.GetUVsInverseHorizontal(frame);
		ibl.pressedUVs = (!inverse) ? MyOpen.GetUVs(pressed) : MyOpen.GetUVsInverseHorizontal(pressed);
		
        idr.Rotation3d = Vector3.zero;
        idr.ScreenPosition = new Vector2(createRect.x, createRect.y);
        idr.Width = createRect.width;
        idr.Height = createRect.height;
        return (UIButtonPressableAtlas)b;
    }

    public static new UIButtonPressableAtlas Create(Rect createRect, PackedFrame frame, Material mat, Action<int> func,
         PackedFrame pressed, Action<int> onPress, Action<int> onRelease)
    {
        // This overload always builds a button that is not mirrored.
        return Create(createRect, frame, mat,func, pressed, onPress, onRelease, false);
    }

    public Texture2D PressedTex2d
    {
        get
        {
            return this.pressedTex2D;
        }

        set
        {
            pressedTex2D = value;
        }
    }

    public Texture2D UnpressedTex2d
    {
        get
        {
            return this.unpressedTex2D;
        }

        set
        {
            unpressedTex2D = value;
        }
    }

    public bool Pressed
    {
        get
        {
            return this.pressed;
        }

        set
        {
            pressed = value;
        }
    }

    public Action<int> OnPress
    {
        get
        {
            return this.OnPressFunc;
        }

        set
        {
            OnPressFunc = value;
        }
    }

    public Action<int> OnRelease
    {
        get
        {
            return this.OnReleaseFunc;
        }

        set
        {
            OnReleaseFunc = value;
        }
    }

   public override bool Enabled
   {
       get
       {
           return allotToClick;
       }
       set
       {
           // The comparison keeps repeated sets of the same value from adding duplicate entries to
           // UICamera's lists.
           if (value != allotToClick)
           {
               if (value)
               {
                   UICamera.AddElement((IPressAble)this);
               }
               else
               {
                   UICamera.RemoveElement((IPressAble)this);
               }
           }
           allotToClick = value;
       }
   }

    public override void Remove()
    {
        UICamera.RemoveElement((IPressAble)this);
        GameObject.Destroy(gameObject);
    }

}
