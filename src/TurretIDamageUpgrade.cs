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
				// Damage is base times level times Add, not base plus, so level 2 with Add 1.5
				// gives three times base.
				slot.cannonScript.damage=XMLTest.GetFloat(slot.cannonScript.turretName,"Damage")*level*addDamage;
			}
		}
	}
}
