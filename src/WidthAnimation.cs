/*
 * Animates an IUITransform's Width from its value at construction to toWidth along the curve that
 * UIAnimation.GetCustomCurve builds for the type. After the wait, each tick writes the curve at
 * curveTime, and the end writes its value at AniLength.
 */
using UnityEngine;
using System;

public class WidthAnimation : ThreadAnimation
{
	IUITransform itransform;
	float toWidth;
	
	AnimationCurve widthCurve;
	
	public WidthAnimation (IUITransform itransform, float toWidth, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.itransform = itransform;
		this.toWidth = toWidth;
		length = time;
		this.waitTime = waitTime;

		AnimatedObject = (MonoBehaviour)itransform;
		
		// The start width is captured now, so a width change during the wait is overwritten by the
		// first frame.
		widthCurve = UIAnimation.GetCustomCurve(itransform.Width, this.toWidth, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}

	public WidthAnimation (IUITransform itransform, float toWidth, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itransform = itransform;
		this.toWidth = toWidth;
		length = time;
		this.waitTime = waitTime;
		
		AnimatedObject = (MonoBehaviour)itransform;
		
		widthCurve = UIAnimation.GetCustomCurve(itransform.Width, this.toWidth, time, type);
		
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

		itransform.Width = widthCurve.Evaluate(curveTime);	
	}
	
	protected override void EndAnimation ()
	{
		// A destroyed Unity target compares equal to null, so the animation only unregisters and
		// skips the final write.
		if(AnimatedObject == null)
		{
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}
		
		base.EndAnimation ();
		itransform.Width = widthCurve.Evaluate(AniLength);
	}
}
