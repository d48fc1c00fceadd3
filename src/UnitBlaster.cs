/*
 * Drives a ranged enemy that halts, faces along the lane and fires two bolts, with the shots timed
 * against animation clips through Unity Invoke calls. Load queues the first OnFind. OnSearch
 * brings it forward once the target is within distanceAttack on z. OnFind runs AttackAni, whose
 * shots end in BeginReSearch, and BeginReSearch queues the next OnFind, so attacks repeat. Fall
 * and StandUp interrupt this loop with a knock-down, and Explosion adds delayed area damage on
 * death.
 */
using UnityEngine;

public class UnitBlaster : UnitVandal
{
		/// <summary>
		/// Index 0 is the left side and index 1 the right in both arrays, and Load, ShootLeft and
		/// ShootRight read both slots, so each array needs at least two entries.
		/// </summary>
		public UnitBlasterWeapon[] weapons;
		public GunFire[] gunFires;
		public FlashSpot flashSpot;
		/// <summary>
		/// Int Random.Range excludes its upper bound, so Range(1, 2) always yields 1 and one cycle
		/// of shots is scheduled.
		/// </summary>
		int shotsCount;
		public GameObject effectHitPrefab;
		public float weaponSpeed;
	
		[HideInInspector]
		public float explosionDamage;
		[HideInInspector]
		public float radiusExplosion;

		public override void  setSettings (string settingsName)
		{
				base.setSettings (settingsName);		
				weaponSpeed = XMLTest.GetFloat (settingsName, "weaponSpeed");
				explosionDamage = XMLTest.GetFloat (settingsName, "explosionDamage");
				radiusExplosion = XMLTest.GetFloat (settingsName, "radiusExplosion");
		}

		public override void  OnFind ()
		{
				Stop ();
				// Keeps its own x and height and takes only the target's z, so it faces straight
				// along the lane.
				aiScript.SetLookAt (new Vector3 (selfTransform.position.x, selfTransform.position.y, target.z));
				AttackAni ();
		}

		public override void  Load ()
		{
				base.Load ();
				weapons [0].gameObject.SetActive (false);
				weapons [1].gameObject.SetActive (false);
				weapons [0].speed = weaponSpeed;
				weapons [1].speed = weaponSpeed;
				gunFires [0].OneShot = true;
				gunFires [1].OneShot = true;
				flashSpot.SetVisible (false);
				Invoke ("OnFind", 5 * waitBeforeAttacks);
		}
	
		public override void  OnSearch ()
		{
				if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
						// Cancelling first leaves a single pending OnFind. If OnSearch runs again
						// while in range, the attack is pushed back by waitBeforeAttacks again.
						CancelInvoke ("OnFind");
						Stop ();
						Invoke ("OnFind", waitBeforeAttacks);
				}
		}
	
		protected override void  AttackAni ()
		{
				if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			
						// Int Range(1, 3) picks 1 or 2. Attack 1 fires each side separately, and
						// attack 2 plays a pre-attack clip and then fires both sides at once.
						attackNumber = Random.Range (1, 3);
			
						switch (attackNumber) {
						case 1:
								shotsCount = Random.Range (1, 2);
								animations ["attack" + attackNumber].speed = aniSpeed;
								aniTime = animations ["attack" + attackNumber].length / aniSpeed;
								animations.CrossFade ("attack" + attackNumber);
								for (int i=0; i<shotsCount; i++) {
										// With aniTime 2, the left bolt and its flash fire at 0.6
										// s, the right pair at 1.64 s, and BeginReSearch follows
										// at 2 s.
										Invoke ("ShootLeft", aniTime * 0.3f + i * aniTime);
										Invoke ("ShootLight", aniTime * 0.3f + i * aniTime);            
                    
										Invoke ("ShootRight", aniTime * 0.82f + i * aniTime);
										Invoke ("ShootLight", aniTime * 0.82f + i * aniTime);
								}
								Invoke ("BeginReSearch", aniTime * shotsCount);
								break;
						case 2:
								animations ["preAttack" + attackNumber].speed = aniSpeed;
								aniTime = animations ["preAttack" + attackNumber].length / aniSpeed;
								animations.CrossFade ("preAttack" + attackNumber);
								Invoke ("StartAttack", aniTime);
								break;
						}
				} else {
						BeginReSearch ();
				}
		}

		void  StartAttack ()
		{
				animations ["attack" + attackNumber].speed = aniSpeed;
				aniTime = animations ["attack" + attackNumber].length / aniSpeed;
				animations.CrossFade ("attack" + attackNumber);
				shotsCount = Random.Range (1, 2);
				for (int i=0; i<shotsCount; i++) {
						// Both bolts and the flash fire at a fifth of the attack clip, which with
						// aniTime 1.5 is 0.3 s after StartAttack.
						Invoke ("ShootBoth", aniTime * 0.2f + aniTime * i);
						Invoke ("ShootLight", aniTime * 0.2f + aniTime * i);
				}
				Invoke ("BeginReSearch", aniTime * shotsCount);
		}
	
		public override void  StandUp ()
		{
				if (needStandUp) {
						state = States.Idle;
						string ani = "standUp" + fallType + "1";
						animations [ani].speed = aniSpeed;
						aniTime = animations [ani].length / aniSpeed;
						animations.CrossFade (ani);
						Invoke ("BeginReSearch", aniTime);
				} else {
						BeginReSearch ();
				}
		}
	
		protected override void  BeginReSearch ()
		{
				base.BeginReSearch ();
				// Every path that ends here queues another OnFind, including StandUp after a fall,
				// so the unit resumes attacking without waiting for OnSearch.
				Invoke ("OnFind", waitBeforeAttacks);
		}
	
		protected override void  FallAnimationStart ()
		{
				string ani = "fall" + fallType + "1";
				animations [ani].speed = aniSpeed;
				aniTime = animations [ani].length / aniSpeed;
				animations.CrossFade (ani);
				needStandUp = true;
		}
	
		public override void  Fall ()
		{
				FallAnimationStart ();

				if (channelDamageStop) {
						Invoke ("PlayFall", aniTime);
						channelDamageStop = false;
				}

				// A fall during a quake schedules no sparks, idle or stand-up here and only zeroes
				// fallSpeed.
				if (state != AiControll.States.Quakeed) {
						Invoke ("CreateSparksFall", aniTime * 0.7f);
						Invoke ("SetIdle", aniTime);
						// needStandUp was just set by FallAnimationStart, so this mainly tests
						// callHelper. On a coin flip, a visible unit calls for help once;
						// otherwise it stands up a second after the fall clip. Once help was
						// called, it stands up only if helper is null.
						if (!callHelper && needStandUp) {
								if (Random.Range (0, 2) == 0) {
										if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
												Invoke ("CallHelp", aniTime + 1f);
												callHelper = true;
										} else {
												Invoke ("StandUp", aniTime + 1f);
										}
								} else {
										Invoke ("StandUp", aniTime + 1f);
								}
						} else if (helper == null) {
								Invoke ("StandUp", aniTime + 1f);
						}
				} else {
						fallSpeed = 0;
				}
				state = AiControll.States.Fall;
		}

		void  CreateSparksFall ()
		{
				// Sparks spawn at the unit's x, at height 1, and at the z of a point 20 units
				// behind it. A backward fall mirrors the yaw to 180 minus y.
				Instantiate (effectHitPrefab, new Vector3 (selfTransform.position.x, 1f, selfTransform.TransformPoint (0, 0, -20f).z), Quaternion.Euler (selfTransform.rotation.eulerAngles.x, fallType == UnitVandal.FallTo.Back ? 180 - selfTransform.rotation.eulerAngles.y : selfTransform.rotation.eulerAngles.y, selfTransform.rotation.eulerAngles.z));
		}
	
		void  ShootLeft ()
		{
				weapons [0].transform.position = weapons [0].backSlot.position;
				weapons [0].ShootToTarget (target);
				weapons [0].taker = tesla;
				weapons [0].Damage = damage;
				gunFires [0].Begin ();
				SoundTW.CreateSound (audioClips [Random.Range (0, 2)], false, .5f, AiControll.audioVolume);
		}
	
		void  ShootRight ()
		{
				weapons [1].transform.position = weapons [1].backSlot.position;
				weapons [1].ShootToTarget (target);
				weapons [1].taker = tesla;
				weapons [1].Damage = damage;
				gunFires [1].Begin ();
				SoundTW.CreateSound (audioClips [Random.Range (0, 2)], false, .5f, AiControll.audioVolume);
		}
	
		void  ShootBoth ()
		{
				ShootLeft ();
				ShootRight ();
		}
	
		void  ShootLight ()
		{
				flashSpot.Show (new Color (1f, 0.5f, 1f));
		}

		protected override void  Explosion ()
		{
				base.Explosion ();
				// The spawned SplashDamage applies explosionDamage within radiusExplosion around
				// the unit after 0.3 s, using a random visual and a scale chosen by screen shape.
				GameObject expGo = (GameObject)Instantiate (CommonResources.instance.GetRandomSplash ().gameObject);
				SplashDamage splash = expGo.GetComponent<SplashDamage> ();
				splash.explosionPreFab = viewSplashes [Random.Range (0, viewSplashes.Length)];
				splash.SetScale (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
				splash.DoDamageDelayed (explosionDamage, radiusExplosion, selfTransform.position, 0.3f, this);
		
				AudioClip clip = audioClips [Random.Range (2, 5)];
				SoundTW.CreateSound (clip, false, clip.length, AiControll.AudioVolume);
		}
}
