/*
 * Runs a tank unit that drives straight toward the tesla's z, turns its turret toward the tesla
 * and fires a random volley of 2 to 5 shots. OnFind sets the aim, and OnAttacking turns the turret
 * until it is within one degree of that aim. Attack then fires and recoils the turret through
 * OnAttacked, rescheduling itself until the volley is spent. BeginReSearch refills the volley and
 * schedules another OnFind. When the tank explodes it may release a pilot unit.
 */
using UnityEngine;

public class UnitTank : UnitTech {
	public float turretRotationSpeed;
	public float turretSpeed;
	int turretMove;
	int countOfShots;
	Transform turret;
	Vector3 turretStart;
	Quaternion lookTo;
	public GameObject smokePreFab;
	public UnitVandal pilot;

	public override void Load ()
	{
		base.Load ();
		// The animated child serves as the turret; it is both rotated for aiming and moved for
		// recoil.
		turret = animations.transform;
		// The integer Range excludes 6, giving 2 to 5 shots.
		countOfShots = UnityEngine.Random.Range (2, 6);
		Invoke ("OnFind", waitBeforeAttacks*2);
		particlesName = "tank";
		pilot.gameObject.SetActive (false);
	}
	public override void OnFind ()
	{
		if (AiControll.IsSeeByMainCamera (selfTransform.position)) {
			base.OnFind ();
			// The aim is taken once per OnFind from the tesla position relative to the turret.
			lookTo = Quaternion.LookRotation(turret.TransformDirection(turret.InverseTransformPoint(TeslaScript.instance.transform.position)));
		} else {
			BeginReSearch ();
		}
	}

	public override void TargetTesla ()
	{
		tesla = TeslaScript.instance;
		// The target keeps the tank's x and y, so the tank drives straight along z.
		target = new Vector3 (selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z);
		aiScript.Find (target);
	}
	public override void OnSearch ()
	{
		if (Mathf.Abs (selfTransform.position.z - target.z) < distanceAttack) {
			CancelInvoke("OnFind");
			OnFind ();		
		}
	}

	public override void OnAttacking ()
	{
		turret.rotation = Quaternion.Lerp (turret.rotation, lookTo, turretRotationSpeed * Time.deltaTime);
		// Within one degree the shot fires, and the state change stops further turning.
		if (Quaternion.Angle (turret.rotation, this.lookTo) < 1) {
			Attack ();
			state = States.Attacked;
		}
	}

	public override void OnAttacked ()
	{
		turret.Translate (0, 0, turretMove * Time.deltaTime * turretSpeed);
	}

	public override void DoDamage ()
	{
		SplashDamage splash = (Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
		splash.NeedMark = false;
		// The splash lands 90% of the way from the tank to the tesla in x and z, so a tank at (50,
		// 100) and a tesla at (0, 0) give (5, 10), with radius 50.
		splash.DoDamage(Damage, 50, new Vector3(selfTransform.position.x*0.1f + TeslaScript.instance.transform.position.x*0.9f, selfTransform.position.y, selfTransform.position.z*0.1f + TeslaScript.instance.transform.position.z*0.9f));

		SoundTW.CreateSound (audioClips [1], false, audioClips [1].length, AiControll.audioVolume);
		base.DoDamage ();
	}

	void Attack() {
		if (countOfShots > 0) {
			Invoke ("DoDamage", 0.3f);
			SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.audioVolume);
			countOfShots--;
			animations ["attack"].speed = aniSpeed;
			aniTime = animations ["attack"].length / aniSpeed;
			SetShots (true);
			animations.CrossFade ("attack");
			// The recoil moves the turret back for the first half of the clip and forward for the
			// second half at the same speed; StopTurret then snaps it to turretStart to remove any
			// drift.
			turretMove = -1;
			turretStart = turret.position;
			Invoke ("SetTurretForward", aniTime * 0.5f);
			Invoke ("StopTurret", aniTime);
			// The next shot comes after the clip plus a random delay between waitBeforeAttacks and
			// waitBeforeAttacks + 1.
			Invoke ("Attack", aniTime + UnityEngine.Random.Range (waitBeforeAttacks, waitBeforeAttacks+1));
			GameObject preFx = (GameObject)Instantiate (smokePreFab);
			preFx.transform.position = gunControls [0].transform.position;
			preFx.transform.rotation = turret.transform.rotation;
			preFx.GetComponent<iskresNew> ().OneShot ();
		} else {
			BeginReSearch ();
		}

	}

	protected override void SetShots (bool val)
	{
		for (int i = 0; i < gunControls.Length; i++) {
			if (val) {
				gunControls [i].Enable (true);
				gunControls [i].SetShootAt (new Vector3 (TeslaScript.instance.transform.position.x, selfTransform.position.y, target.z));
			} else {
				gunControls [i].Enable (false);
			}
		}
		EffectShot = val;
	}

	void SetTurretForward() {
		turretMove = 1;
	}
	void StopTurret() {
		turretMove = 0;
		turret.position = turretStart;
	}

	protected override void BeginReSearch ()
	{
		base.BeginReSearch ();
		countOfShots = UnityEngine.Random.Range (2, 6);
		Invoke ("OnFind", waitBeforeAttacks);
	}

	protected override void Explosion ()
	{
		// Half of the explosions release the pilot, which is detached and placed 20 units back
		// along its own z.
		if (pilot != null && UnityEngine.Random.Range (0, 2) == 0) {
			pilot.gameObject.SetActive (true);
			pilot.transform.parent = null;
			pilot.transform.position = pilot.transform.TransformPoint (0, 0, -20);
			pilot.ragdoll.SetActive (false);
			UIAnimation.MakeCallEachFrame (pilot, ()=> {
				pilot.Fall(UnitVandal.FallTo.Back, 0, 100);
			});
		}
		base.Explosion ();
		// The integer Range picks clip 2, 3 or 4.
		AudioClip sound = audioClips [UnityEngine.Random.Range (2, 5)];
		SoundTW.CreateSound (sound, false, sound.length, AiControll.AudioVolume);
	}
	public override void ViewSplashExplosion ()
	{
		SplashDamage splash = (Instantiate(CommonResources.instance.GetRandomSplash().gameObject) as GameObject).GetComponent<SplashDamage>();
		if (viewSplashes.Length > 0) {
			// With one view splash, that splash is always used and scaled for the screen; with two
			// or more, the first or second is picked half the time each, and only the first is
			// scaled.
			if (viewSplashes.Length < 2 || UnityEngine.Random.Range (0, 2) > 0) {
				splash.explosionPreFab = viewSplashes[0];
				splash.SetScale (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
			}else {
				splash.explosionPreFab = viewSplashes[1];
			}
		}
		splash.DoDamageDelayed (explosionDamage, radiusExplosion, selfTransform.position, CommonResources.instance.DoDamageDelay, this);
		splash.transform.position = selfTransform.position;
	}

	public override void setSettings (string settingsName)
	{
		base.setSettings (settingsName);
		turretRotationSpeed= XMLTest.GetFloat (settingsName, "TurretRotationSpeed");
		turretSpeed = XMLTest.GetFloat (settingsName, "TurretSpeed");
		pilot.needScale = false;
		// The pilot takes its settings from "stickVandal" with scaling turned off.
		pilot.setSettings ("stickVandal");
	}

	protected override void ChargeTaken ()
	{
		base.ChargeTaken ();
		// Cancels queued shots and searches, so a hit interrupts the volley.
		CancelInvoke("OnFind");
		CancelInvoke("Attack");
		CancelInvoke ("DoDamage");
	}
	protected override void DamagedTaken ()
	{
		base.DamagedTaken ();
		CancelInvoke("OnFind");
		CancelInvoke("Attack");
		CancelInvoke ("DoDamage");
	}
}
