/*
 * Runs a flying unit that carries one reusable rocket, approaches the Tesla, alternates jittery
 * hovering with rocket shots, and flies off once out of shots. Every move rebuilds positionCurve
 * and angleCurve and resets curveTime, and OnSearch plays them back each frame. Moves chain
 * through Invoke or UIAnimation.DoCall: FlyForwardTo or NextSearch, then five RandomMoveTo steps,
 * then Attack, then NextSearch again or GoAway. Damage or charge starts FallBack, which cancels
 * pending calls and plays a three-second retreat and spin; UnCharge resumes with NextSearch, and
 * Death cancels everything pending.
 */
using System;
using UnityEngine;


public class UnitVertSlide : UnitTechFly
{

   public int rocketCount;
   public UnitVertRocket rocket;
   public Transform slot;

	GameObject go;
	GameObject normal;
	GameObject left;
	GameObject right;
	Quaternion leftAngle;
	Quaternion rightAngle;
	Quaternion lookNormal;
	Quaternion lookTo;
	public Transform[] copters;
	
   public AnimationCurve[] positionCurve;
   public AnimationCurve[] angleCurve;

   float curveTime;

	bool bossCreated;
	public bool BossCreate
	{
		get{ return bossCreated ; }
		set{ bossCreated = value ; }
	}

	public override void Load ()
	{
		// topX lies xPercent (half) of the way across the border's x range, and the unit's x is
		// capped at it.
		topX = Level.instance.PlayingBorderLevel.x + Level.instance.PlayingBorderLevel.xDif * xPercent;

		selfTransform.position = new Vector3( selfTransform.position.x > topX ? topX : selfTransform.position.x , selfTransform.position.y , selfTransform.position.z);
		
		base.Load ();

		particlesName = "vandal";

      // The rocket is told its launcher and return slot, is given this unit's damage and a 0.75
      // second flight, and uses the fourth clip as its impact sound.
      rocket.heli = this;
      rocket.slotBack = slot;
      rocket.Damage = Damage;
		rocket.time = 0.75f;
      rocket.clip = audioClips[3];
		
		positionCurve = new AnimationCurve[3];
		angleCurve = new AnimationCurve[3];
		
		if(!bossCreated)
		{
			// Stops distanceAttack short of the target on the unit's own side. For example, with z
			// 100, target z 20 and distanceAttack 30 it flies to z 50, which at speed 10 takes 5
			// seconds.
			Vector3 to = new Vector3(target.x,target.y, selfTransform.position.z < target.z ? target.z - distanceAttack : target.z + distanceAttack);
			FlyForwardTo(to , Mathf.Abs(to.z - selfTransform.position.z) / CurrentSpeed);
		}
		else
		{
			NextSearch ();
		}
		
		// The starting yaw and roll are stored for FallBack to spin around and return to.
		yNormalAngle = selfTransform.rotation.eulerAngles.y;
		zNormalAngle = selfTransform.rotation.eulerAngles.z;
   }
	float topX;

	float yNormalAngle;
	float zNormalAngle;

	void FlyForwardTo(Vector3 to , float time)
	{
		curveTime = 0f;
		for(int i = 0 ; i < positionCurve.Length ; i++)
		{
			positionCurve[i] = new AnimationCurve();
			positionCurve[i].AddKey(0f, selfTransform.position[i]);
			
			positionCurve[i].AddKey(time, to[i]);
			
			angleCurve[i] = new AnimationCurve();
			angleCurve[i].AddKey(0f, selfTransform.rotation.eulerAngles[i]);
			angleCurve[i].AddKey(time, selfTransform.rotation.eulerAngles[i]);
		}
		
		// Pitch is keyed to angleRotate as an absolute value at 10% of the flight and returns to
		// the starting pitch at the end.
		angleCurve[0].AddKey(0.1f * time , angleRotate);
		angleCurve[0].AddKey(0.1f * time , angleRotate);
		
		// As with the rocket, a z key at 0.6 copies the value at 0.8, shaping the approach speed
		// along z.
		positionCurve[2].AddKey(time * 0.6f , positionCurve[2].Evaluate(time * 0.8f));
		
		UIAnimation.DoCall(this, new Action( RandomMoveTo ) , time);
	}

	override public void TargetTesla ()
	{
		tesla = AiControll.FindTesla(selfTransform.position.x);

		target = new Vector3(selfTransform.position.x,selfTransform.position.y,TeslaScript.instance.transform.position.z);
	

		// moveTo lies 0.9 times distanceAttack from the Tesla on the unit's side. With Tesla z 0,
		// distanceAttack 30 and the unit at z 80, that gives z 27.
		moveTo = new Vector3(target.x, target.y,
		                     Mathf.Sign( selfTransform.position.z - target.z) * distanceAttack * 0.9f + target.z);

		
		selfTransform.LookAt(target);  
	}
	
	public override void OnSearch ()
	{
		curveTime += Time.deltaTime;

		selfTransform.position = new Vector3(positionCurve[0].Evaluate(curveTime),positionCurve[1].Evaluate(curveTime),positionCurve[2].Evaluate(curveTime));
		selfTransform.rotation = Quaternion.Euler(angleCurve[0].Evaluate(curveTime),angleCurve[1].Evaluate(curveTime),angleCurve[2].Evaluate(curveTime));	
	}
	
	void FixedUpdate ()
	{
		for (int i = 0; i < copters.Length; i++) {
			// Each rotor turns 1200 degrees per second about its local z.
			copters[i].Rotate(0, 0, Time.fixedDeltaTime * 1200f);
		}
	}

   void Attack()
   {
      if (rocketCount > 0)
      {
         rocketCount--;

         // The remaining count is passed to the rocket before firing, so on impact it knows
         // whether to come back. Shots aim at height 10 on the Tesla's z.
         rocket.rocketLeft = rocketCount;
         target = new Vector3(selfTransform.position.x,10,TeslaScript.instance.transform.position.z);

         rocket.ShootToTarget((target));

			SoundTW.CreateSound( audioClips[0] , false , audioClips[0].length , AiControll.audioVolume);

         // While shots remain, the next approach starts at once; otherwise the unit leaves after
         // waitBeforeAttacks.
         if (rocketCount > 0) Invoke("NextSearch", 0);
         else Invoke("GoAway" , waitBeforeAttacks);
      }
   }
	
	void AttackRandomUpDown()
	{
		RandomMoveTo();
	}
	
	bool up;
	
	int randomUpDownCounter;
	int randomUpDownCounterMovesMax = 5;

	float angleRotate = 25f;
	float xPercent = 0.5f;
	float noiseStop = 0.5f;
	float timeNoise = 0.5f;

	public float rotationSpeed = 10f;

   void RandomMoveTo()
   {
      curveTime = 0;
		
		// The counter cycles 1, 2, 3, 4, 0, so every fifth hover step fires instead of hovering
		// again.
		randomUpDownCounter = (randomUpDownCounter + 1) % randomUpDownCounterMovesMax;
		
		// The local x and z offsets are in the range -0.5 to 1.5, and the height offset is 0 to
		// 7.5 with a sign that flips on each call, so the hovers alternate down and up.
		moveTo =  selfTransform.TransformPoint(UnityEngine.Random.Range(-noiseStop,noiseStop + 1f) , UnityEngine.Random.Range(0f,noiseStop + 1f) * 5f * ( !up ? -1 : 1) , UnityEngine.Random.Range(-noiseStop,noiseStop + 1f));
		
		this.up = !up ? true : false;

      for (int i = 0; i < positionCurve.Length; i++)
      {
         positionCurve[i] = new AnimationCurve();

			angleCurve[i] = new AnimationCurve();
			
         positionCurve[i].AddKey(0f, selfTransform.position[i]);
         positionCurve[i].AddKey(timeNoise, moveTo[i]);

			angleCurve[i].AddKey(0f, selfTransform.rotation.eulerAngles[i]);
			angleCurve[i].AddKey(timeNoise, selfTransform.rotation.eulerAngles[i]);
      }

		if( randomUpDownCounter == 0)
		{
			Invoke( "Attack" , timeNoise);
		}
		else
		{
      		Invoke("RandomMoveTo" , timeNoise);
		}
   }

   void GoAway()
   {
		float dist = 1000;

		 // Flies 1000 units backward in local space over 1000 divided by CurrentSpeed seconds. Yaw
		 // turns 180 degrees by 10% of that time, and pitch rises by angleRotate from 20%.
		 float time = dist / CurrentSpeed;
      curveTime = 0;
		
		moveTo =  selfTransform.TransformPoint(0, 0, -1000);
	   
      for (int i = 0; i < positionCurve.Length; i++)
      {
         positionCurve[i] = new AnimationCurve();
			angleCurve[i] = new AnimationCurve();
			
         positionCurve[i].AddKey(0f, selfTransform.position[i]);
         positionCurve[i].AddKey(time , moveTo[i]);
			
			angleCurve[i].AddKey(0f, selfTransform.rotation.eulerAngles[i]);
			
      }

		angleCurve[0].AddKey(time * 0.2f , selfTransform.rotation.eulerAngles[0] + angleRotate);
		angleCurve[0].AddKey( time, selfTransform.eulerAngles[0] + angleRotate);

		angleCurve[1].AddKey(time * 0.1f , selfTransform.rotation.eulerAngles[1] - 180);
		angleCurve[1].AddKey(time * 0.11f , selfTransform.rotation.eulerAngles[1] - 180);
		angleCurve[1].AddKey(time , selfTransform.rotation.eulerAngles[1] - 180);

		angleCurve[2].AddKey(time, selfTransform.rotation.eulerAngles[2]);
   }

	
	bool fallBack;

   public void NextSearch()
   {
		Vector3 next = TeslaScript.instance.transform.position;
		
		// These signs say which side of the Tesla the unit is on along x and z.
		float axeX = Mathf.Sign(selfTransform.position.x - next.x);
		float axeZ = Mathf.Sign(selfTransform.position.z - next.z);
		
		curveTime = 0;
		
		float time = distanceAttack / CurrentSpeed;

      for (int i = 0; i < positionCurve.Length; i++)
      {
         positionCurve[i] = new AnimationCurve();
			angleCurve[i] = new AnimationCurve();
			
         positionCurve[i].AddKey(0f, selfTransform.position[i]);

			angleCurve[i].AddKey(0f, selfTransform.rotation.eulerAngles[i]);
			angleCurve[i].AddKey(time, selfTransform.rotation.eulerAngles[i]);
      }


		// Moves distanceAttack along x toward and past the Tesla, capped at topX. For example,
		// from x 40 with Tesla x 0 and distanceAttack 30 the end is x 10, or 5 if topX is 5. The
		// middle key at 0.5 copies the value at 0.75.
		float toX = selfTransform.position.x - axeX * distanceAttack;
      positionCurve[0].AddKey(time , toX > topX ? topX : toX);
		
		positionCurve[0].AddKey(time * 0.5f , positionCurve[0].Evaluate(time * 0.75f));
		
		// The unit banks by angleRotate from 10% to 80% of the move, with the direction set by the
		// product of the two side signs.
		angleCurve[2].AddKey(time * 0.1f, selfTransform.rotation.eulerAngles.z - angleRotate * axeX * axeZ);
		angleCurve[2].AddKey(time * 0.8f, selfTransform.rotation.eulerAngles.z - angleRotate * axeX * axeZ);
		// While this move runs, FallBack ignores hits; the flag clears when hovering starts.
		fallBack = true;
		UIAnimation.DoCall(this, () =>
		{
			RandomMoveTo();
			fallBack = false;
		}, time);
   }



	// Parameters
	public override void setSettings(string settingsName)
	{
		base.setSettings(settingsName);

		// The number of rockets comes from the Shots setting.
		rocketCount = XMLTest.GetInt(settingsName, "Shots");

	}




	public override void DieAnimation ()
	{
		// When the death view is an IDeathView, there is a 50% chance the unit falls with the
		// death view's sounds and explosion. Otherwise it explodes in place.
		if(deathView != null && deathView is IDeathView && UnityEngine.Random.Range(0f,1f) <= 0.5f)
		{
			deathView.transform.parent = null;
			deathView.gameObject.SetActive(true);
			(deathView as FlyUnitFallDeath).clips = new AudioClip[2];
			(deathView as FlyUnitFallDeath).clips[0] = audioClips[1];
			(deathView as FlyUnitFallDeath).clips[1] = audioClips[2];

			Instantiate(viewSplashes[1].gameObject , selfTransform.position , viewSplashes[1].transform.rotation);
			
			(deathView as FlyUnitFallDeath).explosionView = viewSplashes[0];
			
			(deathView as FlyUnitFallDeath).SetTimeToFall(2);
			
			(deathView as FlyUnitFallDeath).ShowDeath();
			Death();
			return;
		}

		Explosion();

		SoundTW.CreateSound( audioClips[1] , false , audioClips[1].length , AiControll.audioVolume);
		
	}

	protected override void DamagedTaken ()
	{
		FallBack();
	}


	protected override void ChargeTaken ()
	{
		FallBack();
	}

	void FallBack()
	{
		if(!fallBack)
		{
			UIAnimation.StopAllCalls(this);
			CancelInvoke();
			
			// Both timers match the three-second retreat the curves below describe.
			damagedTime = chargedTime = 3f;
			
			int axeZ = (int)Mathf.Sign(selfTransform.position.z - (TeslaScript.instance.transform.position.z));
			
			curveTime = 0;
			for(int i = 0 ; i < positionCurve.Length ; i++)
			{
				positionCurve[i] = new AnimationCurve();
				positionCurve[i].AddKey(0,selfTransform.position[i]);
				
				angleCurve[i] = new AnimationCurve();
				angleCurve[i].AddKey(0,selfTransform.rotation.eulerAngles[i]);
			}
			

			positionCurve[0].AddKey(1,selfTransform.position.x);
			positionCurve[0].AddKey(2,selfTransform.position.x);
			positionCurve[0].AddKey(3,selfTransform.position.x);
			
			// The unit drops to 40% of spawn height, holds there, and climbs back by 3 seconds,
			// while z pulls out to 1.5 times distanceAttack from the Tesla and returns to
			// distanceAttack; x stays put.
			positionCurve[1].AddKey(1,HeightSpawn * 0.4f);
			positionCurve[1].AddKey(2, HeightSpawn * 0.4f);
			positionCurve[1].AddKey(3 , HeightSpawn);
			
			float toZ = (TeslaScript.instance.transform.position.z + axeZ * distanceAttack * 1.5f);
			float toZ2 = (TeslaScript.instance.transform.position.z + axeZ * distanceAttack);
			positionCurve[2].AddKey(1,toZ);
			positionCurve[2].AddKey(2,toZ);
			positionCurve[2].AddKey(3, toZ2);

			angleCurve[0].AddKey(1,selfTransform.rotation.eulerAngles[0]);
			angleCurve[0].AddKey(2, selfTransform.rotation.eulerAngles[0] + 25);
			angleCurve[0].AddKey(3, selfTransform.rotation.eulerAngles[0]);
			
			Debug.Log("Y normal = " + yNormalAngle);
			
			// Yaw makes a full turn within the first second, then holds.
			angleCurve[1].AddKey(PercentDamaged , yNormalAngle + 90);
			angleCurve[1].AddKey(0.5f , yNormalAngle + 180);
			angleCurve[1].AddKey(0.75f , yNormalAngle + 270);
			angleCurve[1].AddKey(1, yNormalAngle + 360);
			angleCurve[1].AddKey(2, yNormalAngle + 360);
			angleCurve[1].AddKey(3 , yNormalAngle + 360);
			
			angleCurve[2].AddKey(3 , zNormalAngle);
			
			fallBack = true;
		}
	}

	protected override void UnCharge ()
	{
		EndFall();
	}
	
	void EndFall()
	{
		// Control returns, the charge effect fades over one second, and a fresh approach starts.
		isControlled = true;
		chargedView.StopEmits(1.0f);
		fallBack = false;
		NextSearch();
	}

	public override void Death ()
	{
		CancelInvoke();
		UIAnimation.StopAllCalls(this);
		base.Death ();
	}
}
