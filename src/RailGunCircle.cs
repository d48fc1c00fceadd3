/*
 * A circle that grows by the same amount on every axis each second and is destroyed after
 * timeGrow.
 */
using UnityEngine;

public class RailGunCircle : MonoBehaviour {
	
	public Vector3 scaleMax;
	
	Transform selfTransform;
	
	public float timeGrow;
	float speed;
	Vector3 growVec;
	
	
	void Start () {
		selfTransform = transform;	
		
		// For example, scaleMax.x 10, start scale 1 and timeGrow 2 give 5 per second.
		speed = scaleMax.x / selfTransform.localScale.x / timeGrow;
		
		growVec = new Vector3(speed, speed, speed);
		
		Invoke("Death", timeGrow);
	}
	
	void Update () {
		selfTransform.localScale += growVec * Time.deltaTime;
	}
	
	void Death() {
		Destroy(gameObject);
	}
}
