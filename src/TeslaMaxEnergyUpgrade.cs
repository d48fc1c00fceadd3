/*
 * Sets the tesla's maximum energy from the upgrade level, with base values read from settings. The
 * gain grows as a triangular sum, and a skin upgrade applies extra levels for a moment while
 * keeping energy's fill ratio.
 */
using UnityEngine;

public class TeslaMaxEnergyUpgrade : Upgrade {
	private float startMaxEnergy;
	public float addMax;
	public float koefSum;
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addMax=XMLTest.GetFloat(name,"Add");
		koefSum=XMLTest.GetFloat(name,"KoefSumMultiplier");
		startMaxEnergy=XMLTest.GetFloat("tesla","Energy");
	}
	
	public override void Call ()
	{
		Check();
		// Level 3, Add 10, multiplier 1: (1+3)*0.5*3 is 6, so the maximum is base plus 60.
		TeslaScript.instance.maxEnergy=startMaxEnergy+(1+level)*0.5f*level*addMax*koefSum;
	}
	
	public override void CallSkinUpgrade (int levelUp)
	{
		base.CallSkinUpgrade (levelUp);
		TeslaScript.instance.energy=Prefs.GetFloat("teslaEnergy");
		float koefEnergy=TeslaScript.instance.energy/TeslaScript.instance.maxEnergy;
		level+=levelUp;
		TeslaScript.instance.maxEnergy=startMaxEnergy+(1+level)*0.5f*level*addMax*koefSum;
		TeslaScript.instance.energy=koefEnergy*TeslaScript.instance.maxEnergy;
		
		level-=levelUp;
	}
	
	protected override void DoWhenBuy ()
	{
		SkinMenu.DoUpgradesForCurrentSkin();
	}
}
