/// <summary>
/// A per-frame job run by GUIMain.Update while Enable is true (touch detectors, swipes).
/// </summary>
public interface IProccess
{
    bool Enable { get; set; }
    void Proccess();
}
