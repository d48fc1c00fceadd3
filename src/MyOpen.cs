using UnityEngine;

/// <summary>
/// UV helpers for atlas frames. The four UVs follow the vertex order of a UI quad:
/// bottom-left, top-right, bottom-right, top-left.
/// </summary>
public static class MyOpen
{
    public static Vector2[] GetUVs(PackedFrame frame)
    {
        float u0, v0, u1, v1;
        Bounds(frame, out u0, out v0, out u1, out v1);
        return new Vector2[] { new Vector2(u0, v0), new Vector2(u1, v1), new Vector2(u1, v0), new Vector2(u0, v1) };
    }

    /// <summary>The same frame mirrored left to right.</summary>
    public static Vector2[] GetUVsInverseHorizontal(PackedFrame frame)
    {
        float u0, v0, u1, v1;
        Bounds(frame, out u0, out v0, out u1, out v1);
        return new Vector2[] { new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u0, v0), new Vector2(u1, v1) };
    }

    // UV space has its origin at the bottom-left of the atlas, the frame rect at the top-left.
    static void Bounds(PackedFrame frame, out float u0, out float v0, out float u1, out float v1)
    {
        float w = frame.atlasSize.x;
        float h = frame.atlasSize.y;
        u0 = frame.frame.x / w;
        u1 = (frame.frame.x + frame.frame.width) / w;
        v1 = 1f - frame.frame.y / h;
        v0 = 1f - (frame.frame.y + frame.frame.height) / h;
    }
}
