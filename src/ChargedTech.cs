/*
 * Detaches the effect, stops every emitter and destroys it after the given delay so live particles
 * can finish.
 */
using UnityEngine;

public class ChargedTech : MonoBehaviour {

	public ParticleEmitter[] emitters;

	public void StopEmits(float timeDestroy){
		for(int i=0; i < emitters.Length; i++){emitters[i].emit = false;}
		transform.parent = null;
		Destroy(gameObject, timeDestroy);
	}

}
