// Stand-in for the Forcefield_Mobile shield shader effect (an asset-store effect package, not here): OnHit would show
// a ripple on the shield at the hit point; nothing is drawn, so it only keeps the last hit.
using UnityEngine;

public class Forcefield_Mobile : MonoBehaviour
{
	Vector3 lastHitPoint;
	int lastHitStrength;

	public void OnHit(Vector3 hitPoint, int strength)
	{
		lastHitPoint = hitPoint;
		lastHitStrength = strength;
	}
}
