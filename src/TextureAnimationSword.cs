/*
 * Loops clips on rnd at frameRate without end; the modulo wraps the frame after the last one back
 * to 0.
 */
using UnityEngine;

public class TextureAnimationSword : MonoBehaviour {

	public Renderer rnd;
	public Texture2D[] clips;
	public float frameRate;
	int idx;

	void Start () {
		idx = 0;
		rnd.material.SetTexture("_MainTex", clips[idx]);
		InvokeRepeating("ChangeTex", 1f/frameRate, 1f/frameRate);
	}

	void ChangeTex(){
		idx = (idx + 1) % clips.Length;
		rnd.material.SetTexture("_MainTex", clips[idx]);
	}
}
