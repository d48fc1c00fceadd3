/*
 * A flame turret picks the nearest enemy in range that is on camera, live, grounded, visible and
 * ignitable, turns toward it, then burns it on each frame. Search hands over to OnFind, which sets
 * Attack. Attack rotates until the turret is within 5 degrees of the target, starts the particles
 * and sound, and schedules BeginDamage. Attacking keeps aiming and scales the flame to the
 * distance. Once doDamage is set, it drains target life and turret energy per XTime.DeltaTime. A
 * lost, dead or out-of-range target returns the state to Idle, and DropTarget resets the aim,
 * particles, pending damage and sound.
 */
using UnityEngine;

public class TurretFlame : TurretParent, IDamage, IIgniteDealer {

	IIgniteTaker igniteTarget;
	ParticleSystem weaponView;
	float startSpeed;
	float startRate;
	float _RawLerp;
	float _Lerp;
	bool doDamage;
	public float delay = 0.2f;
	
	#region IDamage implementation
	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}
	public void MakeIgnite (IIgniteTaker taker)
	{
		energy -= energyCost * XTime.DeltaTime;
		taker.Life -= Damage * XTime.DeltaTime;
		taker.TakeIgnite(this);
		if (taker.Life <= 0)
		{
			DropTarget();
		}
	}
	#endregion
	
	public override void Load ()
	{
		base.Load ();
		weaponView = weapon.GetComponent<ParticleSystem>();
		weaponView.Stop();
		startRate = weaponView.emissionRate;
		startSpeed = weaponView.startSpeed;
	}
	
	public override void Search ()
	{
		// min starts at 10000 and shrinks with each closer candidate, so the nearest qualifying
		// enemy wins.
		float dis, min = 10000;
		foreach(GameObject unit in SceneTag.FindActiveAiController())
		{
			if (AiControll.IsSeeByMainCamera(unit.transform.position))
			{
				dis = Vector3.Distance(unit.transform.position, selfTransform.position);
				if (dis < range && dis < min)
				{
					AiControll ai = unit.GetComponent<AiControll>();
					if (ai != null && ai.IsLive && !ai.flyable && ai.IsVisible)
					if (ai is IIgniteTaker)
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
			igniteTarget = (IIgniteTaker)targetAi;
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
			// The target point takes the turret's own height, so the turret only turns
			// horizontally.
			target = new Vector3(targetAi.transform.position.x, selfTransform.position.y, targetAi.transform.position.z);
			float dis = Vector3.Distance(selfTransform.position, target);
			
			if (dis <= range)
			{
				Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
			
				// _RawLerp grows by rotationSpeed per second and is capped at 1 for the blend, so
				// with rotationSpeed 2 the turret snaps onto the target after 0.5 s; a zero
				// deltaTime gives no turn.
				_RawLerp += Time.deltaTime * rotationSpeed;
				_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
				selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);
				if (Quaternion.Angle(selfTransform.rotation, to) < 5)
				{
					// The flame scales with distance: at 65 units the particles use their starting
					// rate and speed, at 32.5 units half of them.
					float pers = dis/ 65;
					weaponView.emissionRate = startRate * pers;
					weaponView.startSpeed = startSpeed * pers;
					weaponView.Play();
					if (SoundTW.Enable)
					{
						audioSource = SoundTW.CreateSound(audioClips[0], false);
						audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
						audioSource.SetVolume(audioVolume);
					}

					// Damage begins only after delay; DropTarget cancels this call if the target
					// goes first.
					Invoke("BeginDamage", delay);
					state = State.Attacking;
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
				target = new Vector3(targetAi.transform.position.x, selfTransform.position.y, targetAi.transform.position.z);
				float dis = Vector3.Distance(selfTransform.position, target);
				
				if (dis <= range)
				{
					Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
				
					_RawLerp += Time.deltaTime * rotationSpeed;
					_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
					selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);
					
					float pers = Vector3.Distance(selfTransform.position, target)/ 65;
						
					weaponView.emissionRate = startRate * pers;
					weaponView.startSpeed = startSpeed * pers;
					
					if (doDamage)
					{
						if (igniteTarget.IsLive)
						{
							MakeIgnite(igniteTarget);
						}
						else
						{
							state = State.Idle;
							DropTarget();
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
	void BeginDamage()
	{
		doDamage = true;
	}
	
	public override void DropTarget ()
	{
		base.DropTarget ();
		igniteTarget = null;
		CancelInvoke("BeginDamage");
		doDamage = false;
		weaponView.Stop();
		_Lerp = 0;
		_RawLerp = 0;
		if (SoundTW.Enable)
		if (audioSource != null)
		{
			audioSource.Destroy();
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
