/*
 * Switches spark effects by hit state: a hit plays sparks[1] and stops sparks[0] and the ground
 * flame, and a miss does the reverse. LeftToShow stops all emission after time and destroys the
 * object after 2.5 seconds.
 */
using UnityEngine;

public class LightningSparksControl : MonoBehaviour {
	public ParticleSystem[] sparks;
	public ParticleEmitter flameGorund;
	bool hitted ;

	public bool IsHitted{get{return hitted ;}}

	public void ShowHit(bool hit){
		hitted = hit;
		if(hit){
			sparks[1].Play();
			sparks[0].Stop();
			flameGorund.emit = false;
		}
		else{
			sparks[1].Stop();
			sparks[0].Play();
			flameGorund.emit = true;
		}
	}

	public void LeftToShow(float time){
		UIAnimation.DoCall(this, () => { 
			flameGorund.emit = false;
			sparks[0].enableEmission = false;
			sparks[1].enableEmission = false;
		}, time);
		Destroy(gameObject, 2.5f);
	}
}
