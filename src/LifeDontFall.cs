/*
 * Defense mission that keeps Tesla life at or above 50–70% of its value at creation. Proccess
 * fails the task as soon as life drops below that, and Check completes it at the end if life still
 * meets the threshold.
 */
using UnityEngine;

public class LifeDontFall : DefenseTask {
	float percent;
	int needLife;
	TeslaScript tesla;
	public LifeDontFall(string keyName) : base(keyName)
	{
		percent = Random.Range(0.5f,0.7f);
		tesla = TeslaScript.instance;
		needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
		description = StarMain.instance.lifeDontFall +" "+needLife;
	}
	public LifeDontFall(string keyName,float per) : base(keyName)
	{
		percent = per;
		tesla = TeslaScript.instance;
		needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
		description = StarMain.instance.lifeDontFall +" "+needLife;
	}
	public override void Proccess ()
	{
		if(tesla.life<needLife)
		{
			
			if(completed==Stage.WaitForComplete)
				StarMain.PlayFailed(iconMessage);
			Failed();
		}
	}
	public override void HandleTaskEvent (object obj)
	{
		base.HandleTaskEvent (obj);
		// A boxed int payload of 0 rerolls the threshold from the life at that moment.
		if(((int)obj)==0)
		{
			percent = Random.Range(0.5f,0.7f);
			needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
			description = StarMain.instance.lifeDontFall +" "+needLife;
		}
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			if(tesla.life>=needLife)
			{
				Complete();
			}
			else
				Failed();
		}
	}
}
