/*
 * Makes a pressable button that drifts on screen with device tilt. Create instantiates the
 * AccelButton prefab, sets its click area, textures and press/release delegates, and registers it
 * with UICamera. It records the start position and the controller whose factors drive the motion.
 * Each frame, UICamera passes a normalized tilt to OnAccelerate, which eases the button toward a
 * target offset from that start position.
 */
using UnityEngine;
using System;


public class UIButtonPressableAcceleratable : UIButtonPressAble, IAcceleratable  
{
    protected Vector2 screenTo = new Vector2();
    protected Vector2 startPosition;
    protected IAcceleratableController controller;

    public Vector2 ScreenTo
    {
        get
        {
            return this.screenTo;
        }

        set
        {
            screenTo = value;
        }
    }

    public Vector2 StartPosition
    {
        get
        {
            return this.startPosition;
        }

        set
        {
            startPosition = value;
        }
    }

    public IAcceleratableController Controller
    {
        get
        {
            return this.controller;
        }

        set
        {
            controller = value;
        }
    }

    /// <summary>
    /// The static type here selects UICamera's UIButtonPressableAcceleratable overload, which
    /// removes the button from both the tilt list and the press detector.
    /// </summary>
    public override void Remove()
    {
        UICamera.RemoveElement(this);
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// createRect is given by its centre, so the click area is converted to a top-left rect while
    /// ScreenPosition keeps the centre.
    /// </summary>
    public static new UIButtonPressableAcceleratable Create(Rect createRect, Texture2D normalTex, Action<int> func, Texture2D pressedTex, Action<int> onPress, Action<int> onRelease, IAcceleratableController control)
    {
        MonoBehaviour b = GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.AccelButton].gameObject).GetComponent<MonoBehaviour>();
        UIButtonPressableAcceleratable ba = (UIButtonPressableAcceleratable)b;
        ((IClickAble)b).areaClick = new Area(UICamera.CenterRectToTopLeftRect(createRect));
        ((IClickAble)b).OnClick += func;
        UIButtonPressAble ibl = (UIButtonPressAble)b;
        ibl.PressedTex2d = pressedTex;
        ibl.UnpressedTex2d = normalTex;
        // Delegates run in subscription order, so the built-in texture swap happens before the
        // caller's onPress and onRelease handlers.
        ibl.OnPressFunc += ibl.OnPressImplementation;
        ibl.OnPressFunc += onPress;
        ibl.OnReleaseFunc += ibl.OnReleaseImplementation;
        ibl.OnReleaseFunc += onRelease;
        UICamera.AddElement((UIButtonPressableAcceleratable)b);
        IUIDrawAble idr = (IUIDrawAble)b;
        idr.Tex2d = normalTex;
        idr.Rotation3d = Vector3.zero;
        idr.ScreenPosition = new Vector2(createRect.x, createRect.y);
        idr.Width = createRect.width;
        idr.Height = createRect.height;
        ((IAcceleratable)b).StartPosition = idr.ScreenPosition;
        ((IAcceleratable)b).Controller = control;

        return (UIButtonPressableAcceleratable)b;
    }

 


    public  void OnAccelerate(Vector2 accel)
    {
        // The target is the start position plus three terms, each scaled by DistanseZ times
        // (distanseUI - Z). The first is a parallax term from the offset to screen centre, the
        // second is the tilt times DistanseAngle, and the third is the tilt times the absolute
        // centre offset times DistanseOffsetAngle. For example, tilt (0.5, 0) with Border (1, 1),
        // DistanseAngle 10, the other factors 0 and DistanseZ times (distanseUI - Z) equal to 1
        // gives a target 5 px right of the start.
        accel = new Vector2(accel.x * controller.Border.x, accel.y * controller.Border.y);
        screenTo = startPosition + (startPosition - UICamera.Center) * controller.DistanseOffset * controller.DistanseZ * (UICamera.distanseUI - Z) + accel * controller.DistanseAngle * controller.DistanseZ * (UICamera.distanseUI - Z) + new Vector2(accel.x * (Mathf.Abs((startPosition - UICamera.Center).x) * controller.DistanseOffsetAngle * controller.DistanseZ * (UICamera.distanseUI - Z)), accel.y * (Mathf.Abs((startPosition - UICamera.Center).y) * controller.DistanseOffsetAngle * controller.DistanseZ * (UICamera.distanseUI - Z)));
        // Vector2.Lerp clamps t to 1, so once Speed times deltaTime reaches 1 the button jumps
        // straight to the target.
        ScreenPosition = Vector2.Lerp(ScreenPosition, screenTo, Time.deltaTime * controller.Speed);
    }
}
