/// <summary>
/// Something with a progress bar in the message panel (MessagePlaneMain).
/// </summary>
public interface IProgressAble
{
    float Value { get; }
    float ValueMax { get; }
    MessagePlaneMain.ProgressType ProgressType { get; }
}

/// <summary>
/// What shows IProgressAble bars (MessagePlaneMain).
/// </summary>
public interface IProgressMaker
{
    void UpdateProgress(IProgressAble iprogress);
}
