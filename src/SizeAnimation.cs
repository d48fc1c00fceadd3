/*
 * Resizes an IUITransform from its width and height at construction to toSize, with one curve per
 * axis from UIAnimation.GetCustomCurve. After the wait, each tick writes both curves at curveTime.
 * The end writes their values at AniLength, unless the target was destroyed.
 */
using UnityEngine;
using System;

public class SizeAnimation : ThreadAnimation
{
	IUITransform itransform;
	Vector2 toSize;
	
	AnimationCurve heightCurve, widthCurve;
	
	public SizeAnimation (IUITransform itransform, Vector2 toSize, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.itransform = itransform;
		this.toSize = toSize;
		length = time;
		this.waitTime = waitTime;
		
		AnimatedObject = (MonoBehaviour)itransform;
		
		// Height follows toSize.y and width follows toSize.x, so toSize (200, 50) ends at width
		// 200 and height 50.
		heightCurve = UIAnimation.GetCustomCurve(itransform.Height, this.toSize.y, time, type);
		widthCurve = UIAnimation.GetCustomCurve(itransform.Width, this.toSize.x, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}

	public SizeAnimation (IUITransform itransform, Vector2 toSize, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itransform = itransform;
		this.toSize = toSize;
		length = time;
		this.waitTime = waitTime;
		
		AnimatedObject = (MonoBehaviour)itransform;
		
		heightCurve = UIAnimation.GetCustomCurve(itransform.Height, this.toSize.y, time, type);
		widthCurve = UIAnimation.GetCustomCurve(itransform.Width, this.toSize.x, time, type);
		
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
		itransform.Width = widthCurve.Evaluate(curveTime);
	}
	
	protected override void EndAnimation ()
	{
		// A destroyed Unity target compares equal to null, so the animation unregisters without
		// writing to it.
		if(AnimatedObject == null)
		{
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}
		
		base.EndAnimation ();
		itransform.Height = heightCurve.Evaluate(AniLength);
		itransform.Width = widthCurve.Evaluate(AniLength);
	}
}
