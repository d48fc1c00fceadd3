/*
 * Runs a grenade thrower with a limited number of shots. The first throw happens from double
 * attack range and later throws from the normal range, with the single weapon object reattached to
 * the hand slot between throws. When the shots run out, the unit runs 1000 units backward instead
 * of attacking. On death, it adds a splash explosion using the configured damage and radius.
 */
using UnityEngine;

public class UnitGrenade : UnitVandal
{

	public UnitGrenadeWeapon weapon;
	public Transform slot;
	bool firstThrow;
	/// <summary>
	/// Throws remaining; setSettings overwrites this value from the settings.
	/// </summary>
	public int shots = 3;
	[HideInInspector]
	public float explosionDamage;
	[HideInInspector]
	public float radiusExplosion;

	public override void Load ()
	{
		base.Load ();
		weapon.backSlot = slot;
		weapon.launcher = this;
		weapon.time = 1f;
		firstThrow = false;
	}

	public override void OnSearch ()
	{
		// The first throw triggers at twice distanceAttack on z; later throws trigger at the plain
		// distance.
		if(Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack * (firstThrow ? 1 : 2)) {
			OnFind();
			if(!firstThrow) {
				firstThrow = true;
			}
		}
	}

	public override void OnFind ()
	{
		if (shots > 0) {
			base.OnFind ();
		} else {
			RunAway();
		}

	}

	protected override void FallAnimationStart()
	{
		needStandUp = !(fallType == UnitVandal.FallTo.Back && fallSpeed < 50f && state != AiControll.States.Quakeed);
		// Integer Random.Range(1, 3) picks clip variant 1 or 2 for a full fall; a gentle backward
		// fall uses fallBack3 at double speed.
		string aniName = needStandUp ? "fall" + fallType + Random.Range(1, 3) : "fallBack3";
		animations[aniName].speed = aniSpeed * (needStandUp ? 1f : 2f);
		aniTime = animations[aniName].length / (aniSpeed * (needStandUp ? 1f : 2f));
		fallSpeed = needStandUp ? fallSpeed : 100f;
		animations.CrossFade(aniName);
	}

	protected override void Explosion ()
	{
		base.Explosion ();
		SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
		SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
		splash.explosionPreFab = viewSplashes[0];
		splash.SetScale(TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
		splash.DoDamageDelayed(explosionDamage, radiusExplosion, selfTransform.position, 0.3f, this);
	}

	protected override void AttackAni()
	{
		// A thrown weapon stays inactive until Reload reattaches it, so an inactive weapon means
		// reload instead of throw.
		if(weapon.gameObject.activeSelf) {
			string aniName = "attack" + (firstThrow ? "1" : "2");
			animations[aniName].speed = aniSpeed;
			aniTime = animations[aniName].length / aniSpeed;
			animations.CrossFade(aniName);
			// The grenade leaves the hand at 55% of the clip, and the unit goes idle at the clip's
			// end.
			Invoke("Shoot", aniTime * 0.55f);
			Invoke("IdleAni", aniTime);
		} else { 		//Reload
			Reload();
		}
	}

	private void IdleAni()
	{
		animations["idle"].speed = aniSpeed * 0.5f;
		animations.CrossFade("idle");
		CurrentSpeed = 0f;
		aiScript.Stop();
	}

	private void Shoot()
	{
		shots--;
		weapon.damage = damage;
		weapon.ShootToTarget(target);
		weapon.taker = tesla;
	}

	public void Reload()
	{
		// With no shots left the weapon stays hidden; BeginReSearch still runs, and OnFind then
		// sends the unit away.
		if (shots > 0) {
			weapon.gameObject.SetActive(true);
			weapon.transform.position = slot.position;
			weapon.transform.parent = slot;
		}
		BeginReSearch();
	}

	private void RunAway()
	{
		// The target is a point 1000 units behind the unit. Setting runAway to -1 also reverses
		// the direction of later falls.
		target = selfTransform.TransformPoint(0f, 0f, -1000f);
		runAway = -1;
		aiScript.Find(target);
		state = AiControll.States.RunAway;
		Move();
	}

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        shots = XMLTest.GetInt(settingsName, "Shots");
        explosionDamage = XMLTest.GetFloat(settingsName, "explosionDamage");
        radiusExplosion = XMLTest.GetFloat(settingsName, "radiusExplosion");
    }
}
