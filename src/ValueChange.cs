/*
 * Calls the progress action on every tick after the wait, with start and end added to the base
 * chains; progress must be non-null.
 */
using UnityEngine;
using System;

public class ValueChange : ThreadAnimation
{
	/// <summary>
    /// Changes smoothly the value of any variable. 
	/// </summary>
	/// 
	Action progressFunc;
	public ValueChange (float waitTime, float time, Action start, Action end, Action progress)
	{
		this.waitTime = waitTime;
		length = time;
		OnAnimationEnd += end;
		OnAnimationStart += start;
		ThreadAnimationMain.AddIAnimation (this);
		progressFunc = progress;
	}

	protected override void CurveUpdate ()
	{
		progressFunc();
	}
}
