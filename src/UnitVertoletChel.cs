/*
 * Drives a rocket-carrying helicopter by rebuilding three per-axis position curves and three
 * Euler-angle curves, which OnSearch samples each frame at curveTime. Load flies it in toward the
 * target, and then a loop runs. RandomMoveTo makes short random hops, and every fifth hop
 * schedules Attack. Attack fires one rocket and then either crosses to the Tesla's other side with
 * NextSearch, which resumes hopping, or leaves with GoAway once the rockets run out. Damage or
 * charge calls FallBack, which cancels all pending calls and plays a dodge; UnCharge resumes the
 * loop through EndFall.
 */
using UnityEngine;

public class UnitVertoletChel : UnitTechFly
{
	/// <summary>
	/// Rockets left, loaded from the "Shots" setting and decremented by Attack; once it reaches
	/// zero the next step is GoAway instead of NextSearch.
	/// </summary>
	public int rocketCount;
	public float rotationSpeed = 10f;

	public Transform[] copters;
	public UnitVertRocket rocket;
	public Transform slot;

	/// <summary>
	/// Index 0, 1 and 2 hold the x, y and z curves; each movement method replaces them and resets
	/// curveTime so OnSearch plays the new path from its start.
	/// </summary>
	public AnimationCurve[] positionCurve;
	public AnimationCurve[] angleCurve;

	/// <summary>
	/// Pitch in degrees added while flying in, crossing over or leaving.
	/// </summary>
	private float angleRotate = 25f;

	private float curveTime;

	/// <summary>
	/// Load keeps the spawn x at most this fraction of the level's xDif beyond
	/// PlayingBorderLevel.x.
	/// </summary>
	private float xPercent = 0.5f;
	/// <summary>
	/// Random hops move up to this far on local x and z, drawn from -2 to 3, and vertically up to
	/// (noiseStop + 1) * 5 = 15 units.
	/// </summary>
	private float noiseStop = 2f;
	/// <summary>
	/// Length in seconds of each random hop, and also the delay before the next hop or Attack.
	/// </summary>
	private float timeNoise = 0.5f;
	private int randomUpDownCounter;
	/// <summary>
	/// Hops per attack cycle: the counter wraps to zero on every fifth RandomMoveTo, and that call
	/// schedules Attack.
	/// </summary>
	private int randomUpDownCounterMovesMax = 5;

	/// <summary>
	/// Set while FallBack or the NextSearch crossing plays; FallBack does nothing while it is set,
	/// so neither path is cut short by a hit.
	/// </summary>
	private bool fallBack;
	/// <summary>
	/// Flips on each hop so that vertical offsets alternate; it starts false, so the first hop goes
	/// down or stays level.
	/// </summary>
	private bool up;

	public override void Load ()
	{
		// Example: a border x of 0 and xDif of 100 give a limit of 50, so a unit spawned at x 80
		// is moved to 50 while one at 20 stays.
		selfTransform.position = new Vector3(selfTransform.position.x > Level.instance.PlayingBorderLevel.x + Level.instance.PlayingBorderLevel.xDif * xPercent ? Level.instance.PlayingBorderLevel.x + Level.instance.PlayingBorderLevel.xDif * xPercent : selfTransform.position.x, selfTransform.position.y, selfTransform.position.z);

		base.Load();
		particlesName = "vandal";
		rocket.heli = this;
		rocket.slotBack = slot;
		rocket.Damage = Damage;
		rocket.clip = audioClips[3];

		// The stop point lies distanceAttack short of the target on the unit's own z side; e.g.
		// unit z 0, target z 100 and distanceAttack 30 give z 70, and the flight time is that z
		// gap divided by CurrentSpeed.
		Vector3 fl = new Vector3(target.x, target.y, selfTransform.position.z < target.z ? target.z - distanceAttack : target.z + distanceAttack);
		FlyForwardTo(fl, Mathf.Abs(fl.z - selfTransform.position.z) / CurrentSpeed);
	}

	/// <summary>
	/// Builds a straight flight to a point over the given time, holding rotation except for a pitch
	/// of angleRotate from 10% to 60% of the way, and hands over to RandomMoveTo when the time is
	/// up.
	/// </summary>
	private void FlyForwardTo(Vector3 to, float time)
	{
		positionCurve = new AnimationCurve[3];
		angleCurve = new AnimationCurve[3];

		curveTime = 0;
		for(int i = 0; i < positionCurve.Length; i++)
		{
			positionCurve[i] = new AnimationCurve();
			positionCurve[i].AddKey(0, selfTransform.position[i]);
			positionCurve[i].AddKey(time, to[i]);

			angleCurve[i] = new AnimationCurve();
			angleCurve[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
			angleCurve[i].AddKey(time, selfTransform.rotation.eulerAngles[i]);
		}
		angleCurve[0].AddKey(0.1f * time, angleRotate);
		angleCurve[0].AddKey(0.6f * time, angleRotate);

		// Gives the z curve, at 60% of the time, the value it had at 80%, so most of the depth
		// approach happens early.
		positionCurve[2].AddKey(time * 0.6f, positionCurve[2].Evaluate(time * 0.8f));

		UIAnimation.DoCall(this, RandomMoveTo, time);
	}
	/// <summary>
	/// Spins each rotor 400 degrees per second about its local z axis, independent of the movement
	/// curves.
	/// </summary>
	private void FixedUpdate()
	{
		for(int i = 0; i < copters.Length; i++)
		{
			copters[i].Rotate( 0, 0, Time.fixedDeltaTime * 400);
		}
	}
	/// <summary>
	/// Plays the current curves: curveTime grows by frame time and every axis is sampled at it, and
	/// past the last key the curves hold their end values, so the unit rests until a new path is
	/// built.
	/// </summary>
	public override void OnSearch()
	{
		curveTime += Time.deltaTime;
		selfTransform.position = new Vector3(positionCurve[0].Evaluate(curveTime), positionCurve[1].Evaluate(curveTime), positionCurve[2].Evaluate(curveTime));
		selfTransform.rotation = Quaternion.Euler(angleCurve[0].Evaluate(curveTime), angleCurve[1].Evaluate(curveTime), angleCurve[2].Evaluate(curveTime));
	}
	/// <summary>
	/// Fires one rocket at the point with the unit's x, height 10 and the Tesla's z. After
	/// waitBeforeAttacks it crosses over with NextSearch, or it leaves with GoAway when that was
	/// the last rocket; with no rockets left it leaves at once.
	/// </summary>
	private void Attack()
	{
		if(rocketCount > 0)
		{
			rocketCount--;
			rocket.rocketLeft = rocketCount;
			rocket.ShootToTarget(new Vector3(selfTransform.position.x, 10, TeslaScript.instance.transform.position.z));
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
			if(rocketCount > 0)
			{	
				Invoke("NextSearch", waitBeforeAttacks);
			}
			else
			{
				Invoke("GoAway", waitBeforeAttacks);
			}
		}
		else
		{
			GoAway();
		}
	}
	private void AttackRandomUpDown()
	{
		RandomMoveTo();
	}
	/// <summary>
	/// Each call starts a hop of timeNoise seconds to a random point in local space and schedules
	/// the next step. Tracing from a zero counter, calls one to four schedule another hop and the
	/// fifth schedules Attack.
	/// </summary>
	private void RandomMoveTo()
	{
		curveTime = 0;
		randomUpDownCounter = (randomUpDownCounter + 1) % randomUpDownCounterMovesMax;
		moveTo = selfTransform.TransformPoint(Random.Range(-noiseStop, noiseStop  + 1), Random.Range(0, noiseStop + 1) * 5 * (up? 1 : -1), Random.Range(-noiseStop, noiseStop + 1));
		up = up ? false : true;
		for(int i = 0; i < positionCurve.Length; i++)
		{
			positionCurve[i] = new AnimationCurve();
			angleCurve[i] = new AnimationCurve();

			positionCurve[i].AddKey(0, selfTransform.position[i]);
			positionCurve[i].AddKey(timeNoise, moveTo[i]);

			angleCurve[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
			angleCurve[i].AddKey(timeNoise, selfTransform.rotation.eulerAngles[i]);
		}
		if(randomUpDownCounter == 0)
		{
			Invoke("Attack", timeNoise);
		}
		else
		{
			Invoke("RandomMoveTo", timeNoise);
		}
	}
	/// <summary>
	/// Flies 1000 units backward along local z in 1000 / CurrentSpeed seconds, turning 180 degrees
	/// in yaw within the first 10% and pitching by angleRotate within 20%; nothing is scheduled
	/// afterwards.
	/// </summary>
	private void GoAway()
	{
		float travelTime = 1000f / CurrentSpeed;

		curveTime = 0;
		moveTo = selfTransform.TransformPoint(0f, 0f, -1000f);
		for(int i = 0; i < positionCurve.Length; i++)
		{
			positionCurve[i] = new AnimationCurve();
			angleCurve[i] = new AnimationCurve();

			positionCurve[i].AddKey(0, selfTransform.position[i]);
			positionCurve[i].AddKey(travelTime, moveTo[i]);

			angleCurve[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
		}
		angleCurve[0].AddKey(travelTime * 0.2f, selfTransform.rotation.eulerAngles[0] + angleRotate);
		angleCurve[0].AddKey(travelTime, selfTransform.eulerAngles[0] + angleRotate);

		angleCurve[1].AddKey(travelTime * 0.1f, selfTransform.rotation.eulerAngles[1] - 180f);
		angleCurve[1].AddKey(travelTime * 0.11f, selfTransform.rotation.eulerAngles[1] - 180f);
		angleCurve[1].AddKey(travelTime, selfTransform.rotation.eulerAngles[1] - 180f);

		angleCurve[2].AddKey(travelTime, selfTransform.rotation.eulerAngles[2]);
	}	
	/// <summary>
	/// Crosses to the opposite z side of the Tesla over 3 * distanceAttack / CurrentSpeed seconds,
	/// then resumes hopping; fallBack stays set meanwhile so hits cannot interrupt.
	/// </summary>
	private void NextSearch()
	{
		// Mathf.Sign returns 1 for zero, so both signs are plus or minus one and the yaw change
		// below is always a half turn.
		int fl = (int)Mathf.Sign(selfTransform.position.x - TeslaScript.instance.transform.position.x);
		int flz = (int)Mathf.Sign(selfTransform.position.z - TeslaScript.instance.transform.position.z);
		float travelTime = distanceAttack * 3 / CurrentSpeed;
		Debug.Log("sign = " + fl + "  sign z= " + flz);

		curveTime = 0;
		for(int i = 0; i < positionCurve.Length; i++)
		{
			positionCurve[i] = new AnimationCurve();
			angleCurve[i] = new AnimationCurve();
			angleCurve[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
		}
		positionCurve[0].AddKey(0, selfTransform.position.x);
		positionCurve[0].AddKey(travelTime * 0.5f, selfTransform.position.x);
		// In the second half, x moves distanceAttack toward the Tesla's side.
		positionCurve[0].AddKey(travelTime, selfTransform.position.x - fl * distanceAttack);

		positionCurve[1].AddKey(0, selfTransform.position.y);
		positionCurve[1].AddKey(travelTime, selfTransform.position.y);

		positionCurve[2].AddKey(0, selfTransform.position.z);
		// Example: with distanceAttack 10 and the unit 10 in front of the Tesla (flz 1), z reaches
		// 10 behind it at half time, overshoots to 15 behind at 75% and settles at 10 behind,
		// mirroring its start.
		positionCurve[2].AddKey(travelTime * 0.5f, selfTransform.position.z - flz * 2 * distanceAttack);
		positionCurve[2].AddKey(travelTime * 0.75f, selfTransform.position.z - flz * 2.5f * distanceAttack);
		positionCurve[2].AddKey(travelTime, selfTransform.position.z - flz * 2 * distanceAttack);

		angleCurve[1].AddKey(travelTime * 0.5f, selfTransform.rotation.eulerAngles[1]);
		// Yaw holds for the first half, then turns by 180 or -180 depending on which side of the
		// Tesla the unit started on in x and z.
		angleCurve[1].AddKey(travelTime, selfTransform.rotation.eulerAngles[1] + fl * flz * 180);

		angleCurve[0].AddKey(travelTime * 0.1f, selfTransform.eulerAngles[0] + angleRotate);
		angleCurve[0].AddKey(travelTime * 0.9f, selfTransform.eulerAngles[0] + angleRotate);
		angleCurve[0].AddKey(travelTime, selfTransform.eulerAngles[0]);
		
		angleCurve[2].AddKey(travelTime, selfTransform.eulerAngles[2]);

		fallBack = true;
		UIAnimation.DoCall(this, delegate 
		{
			RandomMoveTo();
			fallBack = false;
		}, travelTime);

	}

	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		rocketCount = XMLTest.GetInt(settingsName, "Shots");
	}
	/// <summary>
	/// Half the time, when a death view is set, it is detached and played as a two-second fall with
	/// its own sounds and explosion before Death; otherwise the unit explodes at once with
	/// audioClips[1].
	/// </summary>
	public override void DieAnimation ()
	{
		if(deathView != null && deathView is IDeathView && Random.Range(0f, 1f) <= 0.5f)
		{
			deathView.transform.parent = null;
			deathView.gameObject.SetActive(true);
			FlyUnitFallDeath flu = (FlyUnitFallDeath)deathView;
			flu.clips = new AudioClip[2]{audioClips[1], audioClips[2]};
			Instantiate(viewSplashes[1].gameObject, selfTransform.position, viewSplashes[1].transform.rotation);
			flu.explosionView = viewSplashes[0];
			flu.SetTimeToFall(2f);
			flu.ShowDeath();
			Death();
		}
		else
		{
			Explosion();
			SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
		}
	}
	protected override void DamagedTaken ()
	{
		FallBack();
	}
	protected override void ChargeTaken ()
	{
		FallBack();
	}
	/// <summary>
	/// Cancels all scheduled movement and plays a 3-second dodge. The unit drops to 40% of
	/// HeightSpawn and backs off to 1.5 * distanceAttack from the Tesla on its own z side. It then
	/// climbs back to HeightSpawn at distanceAttack, with a full yaw spin in the first second.
	/// Nothing here schedules the next step; EndFall does.
	/// </summary>
	private void FallBack()
	{
		if(!fallBack)
		{
			UIAnimation.StopAllCalls(this);
			CancelInvoke();
			// Both timers get the same 3 seconds as the path below.
			damagedTime = chargedTime = 3f;
			int fl = (int)Mathf.Sign(selfTransform.position.z - TeslaScript.instance.transform.position.z);
			curveTime = 0;
			for(int i = 0; i < positionCurve.Length; i++)
			{
				positionCurve[i] = new AnimationCurve();
				positionCurve[i].AddKey(0, selfTransform.position[i]);
				angleCurve[i] = new AnimationCurve();
				angleCurve[i].AddKey(0, selfTransform.rotation.eulerAngles[i]);
			}
			positionCurve[0].AddKey(1, selfTransform.position.x);
			positionCurve[0].AddKey(2, selfTransform.position.x);
			positionCurve[0].AddKey(3, selfTransform.position.x);

			positionCurve[1].AddKey(1, HeightSpawn*0.4f);
			positionCurve[1].AddKey(2, HeightSpawn*0.4f);
			positionCurve[1].AddKey(3, HeightSpawn);

			float z1pos = TeslaScript.instance.transform.position.z + fl * distanceAttack * 1.5f;
			float z2pos = TeslaScript.instance.transform.position.z + fl * distanceAttack;
			positionCurve[2].AddKey(1, z1pos);
			positionCurve[2].AddKey(2, z1pos);
			positionCurve[2].AddKey(3, z2pos);

			angleCurve[0].AddKey(1, selfTransform.rotation.eulerAngles[0]);
			angleCurve[0].AddKey(2, selfTransform.rotation.eulerAngles[0] + 25);
			angleCurve[0].AddKey(3, selfTransform.rotation.eulerAngles[0]);

			// The first spin key's time comes from PercentDamaged; the rest reach a full turn by
			// one second and hold it.
			angleCurve[1].AddKey(PercentDamaged, selfTransform.rotation.eulerAngles[1] + 90);
			angleCurve[1].AddKey(0.5f, selfTransform.rotation.eulerAngles[1] + 180);
			angleCurve[1].AddKey(0.75f, selfTransform.rotation.eulerAngles[1] + 270);
			angleCurve[1].AddKey(1f, selfTransform.rotation.eulerAngles[1] + 360);
			angleCurve[1].AddKey(2f, selfTransform.eulerAngles[1] + 360);
			angleCurve[1].AddKey(3, selfTransform.eulerAngles[1] + 360);

			angleCurve[2].AddKey(3, selfTransform.eulerAngles[2]);
			fallBack = true;
		}
	}
	protected override void UnCharge ()
	{
		EndFall();
	}
	/// <summary>
	/// Hands control back after a charge, clearing fallBack first so that NextSearch can set it
	/// again for the crossing.
	/// </summary>
	private void EndFall()
	{
		isControlled = true;
		chargedView.StopEmits(1f);
		fallBack = false;
		NextSearch();
	}
	/// <summary>
	/// Cancelling Invoke and UIAnimation calls first stops scheduled hops, attacks or departures
	/// from rebuilding curves after death.
	/// </summary>
	public override void Death ()
	{
		CancelInvoke();
		UIAnimation.StopAllCalls(this);
		base.Death ();
	}
}
