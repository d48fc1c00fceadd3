/*
 * Sets a slot's turret range to base plus Add per level.
 */
using UnityEngine;

public class TurretRangeUpgrade : TurretUpgrade {
	public float addRange;
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addRange=XMLTest.GetFloat(name,"Add");
		description=" +  "+addRange+" range for level ";
	}
	
	public override void Call ()
	{
	if(Check()){
		if(slot!=null && slot.cannonScript!=null){
		  // Wide screens read the RangeIphone base and others read RangeIpad, before the level
		  // bonus is added.
		  slot.cannonScript.range=XMLTest.GetFloat(slot.cannonScript.turretName,"Range"+(TextureSelector.IsWideScreen? "Iphone":"Ipad"))+level*addRange;
		}
	}
   }
}
