/*
 * Sets a slot's turret maximum energy to base plus Add per level and refills energy.
 */
using UnityEngine;

public class TurretMaxEnergyUpgrade : TurretUpgrade {
	public float addMaxEnergy;
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addMaxEnergy=XMLTest.GetFloat(name,"Add");
		description=" + "+addMaxEnergy+" MaxEnergy for level";
	}
	public override void Call ()
	{
		if(Check()){
			if(slot!=null && slot.cannonScript!=null){
				// Rebuilt from the base on each call; level 2 with Add 30 gives base plus 60.
				slot.cannonScript.energyMax=XMLTest.GetFloat(slot.cannonScript.turretName,"EnergyMax")+level*addMaxEnergy;
				slot.cannonScript.energy=slot.cannonScript.energyMax;
			}
		}
	}
}
