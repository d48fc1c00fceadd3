/*
 * Runs a helicopter boss as a loop of scripted actions. ActionEnd rolls a random number against
 * gunPercent and minesPercent to pick the next attack. It then calls JumpInWithMovingBefore, which
 * wanders the copter in place before JumpIn builds keyframed position and angle curves and
 * schedules follow-up calls through UIAnimation.DoCall. Search samples whichever curves moveState
 * selects and advances currentAnimationTime by Time.deltaTime on each call. positionCurves,
 * angleCurves, currentAnimationTime and moveState are shared, so each new movement overwrites all
 * of them. Hitted and DeathAnimation cancel every pending call with UIAnimation.StopAllCalls
 * before starting their own sequence, and death also spawns a UnitVandalBoss that becomes the
 * level's boss.
 */
using System;
using UnityEngine;

public class BossCopter : BossParent
{
	/// <summary>
	/// Caches the controller radius so Hitted and ActivateRocket can restore it after
	/// ActivateRocket shrinks it to 1. Turns the copter to face along z toward target and halves
	/// damage taken through spot 0, the gun spot that DelayShoot exposes. Finally starts the first
	/// action.
	/// </summary>
	public override void EnterScreen()
	{
		this.cc = base.GetComponent<CharacterController>();
		this.startRadius = this.cc.radius;
		this.CurrentSpeed = this.speed;
		this.selfTransform.LookAt(new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, this.target.z));
		this.zPercent = 1.5f;
		this.spots[0].SetLifeDamageTakeScale(0.5f);
		// selfMaterial has to be read before ActionEnd on the next line, because ActionEnd writes
		// selfMaterial back to switchRenderer.
		this.selfMaterial = this.switchRenderer.material;
		// By the time EnterScreen returns, the first jump is already scheduled.
		this.ActionEnd();
		this.smoke.enabled = false;
		if (SoundTW.Enable)
		{
			this.audioSource = SoundTW.CreateSound(this.audioClips[0], true);
		}
		// Scales the base parachute count by difficulty. For example, a base of 5 with difficulty
		// cast to 2 gives 5 * 3 = 15.
		this.parashutsCount *= 1 + (int)Level.instance.difficulty;
	}

	/// <summary>
	/// The state guard makes a second Explosion call do nothing, so DeathAnimation and its vandal
	/// boss spawn run once.
	/// </summary>
	protected override void Explosion()
	{
		if (this.state != AiControll.States.Dead)
		{
			this.state = AiControll.States.Dead;
			this.DeathAnimation();
		}
	}
    /// <summary>
    /// Loads the boss's tuning values from the XML section named settingsName. parashutsCount read
    /// here is the base value that EnterScreen and RageSwitch later multiply.
    /// </summary>
    public override void setSettings(string settingsName)
    {
		base.setSettings(settingsName);
		gunPercent = XMLTest.GetInt(settingsName, "GunPercent");
		minesPercent = XMLTest.GetInt(settingsName, "MinesPercent");
		heightUp = XMLTest.GetFloat(settingsName, "HeightUp");
		jumpTime = XMLTest.GetFloat(settingsName, "JumpTime");
		freqMineSpawn = XMLTest.GetFloat(settingsName, "MineFreqSpawn");
		freqDroidSpawn = XMLTest.GetFloat(settingsName, "DroidFreqSpawn");
		gunTime = XMLTest.GetFloat(settingsName, "GunTime");
		rocketDropTime = XMLTest.GetFloat(settingsName, "RocketDropTime");
		rocketFlyTime = XMLTest.GetFloat(settingsName, "RocketFlyTime");
		rocketDropH = XMLTest.GetFloat(settingsName, "RocketDropH");
		parashutsCount = XMLTest.GetInt(settingsName, "ParashutsCount");
		rotateAngle = XMLTest.GetFloat(settingsName, "RotateAngle");
		shakeTime = XMLTest.GetFloat(settingsName, "ShakeTime");		
		waitInAirTime = XMLTest.GetFloat(settingsName, "WaitInAirTime");
		movingInAirRange = XMLTest.GetFloat(settingsName, "MovingInAirRange");
		preJumpSlidingTime = XMLTest.GetFloat(settingsName, "PreJumpSlidingTime");
		waitInAirParachuteTime = XMLTest.GetFloat(settingsName, "WaitInAirParachuteTime");
		// Configures the prefab asset with its own SettingsName. DeathAnimation later instantiates
		// the final boss from this prefab.
		if(vandalBossPrefab != null)
        {
			vandalBossPrefab.setSettings(vandalBossPrefab.SettingsName);
		}		
	}
    /// <summary>
    /// Clears the action and move state and puts back the boss's own material, which
    /// CreateIllusions may have swapped out. It then starts the next action. A JustSpawn boss
    /// always does a plain jump that drops parachutes; once countOfCycles reaches 0, that jump
    /// removes the boss instead, as handled in JumpIn. Any other boss picks an action by roll. For
    /// example, with gunPercent 70 and minesPercent 30, rolls 0–69 give Illusions, 70–99 give
    /// Mines, and DropDroids is never chosen.
    /// </summary>
    private void ActionEnd()
	{
		this.actType = BossCopter.ActionType.None;
		this.moveState = BossCopter.MoveState.None;
		this.switchRenderer.material = this.selfMaterial;
		if (this.bossAppearance == BossAppearance.JustSpawn)
		{
			this.JumpInWithMovingBefore(this.FindNewTarget(),
										 BossCopter.ActionType.None,
										 new Action(this.SpawnParashuts),
										 this.preJumpSlidingTime);
		}
		else
		{
			// The int overload of Random.Range excludes its maximum, so the roll runs from 0 to
			// 99.
			int roll = UnityEngine.Random.Range(0, 100);
			if (roll < this.gunPercent)
			{
				this.JumpInWithMovingBefore(this.FindNewTarget(),
											 BossCopter.ActionType.Illusions,
											 new Action(this.SpawnParashuts),
											 this.preJumpSlidingTime);
			}
			else if (roll < this.gunPercent + this.minesPercent)
			{
				this.JumpInWithMovingBefore(this.MinesFindNewTarget(),
											 BossCopter.ActionType.Mines,
											 delegate
											 {
												 // Looks at a point that shares the copter's y and z
												 // and takes only the player's x, so the copter faces
												 // sideways along x before its strafing run. The
												 // Mines branch of JumpIn fires this at 0.55 of
												 // jumpTime.
												 this.selfTransform.LookAt(new Vector3(TeslaScript.instance.transform.position.x, this.selfTransform.position.y, this.selfTransform.position.z));
											 },
											 this.preJumpSlidingTime);
			}
			else
			{
				this.JumpInWithMovingBefore(this.MinesFindNewTarget(),
											 BossCopter.ActionType.DropDroids,
											 delegate
											 {
												 this.selfTransform.LookAt(new Vector3(TeslaScript.instance.transform.position.x, this.selfTransform.position.y, this.selfTransform.position.z));
											 },
											 this.preJumpSlidingTime);
			}
		}
	}

	/// <summary>
	/// Same as the three-argument JumpIn, with nothing to run at the apex.
	/// </summary>
	public void JumpIn(Vector3 whereJump, BossCopter.ActionType act)
	{
		this.JumpIn(whereJump, act, delegate()
		{
		});
	}

    #region REACTIONS
	/// <summary>
	/// Sets moveState to Shaking and schedules func after shakeTime. It builds one curve per Euler
	/// angle that starts and ends at the current angle and is offset by a random ±25 degrees at one
	/// third and two thirds of shakeTime. It also builds a single z curve. Search's Shaking branch
	/// reads angleCurves[0..2] and positionCurves[0].
	/// </summary>
	private void Shaking(Action func)
    {
		this.moveState = BossCopter.MoveState.Shaking;
		// Scheduling func before the curves are rebuilt is fine, because func only fires after
		// shakeTime.
		UIAnimation.DoCall(this, func, this.shakeTime);
		this.currentAnimationTime = 0f;
		this.angleCurves = new AnimationCurve[3];
		for (int i = 0; i < this.angleCurves.Length; i++)
		{
			this.angleCurves[i] = new AnimationCurve();
			this.angleCurves[i].AddKey(0f, this.selfTransform.rotation.eulerAngles[i]);
			this.angleCurves[i].AddKey(this.shakeTime * 0.33f, this.selfTransform.rotation.eulerAngles[i] + UnityEngine.Random.Range(-25f, 25f));
			this.angleCurves[i].AddKey(this.shakeTime * 0.66f, this.selfTransform.rotation.eulerAngles[i] + UnityEngine.Random.Range(-25f, 25f));
			this.angleCurves[i].AddKey(this.shakeTime, this.selfTransform.rotation.eulerAngles[i]);
		}
		this.positionCurves = new AnimationCurve[1];
		this.positionCurves[0] = new AnimationCurve();
		this.positionCurves[0].AddKey(0f, this.selfTransform.position.z);
		// TransformPoint with shakeBackDistance (default -50) gives a point 50 units behind the
		// copter along its local z. Only that point's world z is used, so the copter is pushed
		// back over the shake.
		this.positionCurves[0].AddKey(this.shakeTime, this.selfTransform.TransformPoint(0f, 0f, this.shakeBackDistance).z);
	}

    /// <summary>
    /// MovingInAir takes over the curves for movingTime, and JumpIn then replaces them. The jump
    /// target is fixed now, not when the jump starts.
    /// </summary>
    public void JumpInWithMovingBefore(Vector3 whereJump,
                                             BossCopter.ActionType act,
                                             Action jumpAct,
                                             float movingTime)
    {
		this.MovingInAir(movingTime);
		UIAnimation.DoCall(this, delegate
		{
			this.JumpIn(whereJump, act, jumpAct);
		}, movingTime);
		print("wher =" + whereJump);
	}

	public void JumpIn(Vector3 whereJump, BossCopter.ActionType act, Action jumpAct)
	{
		// actType is set before the switch, and the delayed closures below read this.actType when
		// they fire, not when they were scheduled.
		this.actType = act;
		this.currentAnimationTime = 0f;
		SoundTW.CreateSound(this.audioClips[1], false, this.audioClips[1].length);
		this.moveState = BossCopter.MoveState.Jumping;
		// The first branch jumps, hangs, lands and flies along z toward the player. The second
		// branch lands at a side border and strafes along x. Other ActionType values match neither
		// case.
		switch (this.actType)
		{
			case BossCopter.ActionType.None:
			case BossCopter.ActionType.MiniGun:
			case BossCopter.ActionType.Rocket:
			case BossCopter.ActionType.Illusions:
				{
					// MiniGun jumps use the longer waitInAirParachuteTime (9 vs 4 by default). The
					// swap lasts only while the curves and delays below are computed; the old
					// value is restored at the end of the case.
					float savedWaitInAirTime = this.waitInAirTime;	
					if (this.actType == BossCopter.ActionType.MiniGun)
					{
						this.waitInAirTime = this.waitInAirParachuteTime;
					}
					// flyTime is the z distance from the landing point to a point distanceAttack
					// from the player on the same side, divided by speed. For example, with player
					// z 0, distanceAttack 100, whereJump.z -400 and speed 50: |-400 + 100| / 50 =
					// 6 s.
					if (whereJump.z < TeslaScript.instance.transform.position.z)
					{
						this.flyTime = Mathf.Abs(whereJump.z - (TeslaScript.instance.transform.position.z - this.distanceAttack)) / this.CurrentSpeed;
					}
					else
					{
						this.flyTime = Mathf.Abs(whereJump.z - (TeslaScript.instance.transform.position.z + this.distanceAttack)) / this.CurrentSpeed;
					}
					// The timeline is the rise to the apex (0.5 jumpTime), the hang
					// (waitInAirTime), the descent (0.5 jumpTime), then the flight (flyTime).
					this.globalAnimationTime = this.flyTime + this.waitInAirTime + this.jumpTime;
					this.positionCurves = new AnimationCurve[3];
					this.positionCurves[0] = new AnimationCurve();
					this.positionCurves[0].AddKey(0f, this.selfTransform.position.x);
					// x holds until the end of the hang, then jumps to whereJump.x within 0.006 of
					// jumpTime while the copter is at heightUp. For example, with jumpTime 3 and
					// wait 4, the change happens between 5.485 s and 5.5 s.
					this.positionCurves[0].AddKey(this.jumpTime * 0.494f + this.waitInAirTime, this.selfTransform.position.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.495f + this.waitInAirTime, this.selfTransform.position.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.5f + this.waitInAirTime, whereJump.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.501f + this.waitInAirTime, whereJump.x);
					this.positionCurves[0].AddKey(this.jumpTime  + this.waitInAirTime, whereJump.x);
					this.positionCurves[0].AddKey(this.globalAnimationTime, whereJump.x);
					this.positionCurves[1] = new AnimationCurve();
					this.positionCurves[1].AddKey(0f, this.selfTransform.position.y);
					// y rises to heightUp at the apex and holds there through the hang. It drops
					// to HeightSpawn on landing, then dips to 0.8 times HeightSpawn at 30% of the
					// flight and rises to 1.1 times at 80%.
					this.positionCurves[1].AddKey(this.jumpTime * 0.5f, this.heightUp);
					this.positionCurves[1].AddKey(this.jumpTime * 0.5f + this.waitInAirTime, this.heightUp);
					this.positionCurves[1].AddKey(this.jumpTime + this.waitInAirTime, this.HeightSpawn);
					this.positionCurves[1].AddKey(this.jumpTime + this.waitInAirTime + this.flyTime * 0.3f, this.HeightSpawn * 0.8f);
					this.positionCurves[1].AddKey(this.jumpTime + this.waitInAirTime + this.flyTime * 0.8f, this.HeightSpawn * 1.1f);
					this.positionCurves[1].AddKey(this.jumpTime + this.waitInAirTime + this.flyTime, this.HeightSpawn);
					this.positionCurves[2] = new AnimationCurve();
					this.positionCurves[2].AddKey(0f, this.selfTransform.position.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.495f + this.waitInAirTime, this.selfTransform.position.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.5f + this.waitInAirTime, this.selfTransform.position.z);
					// z jumps to whereJump.z at the end of the hang, just after x does.
					this.positionCurves[2].AddKey(this.jumpTime * 0.501f + this.waitInAirTime, whereJump.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.505f + this.waitInAirTime, whereJump.z);
					this.positionCurves[2].AddKey(this.jumpTime + this.waitInAirTime, whereJump.z);
					// The flight covers half the remaining z distance in the first half of
					// flyTime. For example, with the player at 0 and distanceAttack 100, a copter
					// from -400 passes -200 at mid-flight and stops at -100.
					this.positionCurves[2].AddKey(this.jumpTime + this.waitInAirTime + this.flyTime * 0.5f, (whereJump.z < TeslaScript.instance.transform.position.z) ? (TeslaScript.instance.transform.position.z - this.distanceAttack * 2f) : (TeslaScript.instance.transform.position.z + this.distanceAttack * 2f));
					this.positionCurves[2].AddKey(this.jumpTime + this.waitInAirTime + this.flyTime, (whereJump.z < TeslaScript.instance.transform.position.z) ? (TeslaScript.instance.transform.position.z - this.distanceAttack) : (TeslaScript.instance.transform.position.z + this.distanceAttack));
					this.angleCurves = new AnimationCurve[1];
					this.angleCurves[0] = new AnimationCurve();
					// The curve starts tilted by rotateAngle and is level by 10% of jumpTime. It
					// stays level until jumpTime and tilts back to rotateAngle at jumpTime +
					// flyTime. Search applies it as the x Euler angle.
					this.angleCurves[0].AddKey(0f, this.rotateAngle);
					this.angleCurves[0].AddKey(this.jumpTime * 0.1f, 0f);
					this.angleCurves[0].AddKey(this.jumpTime, 0f);
					this.angleCurves[0].AddKey(this.jumpTime + this.flyTime, this.rotateAngle);
					// For a JustSpawn boss with no cycles left, the boss clears its UI and
					// destroys itself at the apex, and no follow-up is scheduled. SpawnParashuts
					// is what counts cycles down.
					if (this.bossAppearance == BossAppearance.JustSpawn && this.countOfCycles <= 0)
					{
						UIAnimation.DoCall(this, delegate
						{	
							ClearBossUI();
							Destroy(base.gameObject);
						}, this.jumpTime * 0.5f);
					}
					else
					{
						UIAnimation.DoCall(this, jumpAct, this.jumpTime * 0.5f);
						// Runs just after the descent begins, once x and z have taken the new
						// values. It faces the player's z and stores target, which SpawnMine and
						// ActivateRocket use later.
						UIAnimation.DoCall(this, delegate
						{	
							this.selfTransform.LookAt(new Vector3(this.selfTransform.position.x,
															this.selfTransform.position.y,
															TeslaScript.instance.transform.position.z));
							this.target = new Vector3(this.selfTransform.position.x,
														this.HeightSpawn,
														TeslaScript.instance.transform.position.z);
						}, this.jumpTime * 0.55f + this.waitInAirTime);
						// Runs when the whole timeline ends. If an intro is needed, ActionEnd runs
						// right after it. Otherwise the action is started, with an optional rage
						// switch first. Illusions chain into a MiniGun jump after illusionDelay,
						// so that path returns to ActionEnd only through StartShootGun. None goes
						// straight to ActionEnd.
						UIAnimation.DoCall(this, delegate
						{
							if (this.needIntro)
							{
								this.BeginIntro();
								this.ActionEnd();
							}
							else
							{
								if (this.needRageSwitch)
								{
									this.RageSwitchStart();
								}
								if (this.actType == BossCopter.ActionType.MiniGun)
								{
									this.StartShootGun();
								}
								else if (this.actType == BossCopter.ActionType.Rocket)
								{
									this.ActivateRocket();
								}
								else if (this.actType == BossCopter.ActionType.Illusions)
								{
									this.CreateIllusions();
									UIAnimation.DoCall(this, delegate
									{
										this.JumpInWithMovingBefore(this.FindNewTarget(),
																	 BossCopter.ActionType.MiniGun,
																	 new Action(this.SpawnParashuts),
																	 this.preJumpSlidingTime);
									}, this.illusionDelay);
								}
								else
								{
									this.ActionEnd();
								}
							}
						}, this.globalAnimationTime);
					}
					// Restored after scheduling, so the delays above keep the swapped wait time.
					this.waitInAirTime = savedWaitInAirTime;
					break;
				}
			case BossCopter.ActionType.Mines:
			case BossCopter.ActionType.DropDroids:
				{
					// This branch has no hang. For example, with spawnDepth 100 and speed 50,
					// flyTime is 100 * 3.5 / 50 = 7 s and the run lasts jumpTime + 7 s.
					this.flyTime = (float)Level.instance.spawnDepth * 3.5f / this.CurrentSpeed;
					this.globalAnimationTime = this.flyTime + this.jumpTime;
					this.positionCurves = new AnimationCurve[3];
					this.positionCurves[0] = new AnimationCurve();
					this.positionCurves[0].AddKey(0f, this.selfTransform.position.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.494f, this.selfTransform.position.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.495f, this.selfTransform.position.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.5f, whereJump.x);
					this.positionCurves[0].AddKey(this.jumpTime * 0.501f, whereJump.x);
					this.positionCurves[0].AddKey(this.jumpTime, whereJump.x);
					// The strafe covers 4.5 times spawnDepth along x, toward the side where the
					// player's x lies. For example, a start at -500 with the player to the right
					// ends at -500 + 450 = -50.
					this.positionCurves[0].AddKey(this.jumpTime + this.flyTime, (whereJump.x < TeslaScript.instance.transform.position.x) ? (whereJump.x + (float)Level.instance.spawnDepth * 4.5f) : (whereJump.x - (float)Level.instance.spawnDepth * 4.5f));
					this.positionCurves[1] = new AnimationCurve();
					this.positionCurves[1].AddKey(0f, this.selfTransform.position.y);
					this.positionCurves[1].AddKey(this.jumpTime * 0.5f, this.heightUp);
					this.positionCurves[1].AddKey(this.jumpTime, this.HeightSpawn);
					this.positionCurves[1].AddKey(this.jumpTime + this.flyTime * 0.3f, this.HeightSpawn * 0.8f);
					this.positionCurves[1].AddKey(this.jumpTime + this.flyTime * 0.8f, this.HeightSpawn * 1.1f);
					this.positionCurves[1].AddKey(this.jumpTime + this.flyTime, this.HeightSpawn);
					this.positionCurves[2] = new AnimationCurve();
					this.positionCurves[2].AddKey(0f, this.selfTransform.position.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.494f, this.selfTransform.position.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.495f, this.selfTransform.position.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.5f, whereJump.z);
					this.positionCurves[2].AddKey(this.jumpTime * 0.501f, whereJump.z);
					this.positionCurves[2].AddKey(this.jumpTime, whereJump.z);
					this.positionCurves[2].AddKey(this.globalAnimationTime, whereJump.z);
					this.angleCurves = new AnimationCurve[1];
					this.angleCurves[0] = new AnimationCurve();
					this.angleCurves[0].AddKey(0f, this.rotateAngle);
					this.angleCurves[0].AddKey(this.jumpTime * 0.1f, 0f);
					this.angleCurves[0].AddKey(this.jumpTime * 0.9f, 0f);
					this.angleCurves[0].AddKey(this.jumpTime + this.flyTime * 0.1f, this.rotateAngle);
					this.angleCurves[0].AddKey(this.jumpTime + this.flyTime, this.rotateAngle);
					// jumpAct fires at 0.55 of jumpTime, just after the apex relocation at 0.5, so
					// it runs from the new x and z.
					UIAnimation.DoCall(this, delegate
					{
						jumpAct();
					}, this.jumpTime * 0.55f);
					// Fires at 1.1 of jumpTime, after landing. It starts the camera follow and the
					// repeated mine or droid drops. The drops are given a span of flyTime * 0.55 -
					// jumpTime * 0.1; with flyTime 7 and jumpTime 3, that is 3.85 - 0.3 = 3.55.
					UIAnimation.DoCall(this, delegate
					{
						CameraRotate.SetCustomFollow(this.selfTransform.transform.position, 0.02f, 4f, 4, 5f);
						if (this.actType == BossCopter.ActionType.Mines)
						{
							UIAnimation.MakeCallsDelay(this, new Action(this.SpawnMine), this.freqMineSpawn, this.flyTime * 0.55f - this.jumpTime * 0.1f);
						}
						else if (this.actType == BossCopter.ActionType.DropDroids)
						{
							UIAnimation.MakeCallsDelay(this, new Action(this.DropDroid), this.freqDroidSpawn, this.flyTime * 0.55f - this.jumpTime * 0.1f);
						}
					}, this.jumpTime * 1.1f);
					// This branch always ends in ActionEnd, unless Hitted or death cancels the
					// call.
					UIAnimation.DoCall(this, new Action(this.ActionEnd), this.globalAnimationTime);
					break;
				}
		}
	}

	/// <summary>
	/// Builds a random drift around the current position on all three axes. Keys fall every 20% of
	/// time, each within ±movingInAirRange of the start. The first key equals the current position,
	/// so the move has no visible snap.
	/// </summary>
	private void MovingInAir(float time)
	{
		this.moveState = BossCopter.MoveState.Moving;
		this.currentAnimationTime = 0f;
		this.positionCurves = new AnimationCurve[3];
		for (int i = 0; i < this.positionCurves.Length; i++)
		{
			this.positionCurves[i] = new AnimationCurve();
			this.positionCurves[i].AddKey(0f, this.selfTransform.position[i]);
			this.positionCurves[i].AddKey(time * 0.2f, this.selfTransform.position[i] + UnityEngine.Random.Range(-this.movingInAirRange, this.movingInAirRange));
			this.positionCurves[i].AddKey(time * 0.4f, this.selfTransform.position[i] + UnityEngine.Random.Range(-this.movingInAirRange, this.movingInAirRange));
			this.positionCurves[i].AddKey(time * 0.6f, this.selfTransform.position[i] + UnityEngine.Random.Range(-this.movingInAirRange, this.movingInAirRange));
			this.positionCurves[i].AddKey(time * 0.8f, this.selfTransform.position[i] + UnityEngine.Random.Range(-this.movingInAirRange, this.movingInAirRange));
			this.positionCurves[i].AddKey(time, this.selfTransform.position[i] + UnityEngine.Random.Range(-this.movingInAirRange, this.movingInAirRange));
		}
	}
	#endregion

	/// <summary>
	/// Search animates only the Jumping, Shaking, Moving and Deading states; in any other state the
	/// copter is not moved. Gun damage is applied regardless of the state.
	/// </summary>
	public override void Search()
	{
		if (this.moveState == BossCopter.MoveState.Jumping)
		{
			// Each curve is evaluated before the time advances, so the first call shows key 0.
			this.selfTransform.position = new Vector3(this.positionCurves[0].Evaluate(this.currentAnimationTime), this.positionCurves[1].Evaluate(this.currentAnimationTime), this.positionCurves[2].Evaluate(this.currentAnimationTime));
			this.currentAnimationTime += Time.deltaTime;
			if (SoundTW.Enable)
			{
				// Full volume at HeightSpawn, falling linearly with height difference. For
				// example, with HeightSpawn 50, heightUp 250 and y 150, the volume is 1 - 100/250
				// = 0.6.
				this.audioSource.SetVolume(1f - Mathf.Abs(this.selfTransform.position.y - this.HeightSpawn) / this.heightUp);
			}
			// Only pitch comes from the curve; yaw and roll are kept.
			this.selfTransform.rotation = Quaternion.Euler(this.angleCurves[0].Evaluate(this.currentAnimationTime), this.selfTransform.rotation.eulerAngles.y, this.selfTransform.rotation.eulerAngles.z);
		}
        else if (this.moveState == BossCopter.MoveState.Shaking)
        {
            this.currentAnimationTime += Time.deltaTime;
            this.selfTransform.rotation = Quaternion.Euler(this.angleCurves[0].Evaluate(this.currentAnimationTime), this.angleCurves[1].Evaluate(this.currentAnimationTime), this.angleCurves[2].Evaluate(this.currentAnimationTime));
            this.selfTransform.position = new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, this.positionCurves[0].Evaluate(this.currentAnimationTime));
        }
        else if (this.moveState == BossCopter.MoveState.Moving)
        {
            this.currentAnimationTime += Time.deltaTime;
            this.selfTransform.position = new Vector3(this.positionCurves[0].Evaluate(this.currentAnimationTime), this.positionCurves[1].Evaluate(this.currentAnimationTime), this.positionCurves[2].Evaluate(this.currentAnimationTime));
        }
        else if (this.moveState == BossCopter.MoveState.Deading)
        {
            this.currentAnimationTime += Time.deltaTime;
            this.selfTransform.position = new Vector3(this.positionCurves[0].Evaluate(this.currentAnimationTime), this.positionCurves[1].Evaluate(this.currentAnimationTime), this.positionCurves[2].Evaluate(this.currentAnimationTime));
            // During death the rotation goes to the animations object, while the position goes to
            // the copter itself.
            this.animations.transform.rotation = Quaternion.Euler(this.angleCurves[0].Evaluate(this.currentAnimationTime), this.angleCurves[1].Evaluate(this.currentAnimationTime), this.angleCurves[2].Evaluate(this.currentAnimationTime));
        }
        if (this.shootGun)
		{
			// Drains the player's Life at Damage per second while the gun is firing.
			TeslaScript.instance.Life -= this.Damage * Time.deltaTime;
			TeslaScript.instance.TakeDamage(this);
		}
	}

    #region CALLS
	/// <summary>
	/// The copter wanders for gunTime + preGunFlyTime. DelayShoot runs at preGunFlyTime and starts
	/// fire half a preGunFlyTime later. The stop lands at gunTime + 1.5 preGunFlyTime, so fire
	/// lasts exactly gunTime. For example, with gunTime 5 and the default preGunFlyTime 2, fire
	/// runs from 3 s to 8 s.
	/// </summary>
	private void StartShootGun()
	{
		this.MovingInAir(this.gunTime + this.preGunFlyTime);
		UIAnimation.DoCall(this, new Action(this.DelayShoot), this.preGunFlyTime);
		UIAnimation.DoCall(this, delegate()
		{
			this.StopGun();
			this.ActionEnd();
		}, this.gunTime + this.preGunFlyTime * 1.5f);
	}

	/// <summary>
	/// Aims the muzzle at a point 10 units up on the wall's z for the copter's x. Setting shootGun
	/// makes Search start draining life. gunSource exists only when sound is enabled, which matches
	/// the same check in StopGun.
	/// </summary>
	private void StartShootDelayed()
	{
		this.gunControl.Enable(true);
		this.gunControl.SetShootAt(new Vector3(this.selfTransform.position.x, 10f, TeslaScript.GetZWallForAxeX(this.selfTransform.position.x)));
		this.shootGun = true;
		if (SoundTW.Enable)
		{
			this.gunSource = SoundTW.CreateSound(this.audioClips[3], true);
			this.gunSource.SetVolume(AiControll.AudioVolume);
		}
	}

	/// <summary>
	/// Exposes spot 0 and its aim marker half a preGunFlyTime before fire starts. This gives the
	/// player a window to hit it, which Hitted handles separately.
	/// </summary>
	private void DelayShoot()
	{
		CameraRotate.SetCustomFollow(this.spots[0].transform.position, 0.3f, 4f, 4, 15f);
		this.spots[0].Activate();
		this.CreateAim(this.spots[0]);
		UIAnimation.DoCall(this, new Action(this.StartShootDelayed), this.preGunFlyTime * 0.5f);
	}

	/// <summary>
	/// Only acts while the gun is firing, so a second call does nothing. If the gun was never
	/// started, Hitted hides the spot and aim itself.
	/// </summary>
	private void StopGun()
	{
		if (this.shootGun)
		{
			this.spots[0].Deactivate();
			this.DestroyAim();
			this.shootGun = false;
			this.gunControl.Enable(false);
			if (SoundTW.Enable)
			{
				this.gunSource.Destroy();
			}
		}
	}

	/// <summary>
	/// Picks one of four landing points: the left or right border in x, and 0.6 of zDif before or
	/// past the border centre in z. For example, with a centre z of 0 and zDif 100, z is -60 or 60.
	/// </summary>
	private Vector3 MinesFindNewTarget()
	{
		float x = (UnityEngine.Random.Range(0, 2) == 0) ? Level.instance.PlayingBorderLevel.xMin : Level.instance.PlayingBorderLevel.xMax;
		float z = Level.instance.PlayingBorderLevel.z + Level.instance.PlayingBorderLevel.zDif * ((UnityEngine.Random.Range(0, 2) == 0) ? -0.6f : 0.6f);
		return new Vector3(x, TeslaScript.instance.transform.position.y, z);
	}

	private void DropDroid()
	{
		// Each droid starts at the copter's position and faces the player's z.
		UnitDroid droid = ((GameObject)UnityEngine.Object.Instantiate(this.unitDroidPrefab.gameObject)).GetComponent<UnitDroid>();
		droid.transform.position = this.selfTransform.position;
		droid.transform.LookAt(new Vector3(droid.transform.position.x, droid.transform.position.y, TeslaScript.instance.transform.position.z));
		SoundTW.CreateSound(this.audioClips[4], false, this.audioClips[4].length);
		droid.SetCopterParent();
	}

	/// <summary>
	/// The mine is fired at target.z, keeping the copter's x and y. It gets the boss's damage, the
	/// second view splash, and audio clips 5 and 9.
	/// </summary>
	private void SpawnMine()
	{
		BossCopterMine mine = ((GameObject)UnityEngine.Object.Instantiate(this.minePreFab.gameObject)).GetComponent<BossCopterMine>();
		mine.damage = this.damage;
		mine.viewSplash = this.viewSplashes[1];
		mine.taker = TeslaScript.instance;
		mine.transform.position = this.selfTransform.position;
		mine.ShootToTarget(new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, this.target.z));
		SoundTW.CreateSound(this.audioClips[4], false, this.audioClips[4].length);
		mine.audioClips = new AudioClip[2];
		mine.audioClips[0] = this.audioClips[5];
		mine.audioClips[1] = this.audioClips[9];
	}

	/// <summary>
	/// Cancels every scheduled call of this boss, including jump continuations, repeated drops and
	/// the pending ActionEnd. Because of that, both branches below restart the loop themselves
	/// through Shaking. The radius is restored in case ActivateRocket had shrunk it.
	/// </summary>
	public override void Hitted()
	{
		base.Hitted();
		UIAnimation.StopAllCalls(this);
		this.cc.radius = this.startRadius;
		if (this.actType == BossCopter.ActionType.MiniGun)
		{
			// A hit while firing stops the gun with an explosion and camera quake. A hit during
			// the pre-fire window only hides the spot and aim that DelayShoot showed.
			if (this.shootGun)
			{
				StopGun();
				SplashDamage splash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
				splash.NeedMark = false;
				splash.transform.position = this.spots[0].transform.position;
				splash.ViewSplashAndDestroy();
				CameraQuake.instanse.AddQuake(1f, 1f, 0f);
			}
			else
			{
				this.spots[0].Deactivate();
				this.DestroyAim();
			}
			// After the shake, the copter resets like ActionEnd but skips the roll and always
			// counterattacks with a rocket.
			this.Shaking(delegate()
			{
				this.actType = BossCopter.ActionType.None;
				this.moveState = BossCopter.MoveState.None;
				this.switchRenderer.material = this.selfMaterial;
				Vector3 newTarget = this.FindNewTarget();
				// Lands in line with the player's x; only y and z come from FindNewTarget.
				// CreateRocket runs at the apex, and the landing calls ActivateRocket.
				this.JumpInWithMovingBefore(new Vector3(TeslaScript.instance.transform.position.x, newTarget.y, newTarget.z), BossCopter.ActionType.Rocket, delegate ()
				{
					this.CreateRocket();
				}, this.preJumpSlidingTime);
			});
		}
		else
		{
			this.Shaking(delegate()
			{
				this.ActionEnd();
			});
		}
	}

	/// <summary>
	/// Parents the rocket to rocketTransform, so it rides with the copter until ActivateRocket
	/// drops it. It is given the boss's damage, rocketFlyTime, and clips 7, 8 and 9.
	/// </summary>
	private void CreateRocket()
	{
		this.rocket = ((GameObject)UnityEngine.Object.Instantiate(this.rocketPreFab.gameObject)).GetComponent<BossCopterRocket>();
		this.rocket.taker = TeslaScript.instance;
		this.rocket.Damage = this.damage;
		this.rocket.flyTime = this.rocketFlyTime;
		this.rocket.transform.position = this.rocketTransform.position;
		this.rocket.transform.parent = this.rocketTransform;
		this.rocket.transform.rotation = this.rocketTransform.rotation;
		this.rocket.audioClips = new AudioClip[3];
		this.rocket.audioClips[0] = this.audioClips[7];
		this.rocket.audioClips[1] = this.audioClips[8];
		this.rocket.audioClips[2] = this.audioClips[9];
	}

	/// <summary>
	/// Expects this.rocket to have been set by CreateRocket during the rocket jump. The rocket's
	/// spot becomes a target that takes half damage, with the controller radius at 1. Over
	/// rocketDropTime the rocket falls by rocketDropH; then the spot closes and the rocket flies.
	/// ActionEnd follows rocketFlyTime later.
	/// </summary>
	private void ActivateRocket()
	{
		BossCopterRocketSpot rocketSpot = this.rocket.GetComponent<BossCopterRocketSpot>();
		rocketSpot.SetBoss(this);
		rocketSpot.SetLifeDamageTakeScale(0.5f);
		rocketSpot.Activate();
		this.cc.radius = 1f;
		this.CreateAim(rocketSpot);
		CameraRotate.SetCustomFollow(rocketSpot.transform.position, 0.3f, 4f, 2, 15f);
		this.MovingInAir(this.rocketDropTime + this.rocketFlyTime);
		this.rocket.DropDown(this.rocketDropH, this.rocketDropTime);
		UIAnimation.DoCall(this, delegate()
		{
			this.DestroyAim();
			rocketSpot.Deactivate();
			rocketSpot.collider.enabled = false;
			this.cc.radius = this.startRadius;
			// Fires at the copter's x, 5 units up, toward target.z, which JumpIn set to the
			// player's z on landing.
			this.rocket.ShootToTarget(new Vector3(this.selfTransform.position.x, 5f, this.target.z));
		}, this.rocketDropTime);
		UIAnimation.DoCall(this, delegate()
		{
			this.ActionEnd();
		}, this.rocketDropTime + this.rocketFlyTime);
	}

	private void SpawnParashuts()
	{
		ParachuteWave wave = ((GameObject)UnityEngine.Object.Instantiate(this.pwPrefab.gameObject)).GetComponent<ParachuteWave>();
		// The float Random.Range includes both ends, and the cast truncates toward zero. For
		// example, with a count of 15 the offset is from -7 to 7, giving 8 to 22 parachutes.
		int dropCount = this.parashutsCount + (int)UnityEngine.Random.Range((float)this.parashutsCount * -0.5f, (float)this.parashutsCount * 0.5f);
		wave.SetCount(dropCount);
		wave.BeginDrop();
		if (this.bossAppearance == BossAppearance.JustSpawn)
		{
			// A JustSpawn boss counts down its cycles here; when the count reaches 0, the next
			// jump from ActionEnd destroys the boss.
			this.countOfCycles--;
		}
	}
	#endregion

	/// <summary>
	/// Swaps in the rage percentages and gun and mine timings, then multiplies parashutsCount again
	/// by difficulty and a coefficient. For example, 15 * 3 * 0.5 = 22.5, truncated to 22. One
	/// coefficient scales jumpTime, waitInAirTime, preJumpSlidingTime and shakeTime; for example,
	/// 0.8 turns a jumpTime of 3 into 2.4. waitInAirParachuteTime and the rocket timings are not
	/// scaled.
	/// </summary>
	public override void RageSwitch()
	{
		base.RageSwitch();
		this.gunPercent = XMLTest.GetInt(this.SettingsName,"RageGunPercent");
		this.minesPercent = XMLTest.GetInt(this.SettingsName, "RageMinesPercent");
		this.parashutsCount =(int)( this.parashutsCount * (1 + (int)Level.instance.difficulty) * XMLTest.GetFloat(this.SettingsName, "RageParashutsCountKoef"));
		this.gunTime = XMLTest.GetFloat(this.SettingsName, "RageGunTime");
		this.freqMineSpawn = XMLTest.GetFloat(this.SettingsName, "RageMineFreqSpawn");
		float rageTimeKoef = XMLTest.GetFloat(this.SettingsName, "RageTimeKoefs");
		this.jumpTime *= rageTimeKoef;
		this.waitInAirTime *= rageTimeKoef;
		this.preJumpSlidingTime *= rageTimeKoef;
		this.shakeTime *= rageTimeKoef;
	}

	public override void TeslaDieReaction()
	{
		base.TeslaDieReaction();
		// Stops the gun so Search no longer drains the player's life.
		this.StopGun();
	}

	/// <summary>
	/// Stops the AI, invokes and all scheduled calls, the gun and live illusions, then plays the
	/// crash. Repeated splashes and smoke run while the copter falls. The final explosion, Death
	/// and BossDead fire at the end of the crash.
	/// </summary>
	private void DeathAnimation()
	{
		base.tag = "Untagged";
		this.aiScript.Stop();
		base.CancelInvoke();
		UIAnimation.StopAllCalls(this);
		this.StopGun();
		this.CheckIllusions();
		this.switchRenderer.material = this.selfMaterial;
		UIAnimation.MakeCallsDelay(this, delegate()
		{
			SplashDamage crashSplash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
			crashSplash.explosionPreFab = this.viewSplashes[0];
			crashSplash.transform.position = this.selfTransform.position;
			crashSplash.ViewSplashAndDestroy();
		}, 1f, 3f);
		this.smoke.enabled = true;
		// The crash lasts crashMoveTime + hangTime = 8 seconds. The copter climbs by HeightSpawn over 3.5
		// seconds, hangs for 3 seconds and falls to the ground by the end. At the same time it
		// drifts toward a point near the player, up to 200 units off on x and z.
		float crashMoveTime = 5f;
		float hangTime = 3f;
		float driftRange = 200f;
		float tiltRange = 30f;
		this.positionCurves = new AnimationCurve[3];
		this.angleCurves = new AnimationCurve[3];
		float climbFraction = 0.7f;
		this.moveState = BossCopter.MoveState.Deading;
		this.state = AiControll.States.Dead;
		this.actType = BossCopter.ActionType.None;
		this.currentAnimationTime = 0f;
		Vector3 position = TeslaScript.instance.transform.position;
		this.positionCurves[1] = new AnimationCurve();
		this.positionCurves[1].AddKey(0f, this.selfTransform.position.y);
		this.positionCurves[1].AddKey(crashMoveTime * climbFraction, this.selfTransform.position.y + this.HeightSpawn);
		this.positionCurves[1].AddKey(crashMoveTime * climbFraction + hangTime, this.selfTransform.position.y + this.HeightSpawn);
		this.positionCurves[1].AddKey(crashMoveTime + hangTime, 0f);
		this.positionCurves[0] = new AnimationCurve();
		this.positionCurves[0].AddKey(0f, this.selfTransform.position.x);
		// Each drift key is centred on the midpoint between copter and player. For example, with
		// the copter at x 400 and the player at 0, the 3.5 s key lands between 0 and 400.
		this.positionCurves[0].AddKey(crashMoveTime * climbFraction, (this.selfTransform.position.x + position.x) * 0.5f + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[0].AddKey(crashMoveTime * climbFraction + hangTime * 0.5f, (this.selfTransform.position.x + position.x) * 0.5f + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[0].AddKey(crashMoveTime * climbFraction + hangTime, position.x + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[0].AddKey(crashMoveTime + hangTime, position.x + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[2] = new AnimationCurve();
		this.positionCurves[2].AddKey(0f, this.selfTransform.position.z);
		this.positionCurves[2].AddKey(crashMoveTime * climbFraction, (this.selfTransform.position.z + position.z) * 0.5f + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[2].AddKey(crashMoveTime * climbFraction + hangTime * 0.5f, (this.selfTransform.position.z + position.z) * 0.5f + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[2].AddKey(crashMoveTime * climbFraction + hangTime, position.z + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.positionCurves[2].AddKey(crashMoveTime + hangTime, position.z + UnityEngine.Random.Range(-1f, 1f) * driftRange);
		this.angleCurves = new AnimationCurve[3];
		this.angleCurves[1] = new AnimationCurve();
		this.angleCurves[1].AddKey(0f, this.selfTransform.eulerAngles[1]);
		// The yaw swings back and forth. The first loop keys 0.25, 0.5, 0.75, 1.0 and 1.25 s at
		// +0, +30, +60, +90 and +120. The second keys 1.8 to 4.0 s going from +150 down to +30.
		// The third keys 5.6 to 8.0 s going from +0 up to +120.
		for (int i = 0; i < 5; i++)
		{
			this.angleCurves[1].AddKey(crashMoveTime * 0.25f * (float)(i + 1) * 0.2f, this.selfTransform.eulerAngles[1] + (float)i * 30f);
		}
		for (int j = 0; j < 5; j++)
		{
			this.angleCurves[1].AddKey(crashMoveTime * 0.25f + (crashMoveTime * 0.25f + hangTime * 0.5f) * (float)(j + 1) * 0.2f, this.selfTransform.eulerAngles[1] + 150f - (float)j * 30f);
		}
		for (int k = 0; k < 5; k++)
		{
			this.angleCurves[1].AddKey(crashMoveTime * climbFraction + hangTime * 0.5f + (crashMoveTime * (1f - climbFraction) + hangTime * 0.5f) * (float)(k + 1) * 0.2f, this.selfTransform.eulerAngles[1] + (float)k * 30f);
		}
		this.angleCurves[0] = new AnimationCurve();
		this.angleCurves[0].AddKey(0f, this.selfTransform.eulerAngles[0]);
		// Pitch and roll wander by up to ±30 degrees at the climb, hang and impact times.
		this.angleCurves[0].AddKey(crashMoveTime * climbFraction, this.selfTransform.eulerAngles[0] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		this.angleCurves[0].AddKey(crashMoveTime * climbFraction + hangTime, this.selfTransform.eulerAngles[0] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		this.angleCurves[0].AddKey(crashMoveTime + hangTime, this.selfTransform.eulerAngles[0] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		this.angleCurves[2] = new AnimationCurve();
		this.angleCurves[2].AddKey(0f, this.selfTransform.eulerAngles[2]);
		this.angleCurves[2].AddKey(crashMoveTime * climbFraction, this.selfTransform.eulerAngles[2] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		this.angleCurves[2].AddKey(crashMoveTime * climbFraction + hangTime, this.selfTransform.eulerAngles[2] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		this.angleCurves[2].AddKey(crashMoveTime + hangTime, this.selfTransform.eulerAngles[2] + UnityEngine.Random.Range(-1f, 1f) * tiltRange);
		// Fires at 8 s, when the copter reaches the ground.
		UIAnimation.DoCall(this, delegate()
		{
			if (SoundTW.Enable && this.audioSource != null)
			{
				this.audioSource.Destroy();
			}
			SoundTW.CreateSound(this.audioClips[9], false, this.audioClips[9].length);
			SplashDamage finalSplash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
			finalSplash.explosionPreFab = this.viewSplashes[0];
			finalSplash.transform.position = this.selfTransform.position;
			finalSplash.ViewSplashAndDestroy();
			this.Death();
			// bossLast is read when this call fires, so it is the vandal boss assigned below, even
			// though this call is scheduled earlier.
			this.bossLast.BossDead();
			UIAnimation.MakeCallsDelay(this, delegate
			{
				SplashDamage aftershockSplash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
				aftershockSplash.explosionPreFab = this.viewSplashes[0];
				aftershockSplash.transform.position = this.selfTransform.position;
				aftershockSplash.ViewSplashAndDestroy();
			}, 0.5f, 2f);
		}, crashMoveTime + hangTime);
		// The final boss is spawned at the start of the crash, not at its end. It faces the
		// player's z and is registered as the level's boss right away.
		this.bossLast = ((GameObject)UnityEngine.Object.Instantiate(vandalBossPrefab.gameObject)).GetComponent<UnitVandalBoss>();
		this.bossLast.transform.position = this.selfTransform.position;
		this.bossLast.transform.LookAt(new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, TeslaScript.instance.transform.position.z));
		Level.instance.boss = this.bossLast;
	}

	/// <summary>
	/// Destroys only illusions that exist and are alive.
	/// </summary>
	private void CheckIllusions()
	{
		if (this.illusion != null && this.illusion.IsLive)
		{
			this.illusion.DestroyIllusion();
		}
		if (this.illusion2 != null && this.illusion2.IsLive)
		{
			this.illusion2.DestroyIllusion();
		}
	}

    #region ILLUSIONS
	/// <summary>
	/// Clears old illusions first, so at most two exist at once. Each copy gets the boss's movement
	/// tuning, 30 life, and starts invisible. It slides 600 units to one side over illusionDelay,
	/// then jumps to its own FindNewTarget point. Its hang uses waitInAirParachuteTime, matching
	/// the MiniGun jump the boss makes after the same delay.
	/// </summary>
	private void CreateIllusions()
	{
		this.CheckIllusions();
		UnityEngine.Object.Instantiate(this.illusionCreateEffect, this.selfTransform.position, this.illusionCreateEffect.transform.rotation);
		this.illusion = ((GameObject)UnityEngine.Object.Instantiate(this.illusionPrefab.gameObject)).GetComponent<BossCopterIllusionControll>();
		this.illusion.transform.position = this.selfTransform.position;
		this.illusion.transform.rotation = this.selfTransform.rotation;
		this.illusion.transform.localScale = this.selfTransform.localScale;
		this.illusion.Life = 30f;
		this.illusion.visible = false;
		this.illusion.JumpTime = this.jumpTime;
		this.illusion.RotateAngle = this.rotateAngle;
		this.illusion.MovingInAirRange = this.movingInAirRange;
		this.illusion.speed = this.speed;
		this.illusion.CurrentSpeed = this.CurrentSpeed;
		this.illusion.HeightUp = this.heightUp;
		this.illusion.distanceAttack = this.distanceAttack;
		this.illusion.WaitInAirTime = this.waitInAirParachuteTime;
		this.illusion.heightSpawn = heightSpawn;
		this.illusion.GunTime = this.gunTime;
		this.illusion.PreGunFlyTime = this.preGunFlyTime;
		this.illusion.MoveTo(new Vector3(this.selfTransform.position.x + 600, this.selfTransform.position.y, this.selfTransform.position.z), this.illusionDelay, delegate
		{
			this.illusion.JumpInWithMovingBefore(this.FindNewTarget(), this.preJumpSlidingTime);
		});
		this.illusion.OnIllusionKill += this.IllusionKilled;
		this.illusion2 = ((GameObject)UnityEngine.Object.Instantiate(this.illusionPrefab.gameObject)).GetComponent<BossCopterIllusionControll>();
		this.illusion2.transform.position = this.selfTransform.position;
		this.illusion2.transform.rotation = this.selfTransform.rotation;
		this.illusion2.transform.localScale = this.selfTransform.localScale;
		this.illusion2.Life = 30f;
		this.illusion2.visible = false;
		this.illusion2.JumpTime = this.jumpTime;
		this.illusion2.RotateAngle = this.rotateAngle;
		this.illusion2.MovingInAirRange = this.movingInAirRange;
		this.illusion2.speed = this.speed;
        this.illusion2.CurrentSpeed = this.CurrentSpeed;
		this.illusion2.HeightUp = this.heightUp;
		this.illusion2.distanceAttack = this.distanceAttack;
		this.illusion2.WaitInAirTime = this.waitInAirParachuteTime;
		this.illusion2.heightSpawn = heightSpawn;
		this.illusion2.GunTime = this.gunTime;
		this.illusion2.PreGunFlyTime = this.preGunFlyTime;
		this.illusion2.MoveTo(new Vector3(this.selfTransform.position.x - 600, this.selfTransform.position.y, this.selfTransform.position.z), this.illusionDelay, delegate
		{
			this.illusion2.JumpInWithMovingBefore(this.FindNewTarget(), this.preJumpSlidingTime);
		});
		this.illusion2.OnIllusionKill += this.IllusionKilled;
		// The boss shows illusionMaterial until both copies are killed or ActionEnd or
		// DeathAnimation restores selfMaterial.
		this.switchRenderer.material = this.illusionMaterial;
		this.illusionCountCreated = 2;
	}

	/// <summary>
	/// Each kill lowers the count; at 0 the boss's own material comes back.
	/// </summary>
	private void IllusionKilled()
	{
		this.illusionCountCreated--;
		if (this.illusionCountCreated <= 0)
		{
			this.switchRenderer.material = this.selfMaterial;
		}
	}
	#endregion

	/// <summary>
	/// The y of the apex in every jump, and the divisor for the engine volume in Search.
	/// </summary>
	public float heightUp;

	/// <summary>
	/// The length of the jump itself, without the hang. RageSwitch scales it.
	/// </summary>
	public float jumpTime = 3f;

	private float jumpSpeed;

	[HideInInspector]
	public float shakeTime = 1f;

	[HideInInspector]
	private float shakeBackDistance = -50f;

    [HideInInspector]
	public float waitInAirTime = 4f;

	/// <summary>
	/// The hang used for MiniGun jumps and for both illusions.
	/// </summary>
	[HideInInspector]
	public float waitInAirParachuteTime = 9f;

	[HideInInspector]
	public float movingInAirRange = 10f;

	/// <summary>
	/// The length of the random drift before every jump.
	/// </summary>
	public float preJumpSlidingTime = 2f;

	[HideInInspector]
	public float rotateAngle = 15f;

	[HideInInspector]
	public float freqMineSpawn = 1.5f;

	/// <summary>
	/// The lead time before gun fire; see the StartShootGun timeline.
	/// </summary>
	private float preGunFlyTime = 2f;

	[HideInInspector]
	public int parashutsCount = 5;

	/// <summary>
	/// The roll in ActionEnd uses cumulative bands. If gunPercent + minesPercent reaches 100,
	/// DropDroids is never chosen.
	/// </summary>
	[HideInInspector]
	public int gunPercent = 70;

	[HideInInspector]
	public int minesPercent = 30;

	[HideInInspector]
	public int illusionCount = 2;

	public float illusionDelay = 1f;

	/// <summary>
	/// The length of the current JumpIn timeline, and the delay of its final call.
	/// </summary>
	private float globalAnimationTime;

	private float flyTime;

	/// <summary>
	/// The time into the current curves. Every movement method resets it to 0 before building new
	/// curves.
	/// </summary>
	private float currentAnimationTime;

	/// <summary>
	/// Indexed by axis (0 = x, 1 = y, 2 = z), except in Shaking, where the only entry is z.
	/// </summary>
	private AnimationCurve[] positionCurves;

	private AnimationCurve[] angleCurves;

	public BossCopterMine minePreFab;

	public MuzzleControl gunControl;

	[HideInInspector]
	public float gunTime;

	private AudioSourceTW gunSource;

	/// <summary>
	/// True only between StartShootDelayed and StopGun; while true, Search drains the player's
	/// life.
	/// </summary>
	private bool shootGun;

	public BossCopterRocket rocketPreFab;

	private BossCopterRocket rocket;

	[HideInInspector]
	public float rocketDropTime;

	[HideInInspector]
	public float rocketFlyTime;

	[HideInInspector]
	public float rocketDropH;

	public Transform rocketTransform;

	public ParachuteWave pwPrefab;

	private CharacterController cc;

	/// <summary>
	/// The controller radius from EnterScreen, restored after the rocket phase.
	/// </summary>
	private float startRadius;

	private float bossRagePercent;

	[HideInInspector]
	public float freqDroidSpawn;

	public UnitDroid unitDroidPrefab;

	/// <summary>
	/// Chosen by ActionEnd or Hitted, and read by JumpIn's delayed calls when they fire.
	/// </summary>
	public BossCopter.ActionType actType;

	/// <summary>
	/// Selects which branch of Search moves the copter.
	/// </summary>
	private BossCopter.MoveState moveState;

	public ParticleRenderer smoke;

	public BossCopterIllusionControll illusionPrefab;

	private BossCopterIllusionControll illusion;

	private BossCopterIllusionControll illusion2;

	public Material illusionMaterial;

	private Material selfMaterial;

	public Renderer switchRenderer;

	public UnitVandalBoss vandalBossPrefab;

	private UnitVandalBoss bossLast;

	public GameObject illusionCreateEffect;

	/// <summary>
	/// Set to 2 by CreateIllusions and counted down by IllusionKilled.
	/// </summary>
	private int illusionCountCreated;

	public enum ActionType
	{
		None,
		MiniGun,
		Mines,
		Spawn,
		Rocket,
		DropDroids,
		Illusions
	}

	public enum MoveState
	{
		None,
		RotatingToAngle,
		Moving,
		Jumping,
		Falling,
		Shaking,
		Deading
	}
}
