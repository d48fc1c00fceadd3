/*
 * Defense mission judged only at Check time: life must be at least 50–80% of the life at creation,
 * passed through StarMain.RoundToFifties. A boxed int payload of 0 in HandleTaskEvent rerolls the
 * threshold from the current life.
 */
using UnityEngine;

public class LifeMoreThan : DefenseTask
{
	float percent;
	int needLife;
	TeslaScript tesla;
	public LifeMoreThan(string keyName) : base(keyName)
	{
		percent = Random.Range(0.5f,0.8f);
		tesla = TeslaScript.instance;
		needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
		description = StarMain.instance.lifeMoreThan +" "+needLife;
	}
	public LifeMoreThan(string keyName,float per) : base(keyName)
	{
		percent = per;
		tesla = TeslaScript.instance;
		needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
		description = StarMain.instance.lifeMoreThan+" "+needLife;
	}
	public override void HandleTaskEvent (object obj)
	{
		
		base.HandleTaskEvent (obj);
		if(((int)obj)==0)
		{
			percent = Random.Range(0.5f,0.8f);
			needLife = StarMain.RoundToFifties(percent*tesla.life,tesla.life);
			description = StarMain.instance.lifeMoreThan +" "+needLife;
			
			Debug.Log("desc "+description);
		}
	}
	public override void Check ()
	{
		if(completed==Stage.WaitForComplete)
		{
			// Life exactly equal to the threshold counts as success.
			if(tesla.life>=needLife)
			{
				Complete();
			}
			else
				Failed();
		}
	}
}
