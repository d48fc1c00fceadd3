using UnityEngine;

/// <summary>
/// One frame packed into a texture atlas: its rect in atlas pixels (top-left origin, as packers
/// write it) and the atlas size. MyOpen turns it into UV corners.
/// </summary>
public class PackedFrame
{
    public string name;
    public Rect frame;
    public Vector2 atlasSize;
}
