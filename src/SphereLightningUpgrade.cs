/*
 * Sets the sphere weapon's damage, radius and energy share from the level. Base damage and radius
 * are captured in setSettings.
 */
using UnityEngine;

public class SphereLightningUpgrade : Upgrade {
    public WeaponSphere sphere;
    private float startDamage;

    private float startRadius;

    public float damageAdd;
    public float radiusAdd;

    public override void setSettings(string name)
    {
        base.setSettings(name);

        startDamage = sphere.damage;
        startRadius = sphere.radius;
        damageAdd = XMLTest.GetFloat(name, "DamageAdd");
        radiusAdd = XMLTest.GetFloat(name, "RadiusAdd");
    }

    public override void Call()
    {
        if (Check())
        {
            // Level 1 yields the base values. percentMaxEnergy is 1/(2+level), so level 1 gives
            // 1/3 and level 2 gives 1/4.
            sphere.damage = startDamage + damageAdd * (level-1);
            sphere.percentMaxEnergy = 1f / (2 + level);
            sphere.radius = startRadius + radiusAdd * (level - 1);
        }
    }
}
