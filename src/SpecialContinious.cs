/*
 * Base for abilities that stay on for a set time. TurnOn copies timeToExist into lastTimeToExist,
 * adds a progress entry and starts Timer every 0.1 s. Timer counts down and calls OnTurnOff at
 * zero, which stops the invokes, removes the entry and sets allowToRepeat again. A use while
 * running turns the current run off first, so the countdown restarts from full.
 */
using UnityEngine;

public class SpecialContinious : Special, IProgressAble
{
    public float timeToExist;
    public float lastTimeToExist;
    public GameObject specialContiniousItem;

    private bool exist = false;

    public MessagePlaneMain.ProgressType progressType;

    public bool Exist
    {
        get
        {
            return exist;
        }
    }

    public override void UseSpecial()
    {
        base.UseSpecial();
        GUIMain.SetUnPause();
        if (exist)
        {
            OnTurnOff();
        }
        TurnOn();
    }

    protected override void TimeReset()
    {
        base.TimeReset();
        // allowToRepeat is held false through a reset; only OnTurnOff turns it back on.
        allowToRepeat = false;
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        // Duration grows linearly, e.g. TimeToExist 10 and TimeToExistAdd 2 give 14 s at level 3.
        timeToExist = XMLTest.GetFloat(name, "TimeToExist") + (levelSpecial - 1) * XMLTest.GetFloat(name, "TimeToExistAdd");
    }

    protected virtual void TurnOn()
    {
        lastTimeToExist = timeToExist;
        MessagePlaneMain.AddProgress(this, icon);
        InvokeRepeating("Timer", 0, 0.1f);
        exist = true;
    }

    protected virtual void Timer()
    {
        // InvokeRepeating runs on scaled time, so dividing by timeScale makes the countdown follow
        // real seconds; at timeScale 0.5 each tick removes 0.2.
        lastTimeToExist -= 0.1f / Time.timeScale;
        MessagePlaneMain.UpdateProgressMain(this);
        if (lastTimeToExist <= 0)
        {
            OnTurnOff();
        }
    }

    public virtual void OnTurnOff()
    {
        // CancelInvoke with no arguments stops every pending invoke on this component, Timer
        // included.
        CancelInvoke();
        MessagePlaneMain.RemoveProgress(this);
        exist = false;
        allowToRepeat = true;
    }

    public override void Clear()
    {
        base.Clear();
        if (exist)
        {
            OnTurnOff();
        }
    }

    protected virtual void DrawLast(Rect rec)
    {
        GUI.Box(new Rect(rec.x, rec.y, rec.width, rec.height), string.Empty);
        // Fill width is the remaining fraction, e.g. 3 of 10 s on a 200-wide rect gives 60.
        GUI.Box(new Rect(rec.x, rec.y, lastTimeToExist / timeToExist * rec.width, rec.height), string.Format("{0:G2}s", lastTimeToExist));
    }

    public float ValueMax
    {
        get { return timeToExist; }
    }

    public float Value
    {
        get { return lastTimeToExist; }
    }

    public MessagePlaneMain.ProgressType ProgressType
    {
        get { return progressType; }
    }
}
