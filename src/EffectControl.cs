/*
 * Stacks an effect's emitters and particle systems by sorting order, and LeftToShow stops their
 * emission and destroys the object after 2.5 seconds.
 */
using UnityEngine;

public class EffectControl : MonoBehaviour {
	public ParticleEmitter[] emitters;
	public ParticleSystem[] ps;

	void Start(){
		for(int i = 0; i < emitters.Length; i++){
			// Earlier entries draw on top: three emitters get orders 3, 2, 1, and two systems get
			// 7, 6.
			emitters[i].GetComponent<ParticleRenderer>().sortingOrder = emitters.Length - i;
		}
		for(int i = 0; i < ps.Length; i++){
			ps[i].renderer.sortingOrder = 5 + ps.Length - i;
		}
	}

	public void LeftToShow(){
		for(int i = 0; i < emitters.Length; i++){emitters[i].emit = false;}
		for(int i = 0; i < ps.Length; i++){ps[i].enableEmission = false;}
		Destroy(gameObject, 2.5f);
	}
}
