/*
 * Defense mission that keeps Tesla energy at or above a threshold for the whole level. Proccess
 * fails it the moment energy dips below the threshold, and Check completes it at the end if energy
 * still meets it. The threshold is 50–70% of the current energy, passed through
 * StarMain.RoundToFifties.
 */
using UnityEngine;

public class EnergyDontFall : DefenseTask
{
	float percent;
	int needEnergy;
	TeslaScript tesla;
	public EnergyDontFall(string keyName) : base(keyName)
	{
		percent = Random.Range(0.5f,0.7f);
		tesla = TeslaScript.instance;
		needEnergy = StarMain.RoundToFifties(percent*tesla.energy,tesla.energy);
		description = StarMain.instance.energyDontFall +" "+needEnergy;
	}
	public EnergyDontFall(string keyName, float per) : base(keyName)
	{
		percent = per;
		tesla = TeslaScript.instance;
		needEnergy = StarMain.RoundToFifties(percent*tesla.energy, tesla.energy);
		description = StarMain.instance.energyDontFall +" "+needEnergy;
	}
	public override void HandleTaskEvent (object obj)
	{
		
		base.HandleTaskEvent (obj);
		// The payload must be a boxed int; 0 rerolls the percentage and the threshold from the
		// energy at that moment.
		if(((int)obj)==0)
		{
			percent = Random.Range(0.5f,0.7f);
			needEnergy = StarMain.RoundToFifties(percent*tesla.energy,tesla.energy);
			description = StarMain.instance.energyDontFall +" "+needEnergy;
		}
	}
	public override void Proccess ()
	{
		if(tesla.energy<needEnergy)
		{
			
			// PlayFailed only fires while the task is still pending, while Failed runs every frame
			// that energy stays low.
			if(completed==Stage.WaitForComplete)
				StarMain.PlayFailed(iconMessage);
			Failed();
		}
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			if(tesla.energy>=needEnergy)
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
