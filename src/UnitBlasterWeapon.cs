/*
 * A single bolt that flies along z to the wall at its own x, moving forward each frame. On arrival
 * it damages whatever AiControll.FindTesla returns there, then parks on backSlot or is destroyed.
 */
using UnityEngine;

public class UnitBlasterWeapon : DamageParent,IDamage,IDamageDealer
{
	public GameObject iskres;
	public IDamageTaker taker;
	protected float time;
	public float speed;
	public Transform backSlot;
	protected bool ready=true;
	public bool Ready {
		get {
				return ready;
		}
		set {
				ready = value;
		}
	}
	public Vector3 Position {
		get{ return transform.position; }
	}

	public float Damage {
		get{ return damage;}
		set{ damage=value;}
	}

	public void  MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage;
		taker.TakeDamage (this);
	}

	public override void ShootToTarget (Vector3 trgt)
	{
		gameObject.SetActive (true);
		ready = true;
		selfTransform.parent = null;		
		target =
			new Vector3 (selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX (selfTransform.position.x));
		selfTransform.LookAt (target);
		// Flight time is z distance over speed, so 60 units at speed 120 means a hit 0.5 s after
		// firing.
		time = Mathf.Abs (target.z - selfTransform.position.z) / speed;
		Invoke ("DoDamage", time);
	}
	void Update ()
	{
		if (ready) {
				selfTransform.Translate (0f, 0f, speed * Time.deltaTime);
		}
	}

	public override void DoDamage ()
	{
		// The taker is looked up at impact, replacing any taker the shooter assigned.
		taker = AiControll.FindTesla (selfTransform.position.x);
		MakeDamage (taker);
		SoundTW.CreateSound (audioClips [0], false, audioClips [0].length, AiControll.AudioVolume);
		Instantiate (iskres, selfTransform.position, Quaternion.identity);
		ready = false;
		gameObject.SetActive (false);
		if (backSlot != null) {
				selfTransform.position = backSlot.position;
				selfTransform.parent = backSlot;
		} else
			Destroy (gameObject);
	}
}
