using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The touch dispatch shared by ClickDetector and PressDetector. A touch that begins on UI
/// elements goes to the nearest one (smallest Z) among the enabled elements of all detectors;
/// that element follows the touch until it ends, and then is clicked once at most. Touches come
/// from Input.touches, or from the left mouse button when no touch is down (the mouse is the
/// pointer with id -1). Screen points are turned to the UI's top-left origin.
/// Each detector is an IProccess run by GUIMain; the first enabled one does the pass for all.
/// </summary>
public abstract class UITouchDetector : IProccess
{
    const int mouseId = -1;

    static readonly List<UITouchDetector> detectors = new List<UITouchDetector>();

    // The element each followed touch began on, by finger id.
    static readonly Dictionary<int, Hit> followed = new Dictionary<int, Hit>();

    static bool mouseDown;

    struct Hit
    {
        public UITouchDetector detector;
        public IClickAble element;
    }

    protected readonly List<IClickAble> areas = new List<IClickAble>();

    bool enabled;

    protected UITouchDetector(bool enable)
    {
        enabled = enable;
        detectors.Add(this);
        GUIMain.instance.AddProccess(this);
    }

    public bool Enable
    {
        get { return enabled; }
        set { enabled = value; }
    }

    protected void Add(IClickAble element)
    {
        if (!areas.Contains(element))
            areas.Add(element);
    }

    protected void Remove(IClickAble element)
    {
        areas.Remove(element);
    }

    public void Proccess()
    {
        foreach (UITouchDetector d in detectors)
        {
            if (d.enabled)
            {
                if (d == this)
                    Dispatch();
                return;
            }
        }
    }

    static void Dispatch()
    {
        if (Input.touchCount > 0)
        {
            Touch[] touches = Input.touches;
            for (int i = 0; i < touches.Length; i++)
            {
                Vector2 point = ToUI(touches[i].position);
                switch (touches[i].phase)
                {
                    case TouchPhase.Began:
                        Begin(touches[i].fingerId, point);
                        break;
                    case TouchPhase.Ended:
                        End(touches[i].fingerId, point, false);
                        break;
                    case TouchPhase.Canceled:
                        End(touches[i].fingerId, point, true);
                        break;
                }
            }
            return;
        }

        // The mouse counts only while no finger is down, so a touch that the engine also reports
        // as the mouse is not taken twice.
        Vector2 mouse = ToUI(Input.mousePosition);
        if (Input.GetMouseButtonDown(0))
        {
            mouseDown = true;
            Begin(mouseId, mouse);
        }
        if (mouseDown && Input.GetMouseButtonUp(0))
        {
            mouseDown = false;
            End(mouseId, mouse, false);
        }
    }

    static Vector2 ToUI(Vector3 screenPoint)
    {
        return new Vector2(screenPoint.x, Screen.height - screenPoint.y);
    }

    static void Begin(int id, Vector2 point)
    {
        followed.Remove(id);
        Hit hit;
        if (!TopmostAt(point, out hit))
            return;
        followed[id] = hit;
        hit.detector.OnTouchBegin(hit.element);
    }

    static void End(int id, Vector2 point, bool canceled)
    {
        Hit hit;
        if (!followed.TryGetValue(id, out hit))
            return;
        followed.Remove(id);
        if (IsDestroyed(hit.element))
            return;
        hit.detector.OnTouchEnd(hit.element);

        UIButtonMy button = hit.element as UIButtonMy;
        bool began = button == null || button.IsTouchBegin;
        bool needInside = button != null && button.NeedTouchIn;
        if (button != null)
            button.TouchMissed();

        bool click = !canceled && began
            && hit.detector.areas.Contains(hit.element) && hit.element.Enabled
            && (!needInside || hit.element.areaClick.Contains(point));
        if (click && hit.element.OnClick != null)
            hit.element.OnClick(hit.element.areaClick.Index);
    }

    /// <summary>The nearest enabled element whose area holds the point; ties go to the later one.</summary>
    static bool TopmostAt(Vector2 point, out Hit best)
    {
        best = new Hit();
        float bestZ = float.MaxValue;
        bool found = false;
        foreach (UITouchDetector d in detectors.ToArray())
        {
            if (!d.enabled)
                continue;
            foreach (IClickAble element in d.areas.ToArray())
            {
                if (IsDestroyed(element) || !element.Enabled || element.areaClick == null || !element.areaClick.Contains(point))
                    continue;
                IUITransform t = element as IUITransform;
                float z = t != null ? t.Z : UICamera.distanseUI;
                if (z <= bestZ)
                {
                    bestZ = z;
                    best.detector = d;
                    best.element = element;
                    found = true;
                }
            }
        }
        return found;
    }

    static bool IsDestroyed(IClickAble element)
    {
        // A destroyed engine object compares equal to null while the reference is still there.
        Object obj = element as Object;
        return !ReferenceEquals(obj, null) && obj == null;
    }

    /// <summary>A touch began on element.</summary>
    protected virtual void OnTouchBegin(IClickAble element)
    {
        UIButtonMy button = element as UIButtonMy;
        if (button != null)
            button.TouchBegin();
    }

    /// <summary>The touch that began on element ended, before the click is decided.</summary>
    protected virtual void OnTouchEnd(IClickAble element)
    {
    }
}
