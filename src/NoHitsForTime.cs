/*
 * Defense mission to avoid any hit during a 20 second countdown, shown as a blue progress bar
 * through MessagePlaneMain. Proccess counts time down each frame and completes the task when it
 * reaches zero. Any event passed to HandleTaskEvent while the task is pending fails it. Value and
 * ValueMax give the bar the remaining and total seconds.
 */
using UnityEngine;

public class NoHitsForTime : DefenseTask,IProgressAble {
	float time;
	float timeLast;
	
	public NoHitsForTime(string keyName) : base(keyName)
	{
		timeLast = time = 20f;
		description = StarMain.instance.noHitsForTime;
		MessagePlaneMain.AddProgress(this,StarMain.instance.defenseTaskTexture);
		Hide();
	}
	public override void Hide ()
	{
		MessagePlaneMain.SetVisible(this,false);
	}
	public override void Show ()
	{
		MessagePlaneMain.SetVisible(this,true);
	}
	public override void Proccess ()
	{
		time-=Time.deltaTime;
		MessagePlaneMain.UpdateProgressMain(this);
		if(time<=0&&completed==Stage.WaitForComplete)
		{
			Complete();
			StarMain.PlayComplete(iconMessage);
			MessagePlaneMain.RemoveProgress(this);
		}
	}
	public override void HandleTaskEvent (object obj)
	{
		if(completed==Stage.WaitForComplete)
		{
			Failed();
			StarMain.PlayFailed(iconMessage);
			MessagePlaneMain.RemoveProgress(this);
		}
	}
	public override void Reset ()
	{
		
		base.Reset ();
		time = timeLast;
		// The bar is refreshed, then registered again from scratch and hidden, so after a reset it
		// starts hidden at full time.
		MessagePlaneMain.UpdateProgressMain(this);
		MessagePlaneMain.RemoveProgress(this);
		MessagePlaneMain.AddProgress(this, StarMain.instance.defenseTaskTexture);
		Hide();
	}
	public override void Check ()
	{
		base.Check ();
		MessagePlaneMain.RemoveProgress(this);
	}
	public override void Remove ()
	{
		base.Remove ();
		MessagePlaneMain.RemoveProgress(this);
	}
	
	public float Value {
		get {
			return time;
		}
	}
	
	public float ValueMax {
		get {
			return timeLast;
		}
	}
	
	public MessagePlaneMain.ProgressType ProgressType {
		get {
			return MessagePlaneMain.ProgressType.Blue;
		}
	}
}
