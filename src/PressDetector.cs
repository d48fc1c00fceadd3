/// <summary>
/// Drives the buttons registered with UICamera.AddElement(IPressAble): OnPress(area index) when a
/// touch begins in the area, OnRelease(area index) when that touch ends, then the click as
/// ClickDetector does it. See UITouchDetector for how touches are shared out.
/// </summary>
public class PressDetector : UITouchDetector
{
    public PressDetector(bool enable) : base(enable)
    {
    }

    public void AddClickArea(IPressAble element)
    {
        Add(element);
    }

    public void RemoveArea(IPressAble element)
    {
        Remove(element);
    }

    protected override void OnTouchBegin(IClickAble element)
    {
        base.OnTouchBegin(element);
        IPressAble press = (IPressAble)element;
        if (press.OnPress != null)
            press.OnPress(element.areaClick.Index);
    }

    protected override void OnTouchEnd(IClickAble element)
    {
        IPressAble press = (IPressAble)element;
        if (press.OnRelease != null)
            press.OnRelease(element.areaClick.Index);
    }
}
