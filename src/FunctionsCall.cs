using UnityEngine;
using System;

/// <summary>
/// Functions call. Invokes a function at zero, some time later and again some function. 
/// </summary>
public class FunctionsCall : ThreadAnimation
{
	
	/// <summary>
	/// start runs when waitTime has passed; end runs time seconds after that.
	/// </summary>
	public FunctionsCall (float waitTime, float time, Action start, Action end)
	{
		this.waitTime = waitTime;
		length = time;
		OnAnimationEnd += end;
		OnAnimationStart += start;
		ThreadAnimationMain.AddIAnimation (this);
	}
	
	/// <summary>
	/// Calls func once, time seconds after creation, with no wait phase.
	/// </summary>
	public FunctionsCall (float time, Action func)
	{
		waitTime = 0;
		length = time;
		OnAnimationEnd += func;
		ThreadAnimationMain.AddIAnimation (this);
	}
}
