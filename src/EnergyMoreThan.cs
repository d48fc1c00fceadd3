/*
 * Defense mission judged only at Check time. It completes if energy is at least a threshold of
 * 50–80% of the energy at creation, passed through StarMain.RoundToFifties, and fails otherwise;
 * unlike EnergyDontFall, nothing is checked each frame. It is not offered with the NoSpecials
 * attack task.
 */
using UnityEngine;

public class EnergyMoreThan : DefenseTask
{
	float percent;
	int energyNeed;
	TeslaScript tesla;
	public EnergyMoreThan(string keyName) : base(keyName)
	{
		percent = Random.Range(0.5f,0.8f);
		tesla = TeslaScript.instance;
		energyNeed = StarMain.RoundToFifties(percent*tesla.energy,tesla.energy);
		description = StarMain.instance.energyMoreThan+" "+energyNeed;
	}
	public EnergyMoreThan(string keyName, float per) : base(keyName)
	{
		percent = per;
		tesla = TeslaScript.instance;
		energyNeed = StarMain.RoundToFifties(percent*tesla.energy, tesla.energy);
		description = StarMain.instance.energyMoreThan+" "+energyNeed;
	}
	public override void HandleTaskEvent (object obj)
	{
		
		base.HandleTaskEvent (obj);
		if(((int)obj)==0)
		{
			// A boxed int payload of 0 rerolls the threshold, here from 50–70% rather than the
			// constructor's 50–80%.
			percent = Random.Range(0.5f,0.7f);
			energyNeed = StarMain.RoundToFifties(percent*tesla.energy,tesla.energy);
			description = StarMain.instance.energyMoreThan +" "+energyNeed;
		}
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			if(tesla.energy>=energyNeed)
			{
				Complete();
			}
			else
				Failed();
		}
	}
	public static bool IsPossible()
	{
		if(StarMain.instance.attackTask.Name==StarMain.StarTasks.NoSpecials.ToString())
			return false;
		else
			return true;
	}
}
