using UnityEngine;

/// <summary>
/// The hit area of a clickable UI element: a screen rect with top-left origin (y grows downward),
/// the index handed to the element's callbacks, and a scale of the hit rect about its centre
/// (ScaleArea 2 makes a small button twice as easy to hit, without changing how it looks).
/// </summary>
public class Area
{
    private Rect areaRect;
    private int index;
    private float scaleArea = 1f;

    public Area(Rect topLeftRect, int index)
    {
        areaRect = topLeftRect;
        this.index = index;
    }

    public Area(Rect topLeftRect) : this(topLeftRect, 0)
    {
    }

    public Rect AreaRect
    {
        get { return areaRect; }
        set { areaRect = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public float ScaleArea
    {
        get { return scaleArea; }
        set { scaleArea = value; }
    }

    /// <summary>
    /// True when the point (screen pixels, top-left origin) lies in AreaRect scaled by ScaleArea
    /// about its centre, edges included.
    /// </summary>
    public bool Contains(Vector2 point)
    {
        float halfW = areaRect.width * scaleArea * 0.5f;
        float halfH = areaRect.height * scaleArea * 0.5f;
        float cx = areaRect.x + areaRect.width * 0.5f;
        float cy = areaRect.y + areaRect.height * 0.5f;
        return point.x >= cx - halfW && point.x <= cx + halfW && point.y >= cy - halfH && point.y <= cy + halfH;
    }
}
