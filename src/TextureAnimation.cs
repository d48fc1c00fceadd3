/*
 * Plays clips once at frameRate on a camera-facing, detached quad, holds the last frame, fades it
 * out during the second half of lifeTime and destroys it at lifeTime.
 */
using UnityEngine;

public class TextureAnimation : MonoBehaviour {
	
	public Texture2D[] clips;
	int currentFrame;
	public float frameRate = 5f;
	public Material mat;
	private float alphaSpeed;
	public float lifeTime = 5f;
	float currentAlpha;

	void Start () {
		gameObject.SetActive(true);
		transform.LookAt(Camera.main.transform.position);
		transform.parent = null;
		currentFrame = 0;
		SwitchFrame();
		currentAlpha = 1f;
		mat.SetColor("_Color", new Color(1f, 1f, 1f, currentAlpha));
	}
	
	void SwitchFrame(){
		if(currentFrame < clips.Length){
			mat.SetTexture("_MainTex", clips[currentFrame]);
			currentFrame++;
			Invoke("SwitchFrame", 1f/frameRate);
		}
		else{
			// With lifeTime 5, SetTransparent runs every 0.05 s from 2.5 s and removes 0.4 × 0.05
			// = 0.02 alpha each time, so alpha nears 0 by 5 s.
			alphaSpeed = 1f / (lifeTime * 0.5f);
			currentAlpha = 1f;
			InvokeRepeating("SetTransparent", lifeTime*0.5f , lifeTime*0.01f);
			Invoke("End", lifeTime);
		}
	}

	void SetTransparent(){
		currentAlpha -= alphaSpeed * lifeTime*0.01f;
		mat.SetColor("_Color", new Color(1f, 1f, 1f, currentAlpha));
	}

	void End(){
		Destroy(gameObject);
	}
}
