/*
 * Flies a rocket along per-axis animation curves to a point on the Tesla wall, damages the nearest
 * Tesla when it arrives, and then either goes back to its launcher's slot for reuse or destroys
 * itself. ShootToTarget builds the curves and schedules DoDamage after time seconds; Update plays
 * the curves while ready is false; MakeDamage sets ready back once the rocket has returned.
 */
using UnityEngine;

public class UnitVertRocket : DamageParent , IDamage , IDamageDealer
{
   bool ready = true;
	public bool IsReady { get { return ready; } }

	public float time = 1f;
	
	public float Damage
	{
		get { return damage; }
		set { damage = value; }
	}
	
	public Vector3 Position
	{
		get
		{
			return this.transform.position;
		}
	}

	override public void ShootToTarget (Vector3 trgt)
	{
		selfTransform.parent = null;
		inTime = 0f;
		// The z of the given point is replaced with the wall's z at the rocket's current x.
		target = new Vector3(trgt.x,trgt.y,TeslaScript.GetZWallForAxeX(selfTransform.position.x));
		
		selfTransform.LookAt(target);
		
		pr.enabled = true;

		for(int i = 0 ; i < positionAxes.Length ; i++)
		{
			positionAxes[i] = new AnimationCurve();
			// For x and z a middle key at 0.6 of the flight takes the value the curve had at 0.2,
			// so these axes move little early on and catch up by the end; y goes straight between
			// its two keys.
			if(i != 1)
			{
			
				positionAxes[i].AddKey(0f, selfTransform.position[i]);
				positionAxes[i].AddKey(time, target[i]);
				
				float currentY = positionAxes[i].Evaluate(time * 0.2f);
				
				positionAxes[i].AddKey(time * 0.6f, currentY);
			}
			else
			{
				positionAxes[i].AddKey(0f, selfTransform.position[i]);
				positionAxes[i].AddKey(time, target[i]);
			}
		}
		
		ready = false;
		// Damage lands exactly when the curves reach the target.
		Invoke("DoDamage", time);
   }




   AnimationCurve[] positionAxes = new AnimationCurve [3];
   public ParticleRenderer pr;
   float inTime;
   void Update()
   {
      if (!ready)
      {
         inTime += Time.deltaTime;

         selfTransform.position = new Vector3(positionAxes[0].Evaluate(inTime),positionAxes[1].Evaluate(inTime),positionAxes[2].Evaluate(inTime));
      }
   }

	public void MakeDamage(IDamageTaker taker)
	{
		// Life is reduced before TakeDamage is called, and a splash of radius 50 is also dealt at
		// the rocket's position.
		taker.Life -= Damage;

		taker.TakeDamage(this);

		
		SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
		splash.NeedMark = false;
		splash.DoDamage(Damage, 50, selfTransform.position);

		// The rocket is reused only when a launcher exists and at least one shot remains.
		// UnitVertSlide sets rocketLeft after decrementing its count, so its last shot is
		// destroyed.
		if(heli != null &&  rocketLeft >= 1)
		{
			pr.enabled = false;
			
			ready = true;
			
			selfTransform.position = slotBack.position;
			selfTransform.rotation = slotBack.rotation;
			selfTransform.parent = slotBack;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public IDamageTaker taker;
   override public void DoDamage ()
   {
		taker = AiControll.FindTesla(selfTransform.position.x);
      MakeDamage(taker);

		SoundTW.CreateSound( clip , false , clip.length , AiControll.AudioVolume);
   }

    public Transform slotBack;
    public UnitTechFly heli;
    public int rocketLeft;

    public AudioClip clip;

}
