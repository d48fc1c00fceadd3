/*
 * Controls a flying enemy that moves into view, then attacks with two guns that drain the tesla
 * target every frame while it bobs up and down. Attack starts a random 2 to 6 s burst: WaitAttack
 * turns the guns on, and RandomShoot switches each gun off and on through name-invoked InvokeStop
 * and InvokeBegin methods. activeGunControls counts the firing guns and multiplies the damage.
 * BackToFly returns the unit to searching, and BeginReSearch schedules Stop. When damaged or
 * charged, FallBack builds three-second position and angle curves that OnSearch plays back until
 * UnCharge ends the fall.
 */
using UnityEngine;

public class UnitGravi : UnitTechFly, IDamage, IChannelDamageDealer
{

	public float secondsAttack;
	float upDownSpeed = 10f;
	/// <summary>
	/// Height travelled in one direction before the bob reverses.
	/// </summary>
	float upDownBorder = 5f;
	bool up;
	float curUp;
	int activeGunControls;
	/// <summary>
	/// Largest spawn x, placed xPercent of the way across the level's playing border.
	/// </summary>
	float topX;
	float xPercent = 0.5f;
	
	private float channelTimeBegin;
	private IChannelDamageTaker teslaChannel;

	public void MakeChannelDamage (IChannelDamageTaker taker)
	{
		// Damage scales with the guns firing: Damage 10, two guns and a 0.02 s frame remove 0.4
		// Life.
		taker.Life -= Damage * activeGunControls * Time.deltaTime;
		if(Time.deltaTime > 0f) {
			taker.TakeChannelDamage(this);
		}
	}
	
	public void StopChannelDamage(IChannelDamageTaker taker, float channelTime)
	{}
	
	public float ChannelTime {
		get {
			return Time.realtimeSinceStartup - channelTimeBegin;
		}
	}

    public AnimationCurve[] positionCurve;
    public AnimationCurve[] angleCurve;

	public override void Load ()
	{
        // With a border x of 0, an xDif of 100 and an xPercent of 0.5, topX is 50, so a spawn at x
        // 80 moves to x 50.
        topX = Level.instance.PlayingBorderLevel.x + Level.instance.PlayingBorderLevel.xDif * xPercent;
        selfTransform.position = new Vector3(selfTransform.position.x > topX ? topX : selfTransform.position.x,
                                             selfTransform.position.y, selfTransform.position.z);
        base.Load();
        // The configured speed is divided by 250 for this flying movement.
        speed /= 250f;
		CurrentSpeed = speed;
		Invoke("Stop", waitBeforeAttacks * 3f);
		particlesName = "gravi";
        // New three-slot arrays with one curve per axis, filled by FallBack; this replaces any
        // values set in the inspector.
        positionCurve = new AnimationCurve[3];
        angleCurve = new AnimationCurve[3];
    }
	
	public override void TargetTesla()
	{
		base.TargetTesla ();
		teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
	}
	
	public override void OnFind ()
	{
		if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			base.OnFind();
			Attack ();
		} else {
			BeginReSearch();
		}
	}

    bool fallBack;
    float curveTime;

	public override void OnSearch ()
	{
		// While falling back, normal search movement is replaced by curve playback; FallBack
		// resets curveTime to 0.
		if(!fallBack) {
			base.OnSearch();
		} else {
            curveTime += Time.deltaTime;
            selfTransform.position = new Vector3(positionCurve[0].Evaluate(curveTime),
                                                 positionCurve[1].Evaluate(curveTime),
                                                 positionCurve[2].Evaluate(curveTime));
            selfTransform.rotation = Quaternion.Euler(angleCurve[0].Evaluate(curveTime), angleCurve[1].Evaluate(curveTime), angleCurve[2].Evaluate(curveTime));
		}
	}
	
	private void Attack() {
		channelTimeBegin = Time.realtimeSinceStartup;
		secondsAttack = Random.Range(2f, 6f);
		// Both guns start counted as active.
		activeGunControls = 2;
		animations["attack"].speed = aniSpeed;
		animations.CrossFade("attack");
		SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
		// Firing starts at 10% of the burst and covers the remaining 90%; BackToFly runs at the
		// end.
		Invoke("WaitAttack", secondsAttack * 0.1f);
		Invoke ("BackToFly", secondsAttack);
	}

	private void RandomShoot(float time)
	{
		for(int i = 0; i < gunControls.Length; i++) {
			int shoots = Random.Range(1, 6);
			// Each gun gets 1 to 5 evenly spread off/on gaps. For a 3.6 s window and 2 gaps,
			// timeMin is 1.2, so the gun stops at 0.6 and 1.8 and restarts at 1.2 and 2.4.
			float timeMin = time / (shoots + 1);
			for(int n = 0; n < shoots; n++) { 
				// The method names are built from the gun index; handlers exist only for indices 1
				// and 2.
				Invoke("InvokeStop" + (i + 1), timeMin * 0.5f + n * timeMin);
				Invoke("InvokeBegin" + (i + 1), timeMin * (n + 1));
			}
		}
	}

	private void InvokeStop1()
	{
		gunControls[0].Enable(false);
		activeGunControls--;
	}
	private void InvokeStop2()
	{
		gunControls[1].Enable(false);
		activeGunControls--;
	}
	private void InvokeBegin1()
	{
		gunControls[0].Enable(true);
		activeGunControls++;
		SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);

	}
	private void InvokeBegin2()
	{
		gunControls[1].Enable(true);
		activeGunControls++;
		SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
	}


	private void WaitAttack() {
		SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
		SetShots(true, secondsAttack * 0.9f);
		RandomShoot(secondsAttack * 0.9f);
	}

	public override void MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage * activeGunControls * Time.deltaTime;
		if(Time.deltaTime > 0f) {
			taker.TakeDamage(this);
		}
	}

	public override void OnAttacking ()
	{
		DoDamage();
		// Moves at upDownSpeed per second. Once the travel passes upDownBorder in one direction,
		// the counter resets and the direction flips.
		float move = upDownSpeed * Time.deltaTime * (up ? 1 : -1);
		selfTransform.Translate(0f, move, 0f);
		curUp += move;
		if(Mathf.Abs(curUp) > upDownBorder) {
			curUp = 0f;
			up = !up;
		}
	}

	public override void DoDamage ()
	{
		if(!teslaChannel.IsLive) {
			teslaChannel = AiControll.FindChannelTesla(selfTransform.position.x);
		}
		MakeChannelDamage(teslaChannel);
	}
	
	private void BackToFly()
	{
		state = AiControll.States.Attacked;
		animations["backToFlye"].speed = aniSpeed;
		animations.CrossFade("backToFlye");
		aniTime = animations["backToFlye"].length / aniSpeed;
		Invoke ("BeginReSearch", aniTime);
	}

	protected override void BeginReSearch()
	{
		base.BeginReSearch();
		// Schedules Stop waitBeforeAttacks after each re-search.
		Invoke("Stop", waitBeforeAttacks);
	}

	public override void DieAnimation()
	{
		// When a death view exists, 20% of deaths play the falling wreck with explosion effects;
		// all other deaths explode at once. Both paths play clip 2.
		if(deathView != null && deathView is IDeathView && Random.Range(0f, 1f) <= 0.2f)	{
			deathView.transform.parent = null;
			deathView.gameObject.SetActive(true);
			FlyUnitFallDeath vandal = (FlyUnitFallDeath)deathView;
			vandal.clips = new AudioClip[1];
			vandal.clips[0] = audioClips[2];
			Instantiate(viewSplashes[1].gameObject, selfTransform.position, viewSplashes[1].transform.rotation);
			vandal.explosionView = viewSplashes[0];
			SoundTW.CreateSound(audioClips[2], false,
			                    audioClips[2].length, AiControll.audioVolume);
			vandal.ShowDeath();
			Death();
			return;
		} 
		Explosion();
		SoundTW.CreateSound(audioClips[2], false,
		                    audioClips[2].length, AiControll.audioVolume);
	}
	
	protected override void DamagedTaken()
	{
		FallBack();
	}
	
	protected override void ChargeTaken()
	{
		FallBack();
	}
	
	private void FallBack()
	{
		// Ignored while a fall-back is already running, so the curves are not rebuilt mid-flight.
		if(!fallBack) {
			// Drops every pending timed step and UI animation call and switches both guns off.
			UIAnimation.StopAllCalls(this);
			CancelInvoke();
			state = AiControll.States.Searching;
			foreach(var control in gunControls) {
				control.Enable(false);
			}
			// Both recovery timers are set to 3 s, which matches the length of the curves.
			damagedTime = chargedTime = 3f;
			int teslaSide = (int)Mathf.Sign(selfTransform.position.z - TeslaScript.instance.transform.position.z);
			curveTime = 0f;
			// Every axis curve starts from the current position and Euler angle at time 0.
			for(int i = 0; i < positionCurve.Length; i++) {
				positionCurve[i] = new AnimationCurve();
				positionCurve[i].AddKey(0f, selfTransform.position[i]);
                angleCurve[i] = new AnimationCurve();
				angleCurve[i].AddKey(0f, selfTransform.rotation.eulerAngles[i]);
			}
			positionCurve[0].AddKey(1f, selfTransform.position.x);
			positionCurve[0].AddKey(2f, selfTransform.position.x);
			positionCurve[0].AddKey(3f, selfTransform.position.x);
			// The unit drops to 40% of spawn height for seconds 1 to 2, then climbs back to
			// HeightSpawn by 3 s.
			positionCurve[1].AddKey(1f, HeightSpawn * 0.4f);
			positionCurve[1].AddKey(2f, HeightSpawn * 0.4f);
			positionCurve[1].AddKey(3f, HeightSpawn);
			// It is pulled 50 units back along local z by 1 s, held there until 2 s, and returned
			// to its starting z at 3 s.
			float zMove = selfTransform.TransformPoint(0f, 0f, -50f).z;
			float zMove2 = selfTransform.position.z;
			positionCurve[2].AddKey(1f, zMove);
            positionCurve[2].AddKey(2f, zMove);
            positionCurve[2].AddKey(3f, zMove2);
            angleCurve[0].AddKey(1f, selfTransform.rotation.eulerAngles[0]);
			angleCurve[0].AddKey(2f, selfTransform.rotation.eulerAngles[0] + 25f);
			angleCurve[0].AddKey(3f, selfTransform.rotation.eulerAngles[0]);
			// Yaw turns by 90 and then 180 degrees within the first second and is back at the
			// start by 2 s; pitch tilts 25 degrees at 2 s.
			angleCurve[1].AddKey(0.5f, selfTransform.rotation.eulerAngles[1] + 90f);
			angleCurve[1].AddKey(1f, selfTransform.rotation.eulerAngles[1] + 180f);
			angleCurve[1].AddKey(2f, selfTransform.eulerAngles[1]);
			angleCurve[1].AddKey(3f, selfTransform.eulerAngles[1]);
			angleCurve[2].AddKey(3f, selfTransform.eulerAngles[2]);
			fallBack = true;
		}
	}
	
	protected override void UnCharge ()
	{
		EndFall();
	}
	
	private void EndFall()
	{
		// Hands control back, fades the charge effect over 1 s and resumes the search loop.
		isControlled = true;
		chargedView.StopEmits(1f);
		fallBack = false;
		BeginReSearch();
		Debug.LogWarning("End fall");
	}
}
