/*
 * A flying variant that moves along z toward the Tesla's z plane by lerping toward moveTo, and
 * switches to attacking once it is within distanceAttack on z. Stop either sends it 20 units
 * further forward or holds it in place, and OnIdle keeps it moving until it is within 15 of
 * moveTo. Freezing kills it outright, and lethal damage plays the death animation instead of
 * exploding.
 */
using UnityEngine;

public class UnitTechFly : UnitTech {
	protected Vector3 moveTo;

	public UnitTechFly() : base() {
	}

	public override void Load() {
		base.Load();
		flyable = true;
		SetShots(false);
	}

	public override void TargetTesla() {
		tesla = FindTesla(selfTransform.position.x);
		// Keeps its own x and y, so the flight runs straight along z.
		target = new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z);
		moveTo = target;
		selfTransform.LookAt(target);
	}

	public override void OnSearch() {
		if (Mathf.Abs(selfTransform.position.z - target.z) < distanceAttack) {
			OnFind();
		} else {
			Moving();
		}
	}

	protected virtual void Moving() {
		// Each frame covers a fraction of the remaining distance, so the unit slows as it nears:
		// at CurrentSpeed 2 and 0.016 s per frame, about 3% of the gap.
		selfTransform.position = Vector3.Lerp(selfTransform.position, moveTo, CurrentSpeed * Time.deltaTime);
	}

	public override void OnIdle() {
		Moving();
		if (Mathf.Abs(selfTransform.position.z - moveTo.z) < 15) {
			OnFind();
		}
	}

	public override void Stop() {
		state = States.Idle;
		animations["idle"].speed = aniSpeed;
		animations.CrossFade("idle");
		if (selfTransform.position.z - TeslaScript.instance.transform.position.z > distanceAttack) {
			// Still beyond attack range, so it keeps drifting 20 units along its local forward
			// axis.
			moveTo = selfTransform.TransformPoint(0f, 0f, 20f);
		} else {
			moveTo = selfTransform.position;
		}
	}

	protected override void BeginReSearch() {
		state = States.Searching;
		Move();
		moveTo = target;
	}

	public override void OnFind() {
		CurrentSpeed = 0f;
		state = States.Attacking;
	}

	public override void Froze(float time) {
		GameObject iceEffect = (GameObject)Instantiate(CommonResources.instance.ice);
		iceEffect.transform.position = selfTransform.position;
		iceEffect.transform.localScale = Vector3.one * (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);
		iceEffect.GetComponentInChildren<Animation>()["ice"].speed = 5f;
		ragdoll.SetActive(true);
		ragdoll.transform.parent = null;
		iceEffect.transform.parent = ragdoll.transform;

		// Spawns ice on the detached ragdoll, then dies at once; UnFroze therefore does nothing.
		Death();
	}

	public override void UnFroze() {
	}

	public override void TakeDamage(IDamageDealer dealer) {
		if (CheckDeath()) {
			DieAnimation();
		}
	}
	
	public override void TakeChannelDamage(IChannelDamageDealer dealer) {
		if (CheckDeath()) {
			DieAnimation();
		} else {
			// Unlike the base class, no lightning visual is shown here.
			TakeCharge();
		}
	}

	public override void TakeSplashDamage(ISplashDealer dealer) {
		if (CheckDeath()) {
			DieAnimation();
		}
	}
}
