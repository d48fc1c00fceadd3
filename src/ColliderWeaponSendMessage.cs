/*
 * Passes trigger entries on this collider to a TurretImpulse, and toggles the collider along with
 * its "weapon" tag.
 */
using UnityEngine;

public class ColliderWeaponSendMessage : MonoBehaviour {
	
	public TurretImpulse mono;
	
	void OnTriggerEnter(Collider col)
	{
		mono.OnTriggerEnter(col);
	}
	
	public void CollEnable(bool en)
	{
		if (collider == null)
		{
			Debug.Log("HZ kak collider umer");
		}
		collider.tag = en ? "weapon" : "Untagged";
		collider.enabled = en;
	}
}
