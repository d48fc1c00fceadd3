/*
 * Floating text that rises at a steady speed and is destroyed after lifeTime. On start it picks
 * one of two styles at random. Both fade out over the second half of the life. The second style
 * also grows first and then shrinks back.
 */
using UnityEngine;

public class ComboNew : MonoBehaviour {
	
	Transform selfTransform;
	
	public string text;
	public float lifeTime;
	public TextMesh tm;
	Color col;
	public float speed;
	float phaseSpeed;
	
	float alpha = 1;
	
	public float scaleKoef = 1.1f;
	
	
	void Start () {
		selfTransform = transform;
		tm.text = text;
		
		// Death runs on a fixed timer, whatever the fade or scale has reached by then.
		Invoke("Death", lifeTime);
		
		
		switch(Random.Range(0,2)) {
		case 0:
			InvokeRepeating("Phase", lifeTime / 2f, .1f);
			col = tm.renderer.material.GetColor("_Color");
			// With lifeTime 2, phaseSpeed is 1, so each 0.1 s tick lowers alpha by 0.1. Ten ticks
			// over the last second bring it to 0.
			phaseSpeed = 2f / lifeTime;
			break;
		case 1:
			InvokeRepeating("Phase", lifeTime / 2f, .1f);		
			Invoke("BackScale", lifeTime / 2f);
			col = tm.renderer.material.GetColor("_Color");
			phaseSpeed = 2f / lifeTime;
			InvokeRepeating("Scale", 0, 0.05f);
			
			
			break;
		}
	}
	
	void Update () {
		selfTransform.Translate(0, speed * Time.deltaTime, 0);
	}
	
	void Phase() {
		alpha -= phaseSpeed * 0.1f;
		tm.renderer.material.SetColor("_Color", new Color(col.r, col.g, col.b, alpha));
	}
	
	void Scale() {
		float prevScale = selfTransform.localScale.x;
		selfTransform.localScale *= scaleKoef;
		
		float afterScale = selfTransform.localScale.x;
		// Shifts along x by twice the width change, to offset the growth.
		selfTransform.Translate(2 * (prevScale - afterScale), 0, 0);
	}
	
	void BackScale() {
		// Inverting the factor makes the remaining Scale ticks shrink the text as fast as it grew.
		scaleKoef = 1 / scaleKoef;
	}
	
	void Death() {
		Destroy(gameObject);
	}
}
