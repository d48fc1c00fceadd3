/*
 * Animates an IUITransform's Height from its value at construction to toHeight along the curve
 * that UIAnimation.GetCustomCurve builds for the type. After the wait, each tick writes the curve
 * at curveTime, and the end writes its value at AniLength.
 */
using UnityEngine;
using System;

public class HeightAnimation : ThreadAnimation
{
	IUITransform itransform;
	float toHeight;
	
	AnimationCurve heightCurve;

	public HeightAnimation (IUITransform itransform, float toHeight, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.itransform = itransform;
		this.toHeight = toHeight;
		length = time;
		this.waitTime = waitTime;

		AnimatedObject = (MonoBehaviour)itransform;
		
		// The start height is captured here, so a height change during the wait is overwritten by
		// the first frame.
		heightCurve = UIAnimation.GetCustomCurve(itransform.Height, this.toHeight, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}

	public HeightAnimation (IUITransform itransform, float toHeight, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itransform = itransform;
		this.toHeight = toHeight;
		length = time;
		this.waitTime = waitTime;
		
		AnimatedObject = (MonoBehaviour)itransform;
		
		heightCurve = UIAnimation.GetCustomCurve(itransform.Height, this.toHeight, time, type);
		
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

		itransform.Height = heightCurve.Evaluate(curveTime);	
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
		// This writes the value at exactly AniLength, because the last CurveUpdate ran at a
		// curveTime at or past it.
		itransform.Height = heightCurve.Evaluate(AniLength);
	}
}
