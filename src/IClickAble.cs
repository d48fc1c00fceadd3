using System;

/// <summary>
/// A UI element that ClickDetector hit-tests: its area (top-left origin screen rect), the click
/// callback (called with the area's Index) and whether it currently takes touches.
/// </summary>
public interface IClickAble
{
    Area areaClick { get; set; }
    Action<int> OnClick { get; set; }
    bool Enabled { get; set; }
}

/// <summary>
/// A clickable element that also reacts to the touch going down (OnPress) and up (OnRelease);
/// PressDetector drives it.
/// </summary>
public interface IPressAble : IClickAble
{
    Action<int> OnPress { get; set; }
    Action<int> OnRelease { get; set; }
}
