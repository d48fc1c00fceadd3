using UnityEngine;

public class BossCyborgRagdollScript : RagDollScript
{
	private float fallSpeed;
	private bool fallUnder;

	/// <summary>
	/// Cancels pending calls and turns off all colliders and gravity, so the body sinks at a fixed
	/// speed instead of resting on the ground. Die runs 3 s later.
	/// </summary>
	public void SetSpeedFall(float speed)
	{
		UIAnimation.StopAllCalls(this);
		fallSpeed = speed;
		fallUnder = true;
		collider.enabled = false;
		Collider[] componentsInChildren = GetComponentsInChildren<Collider>();
		Collider[] array = componentsInChildren;
		for (int i = 0; i < array.Length; i++)
		{
			Collider childCollider = array[i];
			childCollider.enabled = false;
		}
		rigidbody.useGravity = false;
		Rigidbody[] componentsInChildren2 = GetComponentsInChildren<Rigidbody>();
		Rigidbody[] array2 = componentsInChildren2;
		for (int j = 0; j < array2.Length; j++)
		{
			Rigidbody childRigidbody = array2[j];
			childRigidbody.useGravity = false;
		}
		UIAnimation.DoCall(this, Die, 3f);
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();
		if (fallUnder)
		{
			// Translate moves along the local up axis, so a tilted body sinks at an angle.
			transform.Translate(0f, (0f - fallSpeed) * Time.deltaTime, 0f);
		}
	}
}
