/*
 * Scales the chain-lightning weapon by upgrade level. Bolt count grows linearly with level, and
 * the static spawn-energy threshold is rebased on the weapon's energy cost.
 */
using UnityEngine;

public class ChainLightningUpgrade : Upgrade {

    public WeaponChainLightning chain;
    public override void setSettings(string name)
    {
        base.setSettings(name);
        // The static threshold is captured once, when settings load, so later calls multiply from
        // a fixed base instead of compounding.
        startEnergyNeed = WeaponChainLightning.needEnergyToSpawn;
        boltsAdd = XMLTest.GetInt(name, "BoltsAdd");
    }
    public float startEnergyNeed; 
    public int boltsAdd;
    public override void Call()
    {
        if (Check())
        {
            chain.bolts = level * boltsAdd;
            WeaponChainLightning.needEnergyToSpawn = startEnergyNeed * chain.energyCost;
        }
    }

    public override void CallSkinUpgrade(int levelUp)
    {
        base.CallSkinUpgrade(levelUp);
        // Level is raised only for the recalculation and then restored, so the skin bonus changes
        // the weapon without changing the stored level.
        level += levelUp;
        chain.bolts = level * boltsAdd;
        WeaponChainLightning.needEnergyToSpawn = startEnergyNeed * chain.energyCost;
        level -= levelUp;
    }
}
