/*
 * Attack mission to kill a number of units with one randomly chosen bought special. Each event
 * whose text equals the special's name counts one kill, and the count is shown as times/timesNeed.
 * timesNeed is 10% of the curve's unit count for the level, truncated, with a floor of 1: 37 units
 * give 3, and 5 units give 1.
 */
using UnityEngine;

public class SpecialKill: AttackTask {
	int timesNeed;
	int times;
	Special special;
	float percentOfUnits = 0.1f;
	private static int[] idxs = { 0,1,3,5,6,8,9,12 };
    public SpecialKill(string keyName)
		: base(keyName)
	{
		// units on this level if kill all
		timesNeed = (int)Mathf.Clamp(Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber
		                                                               + Level.instance.DifficultyLevelAdd) * percentOfUnits, 
		                             1f, float.MaxValue);
		// Same wrapping search as in DestroyOneUnitBySpecial: walk from a random slot until a
		// bought special is found.
		int randIdx = Random.Range(0, idxs.Length);
		do
		{
			
			special = SpecialsLogic.instance.specials[idxs[randIdx]];
			randIdx = (++randIdx)%idxs.Length;
		}while(!special.bought);
		times = 0;
		description = StarMain.instance.specialKill + " \"" + special.viewName + "\" - " + timesNeed + " " + StarMain.instance.units;
	}
	
	public override void HandleTaskEvent (object obj)
	{
		if(obj.ToString()==special.specialName)
		{
			times++;
			if(times>=timesNeed&&completed==Stage.WaitForComplete)
			{
				Complete();
				StarMain.PlayComplete(iconMessage);
			}
		}
	}
	public override void Reset ()
	{
		base.Reset ();
		times = 0;
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			if(times>=timesNeed)
			{
				Complete();
			}
			else
				Failed();
		}
	}
	// check if can create this specialKill mission
	public static bool IsPossible()
	{
		if(SpecialCheck(idxs))
			return true;
		return false;
	}
	/// <summary>
	/// Returns true as soon as any listed special is bought, which is what the constructor's search
	/// needs to find one.
	/// </summary>
	public static bool SpecialCheck(int[] spIdx)
	{
		foreach(int b in spIdx)
		{
			if(SpecialsLogic.instance.specials[b].bought)
				return true;
		}
			return false;
	}
	public override string ProgressCurrent {
		get {
			return times+"/"+timesNeed;
		}
	}
}
