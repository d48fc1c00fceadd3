/*
 * Drives a boss helicopter illusion through scripted flights: a glide with a pause, a random
 * jitter in the air, a jump that relocates it and flies it toward TeslaScript.instance, and a gun
 * run that ends in its own explosion. Each motion method builds per-axis AnimationCurves from the
 * current transform and resets currentAnimationTime, and each Search call samples those curves
 * according to moveState. Timed steps are chained through UIAnimation.DoCall: JumpIn schedules a
 * facing change and then StartShootGun, which schedules DelayShoot, StartShootDelayed and finally
 * StopGun with DestroyIllusion. The tuning properties feed JumpIn's curve times, so they must be
 * set before it runs.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class BossCopterIllusionControll : IllusionControll
{
    /// <summary>
    /// One curve per world axis (x, y, z), keyed in seconds since the current motion began; each
    /// motion method replaces the whole array.
    /// </summary>
    private AnimationCurve[] positionCurves;
    /// <summary>
    /// MoveTo and MovingInAir build three Euler curves, but JumpIn builds only one for x, which is
    /// why the Jumping branch of Search reads only angleCurves[0].
    /// </summary>
    private AnimationCurve[] angleCurves;
    private BossCopter.MoveState moveState;
    /// <summary>
    /// Total length of the jump built by JumpIn, jumpTime + waitInAirTime + flyTime; StartShootGun
    /// is scheduled for when it elapses.
    /// </summary>
    float globalAnimationTime;

    /// <summary>
    /// Seconds needed to cover the z distance to the attack point at CurrentSpeed, set by JumpIn.
    /// </summary>
    float flyTime;
    /// <summary>
    /// Seconds elapsed in the current curve set; every motion method zeroes it and Search advances
    /// it by Time.deltaTime.
    /// </summary>
    float currentAnimationTime;
    public MuzzleControl gunControl;
    public AimingForBossSpots aim;
    /// <summary>
    /// True only between StartShootDelayed and StopGun, so StopGun undoes the aim and muzzle only
    /// after they were started.
    /// </summary>
    bool shootGun;

    public GameObject illusionSplashEffect;

    /// <summary>
    /// Starts as a no-op so Explosion can invoke it with no subscribers.
    /// </summary>
    public Action OnIllusionKill = () => { };
    /// <summary>
    /// Half-width of the random offset MovingInAir applies to each key on each axis.
    /// </summary>
    float movingInAirRange;

    float waitInAirTime;
    public float MovingInAirRange
    {
        get { return movingInAirRange; }
        set { movingInAirRange = value; }
    }

    public float WaitInAirTime
    {
        get { return waitInAirTime; }
        set { waitInAirTime = value; }
    }

    public float JumpTime
    {
        get { return jumpTime; }
        set { jumpTime = value; }
    }

    public float RotateAngle
    {
        get { return rotateAngle; }
        set { rotateAngle = value; }
    }

    public float HeightUp
    {
        get { return heightUp; }
        set { heightUp = value; }
    }

    public float GunTime
    {
        get { return gunTime; }
        set { gunTime = value; }
    }

    public float PreGunFlyTime
    {
        get { return preGunFlyTime; }
        set { preGunFlyTime = value; }
    }

    float jumpTime;
    float rotateAngle;
    float heightUp;
    float gunTime;
    float preGunFlyTime;
    public void MoveTo(Vector3 moveTo, float time)
    {
        MoveTo(moveTo,time,() => { });
    }

    /// <summary>
    /// Glides to moveTo over time seconds: each axis covers 20% of the way by 0.2*time, holds there
    /// until 0.61*time, then covers the rest by time. For example, with time 5 and x going from 0
    /// to 10, x is 2 at 1 s, stays 2 until 3.05 s, and reaches 10 at 5 s. actionEnd is scheduled
    /// for when the curves end.
    /// </summary>
    public void MoveTo(Vector3 moveTo, float time, Action actionEnd)
    {
        currentAnimationTime = 0f;
        positionCurves = new AnimationCurve[3];
        angleCurves = new AnimationCurve[3];
        moveState = BossCopter.MoveState.Moving;
        for (int i = 0; i < positionCurves.Length; i++)
        {
            positionCurves[i] = new AnimationCurve();
            positionCurves[i].AddKey(0, selfTransform.position[i]);
            positionCurves[i].AddKey(time * 0.2f,
                selfTransform.position[i] + (moveTo[i] - selfTransform.position[i]) * 0.2f);

            positionCurves[i].AddKey(time * 0.6f,
                selfTransform.position[i] + (moveTo[i] - selfTransform.position[i]) * 0.2f);
            positionCurves[i].AddKey(time * 0.61f,
                selfTransform.position[i] + (moveTo[i] - selfTransform.position[i]) * 0.2f);

            positionCurves[i].AddKey(time, moveTo[i]);
        }
        for (int i = 0; i < angleCurves.Length; i++)
        {
            angleCurves[i] = new AnimationCurve();
            // Angles are keyed at their current values, so only the extra z key below changes the
            // rotation.
            angleCurves[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
            angleCurves[i].AddKey(time * 0.2f, selfTransform.rotation.eulerAngles[i]);
            angleCurves[i].AddKey(time * 0.6f, selfTransform.rotation.eulerAngles[i]);
            angleCurves[i].AddKey(time, selfTransform.eulerAngles[i]);
            // Banks 30 degrees on z at 0.8*time and returns to the starting z at time;
            // AnimationCurve orders this key among the ones added earlier. The sign depends on
            // whether the transformed vector built from moveTo.x has a positive x.
            if (i == 2)
            {
                bool b = !(selfTransform.TransformDirection(new Vector3(moveTo.x, selfTransform.position.y, selfTransform.position.z)).x > 0);
                angleCurves[i].AddKey(time * 0.8f,
                    b?selfTransform.eulerAngles.z + 30 : selfTransform.eulerAngles.z - 30);
            }
        }
        UIAnimation.DoCall(this, actionEnd, time);
    }

    public override void Load()
    {
    }

    /// <summary>
    /// Samples the curves at currentAnimationTime. Moving sets position and all three angles and
    /// then advances time; Jumping sets position, advances time, and then drives only the x angle,
    /// keeping the current y and z.
    /// </summary>
    public override void Search()
    {
        switch (moveState)
        {
            case BossCopter.MoveState.Moving:
                selfTransform.position = new Vector3(
                    positionCurves[0].Evaluate(currentAnimationTime),
                    positionCurves[1].Evaluate(currentAnimationTime),
                    positionCurves[2].Evaluate(currentAnimationTime));
                selfTransform.rotation = Quaternion.Euler(angleCurves[0].Evaluate(currentAnimationTime),
                    angleCurves[1].Evaluate(currentAnimationTime),
                    angleCurves[2].Evaluate(currentAnimationTime));
                currentAnimationTime += Time.deltaTime;
                break;
            case BossCopter.MoveState.Jumping:
                selfTransform.position = new Vector3(
                    positionCurves[0].Evaluate(currentAnimationTime),
                    positionCurves[1].Evaluate(currentAnimationTime),
                    positionCurves[2].Evaluate(currentAnimationTime));
                currentAnimationTime += Time.deltaTime;
                selfTransform.rotation = Quaternion.Euler(angleCurves[0].Evaluate(currentAnimationTime),
                    selfTransform.rotation.eulerAngles.y, selfTransform.rotation.eulerAngles.z);
                break;
        }
    }

    /// <summary>
    /// The illusion ignores freezing, forces and re-search, so these overrides do nothing.
    /// </summary>
    public override void Froze(float time)
    {
        
    }

    public override void UnFroze()
    {
        
    }

    public override void TakeForce(IForceDealer dealer)
    {
        
    }

    protected override void BeginReSearch()
    {
    }

    /// <summary>
    /// Hovers with jitter for time seconds: each of the five keys on an axis is an independent
    /// random offset within ±movingInAirRange of the starting position, not of the previous key.
    /// With a range of 2 and a starting y of 10, every y key lies between 8 and 12. Rotation is
    /// held, and nothing is scheduled here, so callers chain the next step themselves.
    /// </summary>
    void MovingInAir(float time)
    {
        moveState = BossCopter.MoveState.Moving;
        currentAnimationTime = 0f;
        positionCurves = new AnimationCurve[3];
        for (int i = 0; i < positionCurves.Length; i++)
        {
            positionCurves[i] = new AnimationCurve();
            positionCurves[i].AddKey(0, selfTransform.position[i]);
            positionCurves[i].AddKey(time * 0.2f,
                selfTransform.position[i] + Random.Range(-movingInAirRange, movingInAirRange));
            positionCurves[i].AddKey(time * 0.4f,
                selfTransform.position[i] + Random.Range(-movingInAirRange, movingInAirRange));
            positionCurves[i].AddKey(time * 0.6f,
                selfTransform.position[i] + Random.Range(-movingInAirRange, movingInAirRange));
            positionCurves[i].AddKey(time * 0.8f,
                selfTransform.position[i] + Random.Range(-movingInAirRange, movingInAirRange));
            positionCurves[i].AddKey(time,
                selfTransform.position[i] + Random.Range(-movingInAirRange, movingInAirRange));
        }
        angleCurves = new AnimationCurve[3];
        for (int i = 0; i < angleCurves.Length; i++)
        {
            angleCurves[i] = new AnimationCurve();
            angleCurves[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
            angleCurves[i].AddKey(time, selfTransform.eulerAngles[i]);
        }
    }

    public void JumpInWithMovingBefore(Vector3 whereJump, float movingTime)
    {
        // Jitters for movingTime and then starts the jump when those curves finish.
        MovingInAir(movingTime);
        UIAnimation.DoCall(this, () =>
        {
            JumpIn(whereJump);
        }, movingTime);
    }
    public void JumpIn(Vector3 whereJump)
    {
        currentAnimationTime = 0f;
        moveState = BossCopter.MoveState.Jumping;

        // The attack point lies distanceAttack short of TeslaScript.instance on the side where
        // whereJump is, and flyTime is the z distance to it divided by CurrentSpeed. For example,
        // with Tesla z 100, distanceAttack 20, whereJump.z 50 and speed 10, the attack z is 80 and
        // flyTime is 3.
        if (whereJump.z < TeslaScript.instance.transform.position.z)
        {
            flyTime = Mathf.Abs(whereJump.z - (TeslaScript.instance.transform.position.z - distanceAttack)) /
                      CurrentSpeed;
        }
        else
        {
            flyTime = Mathf.Abs(whereJump.z - (TeslaScript.instance.transform.position.z + distanceAttack)) /
                      CurrentSpeed;
        }
        globalAnimationTime = flyTime + waitInAirTime + jumpTime;
        positionCurves = new AnimationCurve[3];
        positionCurves[0] = new AnimationCurve();
        positionCurves[0].AddKey(0, selfTransform.position.x);
        // x holds until half the jump plus the hover, then switches to whereJump.x within
        // 0.006*jumpTime, a near-instant relocation while high up.
        positionCurves[0].AddKey(jumpTime * 0.494f + waitInAirTime, selfTransform.position.x);
        positionCurves[0].AddKey(jumpTime * 0.495f + waitInAirTime, selfTransform.position.x);
        positionCurves[0].AddKey(jumpTime * 0.5f + waitInAirTime, whereJump.x);
        positionCurves[0].AddKey(jumpTime * 0.501f + waitInAirTime, whereJump.x);
        positionCurves[0].AddKey(jumpTime + waitInAirTime, whereJump.x);
        positionCurves[0].AddKey(globalAnimationTime, whereJump.x);

        positionCurves[1] = new AnimationCurve();
        positionCurves[1].AddKey(0, selfTransform.position.y);
        // y rises to heightUp by mid-jump, hovers for waitInAirTime, and descends to HeightSpawn
        // at the end of the jump. During the flight it dips to 0.8 and then swells to 1.1 times
        // HeightSpawn.
        positionCurves[1].AddKey(jumpTime * 0.5f, heightUp);
        positionCurves[1].AddKey(jumpTime * 0.5f + waitInAirTime, heightUp);
        positionCurves[1].AddKey(jumpTime + waitInAirTime, HeightSpawn);
        positionCurves[1].AddKey(jumpTime + waitInAirTime + flyTime * 0.3f, HeightSpawn * 0.8f);
        positionCurves[1].AddKey(jumpTime + waitInAirTime + flyTime * 0.8f, HeightSpawn * 1.1f);
        positionCurves[1].AddKey(jumpTime + waitInAirTime + flyTime, HeightSpawn);

        positionCurves[2] = new AnimationCurve();
        positionCurves[2].AddKey(0, selfTransform.position.z);
        // z switches to whereJump.z right after x does, between 0.5 and 0.501 of jumpTime plus the
        // hover.
        positionCurves[2].AddKey(jumpTime * 0.495f + waitInAirTime, selfTransform.position.z);
        positionCurves[2].AddKey(jumpTime * 0.5f + waitInAirTime, selfTransform.position.z);
        positionCurves[2].AddKey(jumpTime * 0.501f + waitInAirTime, whereJump.z);
        positionCurves[2].AddKey(jumpTime * 0.505f + waitInAirTime, whereJump.z);
        positionCurves[2].AddKey(jumpTime + waitInAirTime, whereJump.z);
        // During the flight, z is distanceAttack*2 from the Tesla at the halfway point and ends at
        // the attack point. With the numbers above, z goes from 50 to 60 at 1.5 s of flight and to
        // 80 at 3 s.
        positionCurves[2].AddKey(jumpTime + waitInAirTime + flyTime * 0.5f, whereJump.z < TeslaScript.instance.transform.position.z ? TeslaScript.instance.transform.position.z - distanceAttack*2f: TeslaScript.instance.transform.position.z + distanceAttack*2f);
        positionCurves[2].AddKey(jumpTime + waitInAirTime + flyTime, whereJump.z < TeslaScript.instance.transform.position.z ? TeslaScript.instance.transform.position.z - distanceAttack : TeslaScript.instance.transform.position.z + distanceAttack);


        // A single x-angle curve: it goes from rotateAngle to 0 within the first tenth of
        // jumpTime, stays level until jumpTime, and returns to rotateAngle at jumpTime + flyTime.
        angleCurves = new AnimationCurve[1];
        angleCurves[0] = new AnimationCurve();
        angleCurves[0].AddKey(0, rotateAngle);
        angleCurves[0].AddKey(jumpTime * 0.1f, 0);
        angleCurves[0].AddKey(jumpTime, 0);
        angleCurves[0].AddKey(jumpTime + flyTime, rotateAngle);

        // Just after the relocation, turns to face along z toward the Tesla's z and sets target at
        // spawn height for the flight.
        UIAnimation.DoCall(this, () =>
        {
            selfTransform.LookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));
            target = new Vector3(selfTransform.position.x, HeightSpawn, TeslaScript.instance.transform.position.z);
        }, jumpTime * 0.55f + waitInAirTime);
        
            UIAnimation.DoCall(this, () =>
            {
                StartShootGun();
            }, globalAnimationTime);
    }

    /// <summary>
    /// Jitters for gunTime + preGunFlyTime while the shooting and teardown are scheduled. With
    /// gunTime 4 and preGunFlyTime 2, aiming starts at 2 s, firing at 3 s, and StopGun plus
    /// DestroyIllusion run at 7 s, so firing lasts exactly gunTime.
    /// </summary>
    void StartShootGun()
    {
        MovingInAir(gunTime+preGunFlyTime);
        UIAnimation.DoCall(this,DelayShoot, preGunFlyTime);
        UIAnimation.DoCall(this, () =>
        {
            StopGun();
            DestroyIllusion();
        }, gunTime + preGunFlyTime*1.5f);


    }

    void StartShootDelayed()
    {
        gunControl.Enable(true);
        // Aims the muzzle at height 10 on the wall z that TeslaScript gives for the current x.
        gunControl.SetShootAt(new Vector3(selfTransform.position.x, 10, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
        shootGun = true;
    }

    void DelayShoot()
    {
        // Aiming starts first, and firing follows preGunFlyTime*0.5 later.
        aim.StartWork();
        UIAnimation.DoCall(this, StartShootDelayed, preGunFlyTime*0.5f);
    }

    void StopGun()
    {
        if (shootGun)
        {
            aim.StopWork();
            shootGun = false;
            gunControl.Enable(false);
        }
    }

    /// <summary>
    /// Timed teardown; it takes the same path as dying from damage.
    /// </summary>
    public void DestroyIllusion()
    {
        Explosion();
    }

    public override void TakeChannelDamage(IChannelDamageDealer dealer)
    {
       
        Debug.Log("Hit");
       
        // Explodes only when CheckDeath returns true.
        if (CheckDeath()) Explosion();
    }

    public override void TakeLaser(ILaserDealer dealer)
    {
       if (CheckDeath()) Explosion();
    }

    /// <summary>
    /// Spawns a random splash from CommonResources that shows viewSplashes[0], plus
    /// illusionSplashEffect at its prefab rotation, then notifies OnIllusionKill before Death.
    /// </summary>
    protected override void Explosion()
    {
        SplashDamage splashObj =
            ((GameObject) Instantiate(CommonResources.instance.GetRandomSplash().gameObject, selfTransform.position,
                selfTransform.rotation)).GetComponent<SplashDamage>();
        splashObj.explosionPreFab = viewSplashes[0];
        splashObj.ViewSplashAndDestroy();
        Instantiate(illusionSplashEffect, selfTransform.position, illusionSplashEffect.transform.rotation);

        OnIllusionKill();
        Death();
    }
}
