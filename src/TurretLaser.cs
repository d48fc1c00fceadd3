/*
 * Holds a continuous damaging beam on the nearest visible enemy that can take a laser, whether it
 * flies or not. Search picks the target and switches to Attack. Attack turns the turret until it
 * is within 5 degrees, then starts the beam, a hit marker and the sound, and switches to
 * Attacking. Attacking runs every frame: it re-aims and applies damage and energy drain through
 * MakeLaser until the target dies or leaves range. It also ends if the base class stops it for
 * lack of energy. DropTarget tears down the beam, marker and sound.
 */
using UnityEngine;

public class TurretLaser : TurretParent, IDamage, IChannelDamageDealer , ILaserDealer
{
	private ILaserTaker laserTarget;
	public LaserEffect weaponView;
	public GameObject LaserHitPrefab;
	GameObject LaserHit;
	private float _RawLerp;
	private float _Lerp;
	bool flyAbleTarget;

	
	Vector3 laserTargetPos;
	
	#region IDamage implementation
	
	public float Damage {
		get {
			return damage;
		}
		set {
			damage = value;
		}
	}

	public Vector3 Position {
		get {
			return base.transform.position;
		}
	}
	#endregion
	public override void Load ()
	{
		base.Load ();
		// The beam stays hidden until Attack starts it.
		weaponView.Stop();
	}
	
	public override void Search ()
	{
		float dMin = 10000;
		foreach (GameObject aiGO in SceneTag.FindActiveAiController()) { 
			if(AiControll.IsSeeByMainCamera(aiGO.transform.position))
			{
				float d = Vector3.Distance(aiGO.transform.position, selfTransform.position);
				if(d < range && d < dMin){
					AiControll ai = aiGO.GetComponent<AiControll>();
					if(ai != null && ai.IsVisible && (ai is ILaserTaker))
					{
						dMin = d;
						targetAi = ai;
						find = true;
					}
				}
			}
		}
		if (find) {
			laserTarget = (ILaserTaker)targetAi;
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
			laserTargetPos = target = targetAi.transform.position;
			// For ground enemies the turret aims at its own height, while the beam end is placed
			// over the enemy at the beam's own height.
			if(!flyAbleTarget){
				target = new Vector3(target.x, selfTransform.position.y, target.z);
				laserTargetPos = new Vector3(target.x, weaponView.transform.position.y, target.z);
			}
			l = Vector3.Distance (selfTransform.position, target);
			if (l > range) {
				state = State.Idle;
				DropTarget ();	
				
			} else {
				h = Quaternion.LookRotation (selfTransform.TransformDirection (selfTransform.InverseTransformPoint (target)));
				
				// Same growing blend as the other turrets: it is reset in DropTarget and clamped
				// to 1, and a zero deltaTime gives no turn.
				_RawLerp += Time.deltaTime * rotationSpeed;
				_Lerp = Time.deltaTime > 0.0f ? Mathf.Min (_RawLerp, 1.0f) : 0.0f;
				selfTransform.rotation = Quaternion.Lerp (selfTransform.rotation, h, _Lerp);
                    
				if (Quaternion.Angle (selfTransform.rotation, h) < 5f) {
					state = State.Attacking;
					weapon.SetActive (true);
					
					// The marker is a child of the turret. Attacking moves it onto the target each
					// frame, and DropTarget destroys it.
					LaserHit = (GameObject)GameObject.Instantiate(LaserHitPrefab.gameObject);
					LaserHit.transform.position = target;
					LaserHit.transform.parent = selfTransform;
					weaponView.ShootToTarget (laserTargetPos);
					
					if(SoundTW.Enable)
					{
						// Clip 0 plays once, then the same source plays clip 1 on loop after clip
						// 0's length.
						audioSource = SoundTW.CreateSound(audioClips[0],false);
						audioSource.PlayNew(audioClips[1],true,audioClips[0].length);
						audioSource.SetVolume(audioVolume);
					}
				}
			}
		} else {
			state = State.Idle;
			DropTarget ();	
		}
	}
	
	public override void Attacking ()
	{
		
		float l;
		Quaternion h;
		// A missing reference, a dead target or a target out of range each end the channel through
		// DropTarget.
		if (targetAi != null && laserTarget != null && targetAi.gameObject != null) {
			if (targetAi.IsLive) {
				laserTargetPos = target = targetAi.transform.position;
				if(!flyAbleTarget){
					target = new Vector3(target.x, selfTransform.position.y, target.z);
					laserTargetPos = new Vector3(target.x, weaponView.transform.position.y, target.z);
				}
				l = Vector3.Distance (selfTransform.position, target);
				if (l > range) {
					state = State.Idle;
					DropTarget ();	
					
				} else {
					h = Quaternion.LookRotation (selfTransform.TransformDirection (selfTransform.InverseTransformPoint (target)));
					
					_RawLerp += Time.deltaTime * rotationSpeed;
					_Lerp = Time.deltaTime > 0.0f ? Mathf.Min (_RawLerp, 1.0f) : 0.0f;
					selfTransform.rotation = Quaternion.Lerp (selfTransform.rotation, h, _Lerp);
					
					weaponView.ShootToTarget (laserTargetPos);
					LaserHit.transform.position = target;
					MakeLaser (laserTarget);
				
				}
            
			} else {
				state = State.Idle;
				DropTarget ();	
			}
		} else {
			state = State.Idle;
			DropTarget ();	
		}
		
	}
	
	public void MakeLaser (ILaserTaker taker)
	{
		// Damage and energyCost act as per-second rates scaled by the frame time. For example,
		// Damage 30 over a 0.02 s frame removes 0.6 life.
		taker.Life -= Damage * XTime.DeltaTime;
		// A target that survives is told it is under channel damage. Once its life reaches zero it
		// gets TakeLaser instead, and the target is dropped.
		if (taker.Life > 0f) {
			if(taker is IChannelDamageTaker)
			{
				var p = (IChannelDamageTaker)(MonoBehaviour)taker;
				p.TakeChannelDamage(this);
				
			}
			
		} else {
			taker.TakeLaser (this);
			DropTarget ();
		}
		energy -= energyCost * XTime.DeltaTime;
	}
	#region ILaserDealer implementation 
	
	public override void DropTarget ()
	{
		// This runs before base.DropTarget clears targetAi. A target that is still alive is told
		// the channel stopped, with 0.5 passed as the time.
		if(targetAi != null && laserTarget != null && targetAi.GetComponent<AiControll>().IsLive)
		{
			targetAi.GetComponent<AiControll>().StopTakeChannelDamage(this, 0.5f);
		}
		base.DropTarget ();
		laserTarget = null;
		weaponView.Stop ();
		_Lerp = 0f;
		_RawLerp = 0f;
		if(LaserHit != null)
		{
			Destroy(LaserHit);
		}
		// audioSource is only created when sound is enabled, so the same flag guards its
		// destruction.
		if(SoundTW.Enable && audioSource != null)
		{
			audioSource.Destroy();
		}
		

	}
	
	#endregion
	
	#region IChannelDamageDealer implementation
	
	public void MakeChannelDamage (IChannelDamageTaker taker)
	{
		
	}
	
	public void StopChannelDamage (IChannelDamageTaker taker, float channelTime)
	{

	}
	
	public float ChannelTime {
		get {
			return 1f;
		}
	}
	
	#endregion
}
