/*
 * Drives a ground enemy that advances, attacks on a timed loop, and reacts to each weapon type
 * from AiControll with its own death or knock-down variant. Most reactions cancel pending Invoke
 * timers, play a hit clip, then call the three-argument Fall, which stores direction and speed and
 * later invokes the parameterless Fall. That Fall picks a clip and schedules SetIdle plus StandUp
 * or CallHelp, while OnFall, called from the base class, pushes the body along fallType at
 * fallSpeed. StandUp leads back to BeginReSearch, or below 30% of lifeMax to CrawlAway. Many
 * timers are started by method-name strings, so renaming those methods silently stops them.
 */
using System;
using UnityEngine;
public class UnitVandal : AiControll
{
	/// <summary>
	/// The value acts as a sign: multiplied by runAway it sets the slide direction along local z in
	/// OnFall. Its name is also spliced into clip names, so Back yields fallBack1 or fallBack2 and
	/// standUpBack1 or standUpBack2.
	/// </summary>
	public enum FallTo
	{
		Back = -1,
		Forward = 1,
	}

	/// <summary>
	/// FallAnimationStart uses the same numbers as literals: a quick fallBack3 plays at 2 times
	/// aniSpeed and forces fallSpeed to 100, and 50 is the fall speed at or above which a back fall
	/// still needs a stand-up.
	/// </summary>
	protected const float StandUpTimeWait = 1f;
	protected const float FallFastAniSpeedScale = 2f;
	protected const float FallSpeedSmall = 100f;

	protected const float NeedStandUpFallSpeed = 50f;

	/// <summary>
	/// AttackAni picks it from 1 to 4, and SoundAttack reads its parity to choose a clip, so it
	/// must stay set until that delayed call runs.
	/// </summary>
	protected int attackNumber;
	/// <summary>
	/// The signed product of the requested FallTo and runAway, set in the three-argument Fall and
	/// read by OnFall and the fall and stand-up clip names.
	/// </summary>
	protected UnitVandal.FallTo fallType = UnitVandal.FallTo.Back;
	/// <summary>
	/// The slide speed used by OnFall, capped at 250 when set; a quake fall resets it to 0 so the
	/// body stays put.
	/// </summary>
	protected float fallSpeed;
	/// <summary>
	/// Decided for each fall in FallAnimationStart; false means the quick fallBack3 clip and no
	/// stand-up clip later.
	/// </summary>
	protected bool needStandUp = true;
	/// <summary>
	/// Set by StopTakeChannelDamage and cleared by the next Fall once it schedules PlayFall, so the
	/// fall sound and smoke play once per released channel.
	/// </summary>
	protected bool channelDamageStop;

	public GameObject kill_sparks_prefab;

	protected SkinnedMeshRenderer skndMeshRnd;

	/// <summary>
	/// Becomes true once this unit has asked for a helper, which keeps Fall from asking again;
	/// CallHelp also sets it on the spawned helper.
	/// </summary>
	[HideInInspector]
	public bool callHelper;

	/// <summary>
	/// Assigned in CallHelp. While it is set, a fall after help was called, or a quick fall,
	/// schedules no StandUp.
	/// </summary>
	protected UnitVandalHelper helper;

	public GameObject hitEffectPreFab;

	public override void setSettings(string settingsName)
	{
		base.setSettings(settingsName);
	}

	public override void Load()
	{
		base.Load();
		this.particlesName = "vandal";
	}

	public override void OnIdle()
	{
		// Stops forward motion only when the path agent still reports a positive speed, and does
		// so before the base idle logic runs.
		if (this.aiScript.speed > 0f)
		{
			this.CurrentSpeed = 0f;
		}
		base.OnIdle();
	}

	public override void OnSearch()
	{
		// Only the z gap to the target is compared, so a unit at any x attacks once it is within
		// distanceAttack along z.
		if (Mathf.Abs(this.selfTransform.position.z - this.target.z) < this.distanceAttack)
		{
			this.OnFind();
		}
	}

	public override void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Running into a Wall while Searching also starts the attack loop, without waiting for the
		// z test in OnSearch.
		if (this.state == AiControll.States.Searching && hit.collider.CompareTag("Wall"))
		{
			this.OnFind();
		}
	}

	public override void OnFind()
	{
		base.OnFind();
		this.AttackAni();
	}

	protected virtual void AttackAni()
	{
		// Random.Range with ints excludes the upper bound, so only attack1 to attack4 are used.
		this.attackNumber = UnityEngine.Random.Range(1, 5);
		this.animations["attack" + this.attackNumber].speed = this.aniSpeed;
		// Playback time is clip length divided by speed. For example, a 1.2 s clip at aniSpeed 1.5
		// gives aniTime 0.8 s, so damage lands at 0.8 s, the sound at 0.4 s and the effect at 0.48
		// s.
		this.aniTime = this.animations["attack" + this.attackNumber].length / this.aniSpeed;
		this.animations.CrossFade("attack" + this.attackNumber);
		base.Invoke("DoDamageAndStop", this.aniTime);
		base.Invoke("SoundAttack", this.aniTime * 0.5f);
		base.Invoke("EffectAttack", this.aniTime * 0.6f);
		// The method re-arms itself after aniTime plus waitBeforeAttacks, so the loop runs until a
		// CancelInvoke, which most damage handlers call, clears all these pending calls at once.
		base.Invoke("AttackAni", this.aniTime + this.waitBeforeAttacks);
	}

	private void EffectAttack()
	{
		if (this.hitEffectPreFab != null)
		{
			// The effect appears 15 units ahead along the unit's local z and uses the prefab's own
			// rotation, not the unit's.
			UnityEngine.Object.Instantiate(this.hitEffectPreFab, this.selfTransform.TransformPoint(0f, 0f, 15f), this.hitEffectPreFab.transform.rotation);
		}
	}

	private void DoDamageAndStop()
	{
		this.DoDamage();
		this.Stop();
	}

	private void SoundAttack()
	{
		if (this.audioClips.Length > 0)
		{
			// Odd attacks (1 and 3) use clip 1, and even attacks (2 and 4) use clip 0.
			SoundTW.CreateSound(this.audioClips[this.attackNumber % 2 == 1 ? 1 : 0], false, this.audioClips[this.attackNumber % 2 == 1 ? 1 : 0].length, AiControll.audioVolume);
		}
		else
		{
			Debug.LogError("Name " + base.name);
		}
	}

	public override void TakeDamage(IDamageDealer dealer)
	{
		// A lethal hit ends here with the death animation, before any pending timers are
		// cancelled.
		if (this.CheckDeath())
		{
			this.DieAnimation();
			return;
		}
		// Clears the attack loop and any scheduled Fall, SetIdle or StandUp before a new reaction
		// starts.
		base.CancelInvoke();
		if (this.state != AiControll.States.Attacked)
		{
			// During a quake the state stays Quakeed and only movement stops, so the coming Fall
			// keeps the unit down instead of scheduling a stand-up.
			if (this.state != AiControll.States.Quakeed)
			{
				this.Stop();
				this.state = AiControll.States.Attacked;
			}
			else
			{
				this.aiScript.Stop();
				this.CurrentSpeed = 0f;
			}
			// aniTime is recomputed only on the first hit; repeated hits while Attacked reuse the
			// previous value as the fall delay.
			this.animations["shock"].speed = this.aniSpeed;
			this.aniTime = this.animations["shock"].length / this.aniSpeed;
		}
		this.animations.Play("shock");
		// The two-argument Fall uses speed 50, which is not below the 50 threshold, so this fall
		// always uses a regular clip with a later stand-up when not quaking.
		this.Fall(UnitVandal.FallTo.Back, this.aniTime);
	}

	public override void TakeChannelDamage(IChannelDamageDealer dealer)
	{
		if (this.state != AiControll.States.Dead)
		{
			if (this.CheckDeath())
			{
				if (dealer is WeaponLightning)
				{
					WeaponLightning weaponLightning = (WeaponLightning)dealer;
					// A lightning kill throws the body harder at each weapon upgrade level:
					// ForcePower plus level times forcePowerLevelAdd.
					this.forceExplosionPower = ForcePower + weaponLightning.GetUpgradeLevel * this.forcePowerLevelAdd;
				}
				else
				{
					this.forceExplosionPower = ForcePower;
				}
				this.DieAnimation();
				return;
			}
			// Unlike TakeDamage, this handler schedules no fall; the unit stays in shock until the
			// channel ends and StopTakeChannelDamage runs.
			base.CancelInvoke();
			if (this.state != AiControll.States.Attacked)
			{
				this.Stop();
				this.state = AiControll.States.Attacked;
				this.animations["shock"].speed = this.aniSpeed;
				this.aniTime = this.animations["shock"].length / this.aniSpeed;
			}
			this.animations.Play("shock");
			this.HitLightning(dealer);
		}
	}

	public override void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
	{
		this.state = AiControll.States.Idle;
		this.channelDamageStop = true;
		// Fall speed grows with channel time: 0.5 s gives 150, and 1 s gives 300, which the
		// three-argument Fall caps at 250. Below about 0.17 s the speed is under 50, so a back
		// fall can use the quick fallBack3 clip.
		this.Fall(UnitVandal.FallTo.Back, 0f, channelTime * 300f);
		if (CommonResources.instance.lightningHitMaterial != null)
		{
			this.skndMeshRnd = this.animations.GetComponentInChildren<SkinnedMeshRenderer>();
			if (this.skndMeshRnd != null)
			{
				Material material = this.skndMeshRnd.material;
				// Adds the lightning overlay as a second material and keeps the current one first,
				// so StopLightningEffect can restore it.
				this.skndMeshRnd.materials = new Material[]
				{
					material,
					CommonResources.instance.lightningHitMaterial
				};
				// The overlay lasts twice the channel time.
				UIAnimation.DoCall(this, new Action(this.StopLightningEffect), channelTime * 2f);
			}
		}
		this.EndLightning(channelTime);
	}

	protected void StopLightningEffect()
	{
		// Skipped once the unit is dead; otherwise only the first material is kept.
		if (this.IsLive && this.state != AiControll.States.Dead)
		{
			this.skndMeshRnd = this.animations.GetComponentInChildren<SkinnedMeshRenderer>();
			Material material = this.skndMeshRnd.materials[0];
			this.skndMeshRnd.materials = new Material[]
			{
				material
			};
		}
	}

	public override void TakeLaser(ILaserDealer dealer)
	{
		Debug.Log("life = " + this.life);
		if (this.CheckDeath())
		{
			// On a lethal laser hit, a roll of 0 to 99 picks one of six outcomes in steps of 16:
			// 0–15 explodes, 16–31 splits into legs and upper body, 32–47 leaves only legs, 48–63
			// leaves only an upper body, 64–79 ignites, and 80–99 spawns a cut ragdoll. A hit that
			// does not kill does nothing here.
			int roll = UnityEngine.Random.Range(0, 100);
			int chance = 16;
			if (roll < chance)
			{
				this.Explosion();
			}
			else if (roll < chance * 2)
			{
				GameObject legsObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.legs);
				legsObject.transform.position = this.selfTransform.position;
				legsObject.transform.rotation = this.selfTransform.rotation;
				legsObject.transform.localScale = this.CurrentScale;
				// The legs keep walking only if the unit was moving, and they carry its current
				// speed.
				legsObject.GetComponent<Legs>().Show((this.CurrentSpeed <= 0f) ? false : true);
				legsObject.GetComponent<Legs>().speed = this.CurrentSpeed;
				GameObject upperBodyObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.body);
				// The upper body spawns 2 units above the unit's origin in local space, moves at a
				// quarter of the base speed, carries the unit's damage and records this unit's ID
				// as its parent.
				upperBodyObject.transform.position = this.selfTransform.TransformPoint(0f, 2f, 0f);
				upperBodyObject.transform.rotation = this.selfTransform.rotation;
				upperBodyObject.GetComponent<UpperBody>().speed = this.speed * 0.25f;
				upperBodyObject.GetComponent<UpperBody>().Damage = this.damage;
				upperBodyObject.transform.localScale = this.CurrentScale;
				upperBodyObject.GetComponent<UpperBody>().IDParent = this.ID;
				if (OptionsMenuTW.IsAllowBlood)
				{
					Activator.CreateObject("blood", base.transform.position);
				}
				this.Death();
			}
			else if (roll < chance * 3)
			{
				GameObject legsOnlyObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.legs);
				legsOnlyObject.transform.position = this.selfTransform.position;
				legsOnlyObject.transform.rotation = this.selfTransform.rotation;
				legsOnlyObject.transform.localScale = this.CurrentScale;
				legsOnlyObject.GetComponent<Legs>().Show((this.CurrentSpeed <= 0f) ? false : true);
				legsOnlyObject.GetComponent<Legs>().speed = this.CurrentSpeed;
				if (OptionsMenuTW.IsAllowBlood)
				{
					Activator.CreateObject("blood", base.transform.position);
				}
				this.Death();
			}
			else if (roll < chance * 4)
			{
				GameObject upperBodyOnlyObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.body);
				upperBodyOnlyObject.transform.position = this.selfTransform.TransformPoint(0f, 2f, 0f);
				upperBodyOnlyObject.transform.rotation = this.selfTransform.rotation;
				upperBodyOnlyObject.GetComponent<UpperBody>().speed = this.speed * 0.25f;
				upperBodyOnlyObject.GetComponent<UpperBody>().Damage = this.damage;
				upperBodyOnlyObject.transform.localScale = this.CurrentScale;
				upperBodyOnlyObject.GetComponent<UpperBody>().IDParent = this.ID;
				if (OptionsMenuTW.IsAllowBlood)
				{
					Activator.CreateObject("blood", base.transform.position);
				}
				this.Death();
			}
			else if (roll < chance * 5)
			{
				this.Ignite();
			}
			else
			{
				GameObject cutRagdollObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.verticalRaspil);
				cutRagdollObject.transform.position = this.selfTransform.position;
				cutRagdollObject.transform.rotation = this.selfTransform.rotation;
				cutRagdollObject.transform.localScale = this.CurrentScale;
				cutRagdollObject.GetComponent<RagDollScript>().ShowDeath();
				cutRagdollObject.GetComponent<RagDollScript>().BeginPhase();
				if (OptionsMenuTW.IsAllowBlood)
				{
					Activator.CreateObject("blood", base.transform.position);
				}
				this.Death();
			}
		}
	}

	protected virtual void Ignite()
	{
		// Without a runFire clip the unit explodes instead of running.
		if (this.animations["runFire"])
		{
			// A unit already dead or running away is left alone, so repeated ignites do nothing.
			if (this.state != AiControll.States.Dead && this.state != AiControll.States.RunAway)
			{
				// runAway -1 mirrors later fall directions and makes CrawlAway always flee.
				this.runAway = -1;
				base.CancelInvoke();
				this.animations["runFire"].speed = this.aniSpeed + 0.3f;
				this.animations.Play("runFire");
				GameObject fireObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.fire);
				fireObject.transform.position = this.selfTransform.position;
				// The fire is parented to the unit so it moves with it. Its scale is scaleIphone
				// minus 0.2 on wide screens and scaleIpad otherwise.
				fireObject.GetComponent<ParticleScale>().particleScale = ((!TextureSelector.IsWideScreen) ? this.scaleIpad : (this.scaleIphone - 0.2f));
				fireObject.transform.parent = this.selfTransform;
				this.state = AiControll.States.RunAway;
				base.tag = "Untagged";
				this.CurrentSpeed = this.speed * UnityEngine.Random.Range(0.7f, 0.8f);
				// The run target lies 1000 units behind the unit along its local z.
				this.aiScript.Find(this.selfTransform.TransformPoint(0f, 0f, -1000f));
				// After 1 to 2 s of running, CheckDeathView finishes the unit.
				UIAnimation.DoCall(this, new Action(this.CheckDeathView), UnityEngine.Random.Range(1f, 2f));
				return;
			}
		}
		else
		{
			this.Explosion();
		}
	}

	protected virtual void CheckDeathView()
	{
		if (this.deathView != null)
		{
			// The view is cast to UnitVandalFlyAway, so any IDeathView assigned here must be that
			// type. With no deathView the unit just dies, while a deathView that is not an
			// IDeathView leaves it running.
			if (this.deathView is IDeathView)
			{
				this.deathView.transform.parent = null;
				this.deathView.gameObject.SetActive(true);
				((UnitVandalFlyAway)this.deathView).SetForce(0f);
				((UnitVandalFlyAway)this.deathView).particleScale = ((!TextureSelector.IsWideScreen) ? this.scaleIpad : this.scaleIphone);
				((UnitVandalFlyAway)this.deathView).Scale();
				((IDeathView)this.deathView).ShowDeath();
				this.Death();
				return;
			}
		}
		else
		{
			this.Death();
		}
	}

	public override void TakeSplashDamage(ISplashDealer dealer)
	{
		// A frozen unit shatters at once, whatever the distance.
		if (this.state == AiControll.States.Freeze)
		{
			this.Explosion();
			return;
		}
		base.CancelInvoke();
		float blastDistance = Vector3.Distance(this.selfTransform.position, dealer.Position);
		// Distance bands are fractions of the blast radius. With Radius 10, under 3 units gibs and
		// explodes, and 3 to 5 units dies or ignites at even odds. Beyond that, a lethal hit
		// explodes and a surviving unit is knocked down.
		if (blastDistance < dealer.Radius * 0.3f)
		{
			// Roll 0 spawns an upper body, 1 spawns legs and 2 spawns neither; body is emptied
			// after a part spawns, before Explosion.
			int partRoll = UnityEngine.Random.Range(0, 3);
			if (partRoll == 0)
			{
				GameObject upperBodyObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.body);
				upperBodyObject.transform.position = this.selfTransform.TransformPoint(0f, 2f, 0f);
				upperBodyObject.transform.rotation = this.selfTransform.rotation;
				upperBodyObject.transform.localScale = this.CurrentScale;
				upperBodyObject.GetComponent<UpperBody>().speed = this.speed * 0.25f;
				upperBodyObject.GetComponent<UpperBody>().Damage = this.damage;
				upperBodyObject.GetComponent<UpperBody>().IDParent = this.ID;
				this.body = new GameObject[0];
			}
			else if (partRoll == 1)
			{
				GameObject legsObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.legs);
				legsObject.transform.position = this.selfTransform.position;
				legsObject.transform.rotation = this.selfTransform.rotation;
				legsObject.transform.localScale = this.CurrentScale;
				legsObject.GetComponent<Legs>().Show((this.CurrentSpeed <= 0f) ? false : true);
				legsObject.GetComponent<Legs>().speed = this.CurrentSpeed;
				this.body = new GameObject[0];
			}
			this.Explosion();
		}
		else if (blastDistance < dealer.Radius * 0.5f)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				// In this band the unit dies regardless of its remaining life.
				this.DieAnimation();
			}
			else
			{
				this.Ignite();
			}
		}
		else if (this.CheckDeath())
		{
			this.Explosion();
		}
		else
		{
			this.Stop();
			// A negative local z means the blast was behind, so the unit falls forward, away from
			// it. Otherwise it falls back and turns to face the blast with y kept level.
			if (this.selfTransform.InverseTransformPoint(dealer.Position).z < 0f)
			{
				this.Fall(UnitVandal.FallTo.Forward, 0f);
			}
			else
			{
				this.Fall(UnitVandal.FallTo.Back, 0f);
				this.selfTransform.LookAt(new Vector3(dealer.Position.x, this.selfTransform.position.y, dealer.Position.z));
			}
		}
	}

	public override void TakeToxicDamage(IToxicDealer dealer)
	{
		if (this.state == AiControll.States.Freeze)
		{
			this.Explosion();
			return;
		}
		// Zones are measured per axis: within 0.7 of the radius along x, the unit sinks regardless
		// of life or z.
		if (Mathf.Abs(this.selfTransform.position.x - dealer.Position.x) < dealer.Radius * 0.7f)
		{
			base.tag = "Untagged";
			this.CurrentSpeed = 0f;
			if (this.animations["runFire"] != null)
			{
				this.animations.CrossFade("runFire");
			}
			ShadowMy shadow = base.GetComponentInChildren<ShadowMy>();
			if (shadow != null)
			{
				shadow.gameObject.SetActive(false);
			}
			// Marking it Dead right away makes handlers that check for Dead, such as
			// TakeChannelDamage and Ignite, skip it while it sinks.
			this.isAlive = false;
			this.state = AiControll.States.Dead;
			UIAnimation.NewUpdate(this, delegate
			{
			}, new Action(this.Death), delegate
			{
				// Scaled by deltaTime, this sinks the body 50 units a second and drifts it forward
				// at a quarter of its speed, 100 units down over the 2 s run, with Death handed to
				// the same call.
				this.selfTransform.Translate(0f, -50f * Time.deltaTime, this.speed * 0.25f * Time.deltaTime);
			}, 2f);
			return;
		}
		// The second zone is under 0.9 of the radius on x and under 0.35 on z, and it dissolves
		// the unit whatever its life. For example, Radius 10 with an x gap of 8 and a z gap of 3
		// qualifies.
		if (Mathf.Abs(this.selfTransform.position.x - dealer.Position.x) < dealer.Radius * 0.9f && Mathf.Abs(this.selfTransform.position.z - dealer.Position.z) < dealer.Radius * 0.35f)
		{
			GameObject closeDisolveObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.disolve);
			closeDisolveObject.transform.position = this.selfTransform.position;
			closeDisolveObject.transform.rotation = this.selfTransform.rotation;
			closeDisolveObject.transform.localScale = this.CurrentScale;
			closeDisolveObject.GetComponent<DisolveJointLife>().damage = this.damage;
			closeDisolveObject.GetComponent<DisolveJointLife>().speed = this.speed * 0.25f;
			this.Death();
			return;
		}
		// Outside both zones, only a lethal hit dissolves the unit.
		if (this.CheckDeath())
		{
			GameObject deathDisolveObject = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.disolve);
			deathDisolveObject.transform.position = this.selfTransform.position;
			deathDisolveObject.transform.rotation = this.selfTransform.rotation;
			deathDisolveObject.transform.localScale = this.CurrentScale;
			deathDisolveObject.GetComponent<DisolveJointLife>().damage = this.damage;
			deathDisolveObject.GetComponent<DisolveJointLife>().speed = this.speed * 0.25f;
			Debug.Log("Out");
			this.Death();
		}
	}

	protected override void BeginReSearch()
	{
		// Clamps x into the playing border: with xMin -20 and xMax 20, x 25 becomes 20 and x 5
		// stays 5. The target keeps its own z.
		float clampedX = (this.selfTransform.position.x <= Level.instance.PlayingBorderLevel.xMax) ? ((this.selfTransform.position.x >= Level.instance.PlayingBorderLevel.xMin) ? this.selfTransform.position.x : Level.instance.PlayingBorderLevel.xMin) : Level.instance.PlayingBorderLevel.xMax;
		this.target = new Vector3(clampedX, this.selfTransform.position.y, this.target.z);
		base.BeginReSearch();
	}

	public override void TakeIgnite(IIgniteDealer dealer)
	{
		if (this.CheckDeath())
		{
			this.Ignite();
			return;
		}
		if (this.CurrentSpeed > 0f)
		{
			// A moving unit drops to half its base speed; a stopped unit stays stopped.
			this.CurrentSpeed = this.speed * 0.5f;
		}
		// Halves the speed of the component's default clip (animations.clip).
		this.animations[this.animations.clip.name].speed = this.aniSpeed * 0.5f;
	}

	public override void TakeForce(IForceDealer dealer)
	{
		base.TakeForce(dealer);
		if (this.state != AiControll.States.Freeze)
		{
			// Frozen units get the base force reaction without switching to the shock clip.
			this.animations.CrossFade("shock");
		}
	}

	public override void TakeBeginEarthQuake(IEarthQuakeDealer dealer)
	{
		if (this.state == AiControll.States.Freeze)
		{
			this.DieAnimation();
			return;
		}
		if (this.state != AiControll.States.Quakeed && this.state != AiControll.States.Fall)
		{
			base.CancelInvoke();
			// Each unit reacts after its own random delay of 0 to 1 s. The state is checked again
			// when the delay ends, so a fall or quake that started meanwhile is not doubled.
			UIAnimation.DoCall(this, delegate
			{
				if (this.state != AiControll.States.Fall && this.state != AiControll.States.Quakeed)
				{
					this.state = AiControll.States.Quakeed;
					// Setting Quakeed first makes TakeDamage keep that state, and the Fall that
					// follows zeroes fallSpeed and schedules no SetIdle or StandUp.
					this.TakeDamage((IDamageDealer)dealer);
				}
			}, UnityEngine.Random.Range(0f, 1f));
			return;
		}
		if (this.state == AiControll.States.Fall)
		{
			// A unit already down cancels its pending stand-up and stays down as Quakeed.
			base.CancelInvoke();
			this.state = AiControll.States.Quakeed;
		}
	}

	public override void TakeImpulse(ITurretImpulseDealer dealer)
	{
		// Works like TakeDamage, except that a lethal hit explodes and a quake state is not kept.
		if (this.CheckDeath())
		{
			this.Explosion();
			return;
		}
		base.CancelInvoke();
		if (this.state != AiControll.States.Attacked)
		{
			this.Stop();
			this.state = AiControll.States.Attacked;
			this.animations["shock"].speed = this.aniSpeed;
			this.aniTime = this.animations["shock"].length / this.aniSpeed;
		}
		this.animations.Play("shock");
		this.Fall(UnitVandal.FallTo.Back, this.aniTime);
	}

	public override void TakeTurretGunDamage(ITurretGunDamageDealer dealer)
	{
		if (this.CheckDeath())
		{
			this.Explosion();
			return;
		}
		// Pushes the unit back along its local z by BackForce; with runAway -1 the push points
		// forward instead.
		this.controller.SimpleMove(this.selfTransform.TransformDirection(0f, 0f, (float)(-1 * this.runAway)) * dealer.BackForce);
		base.CancelInvoke();
		if (this.state != AiControll.States.Attacked)
		{
			this.Stop();
			this.state = AiControll.States.Attacked;
			// turretGunAttack is used when the clip exists and shock otherwise. The choice is made
			// again below, so repeated hits while Attacked still replay the clip.
			if (this.animations["turretGunAttack"])
			{
				this.animations["turretGunAttack"].speed = this.aniSpeed;
				this.aniTime = this.animations["turretGunAttack"].length / this.aniSpeed;
			}
			else
			{
				this.animations["shock"].speed = this.aniSpeed;
				this.aniTime = this.animations["shock"].length / this.aniSpeed;
			}
		}
		if (this.animations["turretGunAttack"])
		{
			this.animations.Play("turretGunAttack");
		}
		else
		{
			this.animations.Play("shock");
		}
		this.Fall(UnitVandal.FallTo.Back, this.aniTime);
	}

	protected void PlayFall()
	{
		// Plays effects clip 7 and a smoke burst at the unit; only Fall schedules it, after a
		// channel ends.
		SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[7], false, CommonResources.instance.effectsAudioClips[7].length);
		SmokeVandal smokeVandal = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.smokeVandal.gameObject)).GetComponent<SmokeVandal>();
		smokeVandal.ShowSmoke(this.selfTransform, 1f);
	}

	protected virtual void FallAnimationStart()
	{
		// The quick path needs the fallBack3 clip and applies only to a back fall below speed 50
		// outside a quake; the default speed 50 never qualifies.
		if (this.animations["fallBack3"])
		{
			this.needStandUp = ((this.fallType != UnitVandal.FallTo.Back || this.fallSpeed >= 50f || this.state == AiControll.States.Quakeed) ? true : false);
		}
		else
		{
			this.needStandUp = true;
		}
		// Regular falls pick fallBack1/fallBack2 or fallForward1/fallForward2 at random.
		string fallAnimName = (!this.needStandUp) ? "fallBack3" : ("fall" + this.fallType + UnityEngine.Random.Range(1, 3));
		this.animations[fallAnimName].speed = this.aniSpeed * ((!this.needStandUp) ? 2f : 1f);
		// The quick clip plays at double speed, so a 1 s fallBack3 at aniSpeed 1 gives aniTime
		// 0.5, and the slide speed becomes 100.
		this.aniTime = this.animations[fallAnimName].length / (this.aniSpeed * ((!this.needStandUp) ? 2f : 1f));
		this.fallSpeed = ((!this.needStandUp) ? 100f : this.fallSpeed);
		this.animations.CrossFade(fallAnimName);
	}

	/// <summary>
	/// Invoke("Fall") from the three-argument overload runs this method. It reads the state left by
	/// the hit before overwriting it with Fall at the end, so the Quakeed checks here and in
	/// FallAnimationStart must come first.
	/// </summary>
	public virtual void Fall()
	{
		this.FallAnimationStart();
		if (this.channelDamageStop)
		{
			base.Invoke("PlayFall", this.aniTime * 0.7f);
			this.channelDamageStop = false;
		}
		if (this.state != AiControll.States.Quakeed)
		{
			// SetIdle runs when the fall clip ends; the stand-up or the call for help comes 1 s
			// later.
			base.Invoke("SetIdle", this.aniTime);
			if (!this.callHelper && this.needStandUp)
			{
				// On half of regular falls, a unit that has not yet called for help does so if the
				// main camera sees it; off screen it just stands up.
				if (UnityEngine.Random.Range(0, 2) == 0)
				{
					if (AiControll.IsSeeByMainCamera(this.selfTransform.position))
					{
						base.Invoke("CallHelp", this.aniTime + 1f);
						this.callHelper = true;
					}
					else
					{
						base.Invoke("StandUp", this.aniTime + 1f);
					}
				}
				else
				{
					base.Invoke("StandUp", this.aniTime + 1f);
				}
			}
			else if (this.helper == null)
			{
				base.Invoke("StandUp", this.aniTime + 1f);
			}
		}
		else
		{
			// In a quake no timers are set and the slide stops, so the unit stays down until
			// another call moves it on.
			this.fallSpeed = 0f;
		}
		this.state = AiControll.States.Fall;
	}

	private void SetIdle()
	{
		this.state = AiControll.States.Idle;
	}

	private void Fall(UnitVandal.FallTo fallTo, float time)
	{
		this.Fall(fallTo, time, 50f);
	}

	private void CallHelp()
	{
		this.helper = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.unitVandalHelper.gameObject)).GetComponent<UnitVandalHelper>();
		this.helper.callHelper = true;
		// The helper spawns at the unit's x and its own heightSpawn height, on the z edge of the
		// playing border that lies on the same side of TeslaScript's z as the unit.
		this.helper.transform.position = new Vector3(this.selfTransform.position.x, this.helper.heightSpawn, (this.selfTransform.position.z >= TeslaScript.instance.transform.position.z) ? Level.instance.PlayingBorderLevel.zMax : Level.instance.PlayingBorderLevel.zMin);
		this.helper.FindVandal(this);
	}

	public void Fall(UnitVandal.FallTo fallTo, float time, float sp)
	{
		if (sp >= 250f)
		{
			sp = 250f;
		}
		// Multiplying by runAway mirrors the direction for a fleeing unit: Back (-1) with runAway
		// -1 becomes Forward.
		this.fallType = (UnitVandal.FallTo)((int)fallTo * this.runAway);
		this.fallSpeed = sp;
		if (base.gameObject != null)
		{
			base.Invoke("Fall", time);
		}
	}

	public override void OnFall()
	{
		// Slides along local z in the fall direction at fallSpeed; SimpleMove takes a velocity in
		// units per second and applies gravity.
		this.aiScript.Engine.SimpleMove(this.selfTransform.TransformDirection(0f, 0f, (float)this.fallType) * this.fallSpeed);
		if (this.selfTransform.position.z < Level.CollisionBorder.zMin || this.selfTransform.position.z > Level.CollisionBorder.zMax)
		{
			// Leaving the collision border on z restarts the fall at speed 150 in the opposite
			// direction. This runAway factor cancels the one the three-argument Fall applies
			// again, so with runAway 1 a Back fall becomes Forward.
			this.Fall((UnitVandal.FallTo)((int)this.fallType * -1 * this.runAway), 0f, 150f);
		}
	}

	public virtual void StandUp()
	{
		if (this.needStandUp)
		{
			// At or below 30% of lifeMax the unit crawls away instead; with lifeMax 100, Life 30
			// crawls and Life 31 stands up.
			if (this.Life > 0.3f * this.lifeMax)
			{
				this.state = AiControll.States.Idle;
				string standUpAnimName = "standUp" + this.fallType + UnityEngine.Random.Range(1, 3);
				this.animations[standUpAnimName].speed = this.aniSpeed;
				this.aniTime = this.animations[standUpAnimName].length / this.aniSpeed;
				this.animations.CrossFade(standUpAnimName);
				// The search restarts only after the stand-up clip ends.
				base.Invoke("BeginReSearch", this.aniTime);
			}
			else
			{
				this.CrawlAway();
			}
		}
		else if (this.Life > 0.3f * this.lifeMax)
		{
			this.BeginReSearch();
		}
		else
		{
			this.CrawlAway();
		}
	}

	public override void Move()
	{
		// Below 30% of lifeMax the unit crawls at a random 20 to 60% of its speed, rolled again on
		// each call.
		if (this.life < 0.3f * this.lifeMax)
		{
			this.animations["crawl"].speed = this.aniSpeed;
			this.animations.CrossFade("crawl");
			this.CurrentSpeed = UnityEngine.Random.Range(0.2f, 0.6f) * this.speed;
		}
		else
		{
			this.animations["run"].speed = this.aniSpeed;
			this.animations.CrossFade("run");
			this.CurrentSpeed = this.speed;
		}
		this.hitByChain = false;
	}

	protected override void Explosion()
	{
		// Spawns blood when the option allows it and the blue variant otherwise, before the base
		// explosion runs.
		if (OptionsMenuTW.IsAllowBlood)
		{
			Activator.CreateObject("blood", base.transform.position);
		}
		else
		{
			Activator.CreateObject("bloodBlue", base.transform.position);
		}
		base.Explosion();
	}

	protected virtual void CrawlAway()
	{
		// Move runs first to pick crawl or run and set the speed before a path is chosen.
		this.Move();
		// A unit not yet fleeing has even odds to flee or keep searching; once runAway is -1 it
		// always flees.
		if (this.runAway > 0)
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				// The flight target lies 1.5 zDif beyond the border centre z, on the side the unit
				// is already on.
				this.aiScript.Find(new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, (this.selfTransform.position.z <= Level.instance.PlayingBorderLevel.z) ? (Level.instance.PlayingBorderLevel.z - Level.instance.PlayingBorderLevel.zDif * 1.5f) : (Level.instance.PlayingBorderLevel.z + Level.instance.PlayingBorderLevel.zDif * 1.5f)));
				this.state = AiControll.States.RunAway;
				this.runAway = -1;
			}
			else
			{
				this.state = AiControll.States.Searching;
				this.aiScript.Find(this.target);
			}
		}
		else
		{
			this.aiScript.Find(new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, (this.selfTransform.position.z <= Level.instance.PlayingBorderLevel.z) ? (Level.instance.PlayingBorderLevel.z - Level.instance.PlayingBorderLevel.zDif * 1.5f) : (Level.instance.PlayingBorderLevel.z + Level.instance.PlayingBorderLevel.zDif * 1.5f)));
			this.state = AiControll.States.RunAway;
			this.runAway = -1;
		}
	}

	protected override void EffectDieAnimation()
	{
		if (this.kill_sparks_prefab != null)
		{
			UnityEngine.Object.Instantiate(this.kill_sparks_prefab, base.transform.position, base.transform.rotation);
		}
	}
}
