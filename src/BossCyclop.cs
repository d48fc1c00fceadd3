/*
 * Drives a boss that loops through attack actions: ActionEnd rolls a weighted random action,
 * JumpIn leaps to a new spot, EndFall lands, and StartAction starts the chosen attack. Almost all
 * timing is set up as delayed callbacks through UIAnimation.DoCall, scaled by animation lengths.
 * Search runs every frame: it moves the transform according to moveState and starts the eye or
 * jump attack according to actType. A hit on an exposed spot, or a drained jump-attack pool,
 * cancels every pending callback with UIAnimation.StopAllCalls and schedules ActionEnd again, so
 * the loop continues until Explosion sets dead.
 */
using UnityEngine;

public class BossCyclop : BossParent, IDamage, IChannelDamageDealer{
	/// <summary>
	/// Set only by Explosion; ActionEnd, AllowHitHand, DisallowHitHand and HitHand do nothing once
	/// it is true, so stray callbacks cannot restart or damage after death.
	/// </summary>
	private bool dead;
	/// <summary>
	/// True while walking toward the wall for a hand or eye attack; during that walk, incoming
	/// channel or laser damage puts the boss into a block instead of hurting it.
	/// </summary>
	private bool moveToTesla;
	/// <summary>
	/// inBlock stops a block from restarting while one is running; allowGoNext turns true 0.5 s
	/// after the block starts, and Search then ends the block.
	/// </summary>
	private bool inBlock;
	private bool allowGoNext;
	/// <summary>
	/// Read every frame by Search to decide how the transform moves; None and Normal leave it
	/// still.
	/// </summary>
	protected MoveState moveState = MoveState.None;
	
	public GameObject reset_attack_sparks_prefab; 
	public GameObject reset_attack_exolosion_prefab;
	
	/// <summary>
	/// Chosen at random in HandAttack; BossHandHitted reads it to choose the two-hand or the
	/// one-hand recoil.
	/// </summary>
	private bool both;
	
	public GameObject comicsBangEffect;
	public GameObject comicsCrashEffect;
	public GameObject comicsWftEffect;
	
	[HideInInspector]
	public int handAttackPer = 100;
	
	[HideInInspector]
	public float handAttackSpeed;
	
	[HideInInspector]
	public float delayJump = 1.0f;
	
	private ActionType actType;
	
	[HideInInspector]
	public int eyeAttackPer;
	
	[HideInInspector]
	public int summonPer;
	
	public float heightJump;
	public Vector3 fallTo;
	protected float jumpSpeed;
	
	/// <summary>
	/// Halves the jump animation speed in JumpIn, so jumpBegin and jumpEnd take twice their clip
	/// length.
	/// </summary>
	private float jumpAniSpeedModifier = 0.5f;
	
	[HideInInspector]
	public float ankleDelay = 2.0f;
	[HideInInspector]
	public float delayAfterHit = 5.0f;
	
	public Transform[] hands;
	public Transform bodyTrans;
	
	private bool allowToHitInBody;
	
	public GameObject effectHitPrefab;
	
	[HideInInspector]
	public float eyeAttackTime = 5;
	private bool eyeActive;
	public LaserEffect laser;
	
	public GameObject iskres;
	
	[HideInInspector]
	public int summonCount = 10;
	[HideInInspector]
	public float summonTime = 3.0f;
	public AiControll[] spawnUnits;
	
	public ParticleSystem bossLandingPrefab;
	
	/// <summary>
	/// Set by DestroyBoss to the current height divided by 5, so FallUnder sinks the boss by its
	/// whole height in about 5 seconds.
	/// </summary>
	private float fallUnderLocationSpeed;
	
	/// <summary>
	/// lifeInJumpToHit is the configured pool; the Current copy is refilled in JumpAttack and
	/// drained by channel or laser damage while the body is exposed.
	/// </summary>
	private float lifeInJumpToHit;
	private float lifeInJumpToHitCurrent;
	public Transform bodyCenterTrans;
	
	public enum MoveState{
		Jumping,
		Falling,
		Normal,
		None,
		FallBack,
		FallBackHand,
		Block,
		JumpForward,
		FallUnder
	}
	
	public enum ActionType{
		HandAttack,
		EyeAttack,
		Summon,
		Defense, 
		None,
		RunJumpAttack
	}
	
	/// <summary>
	/// Skips the damage call while Time.deltaTime is zero, as it is when the game is paused.
	/// </summary>
	public void MakeChannelDamage(IChannelDamageTaker taker){
		if (Time.deltaTime > 0){
			taker.TakeChannelDamage(this);
		}
	}
	
	public void StopChannelDamage(IChannelDamageTaker taker, float channelTime){
	}
	
	private float channelTimeBegin;
	
	/// <summary>
	/// Seconds since TurnLaser last switched the laser on; it uses real time, so the time scale
	/// does not affect it.
	/// </summary>
	public float ChannelTime {
		get{ return Time.realtimeSinceStartup - channelTimeBegin; }
	}
	
	/// <summary>
	/// Resets movement, the laser and the colliders, then calls ActionEnd, which starts the first
	/// action. The eye spot takes half damage and each hand spot a quarter.
	/// </summary>
	public override void EnterScreen ()
	{
		aiScript.Stop ();
		TurnLaser (false);
		laser.ScaleParent = false;
		CurrentSpeed = 0;
		moveToTesla = false;
		CollidersSpots (true);
		ActionEnd ();
		
		spots [0].SetLifeDamageTakeScale (0.5f);
		spots [1].SetLifeDamageTakeScale (0.25f);
		spots [2].SetLifeDamageTakeScale (0.25f);
		
		channelTesla = TeslaScript.instance;
	}
	
	/// <summary>
	/// Reads the boss settings after the base class. handAttackSpeed is derived from aniSpeed as it
	/// stands after the base call; for example, aniSpeed 1 gives a hand attack playback speed of 2.
	/// </summary>
	public override void setSettings(string settingsName) {
		base.setSettings (settingsName);
		
		handAttackPer = XMLTest.GetInt(settingsName, "HandAttackPercent");
		eyeAttackPer = XMLTest.GetInt(settingsName, "EyeAttackPercent");
		summonPer = XMLTest.GetInt(settingsName, "SummonPercent");
		delayJump = XMLTest.GetFloat(settingsName, "JumpDelay");
		eyeAttackTime = XMLTest.GetFloat(settingsName, "EyeAttackTime");
		summonCount = XMLTest.GetInt(settingsName, "SummonCount");
		summonTime = XMLTest.GetFloat(settingsName, "SummonTime");
		
		ankleDelay = XMLTest.GetFloat(settingsName, "AnkleDelay");
		delayAfterHit = XMLTest.GetFloat(settingsName, "DelayAfterHit");
		handAttackSpeed = aniSpeed * 2.0f;
		
		lifeInJumpToHit = XMLTest.GetFloat (settingsName, "LifeJumpTake");
	}
	
	/// <summary>
	/// Spawns sparks, then either the bang or the crash comic effect at 50/50, because the integer
	/// Random.Range excludes its upper bound. The explosion is parented to the hit transform so it
	/// follows it, and is destroyed after 5 s.
	/// </summary>
	public void ResetAttackSparksAnimationWithExlposion (Transform trans) {
		if (reset_attack_sparks_prefab != null)
			Instantiate (reset_attack_sparks_prefab, trans.position, transform.rotation);
		if ((comicsBangEffect != null) && (comicsCrashEffect != null)) 
		{
			Instantiate ((Random.Range (0, 2) == 0 ? comicsBangEffect : comicsCrashEffect), trans.position, comicsCrashEffect.transform.rotation);
		}
		if (reset_attack_exolosion_prefab != null){
			GameObject aaa = (GameObject) Instantiate (reset_attack_exolosion_prefab, trans.position, transform.rotation);
			aaa.transform.parent = trans;
			Destroy(aaa, 5.0f);
		}
		SoundTW.CreateSound (audioClips[7], false, audioClips[7].length + 1.0f);
	}
	
	/// <summary>
	/// idx 0 is the right hand, spots[1]; idx 1 is the left hand, spots[2]. Pending attack
	/// callbacks are cancelled first, so later hand slams never fire. Example: a 2 s clip at
	/// aniSpeed 1 plays at speed 0.5, so aniTime is 4. Sliding back stops at 2.8 s, and ActionEnd
	/// runs at 4 + delayAfterHit.
	/// </summary>
	public void BossHandHitted(int idx){
		DestroyAim ();
		UIAnimation.StopAllCalls (this);
		
		foreach (BossSpot spot in spots){
			spot.Deactivate();
		}
		moveState = MoveState.FallBackHand;
		if (both){
			float speed = aniSpeed*0.5f;
			animations["twoHandHit"].speed = speed;
			aniTime = animations["twoHandHit"].length/ speed;
			animations.Play("twoHandHit");		
			ResetAttackSparksAnimationWithExlposion((spots[1]).transform);
			ResetAttackSparksAnimationWithExlposion((spots[2]).transform);
		}else{
			float speed = aniSpeed*0.5f;
			string ani = idx == 0 ? "rightHandHit" : "leftHandHit";
			ResetAttackSparksAnimationWithExlposion((spots[idx + 1]).transform);
			animations[ani].speed = speed;
			aniTime = animations[ani].length / speed;
			animations.Play(ani);
		}
		
		UIAnimation.DoCall (this, () => {
			moveState = MoveState.None;
		}, aniTime*0.7f);
		
		actType = ActionType.None;
		UIAnimation.DoCall(this, ActionEnd, aniTime + delayAfterHit);
	}
	
	/// <summary>
	/// Only the hand, eye and run-jump attacks play the fall-back sequence. For any other action,
	/// aniTime keeps its previous value, and that value sets when ActionEnd runs.
	/// </summary>
	public override void Hitted ()
	{
		base.Hitted ();
		UIAnimation.StopAllCalls (this);
		
		foreach (BossSpot spot in spots){
			spot.Deactivate();
		}
		
		switch (actType) {
		case ActionType.HandAttack:
		case ActionType.EyeAttack:
		case ActionType.RunJumpAttack:
			
			TurnLaser(false);
			CollidersSpots(true);
			moveState = MoveState.FallBack;
			
			if (actType == ActionType.RunJumpAttack){
				ResetAttackSparksAnimationWithExlposion(bodyCenterTrans);
			}
			else if (actType == ActionType.EyeAttack){
				ResetAttackSparksAnimationWithExlposion(spots[0].transform);
			}
			// At speed 0.6 the clip lasts about 1.67 times its length. The callbacks below are
			// fractions of that time: a quake at 25%, landing dust at 32%, the slide back stops at
			// 55%, and the clip freezes at 78% for delayAfterHit seconds.
			animations["fallBack"].speed = aniSpeed * 0.6f;
			aniTime = animations["fallBack"].length / (aniSpeed * 0.6f);
			animations.CrossFade ("fallBack");
			
			UIAnimation.DoCall(this, () => {
				SoundTW.CreateSound(audioClips[0], false, audioClips[0].length + 1.0f);
				CameraQuake.instanse.AddQuake (1.5f, 2.0f, 2);
			}, aniTime*0.25f);
			UIAnimation.DoCall(this, () => {
				SoundTW.CreateSound(audioClips[0], false, audioClips[0].length + 1.0f);
				Instantiate (bossLandingPrefab, new Vector3(selfTransform.position.x, 2.0f, selfTransform.position.z), bossLandingPrefab.transform.rotation);
			}, aniTime*0.32f);
			UIAnimation.DoCall(this, () => {
				moveState = MoveState.None;
				Instantiate(comicsWftEffect, spots[0].transform.position, comicsWftEffect.transform.rotation);
			}, aniTime*0.55f);
			UIAnimation.DoCall(this, () => {
				animations["fallBack"].speed = 0;
			}, aniTime*0.78f);
			UIAnimation.DoCall(this, () => {
				animations["fallBack"].speed = aniSpeed;
			}, aniTime*0.78f + delayAfterHit);
			break;
		}
		actType = ActionType.None;
		UIAnimation.DoCall(this, ActionEnd, aniTime + delayAfterHit);
		
	}
	
	/// <summary>
	/// Example: a 1 s jumpBegin clip at aniSpeed 1 plays at 0.5, so aniTime is 2, and jumpSpeed is
	/// heightJump per second. The boss rises over the second half of the clip, reaching about
	/// heightJump. It is then placed at fallTo at that height, facing the z of
	/// TeslaScript.instance, and waits delayJump seconds. It then falls at a speed that covers the
	/// height in a quarter of jumpEnd, where EndFall snaps it to the ground.
	/// </summary>
	public void JumpIn(Vector3 whereJump, ActionType act){
		fallTo = whereJump;
		animations["jumpBegin"].speed = aniSpeed*jumpAniSpeedModifier;
		aniTime = animations["jumpBegin"].length/ (aniSpeed*jumpAniSpeedModifier);
		float aniTimeEnd = animations["jumpEnd"].length / (aniSpeed*jumpAniSpeedModifier);
		animations.Play("jumpBegin");
		jumpSpeed = heightJump/(aniTime*0.5f);
		actType = act;
		// && binds tighter than ||, so the boss lands when it is Normal, or when it is JustSpawn
		// with cycles left; otherwise it jumps off and destroys itself.
		if (bossAppearance == BossAppearance.Normal || bossAppearance == BossAppearance.JustSpawn && countOfCycles > 0){
			UIAnimation.DoCall(this, () => {
				moveState = MoveState.Jumping;
				Debug.Log ("jump start");
			}, aniTime*0.5f);
			UIAnimation.DoCall(this, () => {
				moveState = MoveState.None;
				selfTransform.position = new Vector3(fallTo.x, heightJump, fallTo.z);
				selfTransform.LookAt(new Vector3(fallTo.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));
			}, aniTime);
			UIAnimation.DoCall(this, () => {
				moveState = MoveState.Falling;
				animations["jumpEnd"].speed = aniSpeed*jumpAniSpeedModifier;
				animations.Play("jumpEnd");
				jumpSpeed = heightJump/(aniTimeEnd*0.25f);
			}, aniTime + delayJump);
			UIAnimation.DoCall(this, EndFall, aniTime + aniTimeEnd*0.25f + delayJump);
			if (needIntro){
				UIAnimation.DoCall(this, BeginIntro, aniTime + aniTimeEnd + delayJump);
			}
			if (needRageSwitch)
			{
				UIAnimation.DoCall(this, RageSwitchStart, aniTime + aniTimeEnd + delayJump);
			}
		}else{
			UIAnimation.DoCall(this, () => {
				moveState = MoveState.Jumping;
				Debug.Log ("jump start");
			}, aniTime*0.5f);
			UIAnimation.DoCall(this, () => {
				ClearBossUI();
				Destroy(gameObject);
			}, aniTime);
		}
		SoundTW.CreateSound(audioClips[9], false, 4.0f);
	}
		
	/// <summary>
	/// Example with 40, 30 and 20: a roll of 0–39 gives a hand attack, 40–69 an eye attack, 70–89 a
	/// summon, and 90–99 a run-jump attack. A boss that is not Normal always summons.
	/// </summary>
	public void ActionEnd(){
		if (!dead){
			actType = ActionType.None;
			moveState = MoveState.None;
			if (bossAppearance == BossAppearance.Normal){
				int rnd = Random.Range(0, 100);
				if (rnd < handAttackPer){
					StartHandAttack();
				}else if (rnd < handAttackPer + eyeAttackPer){
					StartEyeAttack();
				}else if (rnd < handAttackPer + eyeAttackPer + summonPer){
					StartSummon();
				}else{
					StartRunJumpAttack();
				}
			}else{
				StartSummon();
			}
		}
	}
	
	/// <summary>
	/// Each Step call plays a footstep and a quake twice per run cycle, starting at once; Stop
	/// cancels them.
	/// </summary>
	public override void Move ()
	{
		animations["run"].speed = aniSpeed;
		animations.CrossFade("run");
		CurrentSpeed = speed + 5.0f;
		aniTime = animations["run"].length/aniSpeed;
		InvokeRepeating("Step", 0, aniTime*0.5f);
	}
	
	private void Step(){
		SoundTW.CreateSound (audioClips[0], false, audioClips[0].length);
		CameraQuake.instanse.AddQuake(audioClips[0].length, 1.0f, 1.0f);
	}
	
	public override void Stop ()
	{
		base.Stop ();
		CancelInvoke("Step");
	}
	
	/// <summary>
	/// A laugh at speed 0.2 lasts five times its clip length.
	/// </summary>
	public override void TeslaDieReaction ()
	{
		base.TeslaDieReaction ();
		TurnLaser(false);
		moveState = MoveState.None;
		actType = ActionType.None;
		float speedd = 0.2f;
		animations["laugh"].speed = speedd;
		aniTime = animations["laugh"].length/speedd;
		animations.Play("laugh");
	}
	
	/// <summary>
	/// Snaps the boss to HeightSpawn in case the fall overshot, then starts the chosen action after
	/// ankleDelay + 0.5 s.
	/// </summary>
	private void EndFall(){
		selfTransform.position = new Vector3(selfTransform.position.x, HeightSpawn, selfTransform.position.z);
		Instantiate (bossLandingPrefab, new Vector3(selfTransform.position.x, 2.0f, selfTransform.position.z), bossLandingPrefab.transform.rotation);
		moveState = MoveState.Normal;
		CameraQuake.instanse.Quake (0.5f, 3.0f, 1);
		UIAnimation.DoCall(this, StartAction, ankleDelay + 0.5f);
		SoundTW.CreateSound (audioClips[5], false, audioClips[5].length);
	}
	
	/// <summary>
	/// Translate uses local axes, so FallBack and FallBackHand move the boss backward along its
	/// facing and JumpForward moves it forward.
	/// </summary>
	public override void Search ()
	{
		switch (moveState) {
		case MoveState.Jumping:
			selfTransform.Translate(0f, jumpSpeed*Time.deltaTime, 0f);
			break;
		case MoveState.Falling:
			selfTransform.Translate(0f, -jumpSpeed*Time.deltaTime, 0f);
			if (selfTransform.position.y <= HeightSpawn){
				moveState = MoveState.Normal;
			}
			break;
		case MoveState.Normal:
			break;
		case MoveState.None:
			break;
		case MoveState.FallBack:
			selfTransform.Translate(0f, 0f, -speed*0.5f*Time.deltaTime);
			break;
		case MoveState.FallBackHand:
			selfTransform.Translate(0f, 0f, -speed*0.7f*Time.deltaTime);
			break;
		// The block ends only after AllowGoNext has fired, 0.5 s after the last block began. The
		// boss then walks on toward the target.
		case MoveState.Block:
			if (allowGoNext && inBlock){
				inBlock = false;
				Move();
				TargetTesla();

				moveState = MoveState.Normal;
			}
			break;
		case MoveState.JumpForward:
			selfTransform.Translate(0f, 0f, speed*0.7f*Time.deltaTime);
			break;
		case MoveState.FallUnder:
			selfTransform.Translate(0f, -fallUnderLocationSpeed*Time.deltaTime, 0f);
			break;
		}
		switch (actType) {
			
		case ActionType.None:
			break;
		case ActionType.Defense:
			break;
		// The eye attack starts once the boss is Normal and within distanceAttack on z. After
		// that, moveState is None while the laser burns.
		case ActionType.EyeAttack:
			if (moveState == MoveState.Normal){
				if (Mathf.Abs(selfTransform.position.z - TeslaScript.instance.transform.position.z) < distanceAttack){
					EyeAttack ();
				}
			}else if (moveState == MoveState.None && eyeActive)
			{
				// Spreads the damage so that eyeAttackTime seconds of laser deal exactly damage.
				// Example: damage 100 over 5 s is 20 per second.
				DoDamageChannel(1.0f/eyeAttackTime*damage*Time.deltaTime);
			}
			break;
		case ActionType.HandAttack:
			break;
		case ActionType.Summon:
			break;
		case ActionType.RunJumpAttack:
			if (moveState == MoveState.Normal){
				if (Mathf.Abs(selfTransform.position.z - TeslaScript.instance.transform.position.z) < distanceAttack){
					JumpAttack();
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs after landing. The hand, eye and run-jump attacks also call AfterJumpSpawn; the summon
	/// does not.
	/// </summary>
	public void StartAction(){
		switch (actType) {
			
		case ActionType.None:
			break;
		case ActionType.Defense:
			break;
		case ActionType.EyeAttack:
			ActionEyeAttack();
			AfterJumpSpawn();
			break;
		case ActionType.HandAttack:
			ActionHandAttack();
			AfterJumpSpawn();
			break;
		case ActionType.Summon:
			ActionSummon();
			break;
		case ActionType.RunJumpAttack:
			AfterJumpSpawn();
			ActionRunJumpAttack();
			break;
		}
	}
	
	/// <summary>
	/// Each Start method jumps to FindNewTarget and hands the action type to JumpIn, which stores
	/// it for StartAction.
	/// </summary>
	public void StartHandAttack(){
		JumpIn(FindNewTarget(), ActionType.HandAttack);
	}
	
	public void StartRunJumpAttack(){
		JumpIn(FindNewTarget(), ActionType.RunJumpAttack);
	}

	public void StartEyeAttack(){
		JumpIn(FindNewTarget(), ActionType.EyeAttack);
	}
	
	public void StartSummon(){
		JumpIn(FindNewTarget(), ActionType.Summon);
	}
	
	/// <summary>
	/// Walks toward the target with the spot colliders off. The attack itself starts when the
	/// controller hits a Wall.
	/// </summary>
	private void ActionHandAttack(){
		Move();
		TargetTesla();
		moveToTesla = true;
		CollidersSpots(false);
	}
	
	private void CollidersSpots(bool able){
		foreach (BossSpot spot in spots){
			spot.collider.enabled = able;
		}
	}
	
	public override void OnControllerColliderHit (ControllerColliderHit hit)
	{
		if (actType == ActionType.HandAttack && hit.collider.CompareTag("Wall")){
			HandAttack();
		}
	}
	
	/// <summary>
	/// In the two-hand branch, AllowHitHand slows the clip to a tenth at 0.2 of aniTime. After 3
	/// more aniTime the clip has moved 0.3 further, so disallow at 3.5 aniTime matches the clip's
	/// 0.5 point. Both slams follow at 3.85, and the laugh at 4.
	/// </summary>
	private void HandAttack(){
		moveToTesla = false;
		CollidersSpots(true);
		Stop();
		Debug.Log ("HandAttack");

		
		both = Random.Range(0, 2) == 0 ? true : false;
		if (both){
			Debug.Log ("Both Hand");
			animations["attack3"].speed = handAttackSpeed;
			aniTime = animations["attack3"].length/ handAttackSpeed;
			animations.Play("attack3");
			float speed = 0.2f;
			animations["laugh"].speed = speed;
			UIAnimation.DoCall (this, () => {
				AllowHitHand(1, "attack3");
				CameraRotate.SetCustomFollow (spots[0].transform.position, 0.2f, 1f, 2, 5);
			}, aniTime*0.2f);
			UIAnimation.DoCall(this, () => {
				DisallowHitHand(1, "attack3");
			}, aniTime*0.5f + aniTime*3);
			UIAnimation.DoCall(this, () => {
				HitHand(0);
			}, aniTime*0.85f + aniTime*3);
			UIAnimation.DoCall (this, () => {
				AllowHitHand(2, "attack3");
			}, aniTime*0.2f);
			UIAnimation.DoCall(this, () => {
				DisallowHitHand(2, "attack3");
			}, aniTime*0.5f + aniTime*3);
			UIAnimation.DoCall(this, () => {
				HitHand(1);
			}, aniTime*0.85f + aniTime*3);
			UIAnimation.DoCall(this, () => {
				animations.Play("laugh");
				SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
			}, aniTime*4);
			UIAnimation.DoCall(this, ActionEnd, aniTime*4 + audioClips[8].length);
		}else{
			Debug.Log ("One Hand");
			animations["attack1"].speed = handAttackSpeed;
			aniTime = animations["attack1"].length/ handAttackSpeed;
			animations.Play("attack1");
			float speed = 0.2f;
			animations["laugh"].speed = speed;
			UIAnimation.DoCall (this, () => {
				AllowHitHand(1, "attack1");
				CameraRotate.SetCustomFollow (spots[0].transform.position, 0.2f, 2f, 3, 10);
			}, aniTime*0.1f);
			UIAnimation.DoCall(this, () => {
				DisallowHitHand(1, "attack1");
			}, aniTime*0.3f + aniTime*2);
			UIAnimation.DoCall(this, () => {
				HitHand(0);
			}, aniTime*0.425f + aniTime*2);
			UIAnimation.DoCall (this, () => {
				AllowHitHand(2, "attack1");
				CameraRotate.SetCustomFollow (spots[0].transform.position, 0.2f, 2f, 3, 5);
			}, aniTime*0.5f + aniTime*2);
			UIAnimation.DoCall(this, () => {
				DisallowHitHand(2, "attack1");
			}, aniTime*0.7f + aniTime*4);
			UIAnimation.DoCall(this, () => {
				HitHand(1);
			}, aniTime*0.8f + aniTime*4);
			UIAnimation.DoCall(this, () => {
				animations.Play("laugh");
				SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
			}, aniTime*5.0f);
			UIAnimation.DoCall(this, ActionEnd, aniTime*5.0f + audioClips[8].length);
		}
	}
	
	/// <summary>
	/// Slowing the clip to a tenth of its speed holds the hand in place while the spot is active
	/// and aimed.
	/// </summary>
	private void AllowHitHand(int idx, string ani){
		if (!dead){
			Debug.Log ("allow Idx = " + idx + "  Time = " + Time.realtimeSinceStartup);
			animations[ani].speed = 0.1f*handAttackSpeed;
			spots[idx].Activate();
			CreateAim(spots[idx]);
		}
	}
	
	private void DisallowHitHand(int idx, string ani){
		if (!dead){
			Debug.Log ("disallow Idx = " + idx + "  Time = " + Time.realtimeSinceStartup);
			animations[ani].speed = handAttackSpeed;
			spots[idx].Deactivate();
			DestroyAim();
		}
	}
	
	/// <summary>
	/// The hit effect sits 5 units along the hand's negative local x axis, and the damage is twice
	/// the base damage.
	/// </summary>
	private void HitHand(int idx){
		if (!dead){
			CameraQuake.instanse.Quake (0.25f, 1.0f, 1);
			GameObject effGO = (GameObject)Instantiate(effectHitPrefab);
			SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
			effGO.transform.position = hands[idx].TransformPoint(-5, 0, 0);
			DoDamage(damage*2);
		}
	}
	
	/// <summary>
	/// Looks up the target by the boss's x on every hit, instead of reusing the cached one.
	/// </summary>
	private void DoDamage(float currentDamage){
		tesla = AiControll.FindTesla(selfTransform.position.x);
		if (tesla.IsLive){
			tesla.Life-= currentDamage;
			MakeDamage(tesla);
		}
	}
	
	/// <summary>
	/// Keeps the target set in EnterScreen while it lives; once it dies, the target is replaced by
	/// a lookup on x.
	/// </summary>
	private void DoDamageChannel(float currentDamage){
		if (channelTesla.IsLive){
			channelTesla.Life-= currentDamage;
			MakeChannelDamage(channelTesla);
		}else{
			channelTesla = AiControll.FindChannelTesla(selfTransform.position.x);
			channelTesla.Life-= currentDamage;
			MakeChannelDamage(channelTesla);
		}
	}
	
	public override void MakeDamage(IDamageTaker taker){
		taker.TakeDamage(this);
	}

	/// <summary>
	/// The state check makes this run once. The die clip plays at half speed from 1 s on, so
	/// aniTime is twice its length. Death runs at a third of that plus the 1 s offset; the sound
	/// has no offset and plays at 77%.
	/// </summary>
	protected override void Explosion ()
	{
		if (state != States.Dead){
			dead = true;
			tag = "Untagged";
			aiScript.Stop();
			Stop();
			state = States.Dead;
			CancelInvoke();
			UIAnimation.StopAllCalls(this);
			DestroyAim();
			TurnLaser(false);
			SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
			splash.explosionPreFab = viewSplashes[0];
			splash.DoDamage(50, 50, selfTransform.position);
			SoundTW.CreateSound(audioClips[7], false, audioClips[7].length);
			aniTime = animations["die"].length/0.5f;
			UIAnimation.DoCall(this, () => {
				animations["die"].speed = 0.5f;
				animations.Play("die");
			}, 1.0f);
			UIAnimation.DoCall(this, Death, aniTime*0.33f + 1.0f);
			UIAnimation.DoCall(this, () => {
				SoundTW.CreateSound(audioClips[6], false, audioClips[6].length);
			}, aniTime*0.77f);
		}
	}
	
	/// <summary>
	/// The boss sinks while the delayed calls spawn splashes 5 to 19 units ahead of it. The base
	/// destroy runs after 5 s of real time.
	/// </summary>
	protected override void DestroyBoss ()
	{
		fallUnderLocationSpeed = selfTransform.position.y/5.0f;
		moveState = MoveState.FallUnder;
		UIAnimation.MakeCallsDelay(this, () => {
			SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
			splash.explosionPreFab = viewSplashes[0];
			splash.DoDamage(Damage, 50, selfTransform.TransformPoint(0, 0, Random.Range(5, 20)));
			SoundTW.CreateSound(audioClips[7], false, audioClips[7].length);
		}, 1.0f, 5.0f);
		UIAnimation.DoRealDelayCall(this, () => {
			base.DestroyBoss ();
		}, 5.0f);
	}
	
	/// <summary>
	/// Any earlier audio source is destroyed before a new one is made, so only one laser sound is
	/// held. Clip 3 plays first, and clip 4 is passed as a loop with clip 3's length.
	/// </summary>
	private void TurnLaser(bool val){
		eyeActive = val;
		if (eyeActive == true){
			channelTimeBegin = Time.realtimeSinceStartup;
		}
		iskres.SetActive(val);
		if (!val){
			laser.Stop();
		}
		if (SoundTW.Enable){
			if (val){
				if (audioSource != null){
					audioSource.Destroy ();
				}
				audioSource = SoundTW.CreateSound(audioClips[3], false);
				audioSource.PlayNew(audioClips[4], true, audioClips[3].length);
			}else if (audioSource != null) {
				audioSource.Destroy ();
			}
		}
	}
	
	private void ActionEyeAttack(){
		Move();
		TargetTesla();
		moveToTesla = true;
		CollidersSpots(false);
	}
	
	private void EyeAttackDelay(){
		animations["eyeAttack"].speed = aniSpeed*0.8f;
		aniTime = animations["eyeAttack"].length/(aniSpeed*0.8f);
		animations.CrossFade("eyeAttack");
		// The laser starts at 70% of the eye clip, where the clip freezes.
		UIAnimation.DoCall(this, CreateLaser, aniTime*0.7f);
	}
	
	private void EyeAttack(){
		moveToTesla = false;
		CollidersSpots(true);
		Stop();
		moveState = MoveState.None;
		UIAnimation.DoCall (this, EyeAttackDelay, 0.5f);
	}
	
	/// <summary>
	/// Aims at height 10 on the wall's z for the boss's x. The laser starts 0.5 s later and stops
	/// at 0.5 + eyeAttackTime, so it burns for eyeAttackTime seconds. LaserEnd follows after 35% of
	/// the eye clip.
	/// </summary>
	private void CreateLaser (){
		animations["eyeAttack"].speed = 0;
		Vector3 toShoot = new Vector3(selfTransform.position.x, 10, TeslaScript.GetZWallForAxeX(selfTransform.position.x));
		spots[0].Activate();
		CreateAim(spots[0]);
		CameraRotate.SetCustomFollow (spots[0].transform.position, 0.25f, 3f, 4, 10);
		UIAnimation.DoCall (this, () => {
			animations["eyeAttack"].speed = aniSpeed;
			TurnLaser(false);
			spots[0].Deactivate();
			DestroyAim();
			UIAnimation.DoCall(this, LaserEnd, aniTime*0.35f);
		}, 0.5f + eyeAttackTime);
		UIAnimation.DoCall (this, () => {
			laser.ShootToTarget(toShoot);
			TurnLaser(true);
			iskres.transform.position = new Vector3(selfTransform.position.x, 10, TeslaScript.GetZWallForAxeX(selfTransform.position.x));
		}, 0.5f);
	}
	
	private void LaserEnd(){
		float speed = 0.2f;
		animations["laugh"].speed = speed;
		aniTime = animations["laugh"].length/speed;
		animations.Play("laugh");
		SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
		UIAnimation.DoCall(this, ActionEnd, audioClips[8].length);
	}
	
	/// <summary>
	/// The clip pauses in SpawnJedays at 60% and resumes after summonTime. The laugh starts at
	/// aniTime + summonTime.
	/// </summary>
	private void ActionSummon(){
		CurrentSpeed = 0;
		float aniSpeedSummon = 0.5f;
		animations["summon"].speed = aniSpeed*aniSpeedSummon;
		aniTime = animations["summon"].length/(aniSpeed*aniSpeedSummon);
		animations.Play("summon");
		UIAnimation.DoCall (this, SpawnJedays, aniTime*0.6f);
		UIAnimation.DoCall(this, () => {
			animations["summon"].speed = aniSpeed*aniSpeedSummon;
		}, aniTime*0.6f + summonTime);
		UIAnimation.DoCall(this, () => {
			float speed = 0.2f;
			animations["laugh"].speed = speed;
			aniTime = animations["laugh"].length/speed;
			animations.Play("laugh");
			SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
			UIAnimation.DoCall(this, () => {
				// A JustSpawn boss counts down its cycles. At zero it jumps with action None;
				// JumpIn then sees no cycles left and removes the boss.
				if (bossAppearance == BossAppearance.JustSpawn){
					countOfCycles--;
					if (countOfCycles > 0){
						ActionEnd();
					}else{
						JumpIn(new Vector3(100, 0, 100), ActionType.None);
					}
				}else{
					ActionEnd();
				}
			}, audioClips[8].length);
		}, aniTime + summonTime);
	}
	
	private void SpawnJedays (){
		animations["summon"].speed = 0;
		// The float Random.Range can shift the count by up to 30%, and the cast truncates.
		// Example: summonCount 10 gives 7 to 13.
		int m = summonCount + (int)Random.Range(-summonCount*0.3f, summonCount*0.3f);
		
		SoundTW.CreateSound (audioClips[2], false, audioClips[2].length);
		
		// One spawnUnits[1] unit spawns 30 units behind the boss. Then a spawnUnits[0] unit spawns
		// every summonTime/m seconds, 10 units behind, until CancelSpawn. Example: 3 s and m = 10
		// gives one every 0.3 s.
		AiControll controll = ((GameObject)Instantiate(spawnUnits[1].gameObject)).GetComponent<AiControll>();
		controll.transform.position = new Vector3(Random.Range(TeslaScript.instance.transform.position.x - Level.instance.spawnDepth, 
		                                         TeslaScript.instance.transform.position.x + Level.instance.spawnDepth), 
		                                         controll.HeightSpawn, selfTransform.TransformPoint(0, 0, -30).z);
		float tm = summonTime/m;
		InvokeRepeating("SpawnJeday", tm, tm);
		Invoke("CancelSpawn", summonTime);
	}
	
	private void SpawnJeday(){
		AiControll controll = ((GameObject)Instantiate(spawnUnits[0].gameObject)).GetComponent<AiControll>();
		controll.transform.position = new Vector3(Random.Range(TeslaScript.instance.transform.position.x - Level.instance.spawnDepth, 
		                                          TeslaScript.instance.transform.position.x + Level.instance.spawnDepth), 
		                                          controll.HeightSpawn, selfTransform.TransformPoint(0, 0, -10).z);
	}
	
	private void CancelSpawn (){
		CancelInvoke("SpawnJeday");
	}
	
	public override void RageSwitch ()
	{
		base.RageSwitch();
		Debug.Log ("Summon count = " + summonCount);
		// Rage scales the summon count and the harass count by their coefficients, truncating
		// toward zero, and scales the eye attack's duration.
		summonCount = (int)(summonCount*XMLTest.GetFloat (SettingsName, "RageSummonCountKoef"));
		Debug.Log ("Summon count rage = " + summonCount);
		Debug.Log ("Hararss count  = " + harassAvgCount);
		harassAvgCount = (int)(harassAvgCount*XMLTest.GetFloat(SettingsName, "RageHarrasUnitsKoef"));
		Debug.Log ("Hararss count rage = " + harassAvgCount);
		eyeAttackTime*= XMLTest.GetFloat(SettingsName, "RageEyeAttackTimeKoef");
	}
	
	private IChannelDamageTaker channelTesla;
	
	/// <summary>
	/// While walking to the wall, damage only starts a block. While the body is exposed in a jump
	/// attack, damage drains the pool, and the first hit after it is empty calls Hitted. Otherwise
	/// the base class takes the damage.
	/// </summary>
	public override void TakeChannelDamage (IChannelDamageDealer dealer)
	{
		if (moveToTesla){
			if (!inBlock){
				Stop ();
				animations ["blockLoop"].speed = aniSpeed;
				animations.CrossFade ("blockLoop");
				inBlock = true;
				moveState = MoveState.Block;
				allowGoNext = false;
				CancelInvoke ("AllowGoNext");
				Invoke ("AllowGoNext", 0.5f);
			}
		}else if (allowToHitInBody){
			if (lifeInJumpToHitCurrent > 0){
				lifeInJumpToHitCurrent -= damageTakeFromLightningAndLaser*XTime.DeltaTime;
				Debug.Log ("life in jump = " + lifeInJumpToHitCurrent);
			}else{
				Hitted();
				allowToHitInBody = false;
			}
		}else{
			base.TakeChannelDamage (dealer);
		}
	}
	
	public override void TakeLaser (ILaserDealer dealer)
	{
		if (moveToTesla){
			if (!inBlock){
				Stop ();
				animations ["blockLoop"].speed = aniSpeed;
				animations.CrossFade ("blockLoop");
				inBlock = true;
				moveState = MoveState.Block;
				allowGoNext = false;
				CancelInvoke ("AllowGoNext");
				Invoke ("AllowGoNext", 0.5f);
			}
		}else if (allowToHitInBody){
			if (lifeInJumpToHitCurrent > 0){
				lifeInJumpToHitCurrent -= damageTakeFromLightningAndLaser*XTime.DeltaTime;
				Debug.Log ("life in jump = " + lifeInJumpToHitCurrent);
			}else{
				Hitted();
				allowToHitInBody = false;
			}
		}else{
			base.TakeLaser (dealer);
		}
	}
	
	private void AllowGoNext(){
		allowGoNext = true;
	}
	
	private void ActionRunJumpAttack(){
		Run();
		TargetTesla();
	}
	
	/// <summary>
	/// Twice the normal speed. The step interval uses the run clip at 0.6 speed, so steps come
	/// slower than in Move.
	/// </summary>
	private void Run(){
		animations["runToAttack"].speed = aniSpeed*0.6f;
		animations.CrossFade("runToAttack");
		CurrentSpeed = speed*2;
		hitByChain = false;
		aniTime = animations["run"].length/ (aniSpeed*0.6f);
		InvokeRepeating("Step", 0, aniTime*0.5f);
	}
	
	/// <summary>
	/// Forward leap at 15% of aniTime. At 30% the body is exposed and the clip slows to a tenth.
	/// The window closes at 1.4 aniTime, after the clip has moved only about 0.11. Slams follow at
	/// 1.51 and 1.65, and ActionEnd at 2 aniTime.
	/// </summary>
	private void JumpAttack(){
		Stop();
		moveState = MoveState.None;
		animations["jumpAttack"].speed = aniSpeed*0.7f;
		aniTime = animations["jumpAttack"].length/ (aniSpeed*0.7f);
		animations.CrossFade("jumpAttack");
		lifeInJumpToHitCurrent = lifeInJumpToHit;
		UIAnimation.DoCall(this, () => {
			moveState = MoveState.JumpForward;
		}, aniTime*0.15f);
		
		
		
		UIAnimation.DoCall(this, () => {
			CreateAim(bodyTrans);
			CollidersSpots(false);
			allowToHitInBody = true;
			animations["jumpAttack"].speed = 0.1f*aniSpeed;
			CameraRotate.SetCustomFollow(selfTransform.position, 0.1f, 1.5f, 1, 5);
		}, aniTime*0.3f);
		UIAnimation.DoCall(this, () => {
			DestroyAim();
			allowToHitInBody = false;
			animations["jumpAttack"].speed = aniSpeed;
			moveState = MoveState.None;
		}, aniTime*0.4f + aniTime);
		UIAnimation.DoCall(this, () => {
			HitHand(0);
		}, aniTime*0.51f + aniTime);
		UIAnimation.DoCall(this, () => {
			HitHand(1);
		}, aniTime*0.65f + aniTime);
		UIAnimation.DoCall(this, ActionEnd, aniTime*2);
	}
}
