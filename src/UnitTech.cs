/*
 * An enemy unit built on AiControll that explodes when CheckDeath reports death in most damage
 * handlers, and otherwise reacts in a way set for each damage type. Load derives two life
 * thresholds from lifeMax. Channel damage that drops life past the first one stuns the unit as
 * charged. Once it is back under control, dropping past the second stuns it again as damaged. Each
 * stun lasts a time proportional to its threshold, and then UnCharge resumes searching. SetShots
 * switches the guns in gunControls, and EffectShot records their state so TurnBack can flip it.
 */
using UnityEngine;

public class UnitTech : AiControll {
	protected const float PercentCharged = 0.50f;
	protected const float PercentDamaged = 0.25f;
	/// <summary>
	/// Converts a life threshold to stun seconds: with lifeMax 200, lifeChargedNeed is 100 and
	/// chargedTime 2.5, while lifeDamagedNeed is 50 and damagedTime 1.25.
	/// </summary>
	protected const float PercentLifeToTime = 0.025f;
	protected float chargedTime = 5f;
	protected float damagedTime = 5f;

	[HideInInspector]
	public float lifeChargedNeed;
	[HideInInspector]
	public float lifeDamagedNeed;

	protected bool isCharged;
	protected bool isDamaged;
	/// <summary>
	/// False while stunned; the damaged stage needs it true, so it cannot start during the charged
	/// stun.
	/// </summary>
	protected bool isControlled;
	protected ChargedTech chargedView;
	public MuzzleControl[] gunControls;

	public UnitTech() : base() {
	}

	protected bool effectShotOn;
	public bool EffectShot {
		get {
			return effectShotOn;
		}
		set {
			effectShotOn = value;
		}
	}

	[HideInInspector]
	public float explosionDamage = 0;
	[HideInInspector]
	public float radiusExplosion = 0;

	public override void setSettings(string settingsName) {
		base.setSettings(settingsName);
		explosionDamage = XMLTest.GetFloat(settingsName, "explosionDamage");
		radiusExplosion = XMLTest.GetFloat(settingsName, "radiusExplosion");
	}

	public override void OnControllerColliderHit(ControllerColliderHit hit) {
		// Touching a wall while searching counts as reaching the target.
		if (state == States.Searching && hit.collider.CompareTag("Wall")) {
			OnFind();
		}
	}

	public override void Load() {
		base.Load();
		SetShots(false);
		lifeChargedNeed = PercentCharged * lifeMax;
		lifeDamagedNeed = PercentDamaged * lifeMax;
		isCharged = isDamaged = false;
		isControlled = true;
		chargedTime = lifeChargedNeed * PercentLifeToTime;
		damagedTime = lifeDamagedNeed * PercentLifeToTime;
	}

	protected virtual void SetShots(bool val) {
		for (int i = 0; i < gunControls.Length; i++) {
			if (val) {
				gunControls[i].Enable(true);
				// Aims at the unit's own x and y, with z taken from the wall at that x.
				gunControls[i].SetShootAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
			} else {
				gunControls[i].Enable(false);
			}
		}
		EffectShot = val;
	}

	protected void SetShots(bool val, float time) {
		SetShots(val);
		// TurnBack flips EffectShot, so after time the guns return to the opposite of val.
		Invoke("TurnBack", time);
	}

	protected void TurnBack() {
		SetShots(!EffectShot);
	}

	protected override void Explosion() {
		base.Explosion();
	}

	/// <summary>
	/// Skips the base behaviour and deals damage through a spawned splash instead.
	/// </summary>
	protected override void ForceExplosion() {
		ViewSplashExplosion();
	}

	public virtual void ViewSplashExplosion() {
		SplashDamage effect = Instantiate(CommonResources.instance.GetRandomSplash().gameObject).GetComponent<SplashDamage>();
		// Uses the first entry of viewSplashes as the explosion prefab when there is one.
		if (viewSplashes.Length > 0) {
			effect.explosionPreFab = viewSplashes[0];
		}
		effect.SetScale(TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
		effect.DoDamageDelayed(explosionDamage, radiusExplosion, selfTransform.position, CommonResources.instance.DoDamageDelay, this);
	}

	public override void TakeDamage(IDamageDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		}
	}

	public override void TakeChannelDamage(IChannelDamageDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		} else {
			HitLightning(dealer);
			// Channel damage is the only handler that can start a charged or damaged stun.
			TakeCharge();
		}
	}

	public override void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime) {
		base.StopTakeChannelDamage(dealer, channelTime);
		EndLightning(channelTime);
	}

	public override void TakeIgnite(IIgniteDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		} else {
			// Only a moving unit is slowed, and the new speed is half the base speed, so repeated
			// ignites do not compound.
			if (CurrentSpeed > 0f) {
				CurrentSpeed = speed * 0.5f;
			}

			animations[animations.clip.name].speed = aniSpeed * 0.5f;
		}
	}

	public override void TakeLaser(ILaserDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		}
	}
	
	public override void TakeSplashDamage(ISplashDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		} else {
			// A non-lethal splash pauses the unit for one second.
			Delay(1f);
		}
	}

	public override void TakeToxicDamage(IToxicDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		}
	}

	public override void Froze(float time) {
		base.Froze(time);
		// Freezing and force both switch the guns off.
		SetShots(false);
	}

	public override void TakeForce(IForceDealer dealer) {
		base.TakeForce(dealer);
		SetShots(false);
	}

	public override void Death() {
		base.Death();
	}

	public override void TakeImpulse(ITurretImpulseDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		} else {
			Delay(1f);
		}
	}

	public override void TakeTurretGunDamage(ITurretGunDamageDealer dealer) {
		if (CheckDeath()) {
			Explosion();
		}
	}

	public virtual void Delay(float time) {
		// Disables this component and re-enables it after time through UIAnimation.DoCall.
		enabled = false;
		UIAnimation.DoCall(this, () => {
			enabled = true;
		}, time);
	}


	protected virtual void TakeCharge() {
		if (!isCharged) {
			// First stage: life at or below PercentCharged of lifeMax.
			if (Life <= lifeChargedNeed) {
				chargedView = Instantiate(CommonResources.instance.chargedTechPrefab.gameObject).GetComponent<ChargedTech>();
				chargedView.transform.position = selfTransform.position;
				chargedView.transform.parent = selfTransform;
				ChargeTaken();
				isControlled = false;
				isCharged = true;
				Invoke("UnCharge", chargedTime);
			}
		} else {
			// Second stage: already charged, not yet damaged, back under control, and life at or
			// below PercentDamaged of lifeMax.
			if (!isDamaged && isControlled && Life <= lifeDamagedNeed) {
				chargedView = Instantiate(CommonResources.instance.chargedTechPrefab.gameObject).GetComponent<ChargedTech>();
				chargedView.transform.position = selfTransform.position;
				chargedView.transform.parent = selfTransform;
				DamagedTaken();
				isDamaged = true;
				isControlled = false;
				UIAnimation.DoCall(this, UnCharge, damagedTime);
			}
		}
	}

	protected virtual void ChargeTaken() {
		Stop();
		SetShots(false);
	}

	protected virtual void DamagedTaken() {
		Stop();
		SetShots(false);
	}

	protected virtual void UnCharge() {
		isControlled = true;
		if (chargedView != null) {
			// Lets the charge effect fade over one second.
			chargedView.StopEmits(1f);
		}
		// A frozen unit does not resume searching.
		if (state != States.Freeze) {
			BeginReSearch();
		}
	}
}
