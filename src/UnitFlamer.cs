/*
 * Runs a flame-thrower enemy whose attack drains the tesla target every frame in proportion to
 * frame time, switching between firing and idle particle sets. AttackAni starts a random 2 to 6 s
 * burst with looping sound and schedules Stop, the particle shut-off and the next OnFind;
 * OnAttacking then deals the damage each frame. A freeze, quake, force, channel hit, ignite or
 * splash first turns the flame off with cleared particles, then runs the base handling. Falls
 * choose between a brief knock-back and a full fall followed by a stand-up.
 */
using UnityEngine;

public class UnitFlamer : UnitVandal, IDamage, IChannelDamageDealer
{

	private float secondsAttack;
	private float channelTimeBegin;
	public ParticleSystem shotParticles;
	public ParticleSystem smokeParticles;
	public ParticleSystem shotIdleParticles;
	public ParticleSystem smokeIdleParticles;
	public Flame flameDeath;

	private IChannelDamageTaker teslaChannel;

	public void MakeChannelDamage (IChannelDamageTaker taker)
	{
		// Damage is per second: with Damage 20 and a 0.02 s frame, the taker loses 0.4 Life. The
		// notify call is skipped while time is paused (deltaTime 0).
		taker.Life -= Damage * Time.deltaTime;
		if(Time.deltaTime > 0f) {
			taker.TakeChannelDamage(this);
		}
	}

	public void StopChannelDamage(IChannelDamageTaker taker, float channelTime)
	{}

	/// <summary>
	/// Seconds since the current burst began, measured in real time so it keeps counting when the
	/// time scale is zero.
	/// </summary>
	public float ChannelTime {
		get {
			return Time.realtimeSinceStartup - channelTimeBegin;
		}
	}

	public override void TargetTesla()
	{
		base.TargetTesla ();
		// Looks up the channel target from this unit's x position.
		teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
	}

	public override void Load ()
	{
		base.Load ();
		SetShotOff();
		flameDeath.gameObject.SetActive(false);
	}

	public override void Froze (float time)
	{
		SetShotOff();
		base.Froze (time);
	}

	public override void TakeBeginEarthQuake (IEarthQuakeDealer dealer)
	{
		SetShotOff();
		base.TakeBeginEarthQuake (dealer);
	}

	public override void TakeForce (IForceDealer dealer)
	{
		SetShotOff();
		base.TakeForce (dealer);
	}

	public override void TakeChannelDamage (IChannelDamageDealer dealer)
	{
		SetShotOff();
		base.TakeChannelDamage(dealer);
	}

	protected override void Ignite ()
	{
		SetShotOff();
		base.Ignite ();
	}

	public override void TakeSplashDamage (ISplashDealer dealer)
	{
		SetShotOff();
		base.TakeSplashDamage (dealer);
	}

	protected override void AttackAni()
	{
		// Float Random.Range gives a burst of 2 to 6 s; integer Random.Range(1, 3) picks attack1
		// or attack2.
		secondsAttack = Random.Range(2f, 6f);
		int attackID = Random.Range(1, 3);
		string aniName = "attack" + attackID;
		// The attack clip plays at quarter speed, so aniTime is four times the clip length at
		// aniSpeed.
		animations[aniName].speed = aniSpeed * 0.25f;
		aniTime = animations[aniName].length / (aniSpeed * 0.25f);
		animations.Play(aniName);
		if (SoundTW.Enable) {
			// The start clip plays once and the looping clip 1 follows after clip 0's length.
			// Parenting the source makes it move with the unit.
			audioSource = SoundTW.CreateSound(audioClips[0], false);
			audioSource.SetVolume(AiControll.audioVolume);
			audioSource.transform.parent = transform;
			audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
		}
		 // Stop ends the burst; the next OnFind comes waitBeforeAttacks later.
		 Invoke("Stop", secondsAttack);
		Invoke("OnFind", secondsAttack + waitBeforeAttacks);
		SetShotOn(secondsAttack);
		channelTimeBegin = Time.realtimeSinceStartup;
	}

	public override void Stop ()
	{
		base.Stop ();
		// Stopping leaves the emitted flame particles to fade instead of clearing them; the end
		// clip plays on the looping source, which is then destroyed.
		SetShotOffWithoutClear();
		if (SoundTW.Enable && audioSource != null) {
			audioSource.PlayAndDestroy(audioClips[2], false, audioClips[2].length);
		}
	}

	private void SetShotOn(float time)
	{
		shotParticles.Play();
		smokeParticles.Play();
		shotIdleParticles.Stop();
		smokeIdleParticles.Stop();
		Invoke("SetShotOffWithoutClear", time);
	}

	private void SetShotOff()
	{
		// A dead unit's particles are left untouched.
		if (state != AiControll.States.Dead) {
			shotParticles.Stop();
			shotParticles.Clear();
			smokeParticles.Stop();
			smokeParticles.Clear();
			shotIdleParticles.Play();
			smokeIdleParticles.Play();
		}
	}

	private void SetShotOffWithoutClear()
	{
		if (state != AiControll.States.Dead) {
			shotParticles.Stop();
			smokeParticles.Stop();
			shotIdleParticles.Play();
			smokeIdleParticles.Play();
		}
	}

	public override void OnAttacking ()
	{
		DoDamage();
	}

	public override void DoDamage ()
	{
		// Picks a new target when the current one is no longer live.
		if(!teslaChannel.IsLive) {
			teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
		}
		MakeChannelDamage(teslaChannel);
	}

	public override void MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage * Time.deltaTime;
		if(Time.deltaTime > 0f) {
			taker.TakeDamage(this);
		}
	}

	protected override void Explosion ()
	{
		flameDeath.transform.parent = null;
		flameDeath.gameObject.SetActive(true);
		SoundTW.CreateSound(audioClips[3], false, audioClips[3].length, AiControll.audioVolume);
		base.Explosion ();
	}

	protected override void ForceExplosion ()
	{
		ViewSplashExplosion();
	}
	
	public virtual void ViewSplashExplosion()
	{
		SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
		if (viewSplashes.Length > 0) {
			splash.explosionPreFab = viewSplashes[0];
		}
		splash.DoDamageDelayed(Damage, 20f, selfTransform.position, CommonResources.instance.DoDamageDelay, this);
	}

	protected override void FallAnimationStart()
	{
		// Only a gentle backward fall (speed under 50 and not from a quake) skips the stand-up: it
		// plays fallBack2 at double speed and resets fallSpeed to 100. Any other fall plays the
		// variant-1 clip for its direction at normal speed.
		needStandUp = !(fallType == UnitVandal.FallTo.Back && fallSpeed < 50f && state != AiControll.States.Quakeed);
		string aniName = needStandUp ? "fall" + fallType + "1" : "fallBack2";
		animations[aniName].speed = aniSpeed * (needStandUp ? 1f : 2f);
		aniTime = animations[aniName].length / (aniSpeed * (needStandUp ? 1f : 2f));
		fallSpeed = needStandUp ? fallSpeed : 100f;
		animations.CrossFade(aniName);
	}

	public override void Move ()
	{
		animations["run"].speed = aniSpeed;
		animations.CrossFade("run");
		CurrentSpeed = speed;
		hitByChain = false;
	}

	public override void StandUp()
	{
		// A gentle fall has no stand-up clip and goes straight back to searching.
		if(needStandUp) {
			state = AiControll.States.Idle;
			string aniName = "standUp" + fallType + "1";
			animations[aniName].speed = aniSpeed;
			aniTime = animations[aniName].length / aniSpeed;
			animations.CrossFade(aniName);
			Invoke("BeginReSearch", aniTime);
		} else {
			BeginReSearch();
		}
	}

	protected override void CheckDeathView ()
	{
		// A positive death check makes the unit explode at once.
		Explosion();
	}
}
