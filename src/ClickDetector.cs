/// <summary>
/// Clicks the buttons registered with UICamera.AddElement(IClickAble): a touch that begins in a
/// button's area calls its OnClick(area index) when it ends (for a button with NeedTouchIn, only
/// if it also ends in the area). See UITouchDetector for how touches are shared out.
/// </summary>
public class ClickDetector : UITouchDetector
{
    public ClickDetector(bool enable) : base(enable)
    {
    }

    public void AddClickArea(IClickAble element)
    {
        Add(element);
    }

    public void RemoveArea(IClickAble element)
    {
        Remove(element);
    }
}
