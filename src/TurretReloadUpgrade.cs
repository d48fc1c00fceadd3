/*
 * Shortens a slot's turret reload time by MinusTime per level from its configured base.
 */
using UnityEngine;

public class TurretReloadUpgrade : TurretUpgrade {
	public float minusReloadTime;
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		minusReloadTime=XMLTest.GetFloat(name,"MinusTime");
		description=" - "+minusReloadTime+" seconds for level";
	}
	public override void Call ()
	{
		if(Check()){
			if(slot!=null && slot.cannonScript!=null){
				// Level 3 with MinusTime 0.2 gives base minus 0.6.
				slot.cannonScript.reloadTime=XMLTest.GetFloat(slot.cannonScript.turretName,"ReloadTime")-level*minusReloadTime;			
			}
		}
	}
}
