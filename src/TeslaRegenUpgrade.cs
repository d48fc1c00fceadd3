/*
 * Sets the tesla's energy regeneration to its starting value plus Add per level.
 */
using UnityEngine;

public class TeslaRegenUpgrade : Upgrade {
	private float startEnergyRegen;
	public float addRegen;
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addRegen=XMLTest.GetFloat(name,"Add");
		// The base is whatever regen the tesla has when settings load, so this must run before
		// Call.
		startEnergyRegen=TeslaScript.instance.energyRegen;
	}
	
	public override void Call()
	{
		Check();
		TeslaScript.instance.energyRegen=startEnergyRegen+level*addRegen;
	}
	
	public override void CallSkinUpgrade (int levelUp)
	{
		base.CallSkinUpgrade (levelUp);
		level+=levelUp;
		TeslaScript.instance.energyRegen=startEnergyRegen+level*addRegen;
		level-=levelUp;
	}
}
