/*
 * Runs a tank unit with two attack modes. Load schedules a first OnFind; if that fires before the
 * tank is within distanceAttack of its target, AttackAni plays a moving shot with two ShotMove
 * splash hits and then searches again. Once OnSearch finds the tank in range, it sets needSiege,
 * and AttackAni then deploys the tank and starts a ShootAfterSiege loop that fires UnitSiegeShot
 * shells with boosted damage. A charge or a damage hit cancels every pending attack call.
 */
using UnityEngine;

public class UnitSiegeTank : UnitTech {

	[HideInInspector]
	public float siegeDamageBonus = 4f;
	[HideInInspector]
	public float siegeShotSpeed = 500;
	bool needSiege;
	public GameObject smokePreFab;
	public GameObject splashShot;
	public UnitSiegeShot siegeShotPrefab;
	public Transform shotPosition;

	public override void Load ()
	{
		base.Load ();
		// This is the fallback attack if the tank is not yet in range; OnSearch cancels it once
		// the tank is in range.
		Invoke ("OnFind", waitBeforeAttacks * 2);
		particlesName = "tank";
	}

	public override void OnFind ()
	{
		// A tank off the main camera does not attack and searches again instead.
		if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			base.OnFind ();
			AttackAni ();
			aiScript.SetLookAt (new Vector3 (selfTransform.position.x, selfTransform.position.y, target.z));
		} else {
			BeginReSearch ();
		}

	}
	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		siegeShotSpeed = XMLTest.GetFloat (settingsName, "weaponSpeed");
		siegeDamageBonus = XMLTest.GetFloat (settingsName, "siegeBonus");
		waitBeforeAttacks = XMLTest.GetFloat (settingsName, "WaitBeforeAttack");
	}

	public override void OnSearch ()
	{
		// needSiege is never cleared here, so every later attack takes the siege path.
		if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
			CancelInvoke("OnFind");
			needSiege = true;
			OnFind ();		
		}
	}

	void AttackAni() {
		if (needSiege) {
			string aniName = "siege";
			animations[aniName].speed = aniSpeed;
			// Playback time is clip length divided by aniSpeed, so a 2 s clip at speed 2 lasts 1
			// s.
			aniTime = animations[aniName].length/aniSpeed;
			animations.Play(aniName);
			SoundTW.CreateSound (audioClips [3], false, audioClips [3].length);
			Invoke ("ShootAfterSiege", aniTime + waitBeforeAttacks / 2);
		}else {
			string aniName = "shotMove";
			animations[aniName].speed = aniSpeed;
			aniTime = animations[aniName].length/aniSpeed;
			animations.Play(aniName);
			// The two hits land at 15% and 45% of the clip; BeginReSearch follows after the clip
			// plus waitBeforeAttacks.
			Invoke ("ShotMove", aniTime * 0.15f);
			Invoke ("ShotMove", aniTime * 0.45f);
			Invoke ("BeginReSearch", aniTime+waitBeforeAttacks);
		}
	}

	public override void DoDamage ()
	{
		base.DoDamage ();
		SplashDamage splash = (Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
		splash.NeedMark = false;
		// The splash lands 90% of the way from the tank's z to the tesla's z, so tank z 100 and
		// tesla z 0 give z 10, with radius 50.
		splash.DoDamage(Damage, 50, new Vector3(selfTransform.position.x, selfTransform.position.y, selfTransform.position.z*0.1f + TeslaScript.instance.transform.position.z*0.9f));
	}

	void ShotMove() {
		SoundTW.CreateSound (audioClips [1], false, audioClips [1].length);
		DoDamage ();
		GameObject preFx = (GameObject)Instantiate (smokePreFab);
		preFx.transform.position = shotPosition.TransformPoint(5, 0, 0);
		preFx.transform.rotation = shotPosition.rotation;
		preFx.GetComponent<iskresNew> ().OneShot ();
	}

	void ShootAfterSiege() {
		string aniName = "siegeShot";
		animations[aniName].speed = aniSpeed;
		aniTime = animations[aniName].length/aniSpeed;
		animations.Play(aniName);
		Invoke ("ShootSiege", aniTime*0.5f);
		// Reschedules itself, so siege fire continues until cancelled, with a gap of the clip
		// length plus a random half to full waitBeforeAttacks.
		Invoke ("ShootAfterSiege", aniTime + UnityEngine.Random.Range (waitBeforeAttacks / 2, waitBeforeAttacks));
	}
	void ShootSiege() {
		SoundTW.CreateSound (audioClips [0], false, audioClips [0].length);
		UnitSiegeShot reference = (Instantiate(siegeShotPrefab.gameObject) as GameObject).GetComponent<UnitSiegeShot>();
		reference.transform.position = new Vector3(selfTransform.position.x, shotPosition.position.y, shotPosition.position.z);
		// Shell damage is damage times siegeDamageBonus, so 10 * 4 = 40 with the field's default
		// bonus.
		reference.Damage = damage * siegeDamageBonus;
		reference.speed = siegeShotSpeed;
		reference.ShootToTarget (new Vector3(selfTransform.position.x, shotPosition.position.y, TeslaScript.GetZWallForAxeX(shotPosition.position.x)));

		if (splashShot != null)
			Instantiate (splashShot, new Vector3 (selfTransform.position.x, shotPosition.position.y, shotPosition.position.z), splashShot.transform.rotation);
	}
	protected override void Explosion ()
	{
		base.Explosion ();
		SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
	}

	protected override void ChargeTaken ()
	{
		// Every attack step is a timed Invoke, so all of them are cancelled to break the sequence
		// after a hit.
		base.ChargeTaken ();
		CancelInvoke ("ShootSiege");
		CancelInvoke ("ShootAfterSiege");
		CancelInvoke ("BeginReSearch");
		CancelInvoke ("ShotMove");
		CancelInvoke ("OnFind");
	}
	protected override void DamagedTaken ()
	{
		base.DamagedTaken ();		
		CancelInvoke ("ShootSiege");
		CancelInvoke ("ShootAfterSiege");
		CancelInvoke ("BeginReSearch");
		CancelInvoke ("ShotMove");
		CancelInvoke ("OnFind");
	}
}
