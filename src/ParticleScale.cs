/*
 * Multiplies each listed legacy emitter's sizes, velocities and animator force by particleScale.
 * Unless presetEmitters is set, it collects the emitters from its children.
 */
using UnityEngine;

public class ParticleScale : MonoBehaviour {
	public ParticleEmitter[] emitters;
	public bool presetEmitters;
	public float particleScale = 1.0F;

	void Start () {
		Scale();
	}
	
	/// <summary>
	/// Each call multiplies again, so with particleScale 2, calling this twice yields four times
	/// the original values.
	/// </summary>
	public void Scale () {
		if(!presetEmitters)
		{	emitters = (ParticleEmitter[])GetComponentsInChildren(typeof(ParticleEmitter));
		}
		foreach (ParticleEmitter emitter in emitters) {
			emitter.minSize *= particleScale;
			emitter.maxSize *= particleScale;
			
			emitter.worldVelocity *= particleScale;
			emitter.localVelocity *= particleScale;
			emitter.rndVelocity *= particleScale;
			
			emitter.angularVelocity *= particleScale;
			emitter.rndAngularVelocity *= particleScale;
			
			((ParticleAnimator)emitter.GetComponent(typeof(ParticleAnimator))).force *= particleScale;
		}
	}

	public void DestroyAfter(float delay)
	{
		Destroy(this.gameObject,delay);
	}
}
