/*
 * Fires single impulse shots at the nearest visible ground enemy that can take an impulse. Search
 * picks the target and moves the turret to Attack. Attack turns the turret toward the target and,
 * once aligned, spawns the shot effect, turns the weapon trigger collider on and schedules
 * DropTarget after lifeTimeWeapon. While the collider is on, OnTriggerEnter damages each living
 * impulse taker that enters it. DropTarget turns the collider off, resets the turn blend and
 * resumes searching.
 */
using UnityEngine;

public class TurretImpulse : TurretParent, IDamage, ITurretImpulseDealer
{
	public float lifeTimeWeapon = 1f;
	private ITurretImpulseTaker impulseTaker;
	public ImpulseShoot weaponPrefab;
	public RailgunEffect weaponBadPrefab;
	public ColliderWeaponSendMessage col;
	public GameObject viewHitPrefab;
	private bool flyAbleTarget;
	private float _RawLerp;
	private float _Lerp;
	Vector3 impulseTarget;
	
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
		// The hit collider stays off between shots; Attack turns it on and DropTarget turns it off
		// again.
		col.CollEnable(false);
	}
	
	public override void Search ()
	{
		// Starting bound for the nearest-target scan. An enemy replaces the pick only if it is
		// closer than both range and the best so far, so the final pick is the nearest qualifying
		// enemy inside range.
		float dMin = 10000;
		foreach (GameObject aiGO in SceneTag.FindActiveAiController()) { 
			if(AiControll.IsSeeByMainCamera(aiGO.transform.position)){
			float d = Vector3.Distance(aiGO.transform.position, selfTransform.position);
			if(d < range && d < dMin){
				AiControll ai = aiGO.GetComponent<AiControll>();
				if(ai != null && ai.IsVisible && !ai.flyable && ai is ITurretImpulseTaker)
				{
					dMin = d;
					targetAi = ai;
					find = true;
				}
				}
			}
		}
		if (find) {
			impulseTaker = (ITurretImpulseTaker)targetAi;
			flyAbleTarget = targetAi.GetComponent<AiControll> ().flyable;
			OnFind ();
			find = false;
		}
		
	}
	
	public override void OnFind ()
	{
		state = State.Attack;
		
	}
	
	public override void Attack ()
	{
		float l;
		Quaternion h;
		if (targetAi != null) {
			impulseTarget = target = targetAi.transform.position;
			// A ground target is flattened to the turret's height so the turret only turns
			// horizontally. The shot then aims at a point 100 units straight ahead of the weapon,
			// not at the enemy itself.
			if(!flyAbleTarget){
				target = new Vector3(target.x, selfTransform.position.y, target.z);
				impulseTarget = weapon.transform.TransformPoint(0,0,100);
			}
			l = Vector3.Distance (selfTransform.position, target);
			if (l > range) {
				state = State.Idle;
				DropTarget ();	
			} else {
				h = Quaternion.LookRotation (selfTransform.TransformDirection (selfTransform.InverseTransformPoint (target)));
				
				// The blend fraction grows with time and is reset in DropTarget, so each turn
				// starts slow and speeds up. With rotationSpeed 1 it reaches 1 after one second,
				// and the rotation then snaps onto h. A zero deltaTime gives a zero blend, so a
				// paused game does not turn the turret.
				_RawLerp += Time.deltaTime * rotationSpeed;
				_Lerp = Time.deltaTime > 0.0f ? Mathf.Min (_RawLerp, 1.0f) : 0.0f;
				selfTransform.rotation = Quaternion.Lerp (selfTransform.rotation, h, _Lerp);
				
				if (Quaternion.Angle (selfTransform.rotation, h) < 2f) {

					if(EffectsCheck.EffectsWorks)
					{
						var p = ((GameObject)Instantiate (weaponPrefab.gameObject)).GetComponent<ImpulseShoot>();
						p.transform.position = weapon.transform.position;
						p.CreateSplash(weapon.transform.position);	
						p.ShootToTarget(impulseTarget);
						Debug.Log(" target ai = " + targetAi.transform.position + "  impulse target = " + impulseTarget);
						Destroy(p.gameObject, lifeTimeWeapon);
					}
					else
					{
						var p = ((GameObject)Instantiate (weaponBadPrefab.gameObject)).GetComponent<RailgunEffect>();
	                    p.transform.position = weapon.transform.position;
						p.ShootToTarget(impulseTarget);
					}
					
					// Idle stops Update from calling Attack again, so one shot is fired per
					// target. The Invoke below resumes the cycle after lifeTimeWeapon seconds,
					// which is also how long the effect lives.
					state = State.Idle;
					if(col == null)
					{
						Debug.LogError("COl ischez kakim ot chudom");
					}
					col.CollEnable(true);
					
					energy -= energyCost;
					Invoke ("DropTarget", lifeTimeWeapon);
					SoundTW.CreateSound(audioClips[0],false,audioClips[0].length,audioVolume);
				}
			}
		} else {
			state = State.Idle;
			DropTarget ();	
		}
		
		
	}
	
	/// <summary>
	/// The col parameter shadows the col field. An enemy is hit on each entry while the trigger is
	/// on, so one shot can hit several enemies.
	/// </summary>
	public void OnTriggerEnter(Collider col )
	{
		if(col.CompareTag("AiController")){
			AiControll ai = col.GetComponent<AiControll>();
			if(ai is ITurretImpulseTaker && ai.IsLive){
				impulseTaker = ai;			
				CreateHitEffect(ai.transform.position, selfTransform.position);
				DoDamage();
			}
		}
	}
	
	public void CreateHitEffect(Vector3 hitPos, Vector3 startPos)
	{
		var p = (GameObject)Instantiate(viewHitPrefab) ;
		p.transform.position = hitPos;
			p.transform.LookAt ( startPos);
		Destroy(p,4f);
	}
	
	void DoDamage ()
	{
		if (impulseTaker.IsLive) {
			MakeImpulse (impulseTaker);
		}
	}
	
	#region ITurretImpulseDealer implementation 
	
	public override void DropTarget ()
	{
		col.CollEnable(false);
		base.DropTarget ();
		impulseTaker = null;
		_Lerp = 0f;
		_RawLerp = 0f;
	}
	
	public void MakeImpulse (ITurretImpulseTaker taker)
	{
		// The full Damage is subtracted on each hit, then the taker is passed this turret as the
		// dealer.
		taker.Life -= Damage;
		taker.TakeImpulse (this);
	}
	
	#endregion
}
