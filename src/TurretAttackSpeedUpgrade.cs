/*
 * Sets a slot's turret rotation speed to its configured base plus AddRotationSpeed per level.
 */
using UnityEngine;

public class TurretAttackSpeedUpgrade : TurretUpgrade {
	public float addRotationSpeed;
		
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addRotationSpeed=XMLTest.GetFloat(name,"AddRotationSpeed");
		description=" + "+addRotationSpeed+" rot speed";
	}
	public override void Call ()
	{
		if(Check()){
			if(slot!=null && slot.cannonScript!=null){
				// Recomputed from the base each time, so repeated calls do not stack.
				slot.cannonScript.rotationSpeed=XMLTest.GetFloat(slot.cannonScript.turretName,"RotationSpeed")+level*addRotationSpeed;
			}
		}
	}
}
