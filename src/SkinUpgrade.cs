/*
 * Holds the Upgrade objects looked up by name for one skin, plus a level count. DoUpgrades loads
 * tesla life and energy and their maxima from Prefs, then applies each upgrade's skin upgrade with
 * that level count. It rescales current life and energy to the same fraction of the new maxima and
 * writes all four values back. RedoUpgrades just calls each upgrade's Call.
 */
using UnityEngine;

public class SkinUpgrade {

	Upgrade[] upgrades;
	int levelsUp;

	public SkinUpgrade(string[] upgradeNames, int levelUp)
	{
		upgrades = new Upgrade[upgradeNames.Length];

		for(int i = 0; i < upgradeNames.Length; i++)
		{
			upgrades[i] = UpgradeLogic.GetUpgrade(upgradeNames[i]);
		}
		levelsUp = levelUp;
	}

	public void DoUpgrades()
	{
       
        TeslaScript.instance.life = Prefs.GetFloat("teslaLife");
        TeslaScript.instance.lifeMax = Prefs.GetFloat("teslaLifeMax");
        Debug.Log("Life = " + TeslaScript.instance.life + "  maxlife = " + TeslaScript.instance.lifeMax);
        
        TeslaScript.instance.energy = Prefs.GetFloat("teslaEnergy");
        TeslaScript.instance.maxEnergy = Prefs.GetFloat("teslaEnergyMax");

        // The fractions are taken before the upgrades change the maxima. For example, life 50 of
        // 100 gives 0.5, so a new maximum of 150 yields life 75.
        float lifePercent = TeslaScript.instance.life / TeslaScript.instance.lifeMax;
		float energyPercent = TeslaScript.instance.energy / TeslaScript.instance.maxEnergy;
        
		for (int i = 0; i < upgrades.Length; i++)
		{

			upgrades[i].CallSkinUpgrade(levelsUp);

		}

        TeslaScript.instance.life = TeslaScript.instance.lifeMax * lifePercent;
        TeslaScript.instance.energy = TeslaScript.instance.maxEnergy * energyPercent;

        Prefs.SetFloat("teslaLife", TeslaScript.instance.life);
        Prefs.SetFloat("teslaLifeMax", TeslaScript.instance.lifeMax);
        Debug.Log("Life = " + TeslaScript.instance.life + "  maxlife = " + TeslaScript.instance.lifeMax);
        Prefs.SetFloat("teslaEnergy", TeslaScript.instance.energy);
        Prefs.SetFloat("teslaEnergyMax", TeslaScript.instance.maxEnergy);
	}

	public void RedoUpgrades()
	{
		for (int i = 0; i < upgrades.Length; i++)
		{
			upgrades[i].Call();
		}
	}

}
