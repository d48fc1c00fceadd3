/*
 * A reusable beam drawn with two line renderers. Each ShootTo shows it, widens it for half its
 * life, narrows it for the other half, then deactivates it.
 */
using UnityEngine;

public class RailGunSimple : MonoBehaviour {
	public Vector3 target;
	public LineRenderer lr;
	public LineRenderer whiteStripe;
	
	float curWidth;
	float speedGrow;
	
	public bool show;
	
	public float lifeTime = 2;
	public float width = 2;
	public float maxWidth = 10;
	
	public float whitePercentage = .5f;
	
	int grow = 1;
	
	void Awake() {
		// For example, width 2, maxWidth 10 and lifeTime 2 give 8 units per second.
		speedGrow = (maxWidth - width) / (lifeTime / 2f);
		gameObject.SetActive(false);
	}
	
	public void ShootTo(float dist) {
		// Clears Grow and Death timers left by a previous shot, so a re-fire restarts the full
		// cycle.
		CancelInvoke();
		grow = 1;
		Debug.Log("ShootTo " + Time.realtimeSinceStartup);
		gameObject.SetActive(true);
		target = new Vector3(0,0,dist);
		
		lr.SetPosition(1, target);
		
		whiteStripe.SetPosition(1, target);
		
		curWidth = width;
		
		lr.SetWidth(width,width);
		
		whiteStripe.SetWidth(width * whitePercentage, width * whitePercentage);
		
		// Both delays are multiplied by Time.timeScale.
		Invoke("Grow", lifeTime * .5f * Time.timeScale);
		
		Invoke("Death", lifeTime * Time.timeScale);
		
		show = true;
	}
	
	void Update () {
		
		if (show) {
		
			curWidth += grow * speedGrow * XTime.DeltaTime;
			
			lr.SetWidth(curWidth,curWidth);
		
			whiteStripe.SetWidth(curWidth * whitePercentage, curWidth * whitePercentage);
		}
	}
	
	void Grow() {
		grow = -1;
		Debug.Log("Grow = " + grow);	
	}
	
	void Death() {
		grow = 1;
		show = false;
		// Inactive until the next ShootTo; grow is reset here as well as there.
		gameObject.SetActive(false);
		Debug.Log("Death = " + Time.realtimeSinceStartup);	
	}
}
