/*
 * Runs a continuous laser beam. ShootToTarget aims the object at a point and stretches its trigger
 * collider out to that point, while an impact effect is kept 5 units above it. While the trigger
 * overlaps a tagged collider, OnTriggerStay sets exactly one of hitAi, hitBoss or hitDefense and
 * then calls MakeLaser, which branches on that flag to apply damage and report kills. Accuracy is
 * reported once per instance: a hit on the first target overlap, or a miss in OnDestroy if no
 * target was ever touched.
 */
using UnityEngine;

public class WeaponLaser : WeaponTeslaParent, IDamage, ILaserDealer {
    public Special special;
    public EffectControl effectViewPrefab;
    protected EffectControl effect;
    protected bool effectCreate = false;
    protected bool isHitSendEvent = false;

    public LaserEffect laserEffect;
    public SpecialLaser spLaser;

    private bool hitDefense = false;
    private bool hitAi = false;
    protected bool hitBoss = false;

    #region Interfaces
    public float Damage {
        get { return damage; }
        set { damage = value; }
    }
    #endregion

    #region Damage functions
    public void MakeLaser(ILaserTaker taker) {
        // Defenses lose life at Damage per second, scaled by the frame delta: Damage 30 with a
        // delta of 0.02 removes 0.6 per frame. AI units are set straight to 0. Bosses match
        // neither branch, so they are only notified through TakeLaser.
        if (hitDefense) {
            taker.Life -= Damage * XTime.DeltaTime;
        } else if (hitAi) {
            taker.Life = 0;
        }
        taker.TakeLaser(this);
        // The kill check runs after TakeLaser, so it sees any change the taker made while handling
        // the laser.
        if (taker.Life <= 0) {
            AchievmentMain.SendEvent(AchievmentMain.AchievementID.Ripper, 1);
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, special.specialName);
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] {special.specialName, taker.ID});
        }
    }
    #endregion
    
    private void Start() {
        if (SoundTW.Enable) {
            // The first clip is created without looping. Then the second clip is passed with a
            // true flag and a delay equal to the first clip's length.
            audioSource = SoundTW.CreateSound(audioClips[0], false);
            audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
        }
        // Switches the tesla glow to the laser material. OnDestroy switches it to glowEffects[1],
        // but only when spLaser.Exist is true.
        TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[3];
    }

    #region Methods
    public override void ShootToTarget(Vector3 trgt) {
        target = trgt;
        
        selfTransform.LookAt(target);
        // LookAt points the local z axis at the target, so moving the collider centre along z by
        // the distance puts the trigger on the target. A target 120 units away gives a centre of
        // (0, 0, 120).
        scoll.center = new Vector3(0f, 0f, Vector3.Distance(target, selfTransform.position));
        laserEffect.ShootToTarget(target);

        // The impact effect is created on the first call only; later calls just move it.
        if (!effectCreate) {
            effect = ((GameObject)Instantiate(effectViewPrefab.gameObject)).GetComponent<EffectControl>();
            effect.gameObject.transform.position = target + new Vector3(0, 5f, 0);
            effectCreate = true;
        }
        if (effectCreate) {
            effect.gameObject.transform.position = target + new Vector3(0, 5f, 0);
        }
    }
    private void ColliderHit(Collider col) {
    }
    private void OnTriggerStay(Collider col) {
        if (col.CompareTag("AiController") || col.CompareTag("AiControllerWounded")) {
            // GetComponent returns the first MonoBehaviour on the object. If that component is not
            // an ILaserTaker, no damage is dealt, but the hit is still counted below.
            MonoBehaviour mb = col.GetComponent<MonoBehaviour>();
            if (mb is ILaserTaker) {
                hitAi = true;
                // The flags must be set before MakeLaser, because MakeLaser chooses its damage
                // rule from them.
                hitBoss = hitDefense = false;
                ILaserTaker aiCon = (ILaserTaker) mb;

                MakeLaser(aiCon);
            }
            if (effectCreate) {
                // The impact emitter is switched off over a target and back on over ground.
                effect.emitters[0].emit = false;
            }

            // isHitSendEvent keeps the accuracy report to a single one per beam, however many
            // frames the overlap lasts.
            if (!isHitSendEvent) {
                isHitSendEvent = true;
                Level.instance.AddHit(true);
                StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 1);
            }
        } else if (col.CompareTag("Boss")) {
            MonoBehaviour mb = col.GetComponent<MonoBehaviour>();
            if (mb is ILaserTaker) {
                hitBoss = true;
                hitAi = false;
                hitDefense = false;
                ILaserTaker aiCon = (ILaserTaker)mb;

                MakeLaser(aiCon);
            }
           
            if (effectCreate) {
                effect.emitters[0].emit = false;
            }

            if (!isHitSendEvent) {
                isHitSendEvent = true;
                Level.instance.AddHit(true);
                StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 1);
            }
        } else if (col.CompareTag("AiDefense")) {
            MonoBehaviour mb = col.GetComponent<MonoBehaviour>();
            if (mb is ILaserTaker) {
                hitBoss = false;
                hitAi = false;
                hitDefense = true;
                ILaserTaker defCon = (ILaserTaker)mb;

                MakeLaser(defCon);
            }
            
            if (effectCreate) {
                effect.emitters[0].emit = false;
            }

            if (!isHitSendEvent) {
                isHitSendEvent = true;
                Level.instance.AddHit(true);
                StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 1);
            }
        } else if (col.CompareTag("Ground")) {
            if (effectCreate)
                effect.emitters[0].emit = true;
        }
    }

    private void OnDestroy() {
        if (spLaser.Exist) {
            TeslaScript.instance.TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[1];
        }
        // If the beam never touched a target, its destruction counts as a miss.
        if (!isHitSendEvent) {
            isHitSendEvent = true;
            Level.instance.AddHit(false);
            StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 0);
        }

        if (effectCreate) {
            effect.LeftToShow();
        }

        if (SoundTW.Enable && audioSource != null) {
            audioSource.Destroy();
        }
    }

    #endregion
}
