/*
 * An enemy that explodes instead of attacking. Reaching its target triggers DoDamage and a blast,
 * and each damage handler explodes it as soon as CheckDeath reports death. Explosion spawns
 * delayed splash damage plus a visual and a sound, and a self-detonation earns no points through
 * AddPoints.
 */
using UnityEngine;

public class UnitBochka:UnitVandal
{
		[HideInInspector]
		public float explosionDamage;
		[HideInInspector]
		public float radiusExplosion;
		bool playShock;
		bool suicide;
	
		public override void OnFind ()
		{
				DoDamage ();
		}
	
		public override void DoDamage ()
		{
				base.DoDamage ();
				// Set before Explosion so that AddPoints awards nothing for this self-detonation.
				suicide = true;
				Explosion ();
		}

		public override void TakeSplashDamage (ISplashDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}
	
		protected override void  AddPoints ()
		{
				if (!suicide) {
						base.AddPoints ();
				}
		}
	
		public override void TakeIgnite (IIgniteDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}

		/// <summary>
		/// These handlers subtract no life themselves. UnitBlasterWeapon.MakeDamage, for one,
		/// lowers Life before calling TakeDamage, so only the death check is left here.
		/// </summary>
		public override void TakeDamage (IDamageDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}

		public override void TakeChannelDamage (IChannelDamageDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				} else {
						// playShock stops the shock clip from restarting on each channel tick.
						// StopTakeChannelDamage clears it and returns to the run clip.
						if (!playShock) {
								animations ["runShock"].speed = aniSpeed;
								animations.Play ("runShock");
								playShock = true;
						}
						HitLightning (dealer);
				}
		}

		public override void StopTakeChannelDamage (IChannelDamageDealer dealer, float channelTime)
		{
				EndLightning (channelTime);
				if (playShock) {
						playShock = false;
						animations ["run"].speed = aniSpeed;
						animations.Play ("run");
				}
		}

		public override void TakeLaser (ILaserDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}
	
		public override void TakeImpulse (ITurretImpulseDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}
	
		public override void TakeTurretGunDamage (ITurretGunDamageDealer dealer)
		{
				if (CheckDeath ()) {
						Explosion ();
				}
		}
	
		public override void TakeForce (IForceDealer dealer)
		{
				// Runs once, because disabling the component makes later calls skip this block.
				// The unit is frozen, untagged and marked not alive without exploding.
				if (enabled) {
						Stop ();
						enabled = false;
						AniSpeed = 0;
						tag = "Untagged";
						isAlive = false;
				}
		}

		/// <summary>
		/// These empty overrides make quake start and end do nothing for this unit; only
		/// TakeQuakeDamage reacts.
		/// </summary>
		public override void TakeBeginEarthQuake (IEarthQuakeDealer dealer)
		{
		}

		public override void TakeEndEarthQuake (IEarthQuakeDealer dealer)
		{
		}

		public override void TakeQuakeDamage (IEarthQuakeDealer dealer)
		{
				// Quake damage is taken tenfold, so a dealer Damage of 3 removes 30 life.
				Life -= dealer.Damage*10;
				if (CheckDeath ()) {
						Explosion ();
				}
		}
	
		protected override void  Explosion ()
		{
				Debug.Log (" Life = " + life + " is Alive" + isAlive);
				base.Explosion ();		
				GameObject expGo = (GameObject)Instantiate (CommonResources.instance.GetRandomSplash ().gameObject);
				SplashDamage splash = expGo.GetComponent<SplashDamage> ();
				splash.explosionPreFab = viewSplashes [0];
				splash.SetScale (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
				splash.DoDamageDelayed (explosionDamage, radiusExplosion, selfTransform.position, 0.3f, this);
				Instantiate (viewSplashes [1], selfTransform.position, Quaternion.identity);
				SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.audioVolume);
		}
	
		public override void  setSettings (string settingsName)
		{
				base.setSettings (settingsName);
				explosionDamage = XMLTest.GetFloat (settingsName, "explosionDamage");
				radiusExplosion = XMLTest.GetFloat (settingsName, "radiusExplosion");
		}

		public override void TakeToxicDamage (IToxicDealer dealer)
		{
				base.TakeToxicDamage (dealer);
		}
}
