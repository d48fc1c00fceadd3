/*
 * Shakes the camera by adding random offsets to its position while a shake runs. Awake publishes
 * the instance for other components; AddQuake starts a shake, and PauseCam and ResumeCam toggle
 * the shared activeQuake flag, with PauseCam restoring the pose recorded in Start.
 */
using System;
using UnityEngine;

public class CameraQuake : MonoBehaviour {
	
	private Vector3 startPos;
	private int frequency;
	
	private Transform selfTransform;
	
	Vector3 resetPos;
	Quaternion resetAngle;
	
	bool activeQuake=true;
	private bool resume = false;

	public static CameraQuake instanse;
	
	void Awake(){
		instanse=this;
	}
	
	void Start(){
		selfTransform=transform;
		resetPos=transform.position;
		resetAngle=transform.rotation;
	}
	
	public void Quake(float qTime,float qAmpl,int freq){
		AddQuake(qTime,qAmpl,freq);
	}
	
	
	public void PauseCam(){
		if (activeQuake) {
			activeQuake=false;
			selfTransform.position=resetPos;
			selfTransform.rotation=resetAngle;
			resume=true;
		}
	}
	
	public void ResumeCam(){
		if(resume){
			activeQuake=true;
		}
	}
	
	public void AddQuake(float qTime,float qAmpl,float freq){
		UIAnimation.NewUpdate(this,
		                      ()=>{},
		                      ()=>{},
		                      ()=>{
			if(activeQuake){
				// Qualified because System also has Random; offsets accumulate on the current
				// position, not on resetPos.
				Vector3 deltaPos=new Vector3(UnityEngine.Random.Range(-qAmpl,qAmpl),
				                                   UnityEngine.Random.Range(-qAmpl,qAmpl),
				                                   UnityEngine.Random.Range(-qAmpl,qAmpl));
				selfTransform.position+=deltaPos;
			}
		}
		                      ,qTime);
	}
}
