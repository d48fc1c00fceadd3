/*
 * A melee enemy that attacks in repeating, animation-timed rounds. Each engagement opens with a
 * forward jump attack, followed by random strikes. Each Attack queues its hits, a Stop and the
 * next Attack, so the loop runs until CancelInvoke in TakeChannelDamage breaks it. When channel
 * damage ends, the unit is knocked back at a speed derived from the channel time, lands, stands
 * and searches again. attack4made is reset at that point, so the jump attack comes first again.
 */
using UnityEngine;

public class UnitCyborg : UnitTech
{
		string attackName;
		float fallSpeed;
		float minusFallSpeed;
		public GameObject effectHitPrefab;
		public GameObject effectSplashPrefab;
		bool attack4made;
		bool jumpForward;
		[HideInInspector]
		public float attackAniSpeed;
		/// <summary>
		/// Multiplies forward speed in OnAttacking while the jump attack plays.
		/// </summary>
		float jumpSpeedKoef = 1.5f;
		float dist = 15f;
		bool effectCreateLeft;
		protected bool channelDamageStop;
	
		public override void Load ()
		{
				base.Load ();
				particlesName = "cyborg";
				fall_distance_multiplier = 0.3f;
		}

		public override void setSettings (string settingsName)
		{
				base.setSettings (settingsName);
				attackAniSpeed = XMLTest.GetFloat (settingsName, "AttackAniSpeed");
		}
	
		public override void  OnFind ()
		{
				base.OnFind ();
				Attack ();
		}
	
		public override void  OnSearch ()
		{
				if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
						OnFind ();
				}
		}

		public override void OnAttacking ()
		{
				base.OnAttacking ();
				// jumpForward is set when attack4 starts and cleared when the next regular attack
				// starts, so the unit keeps moving forward through attack4 and the wait after it.
				if (jumpForward) {
						controller.SimpleMove (selfTransform.TransformDirection (0, 0, 1) * speed * jumpSpeedKoef);
				}
		}
	
		void  Attack ()
		{
				if (attack4made) {
						jumpForward = false;
						int attackindex = Random.Range (1, 4);
						attackName = "attack" + attackindex;
						animations [attackName].speed = attackAniSpeed;
						aniTime = animations [attackName].length / attackAniSpeed;
						animations.CrossFade (attackName);
						switch (attackindex) {
						case 1:
								Invoke ("DoDamage", aniTime * 0.9f);
								Invoke ("DoDamage", aniTime * 0.9f);
								Invoke ("Stop", aniTime);
								Invoke ("Attack", aniTime + waitBeforeAttacks);
								break;
						case 2:
								Invoke ("DoDamage", 0.45f * aniTime);
								Invoke ("DoDamage", aniTime * 0.9f);
								Invoke ("Stop", aniTime);
								Invoke ("Attack", aniTime + waitBeforeAttacks);
								break;
						case 3:
								// Attack 3 loops its clip three times with two hits per pass. With
								// aniTime 1 and waitBeforeAttacks 2, hits land at 0.45, 0.9, 1.45,
								// 1.9, 2.45 and 2.9 s, Stop runs at 3 s and the next Attack at 5
								// s.
								for (int i=0; i<3; i++) {
										Invoke ("DoDamage", 0.45f * aniTime + i * aniTime);
										Invoke ("DoDamage", aniTime * 0.9f + i * aniTime);
								}
								Invoke ("Stop", aniTime * 3);
								Invoke ("Attack", aniTime * 3 + waitBeforeAttacks);
								break;
						}
				} else {
						attackName = "attack4";
						animations [attackName].speed = attackAniSpeed;
						aniTime = animations [attackName].length / attackAniSpeed;
						animations.CrossFade (attackName);
						Invoke ("DoDamage", aniTime * 0.9f);
						Invoke ("DoDamage", aniTime * 0.9f);
						Invoke ("Stop", aniTime);
						Invoke ("Attack", aniTime + waitBeforeAttacks);
						jumpForward = true;
						attack4made = true;
				}
		}

		public override void DoDamage ()
		{
				base.DoDamage ();
				SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.audioVolume);
				CreateEffect ();
		}
		
		void  CreateEffect ()
		{
				if (effectHitPrefab != null) {
						// Effects appear 30 units ahead and 15 to one side in local space. The
						// side flips only when a splash prefab exists.
						Instantiate (effectHitPrefab, selfTransform.TransformPoint (dist * (effectCreateLeft ? 1 : -1), 0f, dist * 2), selfTransform.rotation);
				}
				if (effectSplashPrefab != null) {
						Instantiate (effectSplashPrefab, selfTransform.TransformPoint (dist * (effectCreateLeft ? 1 : -1), 0f, dist * 2), selfTransform.rotation);
						effectCreateLeft = !effectCreateLeft;
				}
		}

		protected void  PlayFall ()
		{
				SoundTW.CreateSound (CommonResources.instance.effectsAudioClips [7], false, CommonResources.instance.effectsAudioClips [7].length);
				SmokeVandal smk = ((GameObject)Instantiate (CommonResources.instance.smokeVandal.gameObject)).GetComponent<SmokeVandal> ();
				smk.ShowSmoke (selfTransform, 1f);
		}

		public override void TakeChannelDamage (IChannelDamageDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				} else {
						// The first tick cancels every pending Invoke, including the attack loop,
						// and switches to the shock clip. The Attacked state keeps later ticks
						// from repeating this.
						if (state != AiControll.States.Attacked) {
								CancelInvoke ();
								aiScript.Stop ();
								state = AiControll.States.Attacked;
								animations ["shock"].speed = aniSpeed;
								animations.CrossFade ("shock");
						}
						HitLightning (dealer);
				}
		}

		public override void StopTakeChannelDamage (IChannelDamageDealer dealer, float channelTime)
		{
				if (CheckDeath ()) {
						Explosion ();
				} else {
						state = AiControll.States.Fall;
						attack4made = false;
						// Fall speed is 300 per second of channel time, capped at 500, then scaled
						// by 0.3 from Load: 1 s gives 90 and 2 s gives 150.
						float time = channelTime * 300;
						fallSpeed = time > 500 ? 500 : time;
						fallSpeed *= fall_distance_multiplier;
						animations ["fall"].speed = aniSpeed;
						aniTime = animations ["fall"].length / aniSpeed;
						animations.CrossFade ("fall");
						// Each OnFall subtracts minusFallSpeed times deltaTime, so if OnFall runs
						// every frame of the fall, the speed drops linearly to about zero after
						// aniTime.
						minusFallSpeed = fallSpeed / aniTime;
						Invoke ("CreateSparksFall", aniTime * 0.7f);
						Invoke ("StopFall", aniTime);
						// Stand starts two seconds after the fall clip ends and hands back to
						// BeginReSearch when its own clip ends.
						Invoke ("Stand", aniTime + 2);
						SoundTW.CreateSound (audioClips [1], false, audioClips [1].length, AiControll.audioVolume);
						channelDamageStop = true;
						EndLightning (channelTime);
				}
		}

		void  CreateSparksFall ()
		{
				Instantiate (effectHitPrefab, new Vector3 (selfTransform.position.x, 1f, selfTransform.TransformPoint (0, 0, -20f).z), Quaternion.Euler (selfTransform.rotation.eulerAngles.x, 180 - selfTransform.rotation.eulerAngles.y, selfTransform.rotation.eulerAngles.z));
		}
		void  StopFall ()
		{
				state = AiControll.States.Idle;
				if (channelDamageStop) {
						channelDamageStop = false;
						PlayFall ();
				}
		}
	
		void  Stand ()
		{
				animations ["stand"].speed = aniSpeed;
				aniTime = animations ["stand"].length / aniSpeed;
				animations.Play ("stand");
				Invoke ("BeginReSearch", aniTime);
		}
	
		public override void  OnFall ()
		{
				aiScript.Engine.SimpleMove (selfTransform.TransformDirection (0, 0, -1) * fallSpeed);
				fallSpeed -= minusFallSpeed * Time.deltaTime;
		}

		protected override void  Explosion ()
		{
				base.Explosion ();
				AudioClip clip = audioClips [Random.Range (2, 5)];
				SoundTW.CreateSound (clip, false, clip.length, AiControll.AudioVolume);
		}
}
