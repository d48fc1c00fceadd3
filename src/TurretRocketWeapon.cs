/*
 * A rocket that moves forward every frame at speed and explodes as a splash of Damage over Radius.
 * A ground shot faces a fixed point and detonates after the time needed to reach it. An air shot
 * steers at a tracked transform and detonates near it, or as soon as that transform is gone.
 */
using UnityEngine;

public class TurretRocketWeapon : DamageParent, IDamage, ISplashDealer
{
	private float radius;
	private Transform tracker;
	private bool air = false;
	public float speed = 500f;
	public override void ShootToTarget (Vector3 trgt)
	{
		target = trgt;
		selfTransform.LookAt (target);
		// Detonation is timed, not hit-tested. For example, 250 units at speed 500 schedules
		// DoDamage after 0.5 seconds.
		UIAnimation.DoRealDelayCall(this,DoDamage,Vector3.Distance(selfTransform.position, target) / speed);
	}
	
	public  void ShootToTransform (Transform track)
	{	
		air = true;
		tracker = track;
	}
	
	
	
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

	
	#region ISplashDealer implementation 
	
	public Vector3 Position {
		get { 
			return transform.position;
		}
		
		set {
			selfTransform.position = value;
		}
		
		
		
	}
	
	public float Radius {
		get {
			return radius;
		}
		
		set {
			radius = value;
		}
	}
	
	#endregion
	
	#region ISplashDealer implementation
	
	public void MakeSplash (ISplashTaker taker)
	{

	}
	
	#endregion
	
	public override void DoDamage ()
	{
		var p = ((GameObject)Instantiate (CommonResources.instance.GetRandomSplash ().gameObject)).GetComponent<SplashDamage>();
		p.DoDamage(Damage,Radius, selfTransform.position);

		SoundTW.CreateSound(audioClips[0],false,audioClips[0].length);
		Destroy (gameObject);
	}
	private void Update()
	{
		// Air shots turn toward the tracker after each step, so they home in. Ground shots keep
		// the heading set in ShootToTarget.
		if (air)
		{ 
			if (tracker != null){
				selfTransform.Translate (0, 0, speed * XTime.DeltaTime);
				selfTransform.LookAt (tracker);
				// The rocket detonates within half the splash radius, so Radius must be set before
				// the first frame.
				if (Vector3.Distance (tracker.transform.position, selfTransform.position) < Radius * 0.5f) {
					DoDamage ();
				}
			}
			else
			{
				DoDamage ();
			}
		} else {
			selfTransform.Translate (0, 0, speed * XTime.DeltaTime);
		}
	}
}
