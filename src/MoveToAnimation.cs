/*
 * Moves an IAcceleratable's StartPosition from its value at construction to toMove. Separate x and
 * y curves are built by UIAnimation.GetCustomCurve with the same time and type. After the wait,
 * each tick writes both curves at curveTime, and the end writes their values at AniLength.
 */
using UnityEngine;
using System;

public class MoveToAnimation : ThreadAnimation
{
	IAcceleratable iaccel;
	Vector2 toMove;
	
	AnimationCurve xCurve, yCurve;
	
	public MoveToAnimation (IAcceleratable iaccel, Vector2 toMove, float time, float waitTime, UIAnimation.GUIType type)
	{
		this.iaccel = iaccel;
		this.toMove = toMove;
		length = time;
		this.waitTime = waitTime;

		AnimatedObject = (MonoBehaviour)iaccel;
		
		// The start point is captured now, so a StartPosition change during the wait is
		// overwritten by the first frame.
		xCurve = UIAnimation.GetCustomCurve(iaccel.StartPosition.x, this.toMove.x, time, type);
		yCurve = UIAnimation.GetCustomCurve(iaccel.StartPosition.y, this.toMove.y, time, type);
		
		ThreadAnimationMain.AddIAnimation(this);
	}

	public MoveToAnimation (IAcceleratable iaccel, Vector2 toMove, float time, float waitTime, UIAnimation.GUIType type, Action start, Action end)
	{
		this.iaccel = iaccel;
		this.toMove = toMove;
		length = time;
		this.waitTime = waitTime;
		
		AnimatedObject = (MonoBehaviour)iaccel;
		
		xCurve = UIAnimation.GetCustomCurve(iaccel.StartPosition.x, toMove.x, time, type);
		yCurve = UIAnimation.GetCustomCurve(iaccel.StartPosition.y, toMove.y, time, type);
		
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

		iaccel.StartPosition = new Vector2(xCurve.Evaluate(curveTime), yCurve.Evaluate(curveTime));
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
		iaccel.StartPosition = new Vector2(xCurve.Evaluate(AniLength), yCurve.Evaluate(AniLength));
	}
}
