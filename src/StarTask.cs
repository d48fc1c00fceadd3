/*
 * Base class for a level objective with three stages: waiting, complete and failed. Constructing a
 * task registers it with StarMain.instance, so creation alone subscribes it to per-frame Proccess
 * and to named events, and StarMain must have run Awake first. Subclasses override
 * HandleTaskEvent, Check and Reset and rely on Complete and Failed, which only move a task out of
 * WaitForComplete.
 */
using UnityEngine;

public class StarTask : IMissionInfoable {
    public enum Stage { WaitForComplete = 0, Complete = 1, Failed = -1 }; 

    protected string name;

    protected string description;

    protected Texture2D icon;

    protected bool needIcon;

    protected Stage completed;

    protected Texture2D iconMessage;

    public StarTask(string keyName) {
        name = keyName;
        // The description starts as the key name until a subclass sets localized text.
        description = keyName;
        StarMain.instance.AddNewTask(this);
    }

    public virtual GameObject GetMissionInfo(Vector2 position, float z) {
        // The text box takes 80% of the mission plane width and is anchored middle-left.
        Text3D missionTask = Text3D.CreateText(new Rect(position.x, position.y, MissionsMenuTW.planeSize.x * 0.8f, MissionsMenuTW.planeSize.y), description, MissionsMenuTW.instanse.LocalFont, TextureSelector.CurrentFontStyle, MissionsMenuTW.instanse.CurrentDeviceScreenFontSize);
        missionTask.Alignment = TextAlignment.Left;
        missionTask.Anchor = TextAnchor.MiddleLeft;
        missionTask.Z = z;
        return missionTask.gameObject;
    }

    public string Name {
        get {
            return name;
        }
    }

    public string Description {
        get {
            return description;
        }
    }

    public Texture2D IconTask {
        get {
            return icon;
        }
    }

    public bool NeedIcon {
        get {
            return needIcon;
        }
    }

    public Stage Completed {
        get {
            return completed;
        }
    }

    public virtual void Proccess() {
        
    }

    public virtual void Show() {

    }

    public virtual void Hide() {

    }
    

    ~StarTask() {
        Debug.Log("Decontructor");
    }

    /// <summary>
    /// Positive values complete, negative values fail and zero returns the task to waiting. The
    /// sound plays only on the first change out of waiting.
    /// </summary>
    public virtual void HandleTaskEvent(object obj) {
        if ((int)obj > 0) {
            if (completed == Stage.WaitForComplete)
                StarMain.PlayComplete(iconMessage);
            Complete();
        }
        else if ((int)obj < 0) {
            if (completed == Stage.WaitForComplete)
                StarMain.PlayFailed(iconMessage);
            Failed(); 
        }
        else
            Wait();
    }

    protected void Complete()
    {
        if (completed == Stage.WaitForComplete)
        {
            completed = Stage.Complete;
            StarMain.OnTaskCompleted(this);
        }
    }

    protected void Failed()
    {
        if (completed == Stage.WaitForComplete)
        {
            completed = Stage.Failed;
            StarMain.OnTaskCompleted(this);
        }
    }

    /// <summary>
    /// Unlike Complete and Failed, this resets the stage from any state.
    /// </summary>
    protected void Wait()
    {
        completed = Stage.WaitForComplete;
        StarMain.OnTaskCompleted(this);
    }

    /// <summary>
    /// A task that no event has failed passes at level end.
    /// </summary>
    public virtual void Check()
    {
        if (completed == Stage.WaitForComplete)
            Complete();
    }

    public virtual void Reset()
    {
        completed = Stage.WaitForComplete;
    }

    /// <summary>
    /// Static, so each subclass declares its own version and the pickers call it by type.
    /// </summary>
    public static bool IsPossible()
    {
        return true;
    }

    public virtual string ProgressCurrent
    {
        get {
            return string.Empty;
        }
    }

    public virtual void Remove()
    {

    }
}
