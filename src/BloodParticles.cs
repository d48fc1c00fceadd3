/*
 * If a child trail exists, it is hidden at start, and its time is zero while base.Activate runs,
 * then restored to 0.2 seconds.
 */
using UnityEngine;

public class BloodParticles : JointLife {

	TrailRenderer tr;
	bool trFind;

	void Awake(){
		if(GetComponentInChildren<TrailRenderer>() != null){
			tr = GetComponentInChildren<TrailRenderer>();
			tr.enabled = false;
			trFind = true;
		}
	}

	public override void Activate(Vector3 position){
		if(trFind){tr.time = 0;}
		base.Activate(position);
		if(trFind){tr.time = 0.2f;}
	}

}
