/*
 * Plays a hit particle effect facing the shooter; the first Hit picks red or blue particles by the
 * blood option, and later calls only turn it again.
 */
using UnityEngine;

public class TurretHitController : MonoBehaviour {
	public ParticleSystem redBlood;
	public ParticleSystem blueBlood;
	bool start;
	
	
	public void Hit(Vector3 fromHit)
	{	
		transform.LookAt(fromHit);
		if (!start)
		{
			if (OptionsMenuTW.IsAllowBlood)
			{
				redBlood.Play();
				blueBlood.Stop();
			}
			else
			{
				blueBlood.Play();
				redBlood.Stop();
			}
			start = true;
		}
	}
	
	public void Destroy()
	{
		redBlood.Stop();
		blueBlood.Stop();
		Destroy(gameObject);
	}
}
