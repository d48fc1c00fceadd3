/*
 * A machine-gun turret targets the nearest visible, on-camera enemy in range, flying ones
 * included, and deals continuous damage while aimed. Search records whether the target flies:
 * ground targets are aimed at the turret's own height, while flyers keep their height. Attack
 * turns until the turret is within 5 degrees, then enables the muzzle views, plays the shot
 * animation and sound, and spawns a hit effect for UnitVandal targets. Attacking keeps the aim,
 * moves that effect to the target and applies damage on each frame. DropTarget disables the views,
 * removes the hit effect and plays the closing sound clip.
 */
using UnityEngine;

public class TurretGun : TurretParent, IDamage, ITurretGunDamageDealer{

	ITurretGunDamageTaker gunTarget;
	public MuzzleControl weaponView;
	public MuzzleControl[] secondTypeViewWeapons;
	Animation shotAnimation;
	float _RawLerp;
	float _Lerp;
	bool flyAbleTarget;
	public TurretHitController turretHitPrefab;
	TurretHitController turretHit;
	bool turretHitBlood = false;
	
	
	#region IDamage implementation
	
	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}
	#endregion
	
	public override void Load ()
	{
		base.Load ();
		weaponView.Enable(false);
		for (int i = 0; i < secondTypeViewWeapons.Length; i++)
		{
			secondTypeViewWeapons[i].Enable(false);		
		}
		
		// The shot animation comes from the view that matches currentType; StartLevel fetches it
		// again so that it follows the current view.
		shotAnimation =  views[(int)currentType].GetComponent<Animation>();
		shotAnimation.Stop();
	}
	
	public override void StartLevel ()
	{
		base.StartLevel ();
		shotAnimation = views[(int)currentType].GetComponent<Animation>();
		shotAnimation.Stop();
	}
	
	public override void Search ()
	{
		float dis, min = 10000;
		foreach(GameObject unit in SceneTag.FindActiveAiController())
		{
			if (AiControll.IsSeeByMainCamera(unit.transform.position))
			{
				dis = Vector3.Distance(unit.transform.position, selfTransform.position);
				if (dis < range && dis < min)
				{
					AiControll ai = unit.GetComponent<AiControll>();
					if (ai != null && ai.IsVisible)
					if (ai is ITurretGunDamageTaker)
					{
						min = dis;
						targetAi = ai;
						find = true;	
					}
				}
			}
		}
		if (find)
		{
			gunTarget = (ITurretGunDamageTaker)targetAi;
			// Flying targets keep their height when aimed at; ground targets are flattened to the
			// turret's height.
			flyAbleTarget = targetAi.GetComponent<AiControll>().flyable;
			OnFind();
			find = false;
		}
	}
	public override void OnFind ()
	{
		state = State.Attack;
	}
	
	public override void Attack ()
	{
		if (targetAi != null) 
		{
			if (targetAi.gameObject != null)
			{
				target = targetAi.transform.position;
				if (!flyAbleTarget)
				{
					target = new Vector3(target.x, selfTransform.position.y, target.z);
				}
				float dis = Vector3.Distance(selfTransform.position, target);

				if (dis <= range)
				{
					Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
				
					_RawLerp += Time.deltaTime * rotationSpeed;
					_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
					selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);
					// Firing starts only once the turret is within 5 degrees of the target.
					if (Quaternion.Angle(selfTransform.rotation, to) < 5)
					{
						state = State.Attacking;
						WeaponEnable(true);
						SetShootAt(target);
						shotAnimation.Play("shot");

						// A hit effect is spawned only for UnitVandal targets, and turretHitBlood
						// marks that one exists.
						if (targetAi is UnitVandal)
						{
							turretHit = ((GameObject)Instantiate(turretHitPrefab.gameObject)).GetComponent<TurretHitController>();
							turretHit.transform.position = target;
							turretHit.Hit(selfTransform.position);
							turretHitBlood = true;
						}
						
						if (SoundTW.Enable)
						{
							audioSource = SoundTW.CreateSound(audioClips[0], true);
							audioSource.SetVolume(audioVolume);
						}
					}
				}
				else
				{
					state = State.Idle;
					DropTarget();
				}
			}
			else
			{
				state = State.Idle;
				DropTarget();
				
			}
		}
		else
		{
			state = State.Idle;
			DropTarget();
		}
	}

	public override void Attacking ()
	{
		if (targetAi != null)
		{
			if (targetAi.IsLive)
			{
				if (targetAi.gameObject != null)
				{
					target = targetAi.transform.position;
					// The muzzles aim at the real position before the point is flattened for
					// turning and the range check.
					SetShootAt(target);
					
					if (!flyAbleTarget)
					{
						target = new Vector3(target.x, selfTransform.position.y, target.z);
					}
					float dis = Vector3.Distance(selfTransform.position, target);
				
					if (dis <= range)
					{
						Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
					
						_RawLerp += Time.deltaTime * rotationSpeed;
						_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
						selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);
						
						if (turretHitBlood)
						{
							turretHit.transform.position = target;
							turretHit.Hit(selfTransform.position);
						}
						MakeTurretGunDamage(gunTarget);
					}
					else
					{
						state = State.Idle;
						DropTarget();
					}
				
				}
				else
				{
					state = State.Idle;
					DropTarget();
				}
			}
			else
			{
				state = State.Idle;
				DropTarget();
			}
		}
		else
		{
			state = State.Idle;
			DropTarget();
		}
	}

	public override void DropTarget ()
	{
		gunTarget = null;
		WeaponEnable(false);
		shotAnimation.Stop();
		if (turretHitBlood)
		{
			turretHit.Destroy();
			turretHit = null;
			turretHitBlood = false;
		}
		turretHitBlood = false;
		base.DropTarget ();
		_Lerp = 0;
		_RawLerp = 0;
		if (SoundTW.Enable)
		if (audioSource != null)
		{
			// Instead of cutting the sound, the turret hands clip 1 to PlayAndDestroy.
			audioSource.PlayAndDestroy(audioClips[1], false, audioClips[1].length);
		}
	}
	
	void WeaponEnable(bool able)
	{
		// Type 0 and type Three use the single weaponView; every other type uses all of
		// secondTypeViewWeapons.
		if ((int)currentType == 0 || currentType == ViewType.Three)
		{
			weaponView.Enable(able);
		}
		else
		{
			for (int i = 0; i < secondTypeViewWeapons.Length; i++)
			{
				secondTypeViewWeapons[i].Enable(able);		
			}
		}
	}
	
	void SetShootAt(Vector3 toTarget)
	{
		if ((int)currentType == 0 || currentType == ViewType.Three)
		{
			weaponView.SetShootAt(toTarget);
		}
		else
		{
			for (int i = 0; i < secondTypeViewWeapons.Length; i++)
			{
				secondTypeViewWeapons[i].SetShootAt(toTarget);
			}
		}
	}
	
	
	public void MakeTurretGunDamage(ITurretGunDamageTaker taker)
	{
		// Damage and energy are per-second rates scaled by XTime.DeltaTime; damage 30 over a 0.02
		// step takes 0.6 life.
		taker.Life -= Damage * XTime.DeltaTime;
		energy -= energyCost * XTime.DeltaTime;
		taker.TakeTurretGunDamage(this);
		// A killed target is dropped at once instead of waiting for the next Attacking check.
		if (taker.Life <= 0)
		{
			DropTarget();
		}
	}

	public float BackForce {
		get {
			// A constant 50, independent of damage or target.
			return 50;
		}
	}
	
	protected override void Explosion ()
	{
		if (SoundTW.Enable)
		if (audioSource != null)
		{
			audioSource.Destroy();
		}
		base.Explosion ();
	}
}
