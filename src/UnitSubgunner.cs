/*
 * Runs a gunner unit that fires in bursts and drains the tesla continuously while its gun is on.
 * Each AttackAni uses one of a limited number of ammos, turns the fire on part way through the
 * clip and turns it off later. While the fire is on, OnAttacking deals per-frame channel damage
 * through DoDamage. BeginReSearch schedules the next OnFind, and once ammos reach zero OnFind
 * makes the unit run away. Interrupts such as stopping, freezing, force, quakes or splash call
 * TurnOffFire.
 */
using UnityEngine;

public class UnitSubgunner : UnitVandal , IDamage, IChannelDamageDealer{

	public MuzzleControl gunControl;
	public int ammos = 6;
	float secondsAttack;
	bool startFire;
	float channelTimeBegin;
	IChannelDamageTaker teslaChannel;
	public void MakeChannelDamage (IChannelDamageTaker taker)
	{
		// Damage is a rate per second scaled by frame time; the taker is notified only on frames
		// where time advances.
		taker.Life -= Damage * Time.deltaTime;
		if (Time.deltaTime > 0) {
			taker.TakeChannelDamage(this);
		}
	}

	public void StopChannelDamage (IChannelDamageTaker taker, float channelTime)
	{
		
	}

	public float ChannelTime {
		get {
			// Measured in real time since StartFire, so it does not depend on the time scale.
			return Time.realtimeSinceStartup - channelTimeBegin;
		}
	}

	public override void Load ()
	{
		base.Load ();
		TurnOffFire ();
		Invoke ("OnFind", 2 * waitBeforeAttacks);
	}

	public override void OnSearch ()
	{
		// Once in range, the unit halts and attacks after waitBeforeAttacks instead of waiting out
		// the longer delay from Load.
		if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
			CancelInvoke("OnFind");
			Stop();
			Invoke ("OnFind", waitBeforeAttacks);
		}
	}
	public override void TargetTesla ()
	{
		base.TargetTesla ();
		teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
	}
	public override void TakeBeginEarthQuake (IEarthQuakeDealer dealer)
	{
		TurnOffFire ();
		base.TakeBeginEarthQuake (dealer);
	}
	public override void Froze (float time) {
		base.Froze(time);
		TurnOffFire ();
	}
	public override void OnFind ()
	{
		// When no ammo is left, OnFind sends the unit away instead of attacking.
		if (ammos > 0) {
			base.OnFind ();
			aiScript.SetLookAt (new Vector3 (selfTransform.position.x, selfTransform.position.y, target.z));
		} else {
			RunAway();
		}
		Debug.Log ("ammo = " + ammos);

	}

	protected override void AttackAni ()
	{
		CancelInvoke ("OnFind");
		if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			ammos--;
			// The integer Range excludes 3, so it picks "attack1" or "attack2".
			int a = UnityEngine.Random.Range (1, 3);
			animations ["attack" + a].speed = aniSpeed;
			aniTime = animations ["attack" + a].length / aniSpeed;
			// The attack lasts 20% of the animation plus 90% of the gun sound clip.
			secondsAttack = aniTime * 0.2f + audioClips [0].length * 0.9f;
			// With a 1 s clip and a 2 s sound, fire runs from 0.4 s to 2.0 s, and the next search
			// starts at 2.0 s.
			Invoke ("StartFire", aniTime*0.4f);
			// The fire ends with the attack, but never before it starts.
			Invoke ("TurnOffFire", Mathf.Max(secondsAttack, aniTime*0.4f));
			animations.Play ("attack" + a);
			Invoke ("BeginReSearch", secondsAttack);
		} else {
			// A unit off the main camera spends no ammo; BeginReSearch schedules its next try.
			BeginReSearch();
		}
	}
	void StartFire() {

		if(SoundTW.Enable) {
			audioSource = SoundTW.CreateSound (audioClips [0], false);
			audioSource.SetVolume(AiControll.audioVolume);
		}
			
		gunControl.Enable (true);
		gunControl.SetShootAt(new Vector3 (selfTransform.position.x, gunControl.transform.position.y+10, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
		startFire = true;
		channelTimeBegin = UnityEngine.Time.realtimeSinceStartup;
	}

	public override void OnAttacking ()
	{
		if(startFire) {
			DoDamage();
		}
	}

	public override void DoDamage ()
	{
		// Picks a new channel target when the current one has died; this relies on TargetTesla
		// having set teslaChannel beforehand.
		if(!teslaChannel.IsLive) {
			teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
		}
		this.MakeChannelDamage (teslaChannel);
	}

	public override void MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage * UnityEngine.Time.deltaTime;
		if (UnityEngine.Time.deltaTime > 0) {
			taker.TakeDamage(this);
		}
	}
	

	void TurnOffFire() {
		// The startFire guard makes repeated calls from several interrupts harmless.
		if (startFire) {
			gunControl.Enable (false);
			startFire = false;
			if(SoundTW.Enable && audioSource != null) {
				audioSource.Destroy();
			}
		}
	}

	void RunAway() {		
		// runAway is set to -1, so this happens once; the new target is 1000 units behind the
		// unit.
		if (runAway > 0) {
			target = selfTransform.TransformPoint (0, 0, -1000);
			runAway = -1;
			aiScript.Find (target);
			state = States.RunAway;
			Move ();
			Debug.Log ("RunAwawy");
		}
	}
	public override void Stop ()
	{
		base.Stop ();
		TurnOffFire ();
	}
	public override void TakeForce (IForceDealer dealer)
	{
		base.TakeForce (dealer);
		TurnOffFire ();
	}

	protected override void BeginReSearch ()
	{
		base.BeginReSearch ();
		Invoke ("OnFind", waitBeforeAttacks);
	}

	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		ammos = XMLTest.GetInt (settingsName, "Ammos");
	}
	protected override void EffectDieAnimation ()
	{
		if (kill_sparks_prefab != null) {
			Instantiate(kill_sparks_prefab, transform.position, transform.rotation);
		}
	}
	public override void TakeChannelDamage (IChannelDamageDealer dealer)
	{
		base.TakeChannelDamage (dealer);
		TurnOffFire ();
	}

	protected override void Ignite ()
	{
		base.Ignite ();
		TurnOffFire ();
	}
	public override void TakeSplashDamage (ISplashDealer dealer)
	{
		base.TakeSplashDamage (dealer);
		TurnOffFire();
	}
	protected override void FallAnimationStart() {
		// needStandUp is false only for a backwards fall slower than 50 outside a quake. That case
		// plays "fallBack3" at double speed and sets fallSpeed to 100; otherwise a "fall" clip for
		// fallType with suffix 1 or 2 plays at normal speed.
		needStandUp = fallType == FallTo.Back && fallSpeed < 50 && state != States.Quakeed ? false : true;
		string aniName = needStandUp ? "fall"+fallType+Random.Range(1,3) : "fallBack" + 3; 
		animations[aniName].speed = aniSpeed*(needStandUp ? 1 : 2);
		aniTime = animations[aniName].length/(aniSpeed*(needStandUp ? 1 : 2));
		fallSpeed = needStandUp ? fallSpeed : 100;
		animations.CrossFade(aniName);	
	}

}
