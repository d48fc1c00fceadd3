/*
 * A shell that flies straight along its z axis to the tesla wall at its own x. On arrival it
 * damages the tesla found there, spawns sparks and destroys itself.
 */
using UnityEngine;

public class UnitSiegeShot : DamageParent, IDamage,IDamageDealer {
	public GameObject iskres;
	protected float time;
	public float speed;
	public IDamageTaker taker;
	public Vector3 Position {
		get {
			return transform.position;
		}
	}
	public float Damage {
		get {
			return damage;
		}set {
			damage = value;
		}
	}
	public void MakeDamage(IDamageTaker taker) {
		taker.Life -= Damage;
		taker.TakeDamage(this);
	}

	public override void ShootToTarget (Vector3 trgt)
	{
		gameObject.SetActive (true);
		// Flight time is the z distance divided by speed, so 500 units at speed 500 takes 1 s,
		// matching the forward motion in Update.
		target = new Vector3 (selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX (selfTransform.position.x));
		selfTransform.LookAt (target);
		time = Mathf.Abs (target.z - selfTransform.position.z) / speed;
		Invoke ("DoDamage", time);
	}

	void Update() {
		selfTransform.Translate(0f, 0f, speed * Time.deltaTime);	
	}
	public ParticleSystem[] trails;
	public override void DoDamage ()
	{
		taker = AiControll.FindTesla (selfTransform.position.x);
		this.MakeDamage (taker);
		SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.AudioVolume);
		Instantiate (iskres, selfTransform.position, Quaternion.identity);

		// The trails are detached and destroyed a second later, so they outlive the shell.
		for(int i = 0; i < trails.Length; i++) {
			trails[i].transform.parent = null;
			Destroy(trails[i].gameObject, 1f);
		}
		Destroy(gameObject);
	}
}
