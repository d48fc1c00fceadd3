/*
 * Runs a ground turret vehicle that approaches the Tesla's z line while scrolling the textures on
 * its base renderers, and stops within distanceAttack. It then repeats an Invoke-driven attack
 * loop: OnFind aims if the main camera sees it, and OnAttacking turns the turret until it is
 * within a degree. Attack starts the animation and sound, SetShotsInvoke opens fire, and
 * BeginReSearch schedules the next OnFind. While attacked, damage flows each frame through the
 * Tesla channel at Damage per second. Damage or charge cancels pending loop steps and the sound.
 */
using UnityEngine;

public class UnitVulcano : UnitTech, IDamage, IChannelDamageDealer
{
	public float turretRotationSpeed;
	/// <summary>
	/// Firing length of the next burst: the full attack clip for the first burst and 65% of it
	/// after each BeginReSearch; e.g. a 4 s clip gives 4 s, then 2.6 s.
	/// </summary>
	private float secondsAttack;
	private Transform turret;
	private Quaternion lookTo;
	public UnitVandal pilot;
	public Renderer[] baseRun;
	private float offSetBase;
	private float speedBase = 1f;
	
	/// <summary>
	/// Real-time moment the latest Attack started; ChannelTime counts from it regardless of time
	/// scale.
	/// </summary>
	private float channelTimeBegin;
	private IChannelDamageTaker teslaChannel;

	/// <summary>
	/// Subtracts Damage per second scaled by frame time, and reports the hit only when time
	/// advances, so a frame with deltaTime 0 changes nothing and notifies nobody.
	/// </summary>
	public void MakeChannelDamage (IChannelDamageTaker taker)
	{
		taker.Life -= Damage * Time.deltaTime;
		if(Time.deltaTime > 0)
		{
			taker.TakeChannelDamage(this);
		}
	}
	public void StopChannelDamage(IChannelDamageTaker taker, float channelTime)
	{
	}
	public float ChannelTime
	{
		get {return Time.realtimeSinceStartup - channelTimeBegin;}
	}
	public override void Load ()
	{
		base.Load();
		turret = animations.transform;
		secondsAttack = audioClips[0].length;
		// The first look waits four times the usual delay.
		Invoke("OnFind", waitBeforeAttacks * 4);

		particlesName = "vulcano";
		pilot.gameObject.SetActive(false);
	}
	public override void OnFind()
	{
		// When off screen it does not aim, and BeginReSearch retries OnFind after
		// waitBeforeAttacks.
		if(AiControll.IsSeeByMainCamera(selfTransform.position))
		{
			base.OnFind ();
			lookTo = Quaternion.LookRotation(turret.TransformDirection(turret.InverseTransformPoint(TeslaScript.instance.transform.position)));
		}
		else
		{
			BeginReSearch();
		}
	}
	public override void TargetTesla ()
	{
		tesla = TeslaScript.instance;
		teslaChannel = TeslaScript.instance;
		target = new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z);
		aiScript.Find(target);
		
	}
	/// <summary>
	/// Each call within range cancels and re-invokes OnFind, so OnFind fires only once these calls
	/// have stopped for waitBeforeAttacks seconds.
	/// </summary>
	public override void OnSearch()
	{
		if(Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack)
		{
			CancelInvoke("OnFind");
			Stop();
			Invoke("OnFind", waitBeforeAttacks);
		}
		MoveBase();
	}
	private void MoveBase()
	{
		offSetBase += Time.deltaTime * speedBase;
		// Wraps the offset to zero once it passes 1; with speedBase 1 the texture cycles about
		// once a second.
		offSetBase = offSetBase > 1 ? 0 : offSetBase;
		for(int i = 0; i < baseRun.Length; i++)
		{
			baseRun[i].material.SetTextureOffset("_MainTex", new Vector2(0f, offSetBase));
		}
	}
	public override void OnAttacking()
	{
		// Lerping by turretRotationSpeed * deltaTime eases the turret toward lookTo, and firing
		// starts once it is within 1 degree.
		turret.rotation = Quaternion.Lerp(turret.rotation, lookTo, turretRotationSpeed * Time.deltaTime);
		if(Quaternion.Angle(turret.rotation, lookTo) < 1f)
		{
			Attack();
			state = AiControll.States.Attacked;
		}
	}
	public override void OnAttacked ()
	{
		DoDamage();
	}
	public override void DoDamage ()
	{
		// Switches to the channel that AiControll returns for this unit's x once the current Tesla
		// channel is no longer live.
		if(!teslaChannel.IsLive)
		{
			teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
		}
		MakeChannelDamage(teslaChannel);
	}
	/// <summary>
	/// Fire opens at 10% of the attack clip; the sound is parented to the unit so it follows it,
	/// and is kept so that ChargeTaken and DamagedTaken can stop it.
	/// </summary>
	private void Attack()
	{
		animations["attack"].speed = aniSpeed;
		animations.CrossFade("attack");
		Invoke("SetShotsInvoke", audioClips[0].length * 0.1f);
		if(SoundTW.Enable)
		{
			audioSource = SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
			audioSource.transform.parent = transform;
		}
		channelTimeBegin = Time.realtimeSinceStartup;
	}
	public override void MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage * Time.deltaTime;
		if(Time.deltaTime > 0)
		{
			taker.TakeDamage(this);
		}
	}
	
	/// <summary>
	/// After a burst of secondsAttack seconds the loop returns to BeginReSearch.
	/// </summary>
	private void SetShotsInvoke()
	{
		SetShots(true, secondsAttack);
		Invoke("BeginReSearch", secondsAttack);
	}

	protected override void BeginReSearch()
	{
		base.BeginReSearch ();
		secondsAttack = audioClips[0].length * 0.65f;
		Invoke("OnFind", waitBeforeAttacks);
	}
	protected override void Explosion ()
	{
		// Random.Range on ints excludes the upper bound, so the pilot is thrown out with a
		// one-in-two chance.
		if(pilot != null && Random.Range(0, 2) == 0)
		{
			pilot.gameObject.SetActive(true);
			pilot.transform.parent = null;
			pilot.transform.position = pilot.transform.TransformPoint(0, 0, -20);
			pilot.ragdoll.SetActive(false);
			UIAnimation.MakeCallEachFrame(pilot, delegate {pilot.Fall(UnitVandal.FallTo.Back, 0, 100);});
		}
		SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
		base.Explosion ();
	}

	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		turretRotationSpeed = XMLTest.GetFloat(settingsName, "TurretRotationSpeed");
		pilot.needScale = false;
		pilot.setSettings("stickVandal");
	}
	protected override void SetShots(bool val)
	{
		for(int i = 0; i < gunControls.Length; i++)
		{
			if(val)
			{
				gunControls[i].Enable(true);
				// Guns aim at the Tesla's x, at the unit's own height and at the target z.
				gunControls[i].SetShootAt(new Vector3(TeslaScript.instance.transform.position.x, selfTransform.position.y, target.z));
			}
			else
			{
				gunControls[i].Enable(false);
			}
		}
		EffectShot = val;
	}

	/// <summary>
	/// Drops every pending step of the attack loop along with its sound; DamagedTaken does the
	/// same.
	/// </summary>
	protected override void ChargeTaken ()
	{
		base.ChargeTaken ();
		CancelInvoke("OnFind");
		CancelInvoke("SetShotsInvoke");
		CancelInvoke("BeginReSearch");
		if(audioSource != null)
		{
			audioSource.Destroy();
		}
	}
	protected override void DamagedTaken ()
	{
		base.DamagedTaken ();
		CancelInvoke("OnFind");
		CancelInvoke("SetShotsInvoke");
		CancelInvoke("BeginReSearch");
		if(audioSource != null)
		{
			audioSource.Destroy();
		}
	}
}
