/*
 * Sets lightning weapons' damage, energy cost, bolt count and beam look from the upgrade level.
 * Base values are read once from the first item in upgradeItem. Call and CallSkinUpgrade recompute
 * every listed item that implements IDamage from those bases; CallSkinUpgrade adds a temporary
 * level bonus and removes it afterwards. Buying at levels 5, 10 and 15 sends achievement events.
 */
using UnityEngine;

public class IDamageUpgrade : Upgrade {
    IDamage dealer;
    public MonoBehaviour[] upgradeItem;

    public float damageAddForLevel;
    public float energyCostAddForLevel;
    public float startDamage;
    public float startEnergyCost;

    public int startGlow = 12;
    public int startThickness = 4;
    public override void setSettings(string name)
    {
        base.setSettings(name);
        damageAddForLevel = XMLTest.GetFloat(name, "DamageAdd");
        energyCostAddForLevel = XMLTest.GetFloat(name, "EnergyCostAdd");
        // Bases come only from upgradeItem[0], and every item is later rebuilt from these same
        // starting values. An empty array throws on this index.
        if (upgradeItem[0] is IDamage)
        {
            dealer = (IDamage)(upgradeItem[0]);
            startDamage = dealer.Damage;

        }
        if (upgradeItem[0] is WeaponLightning)
        {
            startEnergyCost = ((WeaponLightning)(upgradeItem[0])).energyCost;
        }

    }
    public override void Call()
    {
        if (Check())
        {
        }
        foreach (MonoBehaviour mono in upgradeItem)
        {
            if (mono is IDamage)
            {
			
                dealer = (IDamage)mono;
                dealer.Damage = startDamage + damageAddForLevel * level;
                WeaponLightning weap = (WeaponLightning)mono;
              
                weap.energyCost = startEnergyCost + energyCostAddForLevel * level;
                // Bolt count is one plus one per full 5 levels, capped at 3. Level 7 gives 1 + 1 =
                // 2, and level 12 gives 3.
                int count = 1 + level / 5; weap.countOfLightnings = count > 3 ? 3  : count;
                weap.lightningView.random = 2+weap.countOfLightnings;
                // Below level 15, glow and thickness repeat a 5-level cycle; from 15 on they stay
                // at their caps. Level 7 gives glow 4 and thickness (int)1.0 = 1, so width 16 and
                // thickness 5 with the defaults. From level 15 the bonuses are 8 and 2.
                int glow = (level < 15 ? (level%5) *2 : 8 ); weap.lightningView.glowWidth = startGlow + (glow > 8 ? 8 : glow);
                int thichness = (level < 15 ? (int)((level%5) * 0.5f) : 2 ); weap.lightningView.lightningThickness = startThickness + (thichness > 2  ? 2 : thichness);
            
        
            }


        }

        

        
    }

    protected override void DoWhenBuy()
    {
        // Only the exact levels 5, 10 and 15 send an achievement event. Any other level goes
        // straight to the base handler.
        if (level == 5)
            AchievmentMain.SendEvent(AchievmentMain.AchievementID.BronzePower, 1);
        else
            if (level == 10)
                AchievmentMain.SendEvent(AchievmentMain.AchievementID.SilverPower, 1);
            else
                if (level == 15)
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.GoldPower, 1);
        base.DoWhenBuy();
    }
    public override void CallSkinUpgrade(int levelUp)
    {
        base.CallSkinUpgrade(levelUp);
        // The skin bonus is added to level only while the weapon values are recomputed, and it is
        // subtracted again at the end.
        level += levelUp;
        foreach (MonoBehaviour mono in upgradeItem)
        {
            if (mono is IDamage)
            {

                dealer = (IDamage)mono;
                dealer.Damage = startDamage + damageAddForLevel * level;
                WeaponLightning weap = (WeaponLightning)mono;

                weap.energyCost = startEnergyCost + energyCostAddForLevel * level;
                int count = 1 + level / 5; weap.countOfLightnings = count > 3 ? 3 : count;

                // Here random grows continuously with level/5 and is capped at 5, and glow steps
                // by 3 every full 5 levels from a fixed 12. Level 7 gives random 3 + 1.4 = 4.4 and
                // glow width 12 + 3 = 15.
                float random = (level / 5f ); weap.lightningView.random = 3 + ( random > 2 ? 2 : random);

                int glow = (level )/5 * 3; weap.lightningView.glowWidth = 12 + (glow > 8 ? 8 : glow);
                Debug.Log("glow = " + weap.lightningView.glowWidth + " random  + " + weap.lightningView.random);



            }


        }
        level -= levelUp;
    
    }
}
