/*
 * OneShot waits tt seconds, stops new particle emission while existing particles play out, then
 * destroys the object deathTime later.
 */
using UnityEngine;

public class iskresNew : MonoBehaviour {

	public ParticleEmitter pe;
	public float tt = 0.5f;
	float deathTime = 1.0f;


	public void setOffNewPArticles() {
		pe.minEmission = 0.0f;
		pe.maxEmission = 0.0f;
		Invoke("Death", this.deathTime);
	}

	public void OneShot() {
		Invoke("setOffNewPArticles", tt);
	}

	void Death() {
		Destroy(this.gameObject);
	}
}
