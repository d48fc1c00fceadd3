/*
 * Base for timed tasks that subclasses register with ThreadAnimationMain. FixedTick counts off
 * waitTime, then on each tick calls CurveUpdate and, once curveTime reaches AniLength, fires the
 * end chain, whose first entry is EndAnimation.
 */
using UnityEngine;
using System;

public class ThreadAnimation : IAnimation
{
	protected float curveTime = 0f, length = 0f;
	protected MonoBehaviour obj;
	protected float waitTime;
	protected bool passWaitTime;
	
	protected Action OnAnimationEndMethod = ()=>{};
	protected Action OnAnimationStartMethod = ()=>{};

	public ThreadAnimation ()
	{
		OnAnimationEndMethod += EndAnimation;
	}
	
	public float CurrentAnimationTime
	{
		get{ return curveTime; }
	}
	
	public float AniLength
	{
		get{ return length; }
	}
	
	/// <summary>
	/// With waitTime 0.5 and delta 0.2, curveTime reaches 0.2, 0.4, then 0.6, which resets it to 0
	/// with no frame. The next tick fires start and CurveUpdate at 0.
	/// </summary>
	public virtual void FixedTick (float delta)
	{
		if(!passWaitTime)
		{
			curveTime += delta;
			if(curveTime >= waitTime)
			{
				curveTime = 0f;
				passWaitTime = true;
			}
		}
		else
		{
			if(curveTime == 0f)
				OnAnimationStart();
			CurveUpdate();
			if(curveTime >= AniLength)
				OnAnimationEnd();
			curveTime += delta;
		}
	}
	
	public Action OnAnimationEnd
	{
		get{ return OnAnimationEndMethod; }
		set{ OnAnimationEndMethod = value; }
	}
	
	public Action OnAnimationStart
	{
		get{ return OnAnimationStartMethod; }
		set{ OnAnimationStartMethod = value; }
	}
	
	protected virtual void EndAnimation ()
	{
		ThreadAnimationMain.RemoveIAnimation (this);
	}
	
	protected virtual void CurveUpdate ()
	{
		
	}
	
	public MonoBehaviour AnimatedObject{
		get{ return obj; }
		set{ obj = value; }
	}
	
	public float WaitTime{
		get{ return waitTime; }
	}
	
	public bool IsWaitTimePassed{
		get{ return passWaitTime; }
	}
}
