/*
 * Sets off a group of detonators at staggered random times with positional and size jitter, then
 * destroys the object once the sequence ends. Calls are queued through UIAnimation.DoCall with
 * delays. Callers of Activate can chain their own callback onto the destruction call.
 */
using UnityEngine;

public class DieControl : MonoBehaviour {
	
	public Detonator[] detonators;
	public ParticleRenderer smokeSystem;
	private int detIdx;
	private System.Action deathCall;
	
	void Awake() {
		if (smokeSystem != null)
			smokeSystem.enabled = false;
		
		deathCall = DeathCall;
		
	}
	
	void Start() {
		// Self-starts with fixed settings and an empty extra callback.
		Activate(0.2f, 5f, 10f, 5f, () => { });		
	}
	
	private void DeathCall() {
		Destroy(gameObject);
	}
	
    public void Activate(float delayExplosions, float noise, float size, float sizeNoise, System.Action deathCallBack)
    {
        detIdx = 0; 
        // The caller's action is appended, so it runs alongside DeathCall.
        deathCall += deathCallBack;
        float maxDelay = 0f;
        for (int i = 0; i < detonators.Length; i++)
        {
            detonators[i].size = size + Random.Range(-sizeNoise, sizeNoise);
            // Detonator i is scheduled at i·delayExplosions scaled by a random factor from 0.1 to
            // 2, so the order can shuffle.
            float delay = i * delayExplosions * Random.Range(0.1f, 2f);
            maxDelay = Mathf.Max(maxDelay, delay);

            // detIdx counts fired callbacks, so each callback explodes the next detonator in array
            // order, not the i that queued it.
            UIAnimation.DoCall(this, delegate {
                if (detonators[detIdx] != null)
                {
                    detonators[detIdx].gameObject.transform.position += new Vector3(Random.Range(-noise, noise), Random.Range(-noise, noise), Random.Range(-noise, noise));
                    detonators[detIdx++].Explode();
				}
				
			}, delay);
		}
		
		// Destruction is scheduled at delayExplosions times the count, or one step after the
		// latest explosion if that is later. For example, 0.2 with 5 detonators gives at least 1 second.
		UIAnimation.DoCall(this, deathCall, Mathf.Max(delayExplosions * detonators.Length, maxDelay + delayExplosions));
		
		if (smokeSystem != null)
			smokeSystem.enabled = true;
	}
}
