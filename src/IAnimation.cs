using System;

/// <summary>
/// A running UI tween, ticked once a frame by ThreadAnimationMain.
/// </summary>
public interface IAnimation
{
    void FixedTick(float delta);
    Action OnAnimationEnd { get; set; }
}
