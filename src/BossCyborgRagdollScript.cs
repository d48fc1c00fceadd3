/*
 * Turns a boss ragdoll into a sinking corpse. SetSpeedFall switches off every collider and all
 * gravity on the object and its children, then OnUpdate moves it straight down at the given speed
 * each frame until Die runs three seconds later.
 */
using UnityEngine;

public class BossCyborgRagdollScript : RagDollScript
{
	private float fallSpeed;
	private bool fallUnder;

	public void SetSpeedFall(float speed)
	{
		// Cancels calls already scheduled on this object, so the new Die timer is the only one
		// left.
		UIAnimation.StopAllCalls(this);
		fallSpeed = speed;
		fallUnder = true;
		collider.enabled = false;
		Collider[] componentsInChildren = GetComponentsInChildren<Collider>();
		Collider[] childColliders = componentsInChildren;
		for (int i = 0; i < childColliders.Length; i++)
		{
			Collider childCollider = childColliders[i];
			childCollider.enabled = false;
		}
		rigidbody.useGravity = false;
		Rigidbody[] componentsInChildren2 = GetComponentsInChildren<Rigidbody>();
		Rigidbody[] childRigidbodies = componentsInChildren2;
		for (int j = 0; j < childRigidbodies.Length; j++)
		{
			Rigidbody childRigidbody = childRigidbodies[j];
			childRigidbody.useGravity = false;
		}
		UIAnimation.DoCall(this, Die, 3f);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (fallUnder)
		{
			transform.Translate(0f, (0f - fallSpeed) * Time.deltaTime, 0f);
		}
	}
}
