/*
 * Defense mission that fails when HandleTaskEvent receives a boxed -1; IsPossible offers it only
 * if some turret slot holds a cannon.
 */
using UnityEngine;

public class TurretDefs : DefenseTask {

    public TurretDefs(string keyName) : base(keyName)
	{
		description = StarMain.instance.turretDefs;
	}
	
	public override void HandleTaskEvent (object obj)
	{
		if((int)obj==-1)
		{
			
			if(completed==Stage.WaitForComplete)
				StarMain.PlayFailed(iconMessage);
			Failed();
		}

	}
	public static bool IsPossible()
	{
		foreach(CannonSlotScript slot in TurretsLogic.instance.slots)
		{
			if(slot.cannonScript!=null)
				return true;
		}
		return false;
	}
}
