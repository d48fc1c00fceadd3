/*
 * Runs a boss that keeps choosing attacks on the TeslaScript instance: jumping to a new spot and
 * then summoning units, firing an aimed beam, launching rockets or dropping units, or flying over
 * the tower to burn it. ActionEnd picks the next action with a weighted roll. The Start* methods
 * pass an ActionType to JumpIn, whose timed UIAnimation.DoCall callbacks land the boss and then
 * call StartAction, which dispatches on actType. Search advances moveState (walking, turning the
 * body, turning the gun, curve flight) and applies burn damage. UIAnimation.StopAllCalls in
 * ActionEnd, in fire-spot depletion and in Explosion drops every callback still pending, so
 * leftover steps never run into the next action.
 */
using UnityEngine;

public class BossCyborg : BossParent {
	
	//	СМЕРТЕЛЬНЫЙ ЛУЧ 1
	//	время прицеливания
	public float timeToAim = 3f;
	//	ошибка прицеливания метров
	public float noiseAim = 20f;
	//	дуло пушки
	public Transform gun;
	//	выстрел лучом
	public LaserEffect pulse;
	//	радиус поражения лучом
	public float pulseRange;

	//  ФИЗИКА ПОВОРОТА И СБРОС ВЫСТРЕЛА
	//	при каком угле сбрасывается выстрел
	public float resetAttackRange;
	//	угол поворота к цели
	Quaternion targetLook;
	//  цель для прицеливания
	Vector3 targetToLook;
	//	куда сесть после прыжка
	Vector3 fallTo;
	//  скорость поворота
	public float rotationSpeed;

	//	искры
	public FlashSpot flashSpot;
	/// <summary>
	/// Each jump and fire flight makes a fresh instance of this prefab and parents it to the jet;
	/// smoke holds only the latest one, which gets setOffNewPArticles when that flight ends.
	/// </summary>
	public iskresNew smokePreFab;
	iskresNew smoke;
	public GameObject iskres;
	public ParticleSystem missEffect;

	/// <summary>
	/// Aiming instantiates this prefab and keeps it in aimDog, and AimHit forwards hits to that
	/// instance.
	/// </summary>
	public BossCyborgTargetImpulse aimDogPreFab;
	BossCyborgTargetImpulse aimDog;

	/// <summary>
	/// Enabled for jumps and fire flights; LaunchFire temporarily changes its first colour and
	/// emitter velocity, and StopFire puts them back.
	/// </summary>
	public ParticleRenderer jet;

	//	возможность для прицела
	public int spawnPercent;
	/// <summary>
	/// Weights out of 100 used by ActionEnd's roll, together with spawnPercent; whatever is left up
	/// to 100 goes to dropping units.
	/// </summary>
	public int teslaFirePercent;
	public int rocketPercent;
	public int shootPercent;

    //  возможность стрельбы ракетой
	public Transform[] rocketSlots;
	/// <summary>
	/// One rocket per slot, built at landing when actType is RocketShoot and fired in StartRockets.
	/// </summary>
	BossCyborgRocket [] rockets;
	public BossCyborgRocket rocketPrefab;
	public float rocketSpeed;
	public float rocketRange;
	public float rocketHeight = 100f;
	public float delayBetweenRockets = 0.5f;

    //	для ракеты
	int rocketIndex = 0;

    //	спаун рядовых юнитов
	public AiControll [] spawnUnits;

    //	при приземлении
    //	кол-во спавнов
	[HideInInspector]
	public int summonCount = 3;
	//	спавн приземление
	public ParticleSystem bossLandingPrefab;
	//	дроп юнитов аи
	[HideInInspector]
	public int dropUnits = 10;

	//	задержка после прыжка перед атакой
	[HideInInspector]
	public float delayAfterLanding = 1f;
	/// <summary>
	/// The action the current jump leads into; the landing callback, StartAction and Search all
	/// branch on it.
	/// </summary>
	public ActionType actType = ActionType.None;

	[HideInInspector]
	public float jumpDelay;				//задержка между полетом и началом действия при прыжке
	/// <summary>
	/// True from jet ignition until touchdown on the landing path of JumpIn; TakeChannelDamage and
	/// TakeLaser ignore hits while it is set.
	/// </summary>
	bool jumping = false;


	/// <summary>
	/// Base settings load first, then every tuning value is read from the XMLTest entry named
	/// settingsName.
	/// </summary>
	public override void setSettings(string settingsName){
		base.setSettings (settingsName);
		timeToAim = XMLTest.GetFloat (settingsName, "TimeToAim");
		noiseAim = XMLTest.GetFloat (settingsName, "NoiseAim");
		delayAfterLanding = XMLTest.GetFloat (settingsName, "DelayAfterLanding");
		summonCount = XMLTest.GetInt (settingsName, "CountOfSpawn");

		// These four weights are summed as cumulative thresholds in ActionEnd, so their order
		// there decides which range each one covers.
		spawnPercent = XMLTest.GetInt(settingsName,	"SpawnPercent");
		rocketPercent = XMLTest.GetInt(settingsName,	"RocketPercent");
		shootPercent = XMLTest.GetInt(settingsName,	"ShootPercent");
		teslaFirePercent = XMLTest.GetInt(settingsName,	"TeslaFirePercent");

		rotationSpeed = XMLTest.GetFloat (settingsName, "RotationSpeed");
		pulseRange = XMLTest.GetFloat (settingsName, "PulseRange");

		rocketSpeed = XMLTest.GetFloat (settingsName, "RocketSpeed");
		rocketRange = XMLTest.GetFloat (settingsName, "RocketRange");
		delayBetweenRockets = XMLTest.GetFloat (settingsName, "DelayBetweenRockets");
		rocketHeight = XMLTest.GetFloat (settingsName, "RocketHeightPlus");
		// Written onto the prefab itself, so every rocket cloned from it in JumpIn starts with
		// these radius, speed, turn rate and damage values; EnterScreen copies Damage onto it
		// again.
		rocketPrefab.Radius = rocketRange;
		rocketPrefab.SpeedRocket = rocketSpeed;
		rocketPrefab.RotationSpeed = XMLTest.GetFloat (settingsName, "RocketRotationSpeed");
		rocketPrefab.Damage = Damage;

		jumpDelay = XMLTest.GetFloat (settingsName, "JumpDelay");

		timeToFireTesla = XMLTest.GetFloat(settingsName, "TimeToFireTesla");
		timeToFlyToTesla = XMLTest.GetFloat(settingsName, "TimeToFlyToTesla");
		fireHeightJump = XMLTest.GetFloat(settingsName, "FireHeightJump");
		fireHeightOverTesla = XMLTest.GetFloat(settingsName, "FireHeightOverTesla");
		flyAwayTime = XMLTest.GetFloat(settingsName, "FireTeslaFlyAway");
		fireTeslaSpotLife = XMLTest.GetFloat(settingsName, "FireTeslaSpotLife");

		dropUnits = XMLTest.GetInt(settingsName, "DropUnitsCount");
	}

	[HideInInspector]
	public float timeToFireTesla;						//время огня
	[HideInInspector]
	public float timeToFlyToTesla;					//время полета на вышку
	[HideInInspector]
	public float fireHeightJump;						//вышка огня во время прыжка
	[HideInInspector]
	public float fireHeightOverTesla;					//вышка огня над вышкой, до окончания времени огня, далее идет на колебание
	/// <summary>
	/// Indexed by axis (0 = x, 1 = y, 2 = z) and sampled in Search against flyToTeslaCurrentTime;
	/// rotationCurves holds Euler angles and is read only during FlyAwayFromTesla.
	/// </summary>
	AnimationCurve[] positionCurves;
	AnimationCurve[] rotationCurves;
	/// <summary>
	/// Shared clock for both curve flights; it is reset to 0 whenever a new set of curves is built,
	/// because the key times count from that moment.
	/// </summary>
	float flyToTeslaCurrentTime = 0f;
	/// <summary>
	/// Search drains Tesla life only while this is true and actType is FireTesla.
	/// </summary>
	bool doFireDamage = false;
	[HideInInspector]
	public float fireTeslaSpotLife;						//уровень жизни лужи огня
	[HideInInspector]
	public float fireTeslaSpotCurrentLife;
	[HideInInspector]
	public float flyAwayTime;						//время улета от вышки
	bool fireTeslaSpotActive = false;
	/// <summary>
	/// Holds the jet's first animation colour between LaunchFire and StopFire.
	/// </summary>
	Color jet_prev_color;

	public UnitVertSlide vertSlidePrefab;
	public Transform spawnVertSlideTransform;
	/// <summary>
	/// Hidden passenger unit made at a Shot landing and let go in BeginAim; null when none is held.
	/// </summary>
	UnitVertSlide vertSlide;

	MoveState moveState;

	/// <summary>
	/// Stops leftover effects and turns the boss along z toward the tower, using its own x and y so
	/// it stays level. It then jumps in with a greeting for a Normal appearance or straight into
	/// summoning otherwise.
	/// </summary>
	public override void EnterScreen ()
	{
		missEffect.Stop ();
		pulse.Stop ();
		iskres.SetActive (false);
		this.selfTransform.LookAt (new Vector3 (selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));
		flashSpot.SetVisible (false);
		rocketPrefab.Damage = Damage;
		pulse.ScaleParent = false;

		if (this.bossAppearance == BossAppearance.Normal) {
			JumpIn (FindNewTarget (), ActionType.Hello);
		} else {
			JumpIn (FindNewTarget(), ActionType.Spawn);
		}
	}

	/// <summary>
	/// Builds the whole jump as delays measured in fractions of aniTime. For example, a 3 s clip at
	/// aniSpeed 1.5 gives aniTime 2: jet at 0.66 s, pose frozen at 1.3 s, teleport at 1.3 +
	/// jumpDelay, touchdown at 1.6 + jumpDelay, intro and rage at 1.8 + jumpDelay, StartAction at 2
	/// + jumpDelay.
	/// </summary>
	public void JumpIn(Vector3 whereJump, ActionType act){
		fallTo = whereJump;

		animations ["jump"].speed = aniSpeed;
		aniTime = animations["jump"].length/aniSpeed;
		animations.CrossFade ("jump");
			
		actType = act;
		// A JustSpawn boss lands again only while countOfCycles is positive; once it reaches zero
		// it takes the else branch below and leaves for good.
		if (this.bossAppearance == BossAppearance.Normal || (this.bossAppearance == BossAppearance.JustSpawn && countOfCycles>0)) {
			UIAnimation.DoCall (this, () => {
				jet.enabled = true;
				SoundTW.CreateSound(audioClips[6], false, aniTime);
				smoke = (GameObject.Instantiate(smokePreFab.gameObject) as GameObject).GetComponent<iskresNew>();
				smoke.gameObject.transform.position = jet.transform.position;
				smoke.transform.parent = jet.transform;
				CameraQuake.instanse.Quake(1, 1, 1);
				jumping = true;
			}, aniTime * 0.33f);

			UIAnimation.DoCall (this, () => {
				// Speed 0 holds the animation mid-air until the teleport callback restores it
				// jumpDelay seconds later.
				animations ["jump"].speed = 0;
			}, aniTime * 0.65f);

			UIAnimation.DoCall (this, () => {
				animations ["jump"].speed = aniSpeed;
				// Teleports to the chosen x/z at HeightSpawn and faces along z toward the tower
				// again.
				this.selfTransform.position = new Vector3 (fallTo.x, this.HeightSpawn, fallTo.z);
				this.selfTransform.LookAt (new Vector3 (fallTo.x, this.HeightSpawn, TeslaScript.instance.transform.position.z));
				jet.enabled = false;
				smoke.setOffNewPArticles();
				// Rockets are attached to their slots at landing so they travel with the boss
				// until StartRockets launches them.
				if (actType == ActionType.RocketShoot) {
					this.rockets = new BossCyborgRocket[rocketSlots.Length];
					for (int a = 0; a < rocketSlots.Length; a++) {
						rockets [a] = (GameObject.Instantiate (rocketPrefab.gameObject) as GameObject).GetComponent<BossCyborgRocket> ();
						rockets [a].transform.position = rocketSlots [a].position;
						rockets [a].transform.rotation = rocketSlots [a].rotation;
						rockets [a].transform.parent = rocketSlots [a];
						rockets [a].Init ();
					}
				} else if (actType == ActionType.Shot) {
					CreateVert();
				}
			}, aniTime * 0.65f + jumpDelay);

			UIAnimation.DoCall (this, () => {
				CameraQuake.instanse.Quake(1, 1, 1);
				GameObject.Instantiate (bossLandingPrefab, new Vector3 (selfTransform.position.x, 2, selfTransform.position.z), bossLandingPrefab.transform.rotation);
				SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
				// From touchdown on the boss takes channel and laser damage again.
				jumping = false;
			}, aniTime * 0.8f + jumpDelay);

			if (needIntro) {
				UIAnimation.DoCall (this, BeginIntro, aniTime * 0.9f + jumpDelay);
			}

			if (needRageSwitch) {
				UIAnimation.DoCall (this, this.RageSwitchStart, aniTime * 0.9f + jumpDelay);
			}
			// Runs last, after touchdown, so the action starts only once the boss is on the
			// ground.
			UIAnimation.DoCall (this, StartAction, aniTime + jumpDelay);
		}
		else {
			// Departure path: the same take-off effects, then the boss UI is cleared and the
			// object destroyed at 0.65 of the clip, with no landing.
			UIAnimation.DoCall (this, () => {
				jet.enabled = true;
				smoke = (GameObject.Instantiate(smokePreFab.gameObject) as GameObject).GetComponent<iskresNew>();
				smoke.gameObject.transform.position = jet.transform.position;
				smoke.transform.parent = jet.transform;
				CameraQuake.instanse.Quake(1, 1, 1);
			}, aniTime * 0.33f);

			UIAnimation.DoCall (this, () => {
				ClearBossUI ();
				Destroy(this.gameObject);
			}, aniTime * 0.65f);
		}
	}

	/// <summary>
	/// While the burning spot is active, channel damage goes to its life, scaled by frame time,
	/// instead of to the boss. At zero, StopFire runs, every pending call is dropped (including the
	/// StopFire and ActionEnd that StartFireTesla scheduled), and FireHitted sets up the fly-away
	/// with its own ActionEnd.
	/// </summary>
	public override void TakeChannelDamage(IChannelDamageDealer dealer)
	{
		if (jumping)
			return;

		if (fireTeslaSpotActive) {
			this.fireTeslaSpotCurrentLife -= this.damageTakeFromLightningAndLaser * XTime.DeltaTime;
			if (this.fireTeslaSpotCurrentLife <= 0) {
				this.StopFire();
				UIAnimation.StopAllCalls(this);
				this.FireHitted();
			}
		}
		else
			base.TakeChannelDamage (dealer);
	}

	public override void TakeLaser(ILaserDealer dealer)
	{
		if (jumping)
			return;

		base.TakeLaser(dealer);
	}


	/// <summary>
	/// Central hub that finishes an action: pending calls are dropped and state is cleared before
	/// the next action is chosen.
	/// </summary>
	void ActionEnd(){
		UIAnimation.StopAllCalls (this);
		moveState = MoveState.None;
		actType = ActionType.None;

		doFireDamage = false;

		// A dead tower switches to the self-repeating win animation instead of another attack.
		if (TeslaScript.instance.life <= 0) {
			StartWin ();
		}
		else if (bossAppearance == BossAppearance.Normal) {
			// Roll 0–99 against cumulative weights. With spawn 20, rocket 30, fire 10 and shoot
			// 30: 0–19 summons, 20–49 rockets, 50–59 fire, 60–89 beam, 90–99 drops units.
			int rand = UnityEngine.Random.Range (0, 100);
			if (rand < this.spawnPercent) {
				StartSpawn ();
			} else if (rand < this.spawnPercent + rocketPercent) {
				StartRocket ();
			} else if (rand < this.spawnPercent + rocketPercent + teslaFirePercent) {
				StartFireTesla ();
			} else if (rand < this.spawnPercent + rocketPercent + teslaFirePercent + shootPercent) {
				StartShoot ();
			} else {
				StartDropUnits ();
			}
		} else {
			// A non-Normal boss only ever summons, and CancelSpawn counts those cycles down.
			StartSpawn();
		}
	}

	/// <summary>
	/// Hands the passenger from CreateVert over to the scene: it is detached, registered with
	/// SceneTag again, and has its collider and script turned on. vertSlide is null afterwards.
	/// </summary>
	void ReleaseVert(){
		vertSlide.transform.parent = null;
		SceneTag.AddAi (vertSlide); 
		vertSlide.collider.enabled = true;
		vertSlide.BossCreate = true;
		vertSlide.enabled = true;
		vertSlide = null;
	}

	/// <summary>
	/// Creates the passenger disabled, removed from the AI list, without a collider, invisible and
	/// parented to spawnVertSlideTransform so it moves with the boss.
	/// </summary>
	void CreateVert(){
		vertSlide = (Instantiate(vertSlidePrefab.gameObject) as GameObject).GetComponent<UnitVertSlide>();
		vertSlide.transform.position = spawnVertSlideTransform.position;
		vertSlide.transform.rotation = spawnVertSlideTransform.rotation;
		vertSlide.enabled = false;
		SceneTag.RemoveAi (vertSlide); 
		vertSlide.collider.enabled = false;
		vertSlide.transform.parent = spawnVertSlideTransform;
		vertSlide.IsVisible = false;
	}


	/// <summary>
	/// Shot waits delayAfterLanding before walking, while RocketShoot walks at once. FireTesla has
	/// no case because StartFireTesla never goes through JumpIn.
	/// </summary>
	void StartAction(){
		switch (actType) {
		case ActionType.Hello:
			Hello ();
			break;
		case ActionType.Shot:
			UIAnimation.DoCall (this, () => {
				MoveToTesla();
			}, delayAfterLanding);
			break;
		case ActionType.Spawn:
			HandleSpawns ();
			break;
		case ActionType.RocketShoot:
			MoveToTesla ();
			break;
		case ActionType.Win:
			break;
		case ActionType.None:
			break;
		case ActionType.DropUnits:
			DropUnits ();
			break;
		}
	}

	void StartSpawn(){
		JumpIn (FindNewTarget(), ActionType.Spawn);
	}

	void StartShoot(){
		// The beam, rocket and drop actions call the base AfterJumpSpawn before jumping; summoning
		// does not.
		AfterJumpSpawn ();
		JumpIn (FindNewTarget(), ActionType.Shot);
	}

	void StartRocket(){
		AfterJumpSpawn ();
		JumpIn (FindNewTarget(), ActionType.RocketShoot);
	}

	void StartDropUnits(){
		AfterJumpSpawn ();
		JumpIn (FindNewTarget(), ActionType.DropUnits);
	}

	/// <summary>
	/// Fire attack without a jump. After 0.8 of the fireTesla clip it builds the flight curves and
	/// schedules the fire window, all timed from that callback.
	/// </summary>
	void StartFireTesla(){
		actType = ActionType.FireTesla;
		float speed = aniSpeed;
		animations ["fireTesla"].speed = speed;
		aniTime = animations["fireTesla"].length/speed;
		animations.Play ("fireTesla");
		Debug.Log("start = "+actType);

		UIAnimation.DoCall (this, () => {
			jet.enabled = true;
			SoundTW.CreateSound(audioClips[6], false, aniTime);
			smoke = (GameObject.Instantiate(smokePreFab.gameObject) as GameObject).GetComponent<iskresNew>();
			smoke.gameObject.transform.position = jet.transform.position;
			smoke.transform.parent = jet.transform;
			CameraQuake.instanse.Quake(1, 1, 1);

			// With fly time T: x and z stay put until 0.5T, move to the tower by 0.55T and hold
			// there until T plus fire time. y climbs to fireHeightJump by 0.45T and reaches
			// fireHeightOverTesla at T. For example, T = 2 and fire 5 give a rise by 0.9 s, a
			// shift from 1.0 s to 1.1 s, and arrival at 2 s.
			this.positionCurves = new AnimationCurve[3];
			positionCurves[0] = new AnimationCurve();
			positionCurves[0].AddKey(0, selfTransform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla*0.45f, selfTransform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla*0.5f, selfTransform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla*0.55f, TeslaScript.instance.transform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla*0.6f, TeslaScript.instance.transform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla, TeslaScript.instance.transform.position[0]);
			positionCurves[0].AddKey(this.timeToFlyToTesla+this.timeToFireTesla, TeslaScript.instance.transform.position[0]);
			positionCurves[2] = new AnimationCurve();
			positionCurves[2].AddKey(0, selfTransform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla*0.45f, selfTransform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla*0.5f, selfTransform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla*0.55f, TeslaScript.instance.transform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla*0.6f, TeslaScript.instance.transform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla, TeslaScript.instance.transform.position[2]);
			positionCurves[2].AddKey(this.timeToFlyToTesla+this.timeToFireTesla, TeslaScript.instance.transform.position[2]);
			positionCurves[1] = new AnimationCurve();
			positionCurves[1].AddKey(0, selfTransform.position[1]);
			positionCurves[1].AddKey(this.timeToFlyToTesla*0.45f, this.fireHeightJump);
			positionCurves[1].AddKey(this.timeToFlyToTesla*0.5f, this.fireHeightJump);
			positionCurves[1].AddKey(this.timeToFlyToTesla*0.55f, this.fireHeightJump);
			positionCurves[1].AddKey(this.timeToFlyToTesla*0.6f, this.fireHeightJump);
			positionCurves[1].AddKey(this.timeToFlyToTesla, this.fireHeightOverTesla);
			// Five wobble keys spread evenly over the fire time, each within ±20% of
			// fireHeightOverTesla; a height of 40 gives keys between 32 and 48.
			int keysCount = 5;
			for (int i = 0; i<keysCount; i++) {
				positionCurves[1].AddKey(this.timeToFlyToTesla+this.timeToFireTesla*(1f/keysCount)*(i+1), this.fireHeightOverTesla+UnityEngine.Random.Range(-0.2f, 0.2f)*fireHeightOverTesla);
			}
			// Final y key drops back to fireHeightJump 0.3T after the fire ends, the same moment
			// ActionEnd is scheduled below.
			positionCurves[1].AddKey(this.timeToFlyToTesla+this.timeToFireTesla+this.timeToFlyToTesla*0.3f, this.fireHeightJump);
			flyToTeslaCurrentTime = 0;
			this.moveState = MoveState.FlyToTesla;

			UIAnimation.DoCall(this, () => {
				smoke.setOffNewPArticles();
			}, this.timeToFlyToTesla * 0.5f);
			// LaunchFire at T, StopFire at T + fire time, ActionEnd 0.3T later; these match the
			// curve keys because the clock was reset to 0 just above.
			UIAnimation.DoCall(this, LaunchFire, this.timeToFlyToTesla);
			UIAnimation.DoCall(this, StopFire, this.timeToFireTesla + this.timeToFlyToTesla);
			UIAnimation.DoCall(this, ActionEnd, this.timeToFlyToTesla + this.timeToFireTesla + this.timeToFlyToTesla * 0.3f);
		}, aniTime * 0.8f);
	}

	/// <summary>
	/// Whitens the jet's first colour, multiplies emitter velocity by 8, turns on burn damage,
	/// resets the spot's life to full and places an aim marker on the boss.
	/// </summary>
	void LaunchFire() {
		ParticleAnimator animator = this.jet.GetComponent<ParticleAnimator> ();
		Color[] colors = animator.colorAnimation;
		jet_prev_color = colors [0];
		colors [0] = Color.white;
		animator.colorAnimation = colors;
		this.jet.GetComponent<ParticleEmitter> ().localVelocity *= 8;
		SoundTW.CreateSound (audioClips [6], false, this.timeToFireTesla);
		this.doFireDamage = true;
		
		this.fireTeslaSpotActive = true;
		this.fireTeslaSpotCurrentLife = this.fireTeslaSpotLife;
		this.CreateAim (this.selfTransform);
	}
	
	/// <summary>
	/// 0.125 is the inverse of LaunchFire's ×8, so the emitter returns to its earlier speed when
	/// this follows LaunchFire; the saved colour is restored the same way.
	/// </summary>
	void StopFire() {
		ParticleAnimator animator = this.jet.GetComponent<ParticleAnimator> ();
		Color[] colors = animator.colorAnimation;
		colors [0] = jet_prev_color;
		animator.colorAnimation = colors;
		this.jet.GetComponent<ParticleEmitter> ().localVelocity *= 0.125f;
		this.doFireDamage = false;
		this.fireTeslaSpotActive = false;
		this.DestroyAim ();
	}

	/// <summary>
	/// Reaction to the burning spot being destroyed: a splash and a shake, then a flight that keeps
	/// x and y and moves z out past the play border. ActionEnd follows after flyAwayTime.
	/// </summary>
	void FireHitted() {
		SplashDamage splash = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
		splash.transform.position = this.selfTransform.position;
		SoundTW.CreateSound (audioClips [9], false, audioClips [9].length);
		splash.ViewSplashAndDestroy ();
		splash.NeedMark = false;
		
		CameraQuake.instanse.AddQuake(1, 1, 0);
		
		this.positionCurves = new AnimationCurve[3];
		this.rotationCurves = new AnimationCurve[3];
		positionCurves[0] = new AnimationCurve();
		positionCurves[0].AddKey(0, selfTransform.position[0]);
		positionCurves[0].AddKey(this.flyAwayTime, selfTransform.position[0]);
		positionCurves[1] = new AnimationCurve();
		positionCurves[1].AddKey(0, selfTransform.position[1]);
		positionCurves[1].AddKey(this.flyAwayTime, selfTransform.position[1]);
		positionCurves[2] = new AnimationCurve();
		positionCurves[2].AddKey(0, selfTransform.position[2]);
		// Randomly 1.5 zDif below or above the border's z. With border z 0 and zDif 20, starting
		// at z 0, the boss is at −15 by 0.75 flyAwayTime and at −30 at the end.
		float destZ = Level.instance.PlayingBorderLevel.z + (UnityEngine.Random.Range(0, 2) == 0 ? -1.5f * Level.instance.PlayingBorderLevel.zDif : 1.5f * Level.instance.PlayingBorderLevel.zDif);
		positionCurves[2].AddKey(this.flyAwayTime * 0.75f, (selfTransform.position[2] + destZ) * 0.5f);
		positionCurves[2].AddKey(this.flyAwayTime, destZ);
		rotationCurves[0] = new AnimationCurve();
		rotationCurves[0].AddKey(0, selfTransform.rotation.eulerAngles[0]);
		// Pitch tilts 30° at mid-flight and back. The sign depends on which side destZ lies and
		// whether the boss's forward vector points toward +z or −z.
		rotationCurves[0].AddKey(this.flyAwayTime * 0.5f, selfTransform.rotation.eulerAngles[0] + 30 * (destZ < Level.instance.PlayingBorderLevel.z ? -1 : 1) * Mathf.Sign(selfTransform.TransformDirection(0, 0, 1).z / Vector3.forward.z));
		rotationCurves[0].AddKey(this.flyAwayTime, selfTransform.rotation.eulerAngles[0]);
		rotationCurves[1] = new AnimationCurve();
		rotationCurves[1].AddKey(0, selfTransform.rotation.eulerAngles[1]);
		rotationCurves[1].AddKey(this.flyAwayTime, selfTransform.rotation.eulerAngles[1]);
		rotationCurves[2] = new AnimationCurve();
		rotationCurves[2].AddKey(0, selfTransform.rotation.eulerAngles[2]);
		rotationCurves[2].AddKey(this.flyAwayTime, selfTransform.rotation.eulerAngles[2]);
		// actType stays FireTesla, but StopFire has already cleared doFireDamage, so no burn
		// damage is dealt during the fly-away.
		this.moveState = MoveState.FlyAwayFromTesla;
		flyToTeslaCurrentTime = 0;
		UIAnimation.DoCall(this, ActionEnd, this.flyAwayTime);
	}


	//приветствие из скринов
	void Hello(){
		// Player buttons and the tower stay disabled through the greeting and come back only after
		// ActionEnd picks the first real action.
		LevelUIController.instanse.DisableButtons ();
		TeslaScript.instance.enabled = false;
		animations ["startAnim"].speed = aniSpeed;
		aniTime = animations ["startAnim"].length / aniSpeed;
		animations.CrossFade ("startAnim");
		UIAnimation.DoCall (this, () => {
			// Sound length is capped at aniTime so this clip does not outlast the greeting.
			SoundTW.CreateSound(audioClips[3], false, aniTime>audioClips[3].length?audioClips[3].length:aniTime);
		}, 0.11f * aniTime);
		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound(audioClips[3], false, audioClips[3].length);
			// Nested so the second clip starts only when clip 3 has finished.
			UIAnimation.DoCall (this, () => {
				SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
			},  audioClips[3].length);
		}, 0.77f * aniTime);

		UIAnimation.DoCall (this, ()=>{
			ActionEnd();
			LevelUIController.instanse.ActivateButtons ();
			TeslaScript.instance.enabled = true;
		}, aniTime);
	}
		

	/// <summary>
	/// Walks toward the tower with the base targeting; Normal lets Search stop the walk once the
	/// boss is in range.
	/// </summary>
	void MoveToTesla () {
		Move ();
		TargetTesla ();
		moveState = MoveState.Normal;
	}

	/// <summary>
	/// Footstep sound and shake every 0.3 of a run cycle; a 1.2 s clip at aniSpeed 1 steps every
	/// 0.36 s. Stop cancels the repeat.
	/// </summary>
	public override void Move (){
		base.Move ();
		aniTime = animations ["run"].length / aniSpeed;
		this.InvokeRepeating ("Step", 0, aniTime * 0.3f);
	}

	void Step () {
		SoundTW.CreateSound(audioClips[7], false, audioClips[7].length);
		CameraQuake.instanse.AddQuake (audioClips [7].length, 0.7f, 1);
	}

	public override void Stop (){
		base.Stop ();
		this.CancelInvoke ("Step");
	}

	public override void TeslaDieReaction ()
	{
		base.TeslaDieReaction ();
		pulse.Stop ();
		iskres.SetActive (false);
	}

	//	Прицелились и пошла цель ищи пока не свистнет
	public void SetTargetToLook(Vector3 aim) {
		if (SoundTW.Enable && audioSource != null) {
			audioSource.PlayAndDestroy (audioClips [1], false, audioClips [1].length);
			audioSource.SetVolume(AiControll.audioVolume);
		}
		spots [0].Deactivate ();
		spots [0].collider.enabled = false;
		DestroyAim ();
		targetToLook = aim;
		if (Mathf.Abs (targetToLook.z - TeslaScript.instance.transform.position.z) > pulseRange) {
			SplashDamage splash = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
			splash.NeedMark = false;
			splash.transform.position = spots[0].transform.position;
			SoundTW.CreateSound(audioClips[5], false, audioClips[5].length);
			splash.ViewSplash ();
		}
		Debug.Log("Math.Abs = "+Mathf.Abs(targetToLook.z-TeslaScript.instance.transform.position.z)+" tt + "+targetToLook);
		animations ["close"].speed = aniSpeed;
		aniTime = animations ["close"].length / aniSpeed;
		animations.CrossFade ("close");
		SoundTW.CreateSound(audioClips[3], false, audioClips[3].length);
		UIAnimation.DoCall(this, () => {
			SoundTW.CreateSound(audioClips[8], false, audioClips[8].length);
		}, audioClips [3].length);
		UIAnimation.DoCall(this, ()=>{
			animations.CrossFade ("run");
			moveState = MoveState.LookTarget;
			// The target is taken at the boss's own height, so this rotation turns the body only
			// about the vertical axis.
			targetLook = Quaternion.LookRotation (selfTransform.TransformDirection(selfTransform.InverseTransformPoint (new Vector3 (targetToLook.x, selfTransform.position.y, targetToLook.z))));
		}, aniTime);
	}

	//	метод хита ловушки
	public void AimHit(){
		if (aimDog != null) {
			aimDog.Hit(this.noiseAim, selfTransform.position.z);
		}
	}

	//Режимы для стейт машины
	public enum MoveState{
		None,
		Normal,
		LookTarget,
		GunTarget,
		FlyToTesla,
		FlyAwayFromTesla
	}

	public enum ActionType{
		Win,
		Hello,
		Spawn,
		Shot,
		RocketShoot,
		None,
		DropUnits,
		FireTesla,
		FireTeslaFlyAway
	}

	/// <summary>
	/// Moves by Time.deltaTime, so each call advances one frame's worth of turning, flight and burn
	/// damage.
	/// </summary>
	public override void Search(){

		switch (moveState) {
		case MoveState.None:
			break;
		case MoveState.Normal:
			Vector3 myPos = selfTransform.position;
			float myZPos = myPos.z;
			Vector3 targetPos = TeslaScript.instance.transform.position;
			// Only the z gap to the tower counts; x is ignored.
			if (Mathf.Abs(myZPos-targetPos.z) < distanceAttack) {
				Stop ();
				if (actType == ActionType.Shot) {
					BeginAim();
				}
				else if(actType == ActionType.RocketShoot){
					BeginRocket();
				}
			}
			break;

		case MoveState.LookTarget:
			// The body turns by a fraction deltaTime × rotationSpeed of the remaining angle, so it
			// slows near the goal and switches at 5°.
			if (Quaternion.Angle (selfTransform.rotation, targetLook) > 5f) {
				selfTransform.rotation = Quaternion.Lerp (selfTransform.rotation, targetLook, Time.deltaTime * rotationSpeed);
			} else {
				animations ["attack"].speed = aniSpeed;
				aniTime = animations ["attack"].length / aniSpeed;
				animations.CrossFade ("attack");
				// Gun aim is worked out from the gun's own transform so the barrel points at
				// targetToLook.
				targetLook = Quaternion.LookRotation (gun.TransformDirection(gun.InverseTransformPoint (targetToLook)));
				Debug.Log("target to look "+targetToLook);
				Debug.Log(" target look euler = "+targetLook.eulerAngles);
				moveState = MoveState.None;
				moveState = MoveState.GunTarget;
			}
			break;
		
		case MoveState.GunTarget:
			if (Quaternion.Angle (gun.rotation, targetLook) > 1) {
				gun.rotation = Quaternion.Lerp (gun.rotation, targetLook, rotationSpeed*Time.deltaTime);
			} else {
				// Shot fires 0.8 s after the gun settles. ShootPulse then sets actType None and
				// aims at the body's rotation, so the next settle takes the EndAttack branch.
				if(actType == ActionType.Shot){
					moveState = MoveState.None;
					UIAnimation.DoCall(this, () => {
						ShootPulse();
					}, 0.8f);
				}
				else if(actType == ActionType.None){
					EndAttack();
				}
			}
			break;
			
		case MoveState.FlyToTesla:
			this.flyToTeslaCurrentTime += Time.deltaTime;
			selfTransform.position = new Vector3(positionCurves[0].Evaluate(this.flyToTeslaCurrentTime), positionCurves[1].Evaluate(this.flyToTeslaCurrentTime), positionCurves[2].Evaluate(this.flyToTeslaCurrentTime));
			break;
			
		case MoveState.FlyAwayFromTesla:
			this.flyToTeslaCurrentTime += Time.deltaTime;
			selfTransform.position = new Vector3(positionCurves[0].Evaluate(this.flyToTeslaCurrentTime), positionCurves[1].Evaluate(this.flyToTeslaCurrentTime), positionCurves[2].Evaluate(this.flyToTeslaCurrentTime));
			selfTransform.rotation = Quaternion.Euler(rotationCurves[0].Evaluate(this.flyToTeslaCurrentTime), rotationCurves[1].Evaluate(this.flyToTeslaCurrentTime), rotationCurves[2].Evaluate(this.flyToTeslaCurrentTime));
			break;
		}

		// Burn damage is Damage per second; Damage 10 at 60 fps removes about 0.167 per frame.
		switch(actType) {
		case ActionType.FireTesla:
			if (doFireDamage) {
				TeslaScript.instance.Life -= Damage * Time.deltaTime;
				TeslaScript.instance.TakeDamage(this);
			}
			break;
		}
	}

	/// <summary>
	/// Shows the beam and a flash, then after 1 s sets off three splashes at 0, 0.3 and 0.6 s and
	/// decides hit or miss. The two assignments at the end run immediately, so once the delay ends
	/// the gun swings back and the attack finishes.
	/// </summary>
	void ShootPulse(){
		moveState = MoveState.None;
		pulse.ShootToTarget (targetToLook);
		iskres.SetActive (true);
		iskres.transform.position = targetToLook;
		flashSpot.Show (new Color(1, 0.5f, 1));
		SoundTW.CreateSound(audioClips[4], false, audioClips[4].length);

		UIAnimation.DoCall (this, () => {
			SplashDamage first = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
			first.transform.position = targetToLook;
			first.NeedMark = false;
			first.ViewSplash();	
			UIAnimation.DoCall(this, () => {
				SplashDamage second = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
				second.transform.position = targetToLook;
				second.NeedMark = false;
				second.ViewSplash();
				SoundTW.CreateSound(audioClips[5], false, audioClips[5].length);
				CameraQuake.instanse.AddQuake(0.3f, 1.2f, 0.3f);				
			}, 0.3f);

			UIAnimation.DoCall(this, ()=>{
				SplashDamage splash = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
				splash.NeedMark = false;
				// Area damage of radius pulseRange at the aim point, separate from the direct hit
				// below.
				splash.DoDamage(damage, pulseRange, targetToLook);
				SoundTW.CreateSound(audioClips[9], false, audioClips[9].length);
				CameraQuake.instanse.AddQuake(1.7f, 1.8f, 1.7f);
			}, 0.6f);
			SoundTW.CreateSound(audioClips[5], false, audioClips[5].length);
			CameraQuake.instanse.AddQuake(0.3f, 0.8f, 0.3f);
			pulse.Stop();
			iskres.SetActive (false);

			// Direct hit only within pulseRange in z: with range 15 and the tower at z 0, a target
			// at z 12 hits and one at 20 plays the miss effect.
			if (Mathf.Abs (targetToLook.z - TeslaScript.instance.transform.position.z) < pulseRange) {
				DoDamage ();
			} else {
				missEffect.Play ();
			}

			moveState = MoveState.GunTarget;
		}, 1f);
		actType = ActionType.None;
		this.targetLook = selfTransform.rotation;
	}

	/// <summary>
	/// Idle pose, then ActionEnd when the stand clip has played once.
	/// </summary>
	void EndAttack(){
		moveState = MoveState.None;
		animations ["stand"].speed = aniSpeed;
		aniTime = animations ["stand"].length / aniSpeed;
		animations.CrossFade ("stand");
		UIAnimation.DoCall (this, ActionEnd, aniTime);
	}

	void BeginRocket(){
		moveState = MoveState.None;
		animations ["attack"].speed = aniSpeed;
		aniTime = animations ["attack"].length / aniSpeed;
		animations.CrossFade ("attack");
		UIAnimation.DoCall (this, StartRockets, aniTime);
	}

	/// <summary>
	/// Gives each rocket a four-point path: straight up by rocketHeight, across to a random x on
	/// the near or far z border, down to 30 above the tower, then to a random x on the tower's
	/// wall, 10 above the tower. Launches are staggered by delayBetweenRockets.
	/// </summary>
	void StartRockets(){
		CameraRotate.SetCustomFollow (TeslaScript.instance.transform.position, 0.05f, 8f, 8, 15f);

		rocketIndex = 0;
		for (int i = 0; i < rockets.Length; i++) {
			Vector3[] vec3 = new Vector3[4];
			vec3 [0] = new Vector3 (rockets [i].transform.position.x, rockets [i].transform.position.y + rocketHeight, rockets [i].transform.position.z);
			vec3 [1] = new Vector3 (Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax), rockets [i].transform.position.y + rocketHeight, (Random.Range(0,2) == 0) ? Level.instance.PlayingBorderLevel.zMin : Level.instance.PlayingBorderLevel.zMax);
			vec3 [2] = new Vector3 (vec3 [1].x, TeslaScript.instance.transform.position.y + 30f, vec3[1].z);
			float destinationPoint = Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax);
			vec3 [3] = new Vector3 (destinationPoint, TeslaScript.instance.transform.position.y + 10f, TeslaScript.GetZWallForAxeX(destinationPoint));
			rockets [i].SetVector3ToFly(vec3);
			UIAnimation.DoCall (this, () => {
				// Uses rocketIndex instead of i. Since the calls run in order of delay, each call
				// fires the next rocket, 0, 1, 2 and so on.
				rockets[rocketIndex++].ShootToTarget(Vector3.zero);
			}, i * delayBetweenRockets);
		}

		// For example, 4 slots with 0.5 s spacing finish 4 s after the first launch.
		UIAnimation.DoCall (this, EndAttack, this.rocketSlots.Length * this.delayBetweenRockets + 2);
	}

	/// <summary>
	/// Drops the passenger before opening up; aiming begins at 0.6 of the open clip.
	/// </summary>
	void BeginAim(){
		ReleaseVert ();
		moveState = MoveState.None;
		animations ["open"].speed = aniSpeed;
		aniTime = animations ["open"].length / aniSpeed;
		animations.CrossFade ("open");

		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound(audioClips[3], false, aniTime>audioClips[3].length?audioClips[3].length:aniTime);
		}, 1f);
		UIAnimation.DoCall (this, Aiming, aniTime * 0.6f);
	}

	void Aiming(){
		spots [0].Activate ();
		spots [0].collider.enabled = true;
		if (SoundTW.Enable && audioSource != null) {
			audioSource.Destroy();
		}
		if (SoundTW.Enable) {
			audioSource = SoundTW.CreateSound (audioClips [0], false);
			audioSource.SetVolume(AiControll.audioVolume);
		}
		CreateAim (spots [0]);
		CameraRotate.SetCustomFollow (spots [0].transform.position, 0.3f, 2, 2, 10);
		// Slows the clip so its remaining 40% lasts exactly timeToAim. For example, aniTime 2,
		// aniSpeed 1 and timeToAim 3 give speed 0.267, which stretches 0.8 s of clip to 3 s.
		animations ["open"].speed = aniSpeed * (aniTime * 0.4f) / timeToAim;
		this.aimDog = (GameObject.Instantiate (this.aimDogPreFab.gameObject) as GameObject).GetComponent<BossCyborgTargetImpulse> ();
		// The impulse object gets SetTargetToLook and timeToAim and reports the chosen point back
		// through that callback.
		aimDog.StartShow (SetTargetToLook, timeToAim);
	}
	
	/// <summary>
	/// Win clip at double length. One spawnUnits[1] is placed 30 units behind the boss's local −z,
	/// then spawnUnits[0] repeats every aniTime/c until CancelSpawn at aniTime.
	/// </summary>
	void HandleSpawns () {
		animations ["win"].speed = aniSpeed;
		aniTime = 2*animations ["win"].length / aniSpeed;
		animations.CrossFade ("win");	
		// Offset of up to ±30%, truncated toward zero: summonCount 10 gives an offset from −3 to
		// 3.
		int c = summonCount + (int)Random.Range (-summonCount * 0.3f, summonCount * 0.3f);

		AiControll aiControll = (GameObject.Instantiate(this.spawnUnits[1].gameObject) as GameObject).GetComponent<AiControll>();
		aiControll.transform.position = new Vector3(Random.Range(TeslaScript.instance.transform.position.x-Level.instance.spawnDepth, TeslaScript.instance.transform.position.x+Level.instance.spawnDepth), aiControll.HeightSpawn, this.selfTransform.TransformPoint(0, 0, -30).z);

		float time = aniTime / c;
		this.InvokeRepeating ("SpawnJeday", time, time);
		this.Invoke ("CancelSpawn", aniTime);
	}

	void SpawnJeday(){
		AiControll aiControll = (GameObject.Instantiate(this.spawnUnits[0].gameObject) as GameObject).GetComponent<AiControll>();
		aiControll.transform.position = new Vector3(Random.Range(TeslaScript.instance.transform.position.x-Level.instance.spawnDepth, TeslaScript.instance.transform.position.x+Level.instance.spawnDepth), aiControll.HeightSpawn, this.selfTransform.TransformPoint(0, 0, -10).z);
	}

	/// <summary>
	/// Decrementing countOfCycles here is what eventually sends a JustSpawn boss through JumpIn's
	/// departure branch.
	/// </summary>
	void CancelSpawn () {
		this.CancelInvoke ("SpawnJeday");
		if (this.bossAppearance == BossAppearance.JustSpawn) {
			countOfCycles--;
		}
		ActionEnd();
	}
	
	/// <summary>
	/// Repeats the win clip forever through its own delayed call.
	/// </summary>
	void StartWin () {
		animations ["win"].speed = aniSpeed;
		aniTime = animations ["win"].length / aniSpeed;
		animations.CrossFade ("win");	
		UIAnimation.DoCall (this, StartWin, aniTime);
	}

	/// <summary>
	/// Rage replaces timeToAim and scales summonCount and harassAvgCount; the int cast truncates,
	/// so 3 × 1.5 gives 4.
	/// </summary>
	public override void RageSwitch ()
	{
		base.RageSwitch ();
		timeToAim = XMLTest.GetFloat (SettingsName, "RageTimeToAim");
		Debug.Log ("Summon count = " + summonCount);
		summonCount = (int)(summonCount * XMLTest.GetFloat (SettingsName, "RageCountOfSpawnKoef"));
		Debug.Log ("Summon count = " + summonCount);
		Debug.Log ("Summon count = " + harassAvgCount);
		harassAvgCount = (int)(harassAvgCount * XMLTest.GetFloat (SettingsName, "RageHarrasUnitsKoef"));
		Debug.Log ("Summon count = " + harassAvgCount);
	}


	/// <summary>
	/// The state check lets this run once. It cancels every pending call and invoke before the
	/// ragdoll takes over.
	/// </summary>
	protected override void Explosion(){
		if (state != States.Dead) {
			state = States.Dead;
			tag = "Untagged";
			aiScript.Stop ();
			animations.gameObject.SetActive (false);
			UIAnimation.StopAllCalls (this);
			this.CancelInvoke ("SpawnJeday");
			this.CancelInvoke ("CancelSpawn");
			this.CancelInvoke ("Step");
			DestroyAim();
			
			if (ragdoll != null) {
				ragdoll.SetActive (true);
				ragdoll.transform.parent = null;
				BossCyborgRagdollScript ragScript = ragdoll.GetComponent<BossCyborgRagdollScript>();
				ragScript.ShowDeath();
				ragScript.SetDone(true);
			}
			
			// The delayed callback deals Damage in radius 50 near the boss, at a random local z
			// from −5 to 4.
			UIAnimation.MakeCallsDelay (this, () => {
				SplashDamage splash = (GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
				splash.explosionPreFab = viewSplashes[0];
				splash.DoDamage(Damage, 50f, selfTransform.TransformPoint(0, 0, UnityEngine.Random.Range(-5, 5)));
				SoundTW.CreateSound(audioClips[9], false, audioClips[9].length);
			}, 1f, 5f);
			UIAnimation.DoCall (this, FallUnder, 2f);
		}
	}
	
	/// <summary>
	/// Death first, then the ragdoll starts sinking at speed 25.
	/// </summary>
	void FallUnder(){
		Death ();
		ragdoll.GetComponent<BossCyborgRagdollScript> ().SetSpeedFall (25);
	}

	/// <summary>
	/// Spawn clip at double speed. Drops happen at aniTime, 3·aniTime, 5·aniTime and so on: 3 units
	/// at aniTime 0.5 drop at 0.5, 1.5 and 2.5 s, and ActionEnd follows at 3.0 s.
	/// </summary>
	void DropUnits(){
		float speed = aniSpeed * 2;
		animations["spawnUnit"].speed = speed;
		aniTime = animations["spawnUnit"].length/speed;
		this.animations.Play ("spawnUnit");
		for (int i = 0; i<this.dropUnits; i++) {
			UIAnimation.DoCall(this, () => {
				DropUnit();
			}, this.aniTime + i * this.aniTime * 2f);
		}
		UIAnimation.DoCall(this, ActionEnd, this.dropUnits * this.aniTime * 2f);
	}

	void DropUnit() {
		// Integer Random.Range excludes 5, so only harassUnits entries 3 and 4 are used.
		AiControll aiControll = (GameObject.Instantiate(this.harassUnits[UnityEngine.Random.Range(3, 5)].gameObject) as GameObject).GetComponent<AiControll>();
		aiControll.transform.position = this.selfTransform.TransformPoint(0, -1, 0);
		aiControll.transform.rotation = this.selfTransform.rotation;
		aiControll.RunToX = UnityEngine.Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax);
		aiControll.DifficultyChanger();
		// Runs after DifficultyChanger, so the dropped unit keeps 30% of its adjusted maximum life
		// and starts at full.
		aiControll.lifeMax *= 0.3f;
		aiControll.Life = aiControll.lifeMax;
	}
}
