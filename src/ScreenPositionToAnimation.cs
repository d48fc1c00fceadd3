/*
 * Moves an IUITransform's ScreenPosition from its value at construction to toMove, with separate x
 * and y curves from UIAnimation.GetCustomCurve sharing the same time and type. After the wait,
 * each tick writes both curves at curveTime. The end writes their values at AniLength, unless the
 * target was destroyed.
 */
using UnityEngine;
using System;

public class ScreenPositionToAnimation : ThreadAnimation
{
	IUITransform itransform;
	Vector2 toMove;
	
	AnimationCurve xCurve, yCurve;
	
	public ScreenPositionToAnimation (IUITransform itrans, Vector2 toMove, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.itransform = itrans;
		this.toMove = toMove;
		length = time;
		this.waitTime = waitTime;
		AnimatedObject = (MonoBehaviour)itransform;
		
		// The start point is captured here, so a position change during the wait is overwritten by
		// the first frame.
		xCurve = UIAnimation.GetCustomCurve(itrans.ScreenPosition.x, this.toMove.x, time, type);
		yCurve = UIAnimation.GetCustomCurve(itrans.ScreenPosition.y, this.toMove.y, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}
	
	public ScreenPositionToAnimation (IUITransform itrans, Vector2 toMove, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.itransform = itrans;
		this.toMove = toMove;
		length = time;
		this.waitTime = waitTime;
		AnimatedObject = (MonoBehaviour)itrans;
		
		xCurve = UIAnimation.GetCustomCurve(itrans.ScreenPosition.x, this.toMove.x, time, type);
		yCurve = UIAnimation.GetCustomCurve(itrans.ScreenPosition.y, this.toMove.y, time, type);
		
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
		
		itransform.ScreenPosition = new Vector2(xCurve.Evaluate(curveTime), yCurve.Evaluate(curveTime));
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
		// Evaluates at AniLength itself, because the last CurveUpdate ran at a curveTime that may
		// lie past it.
		itransform.ScreenPosition = new Vector2(xCurve.Evaluate(AniLength), yCurve.Evaluate(AniLength));
	}
}
