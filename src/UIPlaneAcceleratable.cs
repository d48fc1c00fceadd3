/*
 * Runs a textured plane that drifts with device tilt, plus a variant that follows tilt alone.
 * Create instantiates the plane prefab, sets its texture, position and size, registers it in
 * UICamera's tilt list, and records its start position and controller. Each frame, UICamera's
 * Update passes a normalized tilt to OnAccelerate, which eases ScreenPosition toward a target
 * built from the start position. The AngleOnly subclass leaves out the terms that depend on
 * distance from screen centre.
 */
using UnityEngine;



public class UIPlaneAcceleratable : GUIPlaneController, IAcceleratable
{
    protected IAcceleratableController controller;
    protected Vector2 screenTo = new Vector2();
    protected Vector2 startPosition;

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
            this.controller = value;
        }
    }

    /// <summary>
    /// The base class tears down the plane first, and then it is removed from the tilt list through
    /// the UIPlaneAcceleratable overload.
    /// </summary>
    public override void Remove()
    {
        base.Remove();
        UICamera.RemoveElement(this);
    }
    public static new UIPlaneAcceleratable Create(Rect createRect, Texture2D bg, IAcceleratableController control)
    {
        return Create(createRect, bg, control, false);
    }
    public static new UIPlaneAcceleratable Create(Rect createRect, Texture2D bg,IAcceleratableController control, bool force)
    {
        MonoBehaviour b = GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.AccelPlane].gameObject).GetComponent<MonoBehaviour>();

        IUIDrawAble idr = (IUIDrawAble)b;
        idr.Rotation3d = Vector3.zero;
        idr.Tex2d = bg;
        // With force set, ConvertCoordinates skips TextureSelector's x remapping for this plane.
        idr.ForcePosition = force;
        idr.ScreenPosition = new Vector2(createRect.x, createRect.y);
        idr.Width = createRect.width;
        idr.Height = createRect.height;
        // This overload only adds the plane to accelErements' tilt list, so the plane is not in
        // UICamera's element list or in either detector.
        UICamera.AddElement((UIPlaneAcceleratable)b);
        ((IAcceleratable)b).StartPosition = idr.ScreenPosition;
        ((IAcceleratable)b).Controller = control;
        return (UIPlaneAcceleratable)b;
    }


   public virtual  void OnAccelerate(Vector2 accel)
   {
       // Border scales each axis of the clamped [-1, 1] tilt, setting the largest reach in pixels
       // per unit of the other factors.
       accel = new Vector2(accel.x * controller.Border.x, accel.y * controller.Border.y);
       // The target is the start position plus three terms, each scaled by DistanseZ times
       // (distanseUI - Z). The first is parallax from the offset to screen centre, the second is
       // the tilt times DistanseAngle, and the third is the tilt times the absolute centre offset
       // times DistanseOffsetAngle.
       screenTo = startPosition + (startPosition - UICamera.Center) * controller.DistanseOffset * controller.DistanseZ * (UICamera.distanseUI - Z) + accel * controller.DistanseAngle * controller.DistanseZ * (UICamera.distanseUI - Z) + new Vector2(accel.x * (Mathf.Abs((startPosition - UICamera.Center).x) * controller.DistanseOffsetAngle * controller.DistanseZ * (UICamera.distanseUI - Z)), accel.y * (Mathf.Abs((startPosition - UICamera.Center).y) * controller.DistanseOffsetAngle * controller.DistanseZ * (UICamera.distanseUI - Z)));
       // Each frame moves the plane a Speed times deltaTime fraction of the way to the target,
       // giving an eased follow.
       ScreenPosition = Vector2.Lerp(ScreenPosition, screenTo, Time.deltaTime * controller.Speed);
   }
}


/// <summary>
/// Moves only by the tilt term, so planes at any screen position shift by the same amount.
/// </summary>
public class UIPlaneAcceleratableAngleOnly : UIPlaneAcceleratable
{
    public static new UIPlaneAcceleratableAngleOnly Create(Rect createRect, Texture2D bg, IAcceleratableController control)
    {
        // Unlike the base Create, this one leaves ForcePosition unset.
        MonoBehaviour b = GameObject.Instantiate(UICamera.prefabsUIelements[UICamera.UIElement.AccelPlaneAngleOnly].gameObject).GetComponent<MonoBehaviour>();

        IUIDrawAble idr = (IUIDrawAble)b;
        idr.Rotation3d = Vector3.zero;
        idr.Tex2d = bg;
        idr.ScreenPosition = new Vector2(createRect.x, createRect.y);
        idr.Width = createRect.width;
        idr.Height = createRect.height;
        // The cast to the base type selects the overload that adds the plane to the tilt list.
        UICamera.AddElement((UIPlaneAcceleratable)b);
        ((IAcceleratable)b).StartPosition = idr.ScreenPosition;
        ((IAcceleratable)b).Controller = control;
        // The prefab's first MonoBehaviour must be of this subclass, or this cast throws.
        return (UIPlaneAcceleratableAngleOnly)b;
    }

    public override void OnAccelerate(Vector2 accel)
    {
        accel = new Vector2(accel.x * controller.Border.x, accel.y * controller.Border.y);
        // For example, a scaled tilt of (0.5, -1) with DistanseAngle 20, DistanseZ 1 and
        // distanseUI - Z equal to 2 gives a target 20 px right of and 40 px above the start.
        screenTo = startPosition + accel * controller.DistanseAngle * controller.DistanseZ * (UICamera.distanseUI - Z);
        ScreenPosition = Vector2.Lerp(ScreenPosition, screenTo, Time.deltaTime * controller.Speed);
    }


}
