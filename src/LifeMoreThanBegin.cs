/*
 * Defense mission to end the level with more life than at its start. Reset records the start value
 * again, and IsPossible offers the mission only while life is below 75% of the maximum.
 */
using UnityEngine;

public class LifeMoreThanBegin : DefenseTask {
	float startLife;
	TeslaScript tesla;
	public LifeMoreThanBegin(string keyName) : base(keyName)
	{
		tesla = TeslaScript.instance;
		startLife = StarMain.RoundToFifties(tesla.life,tesla.lifeMax);
		description = StarMain.instance.lifeMoreThanBegin +" "+startLife;
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			// The test is strictly greater, so ending on exactly the recorded value fails.
			if(tesla.life>startLife)
			{
				Complete();
			}
			else
				Failed();
		}
	}
	public override void Reset ()
	{
		base.Reset ();
		startLife = StarMain.RoundToFifties(tesla.life,tesla.lifeMax);
	}
	public static bool IsPossible()
	{
		if(TeslaScript.instance.life/TeslaScript.instance.lifeMax<0.75f)
			return true;
		else
			return false;
	}
}
