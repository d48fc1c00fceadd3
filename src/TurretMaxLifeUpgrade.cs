using UnityEngine;

public class TurretMaxLifeUpgrade : TurretUpgrade {
	public float addMaxLife;
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addMaxLife=XMLTest.GetFloat(name,"Add");
		description=" +  "+addMaxLife+" maxlife for level ";
	}
	
	public override void Call ()
	{
		if(Check()){
			if(slot!=null && slot.cannonScript!=null){
				 // Life max is base plus Add for each level, as the description says, so level 2
				 // with Add 40 gives base plus 80.
				 slot.cannonScript.lifeMax=XMLTest.GetFloat(slot.cannonScript.turretName,"LifeMax")+level*addMaxLife;
			}
		}
	}
	
	protected override void DoWhenBuy ()
	{
		// Refills life to the new max and stores it per slot, so the refill survives a reload.
		if(slot.cannonScript!=null){
			slot.cannonScript.life=slot.cannonScript.lifeMax;
			Prefs.SetFloat("cannonSlot"+(int)slot.numOfSlot+"LevelLife",slot.cannonScript.life);
		}
	}
}
