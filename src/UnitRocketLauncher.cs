/*
 * Drives a rocket launcher vehicle toward Tesla until it is within distanceAttack along z. It then
 * plays its attack animation, turns on its fire particles and launches the rocket after
 * waitBeforeAttacks, then frees its pilots and dies. If it is destroyed first, Explosion leaves
 * the rocket behind either as a falling dud or as a delayed self-launching trigger. Any force
 * makes it explode.
 */
using UnityEngine;
using TWLib;

public class UnitRocketLauncher : UnitTech
{
    public UnitVandal[] pilots;
    public UnitRocketLauncherWeapon weapon;
    public ParticleRenderer pr;

    public override void Load()
    {
        base.Load();
        foreach (UnitVandal pilot in pilots)
        { pilot.gameObject.SetActive(false); }

        if (weapon != null)
        {
            weapon.gameObject.SetActive(false);
            // The rocket gets clip 2 as its impact sound and clip 1 as the engine sound used by
            // Activate, plus the launcher's explosion values.
            weapon.audioClips = new AudioClip[2];
            weapon.audioClips[0] = audioClips[2];
            weapon.audioClips[1] = audioClips[1];
            weapon.radiusExplosion = radiusExplosion;
            weapon.explosionDamage = explosionDamage;
            weapon.Damage = Damage;
        }
    }

    public override void TakeForce(IForceDealer dealer)
    {
        Explosion();
    }

    public override void TargetTesla()
    {
        tesla = TeslaScript.instance;
        // The target takes Tesla's x and z but this unit's own height.
        target = new Vector3(TeslaScript.instance.transform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z);
        aiScript.Find(target);
    }

    public override void OnSearch()
    {
        if (Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack)
        {
            OnFind();
        }
    }

    public override void OnFind()
    {
        base.OnFind();
        Attack();
    }

    void Attack()
    {
        animations["attack"].speed = aniSpeed;
        aniTime = animations["attack"].length / aniSpeed;
        animations.CrossFade("attack");
        // The fire turns on only after the full attack animation.
        Invoke("TurnOnFire", aniTime);
    }

    protected override void SetShots(bool val)
    {
        pr.enabled = val;
    }

    void TurnOnFire()
    {
        SetShots(true);
        if (SoundTW.Enable)
        {
            // The sound lasts waitBeforeAttacks, the same delay as the launch.
            SoundTW.CreateSound(audioClips[0], false, waitBeforeAttacks, AiControll.audioVolume);
        }
        Invoke("Launch", waitBeforeAttacks);
    }

    void Launch()
    {
        if (weapon != null)
        {
            if (SoundTW.Enable)
            {
                weapon.audioSource = SoundTW.CreateSound(audioClips[1], false);
                weapon.audioSource.SetVolume(AiControll.audioVolume);
            }
            weapon.gameObject.SetActive(true);
            // The rocket aims at the height of Tesla's glow effect.
            weapon.ShootToTarget(new Vector3(target.x, TeslaScript.instance.TeslaGlowEffect.transform.position.y, target.z));
            weapon.taker = tesla;
            // Unparenting keeps the rocket alive after Death removes this unit.
            weapon.transform.parent = null;
        }

        foreach (UnitVandal pilot in pilots)
        {
            pilot.gameObject.SetActive(true);
            pilot.transform.parent = null;
        }
        Death();
    }

    protected override void Explosion()
    {
        int rand;
        if (Random.Range(0, 2) == 0)
        { rand = 1; }
        else
        { rand = 0; }
        // A coin flip decides the outcome. Disable makes the rocket fall and explode after 2 s,
        // while TriggerIn(2) makes it fly off at 2 s and explode at 4 s.
        if (weapon != null && rand == 1)
        {
            weapon.time = 2f;
            weapon.Disable();
            weapon.gameObject.SetActive(true);
            weapon.transform.parent = null;
        }
        else if (weapon != null)
        {
            weapon.time = 2f;
            weapon.TriggerIn(2f);
            weapon.gameObject.SetActive(true);
            weapon.transform.parent = null;
        }

        foreach (UnitVandal pilot in pilots)
        {
            pilot.gameObject.SetActive(true);
            pilot.transform.parent = null;
            pilot.ragdoll.SetActive(false);
        }
        Instantiate(viewSplashes[0], transform.position, Quaternion.identity);
        Death();
    }

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        foreach (UnitVandal vandal in pilots)
        {
            // needScale is cleared before the pilots load the "stickVandal" settings.
            vandal.needScale = false;
            vandal.setSettings("stickVandal");
        }
    }

    protected override void TakeCharge()
    {

    }
}
