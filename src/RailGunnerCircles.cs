/*
 * Flies toward target and covers the time to get there at constant speed. It drops a growing
 * circle every freq seconds on the way. On arrival it stops moving and spawning, and it is
 * destroyed two seconds later.
 */
using UnityEngine;

public class RailGunnerCircles : MonoBehaviour {
	
	public RailGunCircle circlePreFab;
	
	Transform selfTransform;
	
	public float freq = .1f;
	
	public Vector3 target;
	public float timeToTarget;
	float speed;
	
	bool fly = true;
	
	void Start () {
		
		selfTransform = transform;
		
		selfTransform.LookAt(target);
		
		
		speed = Vector3.Distance(selfTransform.position, target) / timeToTarget; 
		
		
		// Starts at once, so a circle also appears at the launch point; freq 0.1 over one second
		// gives about ten circles.
		InvokeRepeating("CreateCircle", 0 , freq);
		
		Invoke("CancelCircle", timeToTarget);
			
			
		Invoke("Death", timeToTarget + 2);
	}
	
	void Update () {
		
		if (fly) {
			selfTransform.Translate(0,0, speed * Time.deltaTime);
		}
	}
	
	void CreateCircle() {
		RailGunCircle newCircle = ((GameObject)Instantiate(circlePreFab.gameObject)).GetComponent<RailGunCircle>();
		
		newCircle.transform.position = selfTransform.position;
		newCircle.transform.rotation = selfTransform.rotation;
		// Tilts each circle 90° about x from the flight direction.
		newCircle.transform.Rotate(90,0,0);
	}
	
	void CancelCircle() {
		fly = false;
		CancelInvoke("CreateCircle");
	}
	
	void Death() {
		Destroy(gameObject);
	}
}
