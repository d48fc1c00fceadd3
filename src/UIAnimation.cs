/*
 * Schedules callbacks through coroutines on a MonoBehaviour, and builds alpha, size, position,
 * rotation and move animations for UI interfaces, plus the easing curves behind them. Each
 * scheduling helper starts a coroutine on the given MonoBehaviour, so StopAllCalls ends all of
 * them at once. Some helpers time themselves with Time.realtimeSinceStartup and ignore
 * Time.timeScale, while others use WaitForSeconds or Time.deltaTime and follow it. The animation
 * overloads fill in a zero wait, an easing type and no-op start and end delegates, then pass
 * everything to a full overload or constructor. The FromTo variants write the from value onto the
 * target at call time before building the animation. GetCustomCurve turns a GUIType into an
 * AnimationCurve keyed from 0 to time.
 */
using System;
using UnityEngine;
using System.Collections;

public static class UIAnimation
{
	/// <summary>
	/// Normal is 0, so default(GUIType) means Normal. DoubleClick has no case of its own in
	/// GetCustomCurve and gets the plain two-key curve.
	/// </summary>
	public enum GUIType : byte
	{
		Slowing = 1,
		Accelerating = 2,
		PingPong = 3,
		Normal = 0,
		Damper = 4,
		Bounce = 5,
		DoubleClick = 6,
		ShowAndHide = 7,
		DamperSlow = 8
	}

	public static int sleepTime = 30;

	/// <summary>
	/// Polls realtimeSinceStartup once per frame, so func runs on the first frame at or after the
	/// deadline even when timeScale is 0. With a delay of 0 or less the loop is skipped, and func
	/// runs synchronously inside StartCoroutine, before DoRealDelayCall returns.
	/// </summary>
	private static IEnumerator trueDelayCall(Action func, float delay)
	{
		float pauseNeedTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < pauseNeedTime)
		{
			yield return 0;
		}
		func();
	}

	public static void DoRealDelayCall(this MonoBehaviour mono, Action func, float delay)
	{
		mono.StartCoroutine(trueDelayCall(func, delay));
	}

	public static void DoRealCallsDelayed(this MonoBehaviour mono, Action func, float delay)
	{
		mono.StartCoroutine(realtimeCallsDelayed(func, delay));
	}

	/// <summary>
	/// Loops forever. func runs at once, synchronously inside StartCoroutine, and then the wait
	/// flag holds it off until delay real seconds pass. The flag is cleared on the first frame past
	/// the deadline, and func runs on the frame after that, so each gap is the delay plus one or
	/// two frames. Example: delay 1 at 60 fps gives calls about 1.02 to 1.03 s apart. Only stopping
	/// coroutines on the MonoBehaviour ends it.
	/// </summary>
	private static IEnumerator realtimeCallsDelayed(Action func, float delay)
	{
		float needTime = 0f;
		bool wait = false;
		while (true)
		{
			if (!wait)
			{
				func();
				wait = true;
				needTime = Time.realtimeSinceStartup + delay;
			}
			else if (Time.realtimeSinceStartup >= needTime)
			{
				wait = false;
			}
			yield return 0;
		}
	}

	/// <summary>
	/// The window is checked before each wait, not after it, so the last call can land past time.
	/// Example: time 1, delay 0.4 gives calls at about 0.4, 0.8 and 1.2 real seconds, because the
	/// check at 0.8 still passes. endCall then runs once.
	/// </summary>
	private static IEnumerator trueCallsWithDelayForTime(Action funcDelayCall, Action endCall, float delay, float time)
	{
		float timeNeed = Time.realtimeSinceStartup + time;
		while (Time.realtimeSinceStartup <= timeNeed)
		{
			float delayNeed = Time.realtimeSinceStartup + delay;
			while (Time.realtimeSinceStartup < delayNeed)
			{
				yield return 0;
			}
			funcDelayCall();
		}
		endCall();
	}

	/// <summary>
	/// Argument order is the repeated action, then the final action, then the gap, then the total
	/// window, all in real seconds.
	/// </summary>
	public static void RealUpdate(this MonoBehaviour mono, Action funcDelayed, Action endFunc, float delay, float time)
	{
		mono.StartCoroutine(trueCallsWithDelayForTime(funcDelayed, endFunc, delay, time));
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so unlike trueDelayCall this does not fire while
	/// timeScale is 0. Its first yield comes before func, so func never runs synchronously.
	/// </summary>
	private static IEnumerator delayCall(Action func, float delay)
	{
		yield return new WaitForSeconds(delay);
		func();
	}

	public static void DoCall(this MonoBehaviour mono, Action func, float delay)
	{
		mono.StartCoroutine(delayCall(func, delay));
	}

	/// <summary>
	/// Stops every coroutine on this MonoBehaviour, including ones that were not started through
	/// these helpers.
	/// </summary>
	public static void StopAllCalls(this MonoBehaviour mono)
	{
		mono.StopAllCoroutines();
	}

	/// <summary>
	/// Runs one action per frame, in array order. See frameCalls for timing.
	/// </summary>
	public static void MakeCallEachFrame(this MonoBehaviour mono, params Action[] funcs)
	{
		mono.StartCoroutine(frameCalls(funcs));
	}

	/// <summary>
	/// The first call happens immediately. Later calls are spaced by delay seconds of scaled time,
	/// not by frames, and the loop never exits on its own.
	/// </summary>
	public static void DoCallsEveryFrame(this MonoBehaviour mono, Action func, float delay)
	{
		mono.StartCoroutine(doCalls(func, delay));
	}

	public static void DoFuncEveryFrame(this MonoBehaviour mono, Action func)
	{
		mono.StartCoroutine(doFuncEveryFrame(func));
	}

	/// <summary>
	/// func runs synchronously on the first step, then once after each frame's end, without limit.
	/// </summary>
	private static IEnumerator doFuncEveryFrame(Action func)
	{
		while (true)
		{
			func();
			yield return new WaitForEndOfFrame();
		}
	}

	private static IEnumerator doCalls(Action func, float delay)
	{
		while (true)
		{
			func();
			yield return new WaitForSeconds(delay);
		}
	}

	/// <summary>
	/// The wait comes before each call, so the first action runs at the end of the current frame
	/// rather than synchronously. Three actions take three frame ends. An empty array finishes
	/// without calling anything.
	/// </summary>
	private static IEnumerator frameCalls(params Action[] funcs)
	{
		int i = 0;
		while (i < funcs.Length)
		{
			yield return new WaitForEndOfFrame();
			funcs[i]();
			i++;
		}
	}

	public static void MakeCallsDelay(this MonoBehaviour mono, Action func, float delay, float time)
	{
		mono.StartCoroutine(delayCalls(func, delay, time));
	}

	/// <summary>
	/// Elapsed time is tracked by adding delay after each call, not by reading a clock. This gives
	/// about time / delay calls, rounded up, in scaled seconds. Example: time 1, delay 0.3 runs
	/// func at 0, 0.3, 0.6 and 0.9, four calls in all. A time of 0 or less calls nothing.
	/// </summary>
	private static IEnumerator delayCalls(Action func, float delay, float time)
	{
		float temp = 0f;
		while (temp < time)
		{
			func();
			temp += delay;
			yield return new WaitForSeconds(delay);
		}
	}

	public static void NewUpdate(this MonoBehaviour mono, Action start, Action end, Action progress, float time)
	{
		mono.StartCoroutine(valueChange(start, end, progress, time));
	}

	/// <summary>
	/// start and the first progress run synchronously inside StartCoroutine. deltaTime is added
	/// after each progress, and end runs once the sum reaches time. Example: time 0.04 at 60 fps
	/// calls progress at sums 0, 0.0167 and 0.0333, then calls end at 0.05. A time of 0 or less
	/// calls start and then end, with no progress.
	/// </summary>
	private static IEnumerator valueChange(Action start, Action end, Action progress, float time)
	{
		start();
		float temp = 0f;
		while (temp < time)
		{
			progress();
			temp += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		end();
	}

	/// <summary>
	/// Alpha overloads default to GUIType.Normal, while the width, height, size and move defaults
	/// use Slowing.
	/// </summary>
	public static IAnimation AlphaTo(this IUIDrawAble itransform, float toAlpha, float time, float waitTime, Action start, Action end)
	{
		return itransform.AlphaTo(toAlpha, time, waitTime, GUIType.Normal, start, end);
	}

	public static IAnimation AlphaTo(this IUIDrawAble itransform, float toAlpha, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new AlphaAnimation(itransform, toAlpha, time, waitTime, type, start, end);
	}

	/// <summary>
	/// No-op delegates are passed instead of null for start and end.
	/// </summary>
	public static IAnimation AlphaTo(this IUIDrawAble itransform, float toAlpha, float time)
	{
		return itransform.AlphaTo(toAlpha, time, 0f, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation AlphaTo(this IUIDrawAble itransform, float toAlpha, float time, float waitTime)
	{
		return itransform.AlphaTo(toAlpha, time, waitTime, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation AlphaTo(this IUIDrawAble itransform, float toAlpha, float time, Action start, Action end)
	{
		return itransform.AlphaTo(toAlpha, time, 0f, start, end);
	}

	public static IAnimation AlphaFromTo(this IUIDrawAble itransform, float fromAlpha, float toAlpha, float time, float waitTime, Action start, Action end)
	{
		return itransform.AlphaFromTo(fromAlpha, toAlpha, time, waitTime, GUIType.Normal, start, end);
	}

	/// <summary>
	/// fromAlpha is written right away at call time, not when the animation begins after waitTime.
	/// </summary>
	public static IAnimation AlphaFromTo(this IUIDrawAble itransform, float fromAlpha, float toAlpha, float time, float waitTime, GUIType type, Action start, Action end)
	{
		itransform.Alpha = fromAlpha;
		return new AlphaAnimation(itransform, toAlpha, time, waitTime, type, start, end);
	}

	public static IAnimation AlphaFromTo(this IUIDrawAble itransform, float fromAlpha, float toAlpha, float time)
	{
		return itransform.AlphaFromTo(fromAlpha, toAlpha, time, 0f, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation AlphaFromTo(this IUIDrawAble itransform, float fromAlpha, float toAlpha, float time, float waitTime)
	{
		return itransform.AlphaFromTo(fromAlpha, toAlpha, time, waitTime, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation AlphaFromTo(this IUIDrawAble itransform, float fromAlpha, float toAlpha, float time, Action start, Action end)
	{
		return itransform.AlphaFromTo(fromAlpha, toAlpha, time, 0f, start, end);
	}

	/// <summary>
	/// Every ScreenPositionTo overload requires the caller to choose an easing type.
	/// </summary>
	public static IAnimation ScreenPositionTo(this IUITransform itransform, Vector2 toMove, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new ScreenPositionToAnimation(itransform, toMove, time, waitTime, type, start, end);
	}

	public static IAnimation ScreenPositionTo(this IUITransform itransform, Vector2 toMove, float time, GUIType type)
	{
		return itransform.ScreenPositionTo(toMove, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	/// <summary>
	/// The from position is written immediately. The animation itself is the same one
	/// ScreenPositionTo builds.
	/// </summary>
	public static IAnimation ScreenPositionFromTo(this IUITransform itransform, Vector2 fromMove, Vector2 toMove, float time, float waitTime, GUIType type, Action start, Action end)
	{
		itransform.ScreenPosition = fromMove;
		return new ScreenPositionToAnimation(itransform, toMove, time, waitTime, type, start, end);
	}

	public static IAnimation ScreenPositionFromTo(this IUITransform itransform, Vector2 fromMove, Vector2 toMove, float time, float waitTime, GUIType type)
	{
		return itransform.ScreenPositionFromTo(fromMove, toMove, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthTo(this IUITransform itransform, float toWidth, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new WidthAnimation(itransform, toWidth, time, waitTime, type, start, end);
	}

	/// <summary>
	/// Width defaults to GUIType.Slowing with zero wait.
	/// </summary>
	public static IAnimation WidthTo(this IUITransform itransform, float toWidth, float time)
	{
		return itransform.WidthTo(toWidth, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthTo(this IUITransform itransform, float toWidth, float time, float waitTime)
	{
		return itransform.WidthTo(toWidth, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthTo(this IUITransform itransform, float toWidth, float time, GUIType type)
	{
		return itransform.WidthTo(toWidth, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthTo(this IUITransform itransform, float toWidth, float time, float waitTime, GUIType type)
	{
		return itransform.WidthTo(toWidth, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthFromTo(this IUITransform itransform, float fromWidth, float toWidth, float time, float waitTime, GUIType type, Action start, Action end)
	{
		// The width is set now. The animation then runs from this value to toWidth.
		itransform.Width = fromWidth;
		return new WidthAnimation(itransform, toWidth, time, waitTime, type, start, end);
	}

	public static IAnimation WidthFromTo(this IUITransform itransform, float fromWidth, float toWidth, float time)
	{
		return itransform.WidthFromTo(fromWidth, toWidth, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthFromTo(this IUITransform itransform, float fromWidth, float toWidth, float time, float waitTime)
	{
		return itransform.WidthFromTo(fromWidth, toWidth, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthFromTo(this IUITransform itransform, float fromWidth, float toWidth, float time, GUIType type)
	{
		return itransform.WidthFromTo(fromWidth, toWidth, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation WidthFromTo(this IUITransform itransform, float fromWidth, float toWidth, float time, float waitTime, GUIType type)
	{
		return itransform.WidthFromTo(fromWidth, toWidth, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation SizeTo(this IUITransform itransform, Vector2 toSize, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new SizeAnimation(itransform, toSize, time, waitTime, type, start, end);
	}

	public static IAnimation SizeTo(this IUITransform itransform, Vector2 toSize, float time, float waitTime, GUIType type)
	{
		return itransform.SizeTo(toSize, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation SizeFromTo(this IUITransform itransform, Vector2 fromSize, Vector2 toSize, float time, float waitTime, GUIType type, Action start, Action end)
	{
		// Width and height are written as two separate assignments before SizeAnimation is
		// created.
		itransform.Width = fromSize.x;
		itransform.Height = fromSize.y;
		return new SizeAnimation(itransform, toSize, time, waitTime, type, start, end);
	}

	public static IAnimation SizeFromTo(this IUITransform itransform, Vector2 fromSize, Vector2 toSize, float time, float waitTime)
	{
		return itransform.SizeFromTo(fromSize, toSize, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightTo(this IUITransform itransform, float toHeight, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new HeightAnimation(itransform, toHeight, time, waitTime, type, start, end);
	}

	public static IAnimation HeightTo(this IUITransform itransform, float toHeight, float time)
	{
		return itransform.HeightTo(toHeight, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightTo(this IUITransform itransform, float toHeight, float time, float waitTime)
	{
		return itransform.HeightTo(toHeight, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightTo(this IUITransform itransform, float toHeight, float time, GUIType type)
	{
		return itransform.HeightTo(toHeight, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightTo(this IUITransform itransform, float toHeight, float time, float waitTime, GUIType type)
	{
		return itransform.HeightTo(toHeight, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightFromTo(this IUITransform itransform, float fromHeight, float toHeight, float time, float waitTime, GUIType type, Action start, Action end)
	{
		// The height is set now, before any wait or animation step.
		itransform.Height = fromHeight;
		return new HeightAnimation(itransform, toHeight, time, waitTime, type, start, end);
	}

	public static IAnimation HeightFromTo(this IUITransform itransform, float fromHeight, float toHeight, float time)
	{
		return itransform.HeightFromTo(fromHeight, toHeight, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightFromTo(this IUITransform itransform, float fromHeight, float toHeight, float time, float waitTime)
	{
		return itransform.HeightFromTo(fromHeight, toHeight, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightFromTo(this IUITransform itransform, float fromHeight, float toHeight, float time, GUIType type)
	{
		return itransform.HeightFromTo(fromHeight, toHeight, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation HeightFromTo(this IUITransform itransform, float fromHeight, float toHeight, float time, float waitTime, GUIType type)
	{
		return itransform.HeightFromTo(fromHeight, toHeight, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation RotateFromTo(this IUITransform itrans, float from, float rotateTo, float time, float waitTime, GUIType type, Action start, Action end)
	{
		// Replaces the whole Rotation3d with (0, 0, from), so any existing x or y rotation is
		// reset to zero before RotateTo builds the animation.
		itrans.Rotation3d = new Vector3(0f, 0f, from);
		return itrans.RotateTo(rotateTo, time, waitTime, type, start, end);
	}

	public static IAnimation RotateTo(this IUITransform itrans, float rotateTo, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new RotationYToAnimation(itrans, rotateTo, time, waitTime, type, start, end);
	}

	public static IAnimation RotateTo(this IUITransform itrans, float rotateTo, float time, GUIType type)
	{
		return itrans.RotateTo(rotateTo, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveTo(this IAcceleratable iaccel, Vector2 toPosition, float time, float waitTime, GUIType type, Action start, Action end)
	{
		return new MoveToAnimation(iaccel, toPosition, time, waitTime, type, start, end);
	}

	public static IAnimation MoveTo(this IAcceleratable iaccel, Vector2 toPosition, float time)
	{
		return iaccel.MoveTo(toPosition, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveTo(this IAcceleratable iaccel, Vector2 toPosition, float time, float waitTime)
	{
		return iaccel.MoveTo(toPosition, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveTo(this IAcceleratable iaccel, Vector2 toPosition, float time, GUIType type)
	{
		return iaccel.MoveTo(toPosition, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveTo(this IAcceleratable iaccel, Vector2 toPosition, float time, float waitTime, GUIType type)
	{
		return iaccel.MoveTo(toPosition, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveFromTo(this IAcceleratable iaccel, Vector2 fromPosition, Vector2 toPosition, float time, float waitTime, GUIType type, Action start, Action end)
	{
		// fromPosition goes into StartPosition, then the same MoveToAnimation that MoveTo builds
		// is created.
		iaccel.StartPosition = fromPosition;
		return new MoveToAnimation(iaccel, toPosition, time, waitTime, type, start, end);
	}

	public static IAnimation MoveFromTo(this IAcceleratable iaccel, Vector2 fromPosition, Vector2 toPosition, float time)
	{
		return iaccel.MoveFromTo(fromPosition, toPosition, time, 0f, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveFromTo(this IAcceleratable iaccel, Vector2 fromPosition, Vector2 toPosition, float time, float waitTime)
	{
		return iaccel.MoveFromTo(fromPosition, toPosition, time, waitTime, GUIType.Slowing, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveFromTo(this IAcceleratable iaccel, Vector2 fromPosition, Vector2 toPosition, float time, GUIType type)
	{
		return iaccel.MoveFromTo(fromPosition, toPosition, time, 0f, type, delegate
		{
		}, delegate
		{
		});
	}

	public static IAnimation MoveFromTo(this IAcceleratable iaccel, Vector2 fromPosition, Vector2 toPosition, float time, float waitTime, GUIType type)
	{
		return iaccel.MoveFromTo(fromPosition, toPosition, time, waitTime, type, delegate
		{
		}, delegate
		{
		});
	}

	/// <summary>
	/// Every case except PingPong first keys start at 0 and end at time, then places extra keys
	/// using values read from that two-key curve. AnimationCurve.AddKey does not add a key at a
	/// time that already has one, so a time of 0 leaves only the first key.
	/// </summary>
	public static AnimationCurve GetCustomCurve(float start, float end, float time, GUIType type)
	{
		AnimationCurve animationCurve = new AnimationCurve();
		switch (type)
		{
		case GUIType.Normal:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			break;
		}
		case GUIType.Accelerating:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			// The midpoint gets the value the two-key curve had at one quarter. The first half
			// therefore lags, and the second half covers more ground.
			animationCurve.AddKey(time * 0.5f, animationCurve.Evaluate(time * 0.25f));
			break;
		}
		case GUIType.Slowing:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			// Both values are read before either new key is added, so each comes from the plain
			// two-key curve. At 35% of time the curve already shows its 70% value, and at 70% it
			// shows its 95% value, which front-loads the motion. Adding the first key before
			// reading the second value would change the result.
			float[] keyValues = new float[4]
			{
				animationCurve.Evaluate(time * 0.7f),
				animationCurve.Evaluate(time * 0.95f),
				0f,
				0f
			};
			animationCurve.AddKey(time * 0.35f, keyValues[0]);
			animationCurve.AddKey(time * 0.7f, keyValues[1]);
			break;
		}
		case GUIType.Damper:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			float firstKeyFraction = 0.6f;
			float secondKeyFraction = 0.8f;
			float thirdKeyFraction = 0.9f;
			float firstSwing = 0.05f;
			float secondSwing = -0.03f;
			float thirdSwing = 0.01f;
			// Evaluate(time) is always end, because the end key sits at time. Swings are end plus
			// a fraction of (end - start) / time, so a shorter duration gives larger overshoots.
			// Example: start 0, end 100, time 0.5 gives keys of 110, 94 and 102.
			animationCurve.AddKey(time * firstKeyFraction, animationCurve.Evaluate(time) + firstSwing * (end - start) / time);
			animationCurve.AddKey(time * secondKeyFraction, animationCurve.Evaluate(time) + secondSwing * (end - start) / time);
			animationCurve.AddKey(time * thirdKeyFraction, animationCurve.Evaluate(time) + thirdSwing * (end - start) / time);
			break;
		}
		case GUIType.Bounce:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			// The curve reaches end at 60% of time, then dips back toward start twice. Example:
			// start 0, end 1, time 1 gives values 1, 0.95, 1 and 0.98 at 0.6, 0.7, 0.8 and 0.9.
			animationCurve.AddKey(time * 0.6f, animationCurve.Evaluate(time));
			animationCurve.AddKey(time * 0.7f, animationCurve.Evaluate(time) - 0.05f * (end - start) / time);
			animationCurve.AddKey(time * 0.8f, animationCurve.Evaluate(time));
			animationCurve.AddKey(time * 0.9f, animationCurve.Evaluate(time) - 0.02f * (end - start) / time);
			break;
		}
		case GUIType.ShowAndHide:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			// shoulder is read from the two-key curve before the inner keys exist. It is used on
			// the rise at 10% and again on the fall at 90%.
			float shoulder = animationCurve.Evaluate(time * 0.8f);
			animationCurve.AddKey(time * 0.1f, shoulder);
			animationCurve.AddKey(time * 0.15f, end);
			animationCurve.AddKey(time * 0.25f, end);
			animationCurve.AddKey(time * 0.5f, end);
			animationCurve.AddKey(time * 0.75f, end);
			animationCurve.AddKey(time * 0.85f, end);
			animationCurve.AddKey(time * 0.9f, shoulder);
			// Keys stay sorted by time, so the last index is the end key at time. AddKey will not
			// replace an existing key, so that key is removed first and re-added with start, which
			// makes the curve return to its initial value.
			animationCurve.RemoveKey(animationCurve.keys.Length - 1);
			animationCurve.AddKey(time, start);
			break;
		}
		case GUIType.DamperSlow:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			float slowFirstKeyFraction = 0.6f;
			float slowSecondKeyFraction = 0.8f;
			float slowThirdKeyFraction = 0.9f;
			float slowFirstSwing = 0.025f;
			float slowSecondSwing = -0.015f;
			float slowThirdSwing = 0.005f;
			// Same shape as Damper with half the swing. Example: start 0, end 100, time 0.5 gives
			// 105, 97 and 101.
			animationCurve.AddKey(time * slowFirstKeyFraction, animationCurve.Evaluate(time) + slowFirstSwing * (end - start) / time);
			animationCurve.AddKey(time * slowSecondKeyFraction, animationCurve.Evaluate(time) + slowSecondSwing * (end - start) / time);
			animationCurve.AddKey(time * slowThirdKeyFraction, animationCurve.Evaluate(time) + slowThirdSwing * (end - start) / time);
			break;
		}
		case GUIType.PingPong:
		{
			// The peak is at half time, and the curve ends back at start, so the final value
			// equals the initial one.
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time * 0.5f, end);
			animationCurve.AddKey(time, start);
			break;
		}
		// Reached by DoubleClick and any value outside the named members.
		default:
		{
			animationCurve.AddKey(0f, start);
			animationCurve.AddKey(time, end);
			break;
		}
		}
		return animationCurve;
	}
}
