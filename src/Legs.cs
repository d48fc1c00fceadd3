/*
 * Handles a killed unit. Show(true) keeps the legs running forward with a CharacterController for
 * ragDollRunTime seconds before handing over to the ragdoll, while Show(false) switches to the
 * ragdoll at once. Both paths detach the ragdoll, start its death phase and destroy this object.
 */
using System;
using UnityEngine;

public class Legs : MonoBehaviour
{
	public RagDollScript ragdoll;

	public Animation animationLegs;

	public float ragDollRunTime;

	public float speed;

	public float force;

	private CharacterController cc;

	public ParticleSystem blood;

	private bool stateRun;

	public void Show(bool run)
	{
		if (run)
		{
			animationLegs.gameObject.SetActive(true);
			ragdoll.gameObject.SetActive(false);
			cc = base.gameObject.GetComponent<CharacterController>();
			if (!OptionsMenuTW.IsAllowBlood)
			{
				// The blood particles keep emitting only when the blood option allows it.
				blood.enableEmission = false;
			}
			stateRun = true;
			UIAnimation.DoCall(this, delegate
			{
				ragdoll.gameObject.SetActive(true);
				ragdoll.transform.parent = null;
				ragdoll.ShowDeath();
				ragdoll.SetDone(true);
				ragdoll.BeginPhase();
				animationLegs.gameObject.SetActive(false);
				stateRun = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}, ragDollRunTime);
		}
		else
		{
			ragdoll.gameObject.SetActive(true);
			ragdoll.transform.parent = null;
			ragdoll.ShowDeath();
			ragdoll.SetDone(true);
			ragdoll.BeginPhase();
			animationLegs.gameObject.SetActive(false);
			stateRun = false;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void Update()
	{
		if (stateRun)
		{
			// SimpleMove takes a speed in units per second along local forward and applies gravity
			// itself.
			cc.SimpleMove(base.transform.TransformDirection(0f, 0f, 1f) * speed);
		}
	}
}
