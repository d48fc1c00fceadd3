/*
 * Animates the z component of an IUITransform's Rotation3d from its value at construction to
 * rotateTo, using a curve from UIAnimation.GetCustomCurve. Each tick after the wait writes a
 * vector that keeps the current y, sets x to 0 and takes z from the curve; the end writes the
 * value at AniLength.
 */
using UnityEngine;
using System;

public class RotationYToAnimation : ThreadAnimation
{
	IUITransform itrans;
	
	AnimationCurve rotateCurve;
	
	public RotationYToAnimation (IUITransform itrans, float rotateTo, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.itrans = itrans;
		length = time;
		this.waitTime = waitTime;
		AnimatedObject = (MonoBehaviour)itrans;

		// The start value is the current z, read at construction rather than when the wait ends.
		rotateCurve = UIAnimation.GetCustomCurve(itrans.Rotation3d.z, rotateTo, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}
	
	public RotationYToAnimation (IUITransform itrans, float rotateTo, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itrans = itrans;
		length = time;
		this.waitTime = waitTime;
		AnimatedObject = (MonoBehaviour)itrans;
		
		rotateCurve = UIAnimation.GetCustomCurve(itrans.Rotation3d.z, rotateTo, time, type);
		
		OnAnimationEndMethod += end;
		OnAnimationStartMethod += start;
		ThreadAnimationMain.AddIAnimation(this);
	}
	
	protected override void CurveUpdate ()
	{
		base.CurveUpdate ();
		if(AnimatedObject == null)
		{
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}

		// Every frame resets any x rotation on the target to 0.
		itrans.Rotation3d = new Vector3(0f, itrans.Rotation3d.y,
			rotateCurve.Evaluate(curveTime));
	}
	
	protected override void EndAnimation ()
	{
		if(AnimatedObject == null)
		{
			ThreadAnimationMain.RemoveIAnimation(this);
			return;
		}
		
		base.EndAnimation ();
		itrans.Rotation3d = new Vector3(0f, itrans.Rotation3d.y, 
			rotateCurve.Evaluate(AniLength));
	}
}
