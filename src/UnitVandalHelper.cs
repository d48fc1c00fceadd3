/*
 * Drives a unit that walks to another vandal, picks up that vandal's ragdoll and backs out of the
 * playing area with it. FindVandal must run first, because TargetTesla, OnSearch and OnFind all
 * read the vandal it stores. On arrival OnFind destroys the vandal's object, parents its ragdoll
 * to this unit and enters Attacking, where OnAttacking drags it each frame until the unit is
 * off-screen past a z border. If the vandal is no longer alive the unit runs away instead. Death
 * and TakeForce either drop the carried ragdoll or make the vandal stand up again.
 */
using UnityEngine;

public class UnitVandalHelper : UnitVandal {

	UnitVandal vandalToSave;
	RagDollScript connect;
	public Transform hand;

	override public void TargetTesla()
	{
		tesla = AiControll.FindTesla(selfTransform.position.x);
		
		// Takes the vandal's x and z but keeps this unit's own height, so the path search stays on
		// the unit's plane.
		target = new Vector3(vandalToSave.transform.position.x, selfTransform.position.y, vandalToSave.transform.position.z);


		aiScript.Find(target);
	}

   public void FindVandal(UnitVandal vandal)
   {
      vandalToSave = vandal;
	   distanceAttack = 20;
   }

   public override void OnSearch()
   {
		if(!vandalToSave.IsLive)
		{
			RunAway();
		}
		base.OnSearch();
   }

   void RunAway()
   {
	   runAway = -1;

		state = AiControll.States.RunAway;
		// The unit keeps its x and y and heads two zDif beyond the border z on whichever side it
		// already stands. For example, with border z 10 and zDif 5, a unit at z 12 heads to 20 and
		// one at z 8 heads to 0.
		target = new Vector3(selfTransform.position.x, selfTransform.position.y, selfTransform.position.z > Level.instance.PlayingBorderLevel.z ? Level.instance.PlayingBorderLevel.z + Level.instance.PlayingBorderLevel.zDif * 2f : Level.instance.PlayingBorderLevel.z - Level.instance.PlayingBorderLevel.zDif * 2f);
		aiScript.Find(target);
		Move();
   }

   override public void OnFind() //when vandal found, save him
   {
		Stop();

		if (!vandalToSave.IsLive)
		{
			RunAway();
			return;
		}

		if (vandalToSave != null)
		{
			if (vandalToSave.gameObject != null)
			{
				state = AiControll.States.Attacking;

				// The ragdoll is unparented, lowered by 5, tipped -90 degrees about x and
				// reparented to this unit before the vandal's object is destroyed, so it outlives
				// the vandal.
				vandalToSave.Life = -1f;

				vandalToSave.RagDoll.SetActive(true);
				vandalToSave.RagDoll.transform.parent = null;
				vandalToSave.RagDoll.transform.Translate(0, -5, 0);
				vandalToSave.RagDoll.transform.Rotate(-90, 0, 0);
				connect = vandalToSave.RagDoll.GetComponent<RagDollScript>();
				connect.transform.parent = selfTransform;
				connect.SetDone(true);
				Destroy(vandalToSave.gameObject);
				life = 0f;

				// Faces straight along world z toward the Tesla, so the local -z movement in
				// OnAttacking backs away from it.
				selfTransform.LookAt(new Vector3(selfTransform.position.x,selfTransform.position.y,TeslaScript.instance.transform.position.z));
				
				SwitchRagdollAndGoAway();
			}
			else
			{
				RunAway();
			}
		}
		else
		{
			RunAway();
		}
   }

	public override void Death ()
	{
		// A carried ragdoll is released and starts its own phase; otherwise a vandal not yet
		// reached is told to stand up.
		if(connect != null)
		{
			connect.transform.parent = null;
			connect.BeginPhase();
		}
		else if(vandalToSave != null)
		{
			vandalToSave.StandUp();
		}
		base.Death ();
	}

   void SwitchRagdollAndGoAway()
   {
	   float aniSpeed = this.aniSpeed;
	   animations["goBackHelp"].speed = aniSpeed;
      aniTime = animations["goBackHelp"].length / aniSpeed;
      animations.Play("goBackHelp");
   }

	public override void StandUp ()
	{
		if (needStandUp)
		{
			state = AiControll.States.Idle;
			// Random.Range with int bounds excludes the maximum, so the suffix is 1 or 2.
			string animName = "standUp" + fallType + Random.Range(1,3);
			animations[animName].speed = aniSpeed;
			aniTime = animations[animName].length / aniSpeed;
			animations.CrossFade(animName);
			// Searching resumes only after the stand-up clip has finished playing.
			Invoke("BeginReSearch", aniTime);
		}
		else
		{
			BeginReSearch();
		}
	}


   override public void Move()
   {
      animations["run"].speed = aniSpeed;
      animations.CrossFade("run");      
      CurrentSpeed = speed;
	   hitByChain = false;
   }

   override public void OnAttacking()
   {
		// Backs away at half speed, and the ragdoll is kept at this unit's x, at its own height,
		// and at a z midway between the hand and a point 10 units ahead.
		controller.SimpleMove(selfTransform.TransformDirection(0f,0f,-1f) * speed * 0.5f);
		connect.transform.position = new Vector3(selfTransform.position.x, connect.transform.position.y,
		                                         (hand.position.z + selfTransform.TransformPoint(0f,0f,10f).z) * 0.5f);

	   // Once outside the z limits and out of the main camera's view, the escape is recorded under
	   // the vandal's settings name and both the ragdoll and this unit are destroyed.
	   if(selfTransform.position.z < Level.instance.PlayingBorderLevel.zMin || selfTransform.position.z > Level.instance.PlayingBorderLevel.zMax)
	   {
		   if(!AiControll.IsSeeByMainCamera(selfTransform.position))
		   {
				Level.instance.AddRunAway(vandalToSave.SettingsName);
			   if(connect != null)
			   {
				   Destroy(connect.gameObject);
			   }
				Destroy(gameObject);
		   }
	   }
   }

	override public void TakeForce (IForceDealer dealer)
	{
		// The release runs only while the component is enabled and clears connect or vandalToSave,
		// so a second hit does not release anything again. The shock animation still plays on
		// every call unless the unit is frozen.
		if (this.enabled)
		{
			this.CancelInvoke();

			Stop();

			enabled = false;
			
			this.tag = "Untagged";
			
			this.isAlive = false;

			if (connect != null)
			{
				connect.transform.parent = null;
				connect.BeginPhase();
				connect = null;
			}
			else
			{
				if (vandalToSave != null)
				{
					vandalToSave.StandUp();
					vandalToSave = null;
				}
			}
		}

		if (state != AiControll.States.Freeze)
		{
			animations.CrossFade("shock");
		}

	}
}
