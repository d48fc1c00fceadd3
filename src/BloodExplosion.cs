/*
 * Blood burst effect. Activate turns on every emitter and the optional ParticleSetting, plays one
 * of the first two effect clips and schedules DeActivate after time; DeActivate stops them all
 * before handing back to JointLife.
 */
using UnityEngine;

public class BloodExplosion : JointLife {

	public ParticleEmitter[] emmiters;

	public ParticleSetting ps;

	void Awake(){
		ps = GetComponentInChildren <ParticleSetting>();
	}

	public override void Activate(Vector3 position){
		// Drops a pending DeActivate, so a reactivated burst isn't switched off by the earlier
		// timer.
		CancelInvoke();
		rotateMem = rotate;
		Active = true;
		Position = position;	
		Invoke ("DeActivate", time);
		for(int i=0; i < emmiters.Length; i++){emmiters[i].emit = true;}
		if(ps != null){ps.Play();}
		SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[UnityEngine.Random.Range(0, 2)], false, 1f);
	}

	public override void DeActivate(){
		for(int i=0; i < emmiters.Length; i++){emmiters[i].emit = false;}
		if(ps != null){ps.Stop();}
		base.DeActivate();
	}
}
