using UnityEngine;

/// <summary>
/// A UI element that drifts with device tilt; UICamera calls OnAccelerate every frame with the
/// normalised tilt (-1..1 on each axis).
/// </summary>
public interface IAcceleratable
{
    Vector2 StartPosition { get; set; }
    IAcceleratableController Controller { get; set; }
    void OnAccelerate(Vector2 accel);
}

/// <summary>
/// The tuning of the tilt drift, given by the menu that owns the elements.
/// </summary>
public interface IAcceleratableController
{
    Vector2 Border { get; }
    float DistanseOffset { get; }
    float DistanseZ { get; }
    float DistanseAngle { get; }
    float DistanseOffsetAngle { get; }
    float Speed { get; }
}
