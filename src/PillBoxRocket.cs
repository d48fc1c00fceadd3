/*
 * Rocket pillbox. It configures a PillBoxRocketWeapon that stays visible on the pillbox once
 * building ends, launches it at the z wall for its own x while ammo lasts, and hides it once ammo
 * runs out.
 */
using UnityEngine;

public class PillBoxRocket : PillBoxParent
{
    public PillBoxRocketWeapon weapon;
    public float freqAttack;
    public Transform slot;

    private Animation rocketAnimation;




    public override void Load()
    {
        base.Load();
        // Fixed flight time of 0.25 s; the weapon derives its acceleration from it.
        weapon.time = 0.25f;
        weapon.parent = this;
        weapon.fireEffect.enabled = false;
        weapon.Damage = damage;
        weapon.slot = slot;
        weapon.gameObject.SetActive(false);

        rocketAnimation = views[0].animation;
    }

    public override void OnReady()
    {
        base.OnReady();

       
    }

    public override void StartViewBuild()
    {
        base.StartViewBuild();
        rocketAnimation.Play("build1");
    }

    public override void ChangeViewBuild()
    {
        rocketAnimation.Play("build2");
    }

    public override void EndViewBuild()
    {
        rocketAnimation.Play("build3");
        // The rocket appears only once building finishes.
        weapon.gameObject.SetActive(true);
    }

    public override void OnAttacking()
    {
        // IsReady stays true through both flight and cooldown, so a new rocket launches only after
        // both have passed.
        if (!weapon.IsReady)
        {
            if (ammo > 0)
            {
                Attack();
            }
            else
            {
                weapon.gameObject.SetActive(false);
            }
        }
        base.OnAttacking();
    }

    void Attack()
    {
        ammo--;
        weapon.taker = tesla;
        weapon.transform.position = slot.position;
        // Clip 1 is the launch sound and clip 2 the impact sound.
        weapon.audioClips = new AudioClip[2];
        weapon.audioClips[0] = audioClips[1];
        weapon.audioClips[1] = audioClips[2];


        weapon.ShootToTarget(new Vector3(selfTransform.position.x, slot.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
    }
}
