/*
 * Drives a rocket-carrying ground unit that fires a limited number of shots from one reusable
 * missile object and runs away once they are spent. OnFind checks the remaining shots. AttackAni
 * holds the attack2 pose for two seconds if the missile sits in the slot, and otherwise reloads
 * first. ResumeAni then schedules Shoot halfway through the animation. The missile's own DoDamage
 * calls Reload back on this launcher while it is still attacking, so shots chain through the
 * shared weapon, shot counter and aniTime.
 */
using UnityEngine;
using System.Collections;
using TWLib;

public class UnitMissiler : UnitVandal
{
    /// <summary>
    /// One missile object is reused for every shot; being parented to slot is what marks it as
    /// loaded.
    /// </summary>
    public UnitMissilerWeapon weapon;
    public Transform slot, hand;
    public GunFire gunFire;
    public ParticleSystem smokeBack;

    protected float explosionDamage, radiusExplosion;
    /// <summary>
    /// The default of three is replaced by the "Shots" value in setSettings.
    /// </summary>
    public int shot = 3;

    public override void Load()
    {
        base.Load();
        gunFire.OneShot = true;
        // The missile gets a one-element clip array holding this unit's second clip, which it
        // plays on impact.
        weapon.audioClips = new AudioClip[1];
        weapon.audioClips[0] = audioClips[1];
    }

    public override void OnFind()
    {
        // With no shots left the unit stops, and two seconds later RunAway sends it off.
        if (shot > 0)
        {
            base.OnFind();
            // The look point keeps this unit's own x and y and takes only the target's z, so the
            // unit turns along the z axis.
            aiScript.SetLookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, target.z));
        }
        else
        {
            Stop();
            Invoke("RunAway", 2f);
        }
    }

    protected override void AttackAni()
    {
        if (weapon.transform.parent == slot)
        {
            // The speed is set before aniTime is computed and then zeroed to freeze the pose. For
            // example, a 1.5 s clip at aniSpeed 1.5 gives aniTime 1.
            animations["attack2"].speed = aniSpeed;
            aniTime = animations["attack2"].length / aniSpeed;
            animations.CrossFade("attack2");
            animations["attack2"].speed = 0;
            // ResumeAni restores the speed after the two-second hold.
            Invoke("ResumeAni", 2f);
        }
        else
        {
            Reload();
        }
    }

    IEnumerator StopAttackAniFor(float secs)
    {
        yield return new WaitForSeconds(secs);
        animations["attack2"].speed = aniSpeed;
        Invoke("Shoot", aniTime * 0.5f);
    }

    void ResumeAni()
    {
        animations["attack2"].speed = aniSpeed;
        // With aniTime 1, Shoot runs 0.5 s after the animation resumes.
        Invoke("Shoot", aniTime * 0.5f);
    }

    void Shoot()
    {
        // The counter drops before launch, so OnFind sees the new count on the next search.
        --shot;
        weapon.taker = tesla;
        weapon.Damage = damage;
        weapon.transform.position = slot.transform.position;
        weapon.backSlot = slot;
        // The missile's flight time equals the attack animation time.
        weapon.time = aniTime*1f;

        weapon.ShootToTarget(target);
        gunFire.Begin();
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
        // The muzzle effect is aimed at a point 100 units behind the unit along z, together with
        // the rear smoke.
        gunFire.SetTargetToLook(new Vector3(gunFire.transform.position.x, gunFire.transform.position.y, selfTransform.TransformPoint(0, 0, -100).z));
        smokeBack.Play();
    }

    public void Reload()
    {
        if (shot > 0)
        {
            animations["reload"].speed = aniSpeed;
            aniTime = animations["reload"].length / aniSpeed;
            animations.CrossFade("reload");
            // The timings are fractions of the reload clip. With aniTime 3, the missile goes to
            // the hand at 0.99 s, into the slot at 2.1 s, and searching resumes at 3 s.
            Invoke("TakeInHand", 0.33f * aniTime);
            Invoke("SetInWeapon", 0.7f * aniTime);
            Invoke("BeginReSearch", aniTime);
        }
        else
        {
            // With no shots left the animation is skipped; the next OnFind then triggers the
            // run-away.
            BeginReSearch();
        }
    }

    void SetInWeapon()
    {
        // Re-parenting to slot is what lets AttackAni treat the unit as loaded again.
        weapon.transform.parent = slot;
        weapon.transform.position = slot.transform.position;
        weapon.transform.rotation = slot.transform.rotation;
        weapon.transform.localScale = new Vector3(1, 1, 1);
    }

    void TakeInHand()
    {
        weapon.transform.position = hand.transform.position;
        weapon.transform.rotation = hand.transform.rotation;
        weapon.transform.parent = hand;

        // The missile deactivates itself after impact, so it must be re-enabled here.
        weapon.gameObject.SetActive(true);
    }

    void RunAway()
    {
        // This drops every pending Invoke on this unit, including any scheduled reload or shot
        // steps.
        CancelInvoke();
        target = selfTransform.TransformPoint(new Vector3(0, 0, -1000));
        runAway = -1;
        aiScript.Find(target);
        state = AiControll.States.RunAway;
        Move();
    }

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        shot = XMLTest.GetInt(settingsName, "Shots");
        explosionDamage = XMLTest.GetFloat(settingsName, "explosionDamage");
        radiusExplosion = XMLTest.GetFloat(settingsName, "radiusExplosion");
    }

    protected override void Explosion()
    {
        base.Explosion();
        SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.explosionPreFab = viewSplashes[0];
        splash.SetScale(TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
        // The splash lands 0.3 s later at this unit's position, using the damage and radius read
        // in setSettings.
        splash.DoDamageDelayed(explosionDamage, radiusExplosion, selfTransform.position, 0.3f, this);
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.AudioVolume);
    }

    protected override void EffectDieAnimation()
    {
        if (kill_sparks_prefab != null)
        { Instantiate(kill_sparks_prefab, this.transform.position, this.transform.rotation); }
    }
}
