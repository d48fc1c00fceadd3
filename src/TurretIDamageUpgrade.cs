using UnityEngine;

public class TurretIDamageUpgrade : TurretUpgrade {
	public float addDamage;
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addDamage=XMLTest.GetFloat(name,"Add");
		description=" + "+addDamage+" damage for level";
	}
	public override void Call ()
	{
		if(slot!=null && slot.cannonScript!=null){
			if(Check()){
				// Damage is base plus Add for each level, as the description says, so level 2 with
				// Add 5 gives base plus 10.
				slot.cannonScript.damage=XMLTest.GetFloat(slot.cannonScript.turretName,"Damage")+level*addDamage;
			}
		}
	}
}
