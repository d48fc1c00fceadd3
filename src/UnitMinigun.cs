/*
 * Gunner unit that stops at range, plays a wind-up animation, then fires two muzzles at the tesla
 * wall for a random time while draining its channel target. OnSearch and BeginReSearch keep
 * rescheduling OnFind, which faces the target and starts AttackAni. BeginAttack turns on the guns
 * and schedules their shutdown and the next search. Stuns, hits and falls turn the guns off, and
 * on death the unit explodes with splash damage read from settings.
 */
using UnityEngine;

public class UnitMinigun : UnitVandal, IDamage, IChannelDamageDealer {

	private float secondsToAttack = 0f;


    public MuzzleControl[] gunControls;
    public GameObject effectHitPrefab;
    
    private float channelTimeBegin = 0f;
    /// <summary>
    /// Set in TargetTesla and looked up again in DoDamage when it is no longer alive, so DoDamage
    /// expects it to be assigned first.
    /// </summary>
    private IChannelDamageTaker teslaChannel;
    private int fallStandNum = 1;

    //For destruction
    [HideInInspector]
    public float explosionDamage = 0.0f;
    [HideInInspector]
    public float radiusExplosion = 0.0f;

    public void MakeChannelDamage(IChannelDamageTaker taker)
    {
        // Damage works as a per-second rate: Damage 30 over a 0.02 s frame removes 0.6 life.
        taker.Life -= Damage * Time.deltaTime;
        // While time is paused deltaTime is 0, so life is unchanged and no hit is reported.
        if (Time.deltaTime > 0)
            taker.TakeChannelDamage(this);
    }

    public void StopChannelDamage(IChannelDamageTaker taker, float channelTime)
    {
    }

    public float ChannelTime
    {   //For using in for bullets - how long channel been active, to use after in damage
        // Real seconds since BeginAttack started the burst, unaffected by time scale.
        get { return Time.realtimeSinceStartup - channelTimeBegin; }
    }


    public override void Load () {
		base.Load ();
        TurnOffBoth();
        // The first attack comes after five waits even if the unit never gets within range.
        Invoke("OnFind", 5 * waitBeforeAttacks);
    }

    public override void OnSearch()
    {
        if (Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack)
        {
            // Once in range, the long first OnFind is replaced by one after a single wait, and the
            // unit stops moving.
            CancelInvoke("OnFind");
            Stop();
            Invoke("OnFind", waitBeforeAttacks);
        }
    }

    public override void TargetTesla()
    {
        base.TargetTesla();
        teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
    }

    public override void OnFind()
    {
        Stop();
        // Looks straight along z at the target's depth, keeping its own x and y.
        aiScript.SetLookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, target.z));
        AttackAni(); //in this game attacking after delay to normal
    }

    protected override void Explosion() 
    {
        base.Explosion();
        SplashDamage splash = ((GameObject)GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();

        splash.explosionPreFab = viewSplashes[Random.Range(0, viewSplashes.Length)];
        splash.SetScale((TextureSelector.IsWideScreen ? scaleIphone : scaleIpad));

        splash.DoDamageDelayed(explosionDamage, radiusExplosion,this.selfTransform.position,0.3f,this);

        // The integer range picks death sound 2, 3 or 4, so audioClips needs at least five
        // entries.
        AudioClip deathSound = audioClips[Random.Range(2, 5)];
        SoundTW.CreateSound(deathSound, false, deathSound.length, AiControll.AudioVolume);
    }

    /// <summary>
    /// Freezing, quakes, forces, channel damage, ignition and splash damage all turn the guns off
    /// the same way.
    /// </summary>
    public override void Froze(float time)
    {
        base.Froze(time);
        TurnOffBoth();
    }

    public override void TakeBeginEarthQuake(IEarthQuakeDealer dealer)
    {
        TurnOffBoth();
        base.TakeBeginEarthQuake(dealer);
    }

    public override void TakeForce(IForceDealer dealer)
    {
        base.TakeForce(dealer);
        TurnOffBoth();
    }

    public override void TakeChannelDamage(IChannelDamageDealer dealer)
    {
        base.TakeChannelDamage(dealer);
        TurnOffBoth();
    }
	
	protected override void Ignite()
	{
		base.Ignite();
		TurnOffBoth();
	}
	
	public override void TakeSplashDamage(ISplashDealer dealer)
	{
		base.TakeSplashDamage(dealer);
		TurnOffBoth();
	}

    protected override void AttackAni()
    {
        // Off screen the unit does not fire. BeginReSearch schedules another OnFind, so the check
        // repeats after each wait.
        if (AiControll.IsSeeByMainCamera(selfTransform.position))
        {
            attackNumber = Random.Range(1, 3);
            animations["preAttack" + attackNumber].speed = aniSpeed;
            aniTime = animations["preAttack" + attackNumber].length / aniSpeed;
            animations.CrossFade("preAttack" + attackNumber);
            Invoke("BeginAttack", aniTime);
        }
        else
        {
            BeginReSearch();
        }
    }

    void BeginAttack()
    {
        animations["attack" + attackNumber].speed = aniSpeed;
        aniTime = animations["attack" + attackNumber].length / aniSpeed;
        animations.CrossFade("attack" + attackNumber);
        // Example: a 1 s attack clip and a random 3 give a 4 s burst, and attack 2 starts firing
        // at 0.4 s.
        secondsToAttack = aniTime + Random.Range(2f, 4f);
        if (attackNumber == 2)
        {
            Invoke("TurnOnBoth", secondsToAttack * 0.1f);
        }
        else
        {
            TurnOnBoth();
        }
        if (SoundTW.Enable)
        {
            audioSource = SoundTW.CreateSound(audioClips[0], true);
            audioSource.SetVolume(AiControll.audioVolume);
            // The looping sound follows the unit until TurnOffBoth plays the second clip on it.
            audioSource.transform.parent = this.selfTransform;
        }
        state = AiControll.States.Attacking;
        // The guns stop and the next search begins at the same moment, when the burst ends.
        Invoke("TurnOffBoth", secondsToAttack);
		Invoke ("BeginReSearch", secondsToAttack);
        channelTimeBegin = Time.realtimeSinceStartup;
    }

    public override void OnAttacking()
    {
        DoDamage();
        if (attackNumber == 1) {
            // During attack 1 the unit backs off slowly while firing, at a tenth of its speed per
            // second.
            selfTransform.Translate(0, 0, -Time.deltaTime * speed * 0.1f);	
		}
    }

    //Change this method for controll how to damage
    public override void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage * Time.deltaTime;
        if (Time.deltaTime > 0)
            taker.TakeDamage(this);
    }

    public override void DoDamage()
    {
        if (!teslaChannel.IsLive)
            teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);

        MakeChannelDamage(teslaChannel);
    }

    public override void Stop()
    {
        base.Stop();
        TurnOffBoth();
    }

    void TurnOnLeft()
    {
        gunControls[0].Enable(true);
        // Aims at the z that TeslaScript gives for this x, keeping the unit's own x and y, so the
        // muzzle fires straight along z.
        gunControls[0].SetShootAt(new Vector3(selfTransform.position.x,selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
    }

    void TurnOffLeft()
    {
        gunControls[0].Enable(false);
    }

    void TurnOnRight()
    {
        gunControls[1].Enable(true);
        gunControls[1].SetShootAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
    }

    void TurnOffRight()
    {
        gunControls[1].Enable(false);
    }

    void TurnOffBoth()
    {
        gunControls[0].Enable(false);
        gunControls[1].Enable(false);
        if (SoundTW.Enable && audioSource != null)
        {
            // The second clip plays only when a firing sound source exists.
            audioSource.PlayAndDestroy(audioClips[1], false, audioClips[1].length);
        }
    }

    void TurnOnBoth()
    {
        gunControls[0].Enable(true);
        gunControls[0].SetShootAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
        gunControls[1].Enable(true);
        gunControls[1].SetShootAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
    }

    public override void StandUp()
    {
        if (needStandUp)
        {
            state = AiControll.States.Idle;
            string animationName = "standUp" + fallType + fallStandNum;
            animations[animationName].speed = aniSpeed;
            aniTime = animations[animationName].length / aniSpeed;
            animations.CrossFade(animationName);
            Invoke("BeginReSearch", aniTime);
        }
        else
        {
            BeginReSearch();
        }
    }

    public override void Move()
    {
        animations["run"].speed = aniSpeed;
        animations.CrossFade("run");
        CurrentSpeed = speed;
        hitByChain = false;
		
        
    }

    protected override void BeginReSearch()
    {
        base.BeginReSearch();
        Invoke("OnFind", waitBeforeAttacks);
    }

    protected override void FallAnimationStart()
    {
        // needStandUp is false only for a slow backward fall outside a quake. That case plays
        // fallBack3 at double speed and forces fallSpeed to 100.
        needStandUp = (fallType == FallTo.Back && fallSpeed < 50f) && state != AiControll.States.Quakeed ? false : true;
        // Backward falls choose between two clips, and StandUp reuses the same number to pick the
        // matching stand-up clip.
        fallStandNum = fallType == FallTo.Back ? Random.Range(1, 3) : 1;
        string animationName = !needStandUp ? "fallBack3" : "fall" + fallType + fallStandNum;
        animations[animationName].speed = aniSpeed * (needStandUp ? 1f : 2);
        aniTime = animations[animationName].length / (aniSpeed *(needStandUp ? 1f : 2f));
        fallSpeed = needStandUp ? fallSpeed : 100f;
        animations.CrossFade(animationName);
    }

    public override void Fall()
    {
        FallAnimationStart();
        // PlayFall is scheduled once for each channel-damage stop, and then the flag is cleared.
        if (channelDamageStop)
        {
            Invoke("PlayFall", aniTime);
            channelDamageStop = false;
        }
        if (state != AiControll.States.Quakeed)
        {
            Invoke("CreateSparksFall", aniTime * 0.7f);
            Invoke("SetIdle", aniTime);
            // If it has not yet called for help and will stand, a coin flip may call a helper, but
            // only while the unit is on screen; otherwise it stands up one second after the fall.
            // After it has called for help, or when it will not stand, it stands up only if helper
            // is null.
            if (!callHelper && needStandUp)
            {
                if (Random.Range(0, 2) == 0)
                {

                    if (AiControll.IsSeeByMainCamera(selfTransform.position))
                    {
                        Invoke("CallHelp", aniTime + 1);
                        callHelper = true;
                    }
                    else
                    {
                        Invoke("StandUp", aniTime + 1);     //don't add helper if when can't
                    }
                }
                else
                {
                    Invoke("StandUp", aniTime + 1);
                }
            }
            else if (helper == null)
            {
                Invoke("StandUp", aniTime + 1);
            }
        }
        else
        {
            // During a quake nothing is scheduled and fallSpeed is set to zero.
            fallSpeed = 0f;
        }

        // State is set last because the checks above read the pre-fall state, such as Quakeed.
        state = AiControll.States.Fall;
    }

    void CreateSparksFall()
    {
        // Sparks appear at ground height 20 units behind the unit, with yaw mirrored for a
        // backward fall.
        Instantiate(effectHitPrefab, new Vector3(selfTransform.position.x, 1, selfTransform.TransformPoint(0, 0, -20).z), Quaternion.Euler(selfTransform.rotation.eulerAngles.x, fallType == FallTo.Back ? 180f - selfTransform.rotation.eulerAngles.y : selfTransform.rotation.eulerAngles.y, selfTransform.rotation.eulerAngles.z));
    }

    //read explosion damage from file
    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        explosionDamage = XMLTest.GetFloat(settingsName, "explosionDamage");
        radiusExplosion = XMLTest.GetFloat(settingsName, "radiusExplosion");
    }

}
