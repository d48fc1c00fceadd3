/*
 * Drives a ground enemy that attacks only once the main camera can see it. It picks a melee strike
 * or one of two ranged volleys, then waits and looks again. Attacks and recovery are chained with
 * timed Invoke calls on the names of its own methods, so CancelInvoke in OnFind and in the damage
 * handlers wipes any pending step. Bullets come from a fixed pool reused in turn through
 * bulletIndex. Channel and splash damage knock it down through Fall, which stores fallType and
 * fallSpeed for OnFall to move it each frame; SetIdle, StandUp and BeginReSearch then restart the
 * loop.
 */
using UnityEngine;

public class UnitExoVandal : UnitTech {

	/// <summary>
	/// Speed used by OnFall while knocked down; the three-argument Fall sets it from a clamped
	/// value times fall_distance_multiplier.
	/// </summary>
	private float fallSpeed = 10f;
	/// <summary>
	/// Distance along local z at which the hit and splash effects spawn.
	/// </summary>
	private float dist = 30f;
	private UnitVandal.FallTo fallType;

	public  UnitBlasterWeapon[] bullets;
	/// <summary>
	/// Next pool slot to fire; it wraps modulo bullets.Length so the bullets are reused in turn.
	/// </summary>
	private int bulletIndex;
	public GameObject effectHitPrefab;
	public GameObject attackSplashPrefab;
	public FlashSpot flashSpot;
	public Transform[] hands;
	public Detonator[] exoFlash;
	/// <summary>
	/// Set when the unit bumps a Wall while searching; from then on AttackSelect picks the hand
	/// attack. Nothing in this class clears it.
	/// </summary>
	private bool colliderHit;
	public GameObject sparksPrefab;

	/// <summary>
	/// Marks a knock-down caused by the end of channel damage, so SetIdle plays the fall sound and
	/// smoke once and then clears the flag.
	/// </summary>
	protected bool channelDamageStop;

    public float weaponSpeed;

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        weaponSpeed = XMLTest.GetFloat(settingsName, "weaponSpeed");
    }

	public override void Load()
	{
		base.Load();
		particlesName = "cyborg";
		// The first search starts after five attack waits; OnFind's CancelInvoke drops this call
		// if a wall hit triggers OnFind sooner.
		Invoke("OnFind", 5f * waitBeforeAttacks);
		// Each pooled bullet deals half the unit's damage, flies at the configured weaponSpeed,
		// returns to selfTransform and starts hidden.
		for(int i = 0; i < bullets.Length; i++) {
            bullets[i].backSlot = selfTransform;
            bullets[i].Damage = damage * 0.5f;
            bullets[i].speed = weaponSpeed;
			bullets[i].gameObject.SetActive(false);
		}
		fall_distance_multiplier = 0.5f;
		flashSpot.SetVisible(false);
	}

	public override void OnControllerColliderHit (ControllerColliderHit hit)
	{
		// Touching a wall only switches to melee and attacks at once while the unit is searching.
		if(state == AiControll.States.Searching && hit.collider.CompareTag("Wall")) {
			colliderHit = true;
			OnFind();
        }
    }

	public override void OnFall ()
	{
		// The integer value of fallType scales the local z axis, so its sign picks the slide
		// direction at fallSpeed.
		aiScript.Engine.SimpleMove(selfTransform.TransformDirection(0f, 0f, (int)fallType) * fallSpeed);
	}

	public override void OnSearch ()
	{
		// Attack range is checked on z only; x and y distance to the target are ignored.
		if(Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack) {
			OnFind();
			Debug.Log("OnSeatch");
		}
	}

	private void CreateEffect()
	{
		if(effectHitPrefab != null) {
			Instantiate(effectHitPrefab, selfTransform.TransformPoint(0f, 0f, dist), Quaternion.identity);
        }
        if (attackSplashPrefab != null) {
            Instantiate(attackSplashPrefab, selfTransform.TransformPoint(0f, 0f, dist), Quaternion.identity);
        }
    }

	public override void OnFind ()
	{
		// Clears every pending timed step, including the delayed first OnFind, so no two attack
		// chains overlap.
		CancelInvoke();
		// An off-camera unit does not attack; BeginReSearch schedules another try after
		// waitBeforeAttacks.
		if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			base.OnFind ();
			AttackSelect();
		} else {
			BeginReSearch();
		}
	}
	private void AttackSelect()
	{
		if(colliderHit) {
			HandAttack();
		} else {
			// Even odds between the four-shot single-hand volley and the two double-hand shots.
			if(Random.Range(0f, 1f) < 0.5f) {
				ShotSingle();
			} else {
				ShotDouble();
			}
		}
	}

	private void HandAttack()
	{
		// Melee plays 20% faster: with aniSpeed 1 and a 1.5 s clip, aniTime is 1.25 s, and sparks,
		// damage and sound all land at about 0.41 s.
		float _aniSpeed = aniSpeed * 1.2f;
		animations["attack2"].speed = _aniSpeed;
		aniTime = animations["attack2"].length / _aniSpeed;
		animations.CrossFade("attack2");
		Invoke("CreateSparksAttack", aniTime * 0.33f);
		Invoke("DoDamage", 0.33f * aniTime);
		// The next look happens only after the full animation plus the pause.
		Invoke("BeginReSearch", aniTime + waitBeforeAttacks);
		Invoke("SoundHand", 0.33f * aniTime);
	}

	private void SoundHand()
	{
		SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
	}

	public override void DoDamage ()
	{
		// Adds the hit and splash effects dist units ahead after the base damage is dealt.
		base.DoDamage ();
		CreateEffect();
	}

	private void ShotSingle()
	{
		// This overwrites the unit's aniSpeed, so later clips such as shock and the falls also
		// play at 1.2.
		aniSpeed = 1.2f;
		animations["attack3"].speed = aniSpeed;
		aniTime = animations["attack3"].length / aniSpeed;
		animations.CrossFade("attack3");
		// Four left-hand shots at fixed fractions of the clip, each taking the next pooled bullet.
		Invoke("ShootLeft", 0.15f * aniTime);
		Invoke("ShootLeft", 0.415f * aniTime);
		Invoke("ShootLeft", 0.547f * aniTime);
		Invoke("ShootLeft", 0.7f * aniTime);
		Invoke("BeginReSearch", aniTime + waitBeforeAttacks);
	}

	private void ShotDouble()
	{
		animations["attack1"].speed = aniSpeed;
		aniTime = animations["attack1"].length / aniSpeed;
		animations.CrossFade("attack1");
		// Two paired shots at 30% and 68% of the clip, so four bullets in all.
		Invoke("ShootBoth", 0.3f * aniTime);
		Invoke("ShootBoth", 0.68f * aniTime);
		Invoke("BeginReSearch", aniTime + waitBeforeAttacks);
	}

	/// <summary>
	/// Fires from hands[0] and then hands[1], advancing bulletIndex after each shot. With a pool of
	/// 3 and an index of 2, it uses slots 2 and 0 and leaves the index at 1.
	/// </summary>
	private void ShootBoth()
	{
		bullets[bulletIndex].transform.position = hands[0].position;
		exoFlash[0].transform.position = hands[0].position;
		exoFlash[0].Explode();
		bullets[bulletIndex].ShootToTarget(target);
		bulletIndex = (bulletIndex + 1) % bullets.Length;
		bullets[bulletIndex].transform.position = hands[1].position;
		exoFlash[1].transform.position = hands[1].position;
		exoFlash[1].Explode();
		bullets[bulletIndex].ShootToTarget(target);
		bulletIndex = (bulletIndex + 1) % bullets.Length;
		// The shot sound is created once for each hand.
		SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
		SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
		flashSpot.Show(Color.red);
	}

	private void ShootLeft()
	{
		bullets[bulletIndex].transform.position = hands[0].position;
		exoFlash[0].transform.position = hands[0].position;
		exoFlash[0].Explode();
		bullets[bulletIndex].ShootToTarget(target);
		bulletIndex = (bulletIndex + 1) % bullets.Length;
		SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
		flashSpot.Show(Color.red);
	}

	public override void TakeChannelDamage (IChannelDamageDealer dealer)
	{
		// A dead unit ignores channel damage; lethal damage makes it explode instead of being
		// knocked down.
		if (state != AiControll.States.Dead) {
			if (CheckDeath ()) {
				Explosion ();
			} else {
				CancelInvoke ();
				// Stop, the state change and the shock timing happen only on the first tick.
				// Because CancelInvoke runs on every tick, the Fall queued by the previous tick is
				// dropped, so the knock-down waits until ticks stop for aniTime.
				if (state != AiControll.States.Attacked) {
					Stop ();
					state = AiControll.States.Attacked;
					animations ["shock"].speed = aniSpeed;
					aniTime = animations ["shock"].length / aniSpeed;
				}
				animations.Play ("shock");
				Fall (UnitVandal.FallTo.Back, aniTime);
				HitLightning (dealer);
			}
		}
	}

	public override void StopTakeChannelDamage (IChannelDamageDealer dealer, float channelTime)
	{
		state = AiControll.States.Idle;
		channelDamageStop = true;
		// Sets Idle at once and lets SetIdle add sound and smoke later. Longer channels throw
		// harder: 1 s gives 300, which stays under the 500 clamp and is halved by the 0.5
		// multiplier to 150.
		Fall(UnitVandal.FallTo.Back, aniTime, channelTime * 300f);
		EndLightning (channelTime);
	}

	protected void PlayFall()
	{
		SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[7], false, CommonResources.instance.effectsAudioClips[7].length);
		SmokeVandal smokeVandal = ((GameObject)Instantiate(CommonResources.instance.smokeVandal.gameObject)).GetComponent<SmokeVandal>();
		smokeVandal.ShowSmoke(selfTransform, 1f);
	}
	/// <summary>
	/// Called by name from the three-argument Fall after its delay. It plays the fall clip for the
	/// stored fallType, calls SetIdle at the clip's end and StandUp one second after that.
	/// </summary>
	private void Fall()
	{
		state = AiControll.States.Fall;
		// The enum name builds the clip name, for example Back gives fallBack2.
		string aniName = "fall" + fallType + "2";
		animations[aniName].speed = aniSpeed;
		aniTime = animations[aniName].length / aniSpeed;
		animations.CrossFade(aniName);
		Invoke("CreateSparksFall", aniTime * 0.8f);
		Invoke("SetIdle", aniTime);
		Invoke("StandUp", aniTime + 1f);
	}
	private void CreateSparksFall()
	{
		// Sparks appear at height 1, 20 units behind on z, with the yaw mirrored as 180 minus the
		// unit's yaw.
		Instantiate(sparksPrefab, new Vector3(selfTransform.position.x, 1f, selfTransform.TransformPoint(0f, 0f, -20f).z),
		            Quaternion.Euler(selfTransform.rotation.eulerAngles.x, 180f - selfTransform.rotation.eulerAngles.y, selfTransform.rotation.eulerAngles.z));

	}
	private void CreateSparksAttack()
	{
		Instantiate(sparksPrefab, selfTransform.TransformPoint(0f, 0f, 30f), selfTransform.rotation);
	}

	private void SetIdle()
	{
		state = AiControll.States.Idle;
		if (channelDamageStop) {
			PlayFall();
			channelDamageStop = false;
		}
	}

	private void Fall(UnitVandal.FallTo fallTo, float time)
	{
		Fall (fallTo, time, 100f);
	}

	private void Fall(UnitVandal.FallTo fallTo, float time, float sp)
	{
		// The clamp applies before the multiplier, so with 0.5 the top fall speed is 250.
		if (sp >= 500f) {
			sp = 500f;
		}
		sp *= fall_distance_multiplier;
		// The direction's integer value is multiplied by runAway, so a runAway of -1 reverses the
		// stored direction.
		fallType = (UnitVandal.FallTo)((int)fallTo * (int)runAway);
		fallSpeed = sp;
		if(gameObject != null) {
			// The delay lets the shock or hit play out before the fall animation starts.
			Invoke("Fall", time);
		}
	}

	private void StandUp()
	{
		state = AiControll.States.Idle;
		string aniName = "standUp" + fallType + "2";
		animations[aniName].speed = aniSpeed;
		aniTime = animations[aniName].length / aniSpeed;
		animations.CrossFade(aniName);
	    Invoke("BeginReSearch", aniTime);
    }

    protected override void BeginReSearch()
    {
        base.BeginReSearch();
        // Queues the next OnFind after waitBeforeAttacks, which closes the attack loop.
        Invoke("OnFind", waitBeforeAttacks);
    }

    public override void TakeSplashDamage (ISplashDealer dealer)
	{
		if(CheckDeath()) {
			Explosion ();
		} else {
			CancelInvoke();
			Stop ();
			// A source behind the unit (negative local z) knocks it forward, otherwise backward;
			// the 0.1 s delay makes the fall nearly immediate.
			if(selfTransform.InverseTransformPoint(dealer.Position).z < 0f) {
				Fall(UnitVandal.FallTo.Forward, 0.1f);
			} else {
				Fall(UnitVandal.FallTo.Back, 0.1f);
			}
		}
	}

	protected override void Explosion ()
	{
		base.Explosion ();
		// Integer Random.Range excludes its maximum, so clip 2, 3 or 4 is chosen.
		AudioClip playClip = audioClips[Random.Range(2, 5)];
		SoundTW.CreateSound(playClip, false, playClip.length, AiControll.AudioVolume);
	}

	public override void ViewSplashExplosion()
	{
		SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
		SplashDamage splash2 = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
		// Two splashes are created; with a single view splash set, both use that entry.
		// Only the first deals damage, the second is only shown.
		if (viewSplashes.Length > 0) {
			splash.explosionPreFab = viewSplashes[0];
			splash2.explosionPreFab = viewSplashes[Mathf.Min(1, viewSplashes.Length - 1)];
		}
		// Both splashes take the scale chosen by TextureSelector's screen check.
		splash.SetScale(TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
		splash2.SetScale(TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
		Debug.Log("Splash = " + splash.explosionPreFab + " position =" + selfTransform.position);
		splash.DoDamageDelayed(explosionDamage, radiusExplosion, selfTransform.position, CommonResources.instance.DoDamageDelay, this);
		splash2.transform.position = selfTransform.position;
		splash2.ViewSplashAndDestroy();
	}
}
