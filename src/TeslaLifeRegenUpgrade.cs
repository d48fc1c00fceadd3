/*
 * Sets the Tesla's life regeneration to the base captured in setSettings plus addRegen per level.
 * CallSkinUpgrade adds the skin bonus levels only for its own calculation.
 */
using UnityEngine;
public class TeslaLifeRegenUpgrade : Upgrade
{

    private float startLifeRegen;
    public float addRegen;


    public override void setSettings(string name)
    {
        base.setSettings(name);
        addRegen = XMLTest.GetFloat(name, "Add");
        startLifeRegen = TeslaScript.instance.lifeRegen;
    }

    public override void Call()
    {
        Check();
            // Regen is assigned whatever Check returns.
            TeslaScript.instance.lifeRegen = startLifeRegen + level*addRegen;
        
    }
    public override void CallSkinUpgrade(int levelUp)
    {
        base.CallSkinUpgrade(levelUp);
        level += levelUp;
        TeslaScript.instance.lifeRegen = startLifeRegen + level * addRegen;
        level -= levelUp;

    }

}
