/*
 * Fades an IUIDrawAble's Alpha from its value at construction to toAlpha over the animation
 * length. After the wait, the ThreadAnimation tick drives CurveUpdate, and the end chain runs
 * EndAnimation first, then any end action added here.
 */
using UnityEngine;
using System;

public class AlphaAnimation : ThreadAnimation
{
	IUIDrawAble itransform;
	float toAlpha;
	
	AnimationCurve alphaCurve;
	
	public AlphaAnimation (IUIDrawAble itransform, float toAlpha, float time, float waitTime)
	{
		this.itransform = itransform;
		this.toAlpha = toAlpha;
		length = time;
		this.waitTime = waitTime;
		
		alphaCurve = new AnimationCurve();
		// The start alpha is read now, not when the wait ends, so the first frame writes this
		// value back.
		alphaCurve.AddKey(0, itransform.Alpha);
		alphaCurve.AddKey(length, this.toAlpha);
		
		AnimatedObject = (MonoBehaviour)itransform;
		ThreadAnimationMain.AddIAnimation(this);
	}
	
	public AlphaAnimation (IUIDrawAble itransform, float toAlpha, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itransform = itransform;
		this.toAlpha = toAlpha;
		length = time;
		this.waitTime = waitTime;
		
		alphaCurve = UIAnimation.GetCustomCurve(itransform.Alpha, toAlpha, time, type);
		
		AnimatedObject = (MonoBehaviour)itransform;
		ThreadAnimationMain.AddIAnimation(this);
		OnAnimationEndMethod += end;
		OnAnimationStartMethod += start;
	}

	protected override void CurveUpdate ()
	{
		base.CurveUpdate ();
		if(AnimatedObject == null)
		{
			
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}
		
		itransform.Alpha = alphaCurve.Evaluate(curveTime);
	}
	
	protected override void EndAnimation ()
	{
		// A destroyed Unity target compares equal to null, so the animation unregisters without
		// writing. End actions added after EndAnimation in the chain still run.
		if(AnimatedObject == null)
		{
			
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}
		
		base.EndAnimation ();
		itransform.Alpha = alphaCurve.Evaluate(AniLength);
	}
	
}
