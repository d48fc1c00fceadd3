/*
 * A shielded ranged enemy whose Life setter ignores changes while it moves and accepts them while
 * it attacks. Load readies two bullets, raises the shield and polls each second until the droid is
 * on screen. OnFind then drops the shield, brakes the rolling part over waitBeforeAttacks and
 * starts either one random shot or, once OnSearch has found the target in range, a burst of
 * shootTimesCount attack cycles. After a burst it runs past the playing border, or, when attached
 * to a copter, pauses and fires another burst.
 */
using UnityEngine;

public class UnitDroid : UnitTech
{
		const int shootTimesCount = 3;
		const float randomTime = 1f;
		const float delayRandomShoot = 0.5f;
		const float randomStopBefore = 0.2f;
		const float randomStopAfter = 0.6f;

		public UnitBlasterWeapon[] bullets;
		public Detonator[] exoFlash;
		public Transform[] hands;
		public float weaponSpeed;
		int shootTimes;
		bool randomAllow = true;
		bool allowToHit;
		float fallSpeed;
		public Transform rotateTrans;
		bool copterParent;
		public UnitDroidShield shield;

		public void  SetCopterParent ()
		{
				copterParent = true;
		}

		public override void setSettings (string settingsName)
		{
				base.setSettings (settingsName);
				weaponSpeed = XMLTest.GetFloat (settingsName, "weaponSpeed");
		}
	
		public override void  Load ()
		{
				base.Load ();
				for (int i = 0; i < bullets.Length; i++) {
						// Using the droid as backSlot makes each bullet return to the droid and
						// follow it after a hit.
						bullets [i].backSlot = selfTransform;
						bullets [i].Damage = damage * 0.5f;
						bullets [i].speed = weaponSpeed;
						bullets [i].gameObject.SetActive (false);
				}
				particlesName = "vandal";
				allowToHit = false;
				shield.Init ();
				shield.Turn (true);
				ResetShoot ();	
				Invoke ("FirstAttackCheck", randomTime);
		}
	
		void  FirstAttackCheck ()
		{
				if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
						OnFind ();
				} else {
						Invoke ("FirstAttackCheck", randomTime);
				}
		}
		string aniString;
		/// <summary>
		/// With aniTime 1, this pauses the clip at 0.2 s, resumes at 0.7 s, fires at 0.8 s, pauses
		/// at 1.2 s, resumes at 1.7 s, calls BeginReSearch at 2 s and OnFind at 3 s.
		/// </summary>
		void  RandomAttack ()
		{
				bool left = Random.Range (1, 3) == 1 ? true : false;
				aniString = "shoot" + (left ? "Left" : "Right");
				animations [aniString].speed = aniSpeed;
				aniTime = animations [aniString].length / aniSpeed;
				animations.CrossFade (aniString);
				Invoke ("StopBeforeShoot", aniTime * randomStopBefore);
				Invoke ("ResumeShoot", aniTime * randomStopBefore + delayRandomShoot);
				Invoke ("Shoot" + (left ? "Right" : "Left"), aniTime * randomStopBefore + delayRandomShoot + 0.1f * aniTime);
				Invoke ("StopBeforeShoot", aniTime * randomStopAfter + 0.1f * aniTime + delayRandomShoot);
				Invoke ("ResumeShoot", aniTime * randomStopAfter + randomTime + 0.1f * aniTime);
				Invoke ("BeginReSearch", aniTime + randomTime);
				Invoke ("OnFind", aniTime + randomTime + randomTime);
		}

		void  StopBeforeShoot ()
		{
				animations [aniString].speed = 0;
		}

		void  ResumeShoot ()
		{
				animations [aniString].speed = aniSpeed;
		}
	
		public override void  OnSearch ()
		{
				if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
						// Clearing randomAllow switches later OnFind calls to the AttackStart
						// burst, and CancelInvoke first drops any pending random-attack steps.
						randomAllow = false;
						CancelInvoke ();
						OnFind ();
				}
				rotateTrans.Rotate (CurrentSpeed * 10 * Time.deltaTime, 0, 0);
		}
	
		public override void  OnRunAway ()
		{
				base.OnRunAway ();
				rotateTrans.Rotate (CurrentSpeed * 10 * Time.deltaTime, 0, 0);

		}

		public override void  OnFind ()
		{
				state = States.Attacking;
				allowToHit = true;
				shield.Turn (false);
				// accel removes the whole current speed over waitBeforeAttacks, so 20 units/s with
				// a 2 s wait brakes at 10 per second.
				float accel = CurrentSpeed / waitBeforeAttacks;
				UIAnimation.NewUpdate (this, delegate {
						return;
				}, delegate {
						// This delegate sets speed to exactly zero and realigns the rolling part
						// with the body.
						rotateTrans.rotation = selfTransform.rotation;
						CurrentSpeed = 0;
						return;
				}, delegate {
						CurrentSpeed -= accel * Time.deltaTime;
						rotateTrans.Rotate (CurrentSpeed * 10 * Time.deltaTime, 0, 0);
						return;
				}, waitBeforeAttacks);
				if (!randomAllow) {
						Invoke ("AttackStart", waitBeforeAttacks);
				} else {
						Invoke ("RandomAttack", waitBeforeAttacks);
				}
		}
		
		public override void TakeIgnite (IIgniteDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}

		public override void  Move ()
		{
				base.Move ();
				allowToHit = false;
				shield.Turn (true);
		}
	
		void  OnTriggerEnter (Collider col)
		{
				
		}
	
		void  AttackStart ()
		{
				animations ["preAttack"].speed = aniSpeed;
				aniTime = animations ["preAttack"].length / aniSpeed;
				animations.Play ("preAttack");
				Invoke ("AttackCycle", aniTime);
		}
	
		void  AttackCycle ()
		{
				animations ["attackCycle"].speed = aniSpeed;
				aniTime = animations ["attackCycle"].length / aniSpeed;
				animations.Play ("attackCycle");
				Invoke ("ShootLeft", aniTime * 0.1f);
				Invoke ("ShootRight", aniTime * randomStopAfter);
				shootTimes--;
				if (shootTimes > 0) {
						// Each cycle fires left at a tenth of the clip and right at 0.6 of it.
						// With shootTimes at 3, that makes three cycles before the burst ends.
						Invoke ("AttackCycle", aniTime);
				} else if (!copterParent) {
						Invoke ("RunAway", aniTime);
				} else {
						// A copter-mounted droid stays put: it stops at the clip end, refills
						// shootTimes two seconds later and starts a new burst after three.
						Invoke ("Stop", aniTime);
						Invoke ("ResetShoot", aniTime + 2);
						Invoke ("AttackStart", aniTime + 3);
				}
		}
	
		void  ResetShoot ()
		{
				shootTimes = shootTimesCount;
		}
	
		void  ShootLeft ()
		{
				bullets [0].transform.position = hands [0].position;
				exoFlash [0].transform.position = hands [0].TransformPoint (new Vector3 (0f, 0f, 10f));
				exoFlash [0].Explode ();
				bullets [0].ShootToTarget (target);
				SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.audioVolume);
		}
	
		void  ShootRight ()
		{
				bullets [1].transform.position = hands [1].position;
				exoFlash [1].transform.position = hands [1].TransformPoint (new Vector3 (0f, 0f, 10f));
				exoFlash [1].Explode ();
				bullets [1].ShootToTarget (target);
				SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.audioVolume);
		}
	
		void  RunAway ()
		{
				state = States.RunAway;
				// The run-away point lies 2 × zDif beyond the border z on the droid's side. With
				// border 100 and zDif 10, a droid at 80 heads to 80 and one at 120 heads to 120.
				aiScript.Find (new Vector3 (selfTransform.position.x, selfTransform.position.y,
				selfTransform.position.z <
				Level.instance.PlayingBorderLevel.z ? Level.instance.PlayingBorderLevel.z -
				Level.instance.PlayingBorderLevel.zDif * 2 : Level.instance.PlayingBorderLevel.z +
				Level.instance.PlayingBorderLevel.zDif * 2));
				Move ();
		}

		public override float Life {
				get {
						return base.Life;
				}
				set {
						// Changes are dropped unless the droid is frozen or attacking, so the
						// shield phase ignores every damage source that goes through this setter.
						if (state == States.Freeze) {
								base.Life = value;
						} else if (allowToHit) {
								base.Life = value;
						}
				}
		}
	
		protected override void  BeginReSearch ()
		{
				// Only AttackCycle lowers shootTimes, so after a random shot the droid searches
				// again. A finished burst runs away, unless the droid is copter-mounted, in which
				// case shootTimes is refilled.
				if (shootTimes > 0) {		
						base.BeginReSearch ();
				} else if (copterParent) {
						ResetShoot ();
						base.BeginReSearch ();
				} else {
						RunAway ();
				}
		}
	
		protected override void  Explosion ()
		{
				Activator.CreateObject ("blood", transform.position);
				SoundTW.CreateSound (audioClips [1], false, audioClips [1].length);
				base.Explosion ();
		}

		public override void TakeChannelDamage (IChannelDamageDealer dealer)
		{
				if (state != AiControll.States.Dead) {
						if (CheckDeath ()) {
								Explosion ();
						} else if (allowToHit) {
								CancelInvoke ();
								// Only the first tick halts braking and movement; later ticks just
								// replay the shock clip. Every tick also cancels pending Invokes,
								// so the current attack is abandoned, and recovery comes through
								// StopTakeChannelDamage.
								if (state != AiControll.States.Attacked) {
										UIAnimation.StopAllCalls (this);
										rotateTrans.rotation = selfTransform.rotation;
										Stop ();
										state = AiControll.States.Attacked;
										animations ["shock"].speed = aniSpeed;
										aniTime = animations ["shock"].length / aniSpeed;
								}
								animations.Play ("shock");
								HitLightning (dealer);
						} else {
								// Hits during the shield phase only flash the shield.
								shield.Hit ();
						}
				}
		}

		public override void StopTakeChannelDamage (IChannelDamageDealer dealer, float channelTime)
		{
				if (allowToHit) {
						state = AiControll.States.Idle;
						EndLightning (channelTime);
						Fall ();
				}
		}
		
		public override void  OnFall ()
		{
				aiScript.Engine.SimpleMove (selfTransform.TransformDirection (0, 0, -1) * fallSpeed);
		}
	
		void  Fall ()
		{
				state = States.Fall;
				// The knock-back speed stays at 50 for the whole fall, because OnFall never lowers
				// it.
				fallSpeed = 50f;
				animations ["fallBack"].speed = aniSpeed;
				aniTime = animations ["fallBack"].length / aniSpeed;
				animations.Play ("fallBack");
				Invoke ("SetIdle", aniTime);
				Invoke ("Stand", aniTime + 1f);
		}
		
		public override void TakeSplashDamage (ISplashDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}

		void  SetIdle ()
		{
				state = States.Idle;
		}
	
		public override void TakeLaser (ILaserDealer dealer)
		{
				Life -= dealer.Damage * XTime.DeltaTime;
				base.TakeLaser (dealer);
		}
	
		void  Stand ()
		{
				animations ["stand"].speed = aniSpeed;
				aniTime = animations ["stand"].length / aniSpeed;
				animations.Play ("stand");
				Invoke ("BeginReSearch", aniTime);
		}

		public override void ViewSplashExplosion ()
		{
				base.ViewSplashExplosion ();
				DetonatorForce detonatorForce = ((GameObject)Instantiate (CommonResources.instance.detonatorForce.gameObject, selfTransform.position, Quaternion.identity)).GetComponent<DetonatorForce> ();
				detonatorForce.power = forceExplosionPower;
				detonatorForce.Explode ();
				detonatorForce.GetComponent<Detonator> ().explodeOnStart = false;
		}
}
