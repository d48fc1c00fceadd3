using UnityEngine;

/// <summary>
/// Something placed on the UI camera: a screen position (top-left origin), a size in screen pixels,
/// a rotation and a depth Z (distance from the UI camera; smaller is nearer, so drawn on top).
/// </summary>
public interface IUITransform
{
    float Width { get; set; }
    float Height { get; set; }
    Vector2 ScreenPosition { get; set; }
    Vector3 Rotation3d { get; set; }
    Transform Transform3D { get; }
    float Z { get; }
}

/// <summary>
/// A UI element that is drawn through a material: image planes, buttons and 3D text.
/// </summary>
public interface IUIDrawAble : IUITransform
{
    float Alpha { get; set; }
    Texture Tex2d { get; set; }
    Material Mat { get; set; }
    Vector2[] UV { get; set; }
    PackedFrame Frame { get; set; }
    bool ForcePosition { get; set; }
}
