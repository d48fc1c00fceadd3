/*
 * Drives a flying enemy whose movement is scripted as three AnimationCurves, one per axis, which
 * Search samples each frame as curveTime advances. FlyToTesla builds a path to distanceAttack from
 * the Tesla and schedules ActionEnd, which leads to PreAttack and then Attack. Attack turns on the
 * laser and sets Attacking, after which Search drains the Tesla channel every frame. Player
 * channel damage shocks the unit and cancels its scheduled calls. When that damage ends, the unit
 * either resumes flying or falls, and Stand lifts it back to spawn height before handing control
 * to FlyToTesla again.
 */
using UnityEngine;

public class UnitWasp : UnitTechFly, IDamage, IChannelDamageDealer {
    public enum MoveState { MoveToTesla, Attack, FallBack, StandUp, Run, Idle };

    /// <summary>
    /// Holds the x, y and z paths, sampled at curveTime. Each scripted move rebuilds all three and
    /// resets curveTime to 0.
    /// </summary>
    private AnimationCurve[] positionCurves;
    private float curveTime;
    /// <summary>
    /// Length of the main part of the current path. FlyToTesla appends aniTime after it, while
    /// Stand uses it as the whole path.
    /// </summary>
    private float globalMoveTime;
    public MoveState moveState;
    public LaserEffect laser;

    public ParticleSystem iskres;

    public JetPackScript jetPack;
    public Transform eye;
	/// <summary>
	/// Maximum knockback distance. A fall covers the channel time multiplied by this value, capped
	/// at the same value.
	/// </summary>
	private float fallDist = 150;
    /// <summary>
    /// True for a backward fall, which pauses partway and is cut short at the collision border;
    /// false for a forward fall.
    /// </summary>
    private bool fallBack;
    public ParticleSystem smokeFall;

    public ParticleEmitter jetFire;
    /// <summary>
    /// Hides the jetpack, stops the laser and sparks, and allocates the curve array before the
    /// first approach. FlyToTesla writes into positionCurves, so the array must exist first.
    /// </summary>
    public override void Load()
    {
        base.Load();
        jetPack.gameObject.SetActive(false);
        StopLaser();
        particlesName = "vandal";
        iskres.enableEmission = false;
        positionCurves = new AnimationCurve[3];
        moveState = MoveState.Idle;

        smokeFall.Stop();

        FlyToTesla();
    }

    /// <summary>
    /// Set by Fall and cleared by Stand. While it is set, the end of channel damage forces another
    /// fall instead of resuming the approach.
    /// </summary>
    bool standNeed;
    public override void TargetTesla()
    {
        base.TargetTesla();
        // Binds the channel by the unit's x position. DoDamage rebinds the same way when the
        // channel is no longer live.
        teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);     
    }

    
    public override void Search()
    {
        // Approach, stand-up and fall all sample the same curves. Attack, Run and Idle leave the
        // position untouched, so the unit holds still.
        switch (moveState)
        {
            case MoveState.MoveToTesla:
                curveTime += Time.deltaTime;
                selfTransform.position = new Vector3(positionCurves[0].Evaluate(curveTime), positionCurves[1].Evaluate(curveTime), positionCurves[2].Evaluate(curveTime));
                break;
            case MoveState.Attack:
                break;
            case MoveState.StandUp:
     
                curveTime += Time.deltaTime;
                selfTransform.position = new Vector3(positionCurves[0].Evaluate(curveTime), positionCurves[1].Evaluate(curveTime), positionCurves[2].Evaluate(curveTime));
                break;
            case MoveState.FallBack:
                curveTime += Time.deltaTime;
                selfTransform.position = new Vector3(positionCurves[0].Evaluate(curveTime), positionCurves[1].Evaluate(curveTime), positionCurves[2].Evaluate(curveTime));
                Debug.Log("Curvetime = " + curveTime);
                // A backward fall that carries the unit outside the collision border is cut short and
                // replaced by a forward fall of 50.
                if(fallBack && (selfTransform.position.z<Level.CollisionBorder.zMin || selfTransform.position.z>Level.CollisionBorder.zMax))
                {
                    UIAnimation.StopAllCalls(this);
                    Fall(50, false);
                }

                break;
            case MoveState.Run: 
                

                break;
            case MoveState.Idle:

                break;
        }
        // Damage runs every frame while Attacking, whatever moveState is.
        switch (state)
        {
            case States.Attacking:
                OnAttacking();
                break;
        }
    }

    
    public override void OnAttacking()
    {
        DoDamage();
    }

    public override void DoDamage()
    {
        // A channel that is no longer live is looked up again from this x before each hit.
        if (!teslaChannel.IsLive)
            teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
       MakeChannelDamage(teslaChannel);
    }

    void FlyToTesla()
    {
        moveState = MoveState.MoveToTesla;
        curveTime = 0;
        // An approach is far when the z gap is more than twice distanceAttack. A far approach runs
        // at double speed and adds the runFastStop animation time; a near one adds no stop time.
        bool ff = Mathf.Abs(selfTransform.position.z - TeslaScript.instance.transform.position.z) > distanceAttack * 2 ? true : false;
        string aniName = ff ? "runFast" : "run";
        animations[aniName].speed = aniSpeed;
        animations.Play(aniName);
        if (ff)
        {
            animations["runFastStop"].speed = aniSpeed;
            aniTime = animations["runFastStop"].length / aniSpeed;
            CurrentSpeed = 2 * speed;
        }
        else
        {
            aniTime = 0;
            CurrentSpeed = speed;
        }
        // Travel time is the z gap minus the attack distance, divided by the chosen speed. A gap
        // of 100 with distanceAttack 20 and speed 10 gives 8 seconds, or 4 at double speed.
        globalMoveTime = ((Mathf.Abs(selfTransform.position.z - TeslaScript.instance.transform.position.z)) - distanceAttack) / CurrentSpeed;
        // The target z stops distanceAttack short of the Tesla, on whichever side the unit comes
        // from.
        float z = TeslaScript.instance.transform.position.z + (selfTransform.position.z < TeslaScript.instance.transform.position.z ? -distanceAttack : distanceAttack);
        // x and y repeat the same value at all three keys, so only z moves.
        positionCurves[0] = new AnimationCurve();
        positionCurves[0].AddKey(0, selfTransform.position[0]);
        positionCurves[0].AddKey(globalMoveTime, selfTransform.position[0]);
        positionCurves[0].AddKey(globalMoveTime + aniTime, selfTransform.position[0]);

        positionCurves[1] = new AnimationCurve();
        positionCurves[1].AddKey(0, selfTransform.position[1]);
        positionCurves[1].AddKey(globalMoveTime, selfTransform.position[1]);
        positionCurves[1].AddKey(globalMoveTime+aniTime, selfTransform.position[1]);

        positionCurves[2] = new AnimationCurve();
        positionCurves[2].AddKey(0, selfTransform.position[2]);
        positionCurves[2].AddKey(globalMoveTime, z);
        if (ff)
        {
            // During the stop animation, z moves halfway from the stop point toward the Tesla and
            // returns to the stop point at the final key.
            positionCurves[2].AddKey(globalMoveTime + aniTime / 2f, (z + TeslaScript.instance.transform.position.z) / 2f);                       
            UIAnimation.DoCall(this, () =>
                {
                    animations.Play("runFastStop");
                }, globalMoveTime);            
        }
        positionCurves[2].AddKey(globalMoveTime+aniTime, z); 
        // ActionEnd fires only after the whole path, stop time included, has finished.
        UIAnimation.DoCall(this, ActionEnd, globalMoveTime + aniTime);
    }
    void ActionEnd()
    {
        // Only the approach and stand-up paths continue from here; a fall continues through Stand
        // instead.
        switch (moveState)
        {
            case MoveState.MoveToTesla:
                PreAttack();
                break;
            case MoveState.StandUp:
                FlyToTesla();
                break;
        }
    }

    void PreAttack()
    {
        animations["preAttack"].speed = aniSpeed;
        aniTime = animations["preAttack"].length / aniSpeed;
        animations.Play("preAttack");
        // Attack starts once preAttack has played out at the current animation speed.
        UIAnimation.DoCall(this, Attack, aniTime);
    }

    void Attack()
    {
        animations["attack"].speed = aniSpeed;
        animations.Play("attack");
        // The beam end uses the wall z for the unit's own x, but takes target.x as its x, at
        // height 0.
        float zWall = TeslaScript.GetZWallForAxeX(selfTransform.position.x);
        Vector3 point = new Vector3(target.x, 0, zWall);
        laser.transform.position = eye.position;
        laser.ShootToTarget(point);
        iskres.gameObject.SetActive(true);
        iskres.enableEmission = true;
        iskres.transform.position = point;
		if(SoundTW.Enable)
		{
	        audioSource = SoundTW.CreateSound(audioClips[0], false);
	        audioSource.SetVolume(AiControll.audioVolume);
	        audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
	        // The sound is parented to the unit and is destroyed by StopLaser.
	        audioSource.transform.parent = selfTransform;
		}
        // Real time marks the channel start, so ChannelTime ignores time scale.
        channelTimeBegin = Time.realtimeSinceStartup;
        state = States.Attacking;
    }
    private float channelTimeBegin;

    private IChannelDamageTaker teslaChannel;
    public override void MakeDamage(IDamageTaker taker)
    {
        // Drains Damage per second, scaled by frame time. TakeDamage is skipped when frame time is
        // zero, as happens while the time scale is zero.
        taker.Life -= Damage * Time.deltaTime;
        if(Time.deltaTime>0)
            taker.TakeDamage(this);
    }

    public void MakeChannelDamage(IChannelDamageTaker taker)
    {
        taker.Life -= Damage * Time.deltaTime;
        if (Time.deltaTime > 0)
            taker.TakeChannelDamage(this);
    }

    public void StopChannelDamage(IChannelDamageTaker taker,float channelTime)
    {

    }
	
	public float ChannelTime
	{
		get
		{
			return Time.realtimeSinceStartup - channelTimeBegin;
		}
	}

    public override void TakeForce(IForceDealer dealer)
    {
		base.TakeForce(dealer);
        // Any external force also cuts the beam and its sound.
        StopLaser();
    }
    protected override void Explosion()
    {
       
        // Gives the jetpack clips 3 and 4 and splash prefab 1, and detaches it from the unit
        // before activating it.
        jetPack.clips = new AudioClip[2];
        jetPack.clips[0] = audioClips[3];
        jetPack.clips[1] = audioClips[4];
        jetPack.explosionPreFab = viewSplashes[1];
        
        jetPack.gameObject.SetActive(true);
        jetPack.transform.parent = null;
		if(SoundTW.Enable)
		{
        	SoundTW.CreateSound(audioClips[2], false, audioClips[2].length, AiControll.audioVolume);
		}
        base.Explosion();
    }
	
    public override void TakeChannelDamage(IChannelDamageDealer dealer)
    {
       
        // Death takes priority over shock. Otherwise the first hit cancels every scheduled move,
        // freezes the path by switching to Idle and plays shock; repeated hits while Attacked do
        // nothing.
        if (CheckDeath())
        {
            DieAnimation();
        }
        else if(state!=States.Attacked)
        {
            UIAnimation.StopAllCalls(this);
            moveState = MoveState.Idle;
            state = States.Attacked;
            animations["shock"].speed = aniSpeed;
            animations.Play("shock");
            StopLaser();
            
        }
    }
    void StopLaser()
    {
        laser.Stop();
        iskres.gameObject.SetActive(false);
        // audioSource exists only if sound was enabled when Attack ran, and it is cleared here, so
        // later stops skip the destroy.
        if(SoundTW.Enable && audioSource!=null)
        {
            audioSource.Destroy();
            audioSource = null;
        }
    }

    public override void StopTakeChannelDamage(IChannelDamageDealer dealer,float channelTime)
    {
        
        if (CheckDeath())
        {
            DieAnimation();
        }
        else   if (channelTime > PercentDamaged || standNeed)
            {
             
				// Longer channels knock the unit farther: 0.5 s gives 75, and 1 s or more is
				// capped at 150. A channel at or below PercentDamaged resumes the approach, unless
				// the unit is still down from an earlier fall.
				float dist = channelTime * fallDist;
				dist = dist>fallDist ? fallDist : dist;
                Fall(dist, true);

            }

            else
            {
                FlyToTesla();
            }
    }

	void Fall(float distBack, bool fallBackSet)
	{
		state = States.Fall;
		standNeed = true;
		moveState = MoveState.FallBack;
		
		
		fallBack = fallBackSet;
		string aniName = fallBack ? "fallBack" : "fallForward";
		
		animations[aniName].speed = aniSpeed;
		aniTime = animations[aniName].length/aniSpeed;
		animations.Play(aniName);
		

		
		curveTime = 0; 
		positionCurves[0] = new AnimationCurve();
		positionCurves[0].AddKey(0, selfTransform.position[0]);
		positionCurves[0].AddKey(aniTime, selfTransform.position[0]);
		positionCurves[2] = new AnimationCurve();
		positionCurves[2].AddKey(0, selfTransform.position[2]);
		// Moves in the unit's local z. A back fall covers 60% of the distance by 17/25 of the
		// animation and the rest by its end; a forward fall reaches the full distance at both
		// keys.
		positionCurves[2].AddKey(aniTime*17f/25f, selfTransform.TransformPoint(0,0,fallBack?-distBack*0.6f:distBack).z);
		positionCurves[2].AddKey(aniTime, selfTransform.TransformPoint(0,0,fallBack?-distBack:distBack ).z);
		if(fallBack)
		{
			// The back-fall animation is frozen from 17/25 of its length until its end time, then
			// resumes at normal speed.
			UIAnimation.DoCall(this,()=>{animations[aniName].speed = 0;},aniTime*17f/25f);
			UIAnimation.DoCall(this,()=>{
				animations[aniName].speed = aniSpeed;
			},aniTime);
		}   
		positionCurves[1] = new AnimationCurve();
		positionCurves[1].AddKey(0, selfTransform.position[1]);
		if(fallBack)
		{
			// Height drops to 40 by 17/25 of the animation for a back fall, and only at the end
			// for a forward fall.
			positionCurves[1].AddKey(aniTime*17f/25f, 40f);
		}
		positionCurves[1].AddKey(aniTime, 40);
		smokeFall.Play();
		jetFire.emit = false;
		// The unit lies down for one extra second after the fall animation before Stand runs.
		UIAnimation.DoCall(this,Stand,aniTime+1f);
	}

    void Stand()
    {
        standNeed = false;
        jetFire.emit = true;
        smokeFall.Stop();
        moveState = MoveState.StandUp;
        state = States.Fall;

        animations["jumpAndFly"].speed = aniSpeed;
        animations["standUp"].speed = aniSpeed;
        aniTime = animations["jumpAndFly"].length / aniSpeed;
        float aniTimeBack = animations["standUp"].length / aniSpeed;
        // A forward fall first plays standUp in place, so the path holds still for aniTimeBack. A
        // back fall goes straight to jumpAndFly.
        globalMoveTime = aniTime + (fallBack ? 0 : aniTimeBack);
        if (fallBack)
        {
            animations.Play("jumpAndFly");

        }
        else
        {

            animations.Play("standUp");
            UIAnimation.DoCall(this, () =>
            {
                animations.Play("jumpAndFly");
            }, aniTimeBack);
        }

        positionCurves[0] = new AnimationCurve();
        positionCurves[0].AddKey(0, selfTransform.position[0]);
        positionCurves[0].AddKey(globalMoveTime, selfTransform.position[0]);

        positionCurves[2] = new AnimationCurve();
        positionCurves[2].AddKey(0, selfTransform.position[2]);
        if (!fallBack)
            positionCurves[2].AddKey(aniTimeBack, selfTransform.position[2]);
        // Returns to distanceAttack on whichever side of the Tesla the unit now lies.
        float z = selfTransform.position.z > TeslaScript.instance.transform.position.z ? TeslaScript.instance.transform.position.z + distanceAttack : TeslaScript.instance.transform.position.z - distanceAttack;
        positionCurves[2].AddKey(globalMoveTime, z);

        positionCurves[1] = new AnimationCurve();
        positionCurves[1].AddKey(0, selfTransform.position[1]);

        if (!fallBack)
            positionCurves[1].AddKey(aniTimeBack, selfTransform.position[1]);

        // Height stays low for 80% of the path and rises to heightSpawn only in the final fifth.
        positionCurves[1].AddKey(globalMoveTime * 0.8f, selfTransform.position[1]);
        positionCurves[1].AddKey(globalMoveTime, heightSpawn);


        curveTime = 0;
       
        // In StandUp, ActionEnd calls FlyToTesla, which plans a fresh approach from the resulting
        // position.
        UIAnimation.DoCall(this, ActionEnd, globalMoveTime);

    }
}
