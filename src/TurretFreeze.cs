/*
 * A freeze turret slows the nearest enemy in range that is on camera, visible, grounded and
 * freezable until it stops, then hands it to Froze. Attack aims, starts the particles, effect and
 * sound, and after delay BeginDamage records the target's starting speeds and schedules
 * FreezeComplete freezeTime seconds later. Meanwhile Attacking calls Freeze on each frame,
 * lowering speed and animation speed in a straight line so that both reach zero at that time.
 * FreezeComplete zeroes them, calls Froze and clears the target. DropTarget cancels both scheduled
 * calls.
 */
using UnityEngine;

public class TurretFreeze : TurretParent, IDamage, IFreezer {
	
	IFreezable freezeTarget;
	ParticleSystem weaponView;
	public FreezeEffect effect;
	LifeParent unitToFreeze;
	float startSpeed;
	float startRate;
	float _RawLerp;
	float _Lerp;
	bool doDamage;
	public float freezeTime;
	float stSpeed;
	float stAniSpeed;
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
	#endregion
	#region IFreezer implementation
	
	public float FreezeTime {
		get {
			return freezeTime;
		}
		set {
			freezeTime = value;
		}
	}
	
	/// <summary>
	/// Reads the target's current speeds as the starting values that Freeze counts down from.
	/// </summary>
	public void BeginFreeze (IFreezable taker)
	{
		stSpeed = taker.CurrentSpeed;
		stAniSpeed = taker.AniSpeed;
		// For example, life 100 and damage 20 give a 5 s freeze, after which FreezeComplete runs.
		freezeTime = taker.Life / Damage;
		Invoke("FreezeComplete", freezeTime);
		Debug.Log("Begin");
	}
	
	public void Freeze(IFreezable taker)
	{
		energy -= energyCost * XTime.DeltaTime;
		// Subtracts a fixed share of the starting values each second, so both reach zero as
		// freezeTime ends.
		taker.AniSpeed -= StartAniSpeed / FreezeTime * Time.deltaTime;
		taker.CurrentSpeed -= StartSpeed / FreezeTime * Time.deltaTime;
	}
	
	void FreezeComplete()
	{
		if (targetAi != null)
		if (targetAi.gameObject != null)
		{
			freezeTarget.AniSpeed = 0;
			freezeTarget.CurrentSpeed = 0;
			
			// A freezeTime of 5 passes 0.6 to Froze; a non-positive one, from zero or negative
			// life, passes 20.
			if (freezeTime > 0)
			{
				freezeTarget.Froze(3 / freezeTime);
			}
			else
			{
				freezeTarget.Froze(20);
			}
			freezeTarget = null;
		
			// Clearing targetAi makes the next Attacking call go Idle through DropTarget.
			targetAi = null;
		}
	}

	public float StartAniSpeed {
		get {
			return stAniSpeed;
		}
		set {
			stAniSpeed = value;
		}
	}
	
	public float StartSpeed {
		get {
			return stSpeed;
		}
		set {
			stSpeed = value;
		}
	}
	#endregion
	
	public override void Load ()
	{
		base.Load ();
		weaponView = weapon.GetComponent<ParticleSystem>();
		weaponView.Stop();

		effect.TurnOff();
		startRate = weaponView.emissionRate;
		startSpeed = weaponView.startSpeed;
	}
	
	public override void Search ()
	{
		float dist;
		float min = 10000;
		foreach(GameObject unit in SceneTag.FindActiveAiController())
		{
			if (AiControll.IsSeeByMainCamera(unit.transform.position))
			{
				dist = Vector3.Distance(unit.transform.position, selfTransform.position);
				if (dist < range && dist < min)
				{
					AiControll ai = unit.GetComponent<AiControll>();
					if (ai != null && !ai.flyable && ai.IsVisible)
					if (ai is IFreezable)
					{
						min = dist;
						targetAi = ai;				
						find = true;						
					}
				}
			}
		}
		if (find)
		{
			freezeTarget = (IFreezable)targetAi;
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
			target = new Vector3(targetAi.transform.position.x, selfTransform.position.y, targetAi.transform.position.z);
			float dis = Vector3.Distance(selfTransform.position, target);
			if (dis <= range)
			{
				Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
			
				_RawLerp += Time.deltaTime * rotationSpeed;
				_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
				selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);
				if (Quaternion.Angle(selfTransform.rotation, to) < 5)
				{
					// The particles match the distance: full starting rate and speed at 85 units.
					float pers = dis/ 85;
					weaponView.emissionRate = startRate * pers;
					weaponView.startSpeed = startSpeed * pers;
					weaponView.Play();
					effect.TurnOn();
					
					if (SoundTW.Enable)
					{
						audioSource = SoundTW.CreateSound(audioClips[0], true);
						audioSource.SetVolume(audioVolume);
					}

					state = State.Attacking;
					// unitToFreeze keeps the target from Attack, so BeginDamage can check that it
					// still exists after the delay.
					unitToFreeze = targetAi;
					Invoke("BeginDamage", delay);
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
				
				Quaternion to = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
				
				_RawLerp += Time.deltaTime * rotationSpeed;
				_Lerp = Time.deltaTime > 0 ? Mathf.Min(_RawLerp, 1) : 0;
				selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, to, _Lerp);

				float pers = dis/ 85;
				weaponView.emissionRate = startRate * pers;
				weaponView.startSpeed = startSpeed * pers;

				if (doDamage)
				{
					Freeze(freezeTarget);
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
		if (unitToFreeze != null)
		if (unitToFreeze.gameObject != null)
		{
			BeginFreeze(freezeTarget);
			doDamage = true;
		}
	}
	
	public override void DropTarget ()
	{
		base.DropTarget ();
		CancelInvoke("BeginDamage");
		// Cancelling FreezeComplete stops a dropped target from being frozen later.
		CancelInvoke("FreezeComplete");
		unitToFreeze = null;
		doDamage = false;
		freezeTarget = null;
		weaponView.Stop();
		effect.TurnOff();
		
		_Lerp = 0;
		_RawLerp = 0;
		if (SoundTW.Enable)
		if (audioSource != null)
		{
			audioSource.Destroy();
		}
	}

	/// <summary>
	/// While a target is held, the base reaction to empty energy is skipped, so freezing continues.
	/// </summary>
	protected override void OnNullEnergy()
	{
		if (targetAi == null)
		{
			base.OnNullEnergy ();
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
