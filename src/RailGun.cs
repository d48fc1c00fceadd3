/*
 * A projectile that flies straight at target and spins, carrying a ring of trail renderers. Flight
 * time is distance over speed. Invoke timers split that time into phases: the ring widens,
 * narrows, the motion stops, and the object is removed two seconds after arrival.
 */
using UnityEngine;

public class RailGun : MonoBehaviour {
	
	Transform selfTransform;
	
	public TrailRenderer trailPreFab;	
	public float trailRadius;
	public int countOfTrails = 3;
	protected TrailRenderer[] trails;	
	public float speed;
	public float rotationSpeed;
	public Vector3 target;
	private float time;
	private float trailSpeed;
	private int grow = 1;
	private bool allowGrow = false;
	
	public float percentageBeginGrow = .2f; 
	
	void Start () {	
		selfTransform = transform;
		selfTransform.LookAt(target);
		// For example, 20 units at speed 10 gives time 2.
		time = Vector3.Distance(selfTransform.position, target) / speed; 
		trailSpeed = 1;
		Debug.Log("TrailSpeed = " + trailSpeed + " Time  = " + time);	
		trails = new TrailRenderer[countOfTrails];		
	
		for (int i = 0; i < countOfTrails; i++) {
			trails[i] = ((GameObject)Instantiate(trailPreFab.gameObject)).GetComponent<TrailRenderer>();
			trails[i].transform.position = selfTransform.position;
			trails[i].transform.parent = selfTransform;
			
			// Rotating the parent between placements spaces the trails evenly; 3 trails end up
			// 120° apart.
			selfTransform.Rotate(0,0,360f / countOfTrails);
			
			// Offset in each trail's own space, after its rotation.
			trails[i].transform.Translate(0,trailRadius,0);	
		}
		
		// With percentageBeginGrow 0.2 and time T, the ring widens from 0.2T, reverses at 0.5T and
		// stops at 0.8T. It returns to its starting radius.
		Invoke("AllowGrow", time * percentageBeginGrow);
		
		Invoke("Grow", time / 2f);
		
		Invoke("DisAllowGrow", time * (1 - percentageBeginGrow));
		
		Invoke("DisableGO", time);
		
		// The two seconds after stopping let the trails fade before removal.
		Invoke("Death", time + 2);
	}
	
	void Update () {
		selfTransform.Translate(0,0, speed * Time.deltaTime);
		selfTransform.Rotate(0,0, rotationSpeed * Time.deltaTime);
		
		if (allowGrow) {
			foreach (var item in trails) {
				item.transform.Translate(0,grow * trailSpeed * Time.deltaTime,0);	
			}
		}
	}
	
	void AllowGrow() {
		allowGrow = true;
	}
	
	void DisAllowGrow() {
		allowGrow = false;
	}
	
	void Grow() {
		grow = -1;
	}
	
	void DisableGO() {
		this.enabled = false;	
	}
	
	void Death() {
		Destroy(gameObject);
	}
}
