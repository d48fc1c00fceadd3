/*
 * Animates a gun flash by cycling frames at framesPerSec on the LineRenderer when lr is set, or on
 * rendererFire otherwise. Begin shows it, aims it at this object's x and y at TeslaScript's depth,
 * and starts a repeating SwitchFrames; Stop cancels that and hides it. Each full cycle picks a new
 * random size, and with OneShot set the flash stops after one cycle.
 */
using UnityEngine;

public class GunFire : MonoBehaviour {
	
	public Texture2D[] frames;
	int currentIdx, currentScaleIdx;
	public int framesPerSec = 30;
	public Renderer rendererFire;
	public LineRenderer lr;
	protected float lrSizeBegin = 25f;
	protected float lrSizeRange = 5f;
	protected bool show = false;

	public bool Enabled{get{return show ;}}

	public Vector3 targetToLook ;

	Vector3 scaleBegin ;

	public float scaleRange = 0.1f;

	bool oneShot;

	public bool OneShot{get{ return oneShot;}set{oneShot = value;}}

	
	void Awake(){
		if(lr != null){
			lr.SetWidth(lrSizeBegin, lrSizeBegin);
			lr.SetPosition(0, new Vector3(0, 0, lrSizeBegin));
			lr.enabled = false;
		}
		else{
			rendererFire.enabled = false;
			scaleBegin = rendererFire.transform.localScale;
		}


	}

	public void Begin(){
		// The show flag makes repeated Begin calls do nothing until Stop.
		if(!show){
			if(lr != null){
				lr.enabled = true;
			}
			else{
				rendererFire.enabled = true;
			}
			show = true;
			SetTargetToLook(new Vector3(transform.position.x, transform.position.y, TeslaScript.instance.transform.position.z));
			currentIdx = 0;
			if(lr != null){
				lr.material.SetTexture("_MainTex", frames[currentIdx]);
			}
			else{
				rendererFire.material.SetTexture("_MainTex", frames[currentIdx]);
			}
			InvokeRepeating("SwitchFrames", 1f / framesPerSec, 1f / framesPerSec);
		}
	}

	public void SetTargetToLook( Vector3 target){
		targetToLook = target;
		transform.LookAt(targetToLook);
	}

	public void Stop(){
		if(show){
			// CancelInvoke clears every pending Invoke on this component, including SwitchFrames.
			CancelInvoke();
			if(lr != null){
				lr.enabled = false;
			}
			else{
				rendererFire.enabled = false;
			}
			show = false;
		}
	}

	void SwitchFrames(){
		currentIdx = (currentIdx+1)%frames.Length;
		transform.LookAt(targetToLook);
		if(currentIdx == 0){
			ResizeScale();
		}
		// OneShot stops once the index wraps to 0, that is after every frame has shown once.
		if(OneShot && currentIdx == 0){Stop(); return;}
		if(lr != null){
			lr.material.SetTexture("_MainTex", frames[currentIdx]);
		}
		else{
			rendererFire.material.SetTexture("_MainTex", frames[currentIdx]);
		}
	}

	void ResizeScale(){
		if(lr != null){
			float val = Random.Range(-lrSizeRange, lrSizeRange);
			lr.SetWidth(lrSizeBegin + val, lrSizeBegin + val);
			lr.SetPosition(0, new Vector3(0, 0, lrSizeBegin + val));
		}
		else{
			float delta = Random.Range(-scaleRange, scaleRange);
			// Pushes the quad out in proportion to its size change: with scaleBegin.x 1 and delta
			// 0.1, dist = 11.5 + 1.15 = 12.65.
			float dist = 11.5f + delta / scaleBegin.x * 11.5f;
			rendererFire.transform.localScale = new Vector3(scaleBegin.x + delta, scaleBegin.y + delta, scaleBegin.z + delta);
			rendererFire.transform.localPosition = new Vector3(0f, 0f, dist);
		}
	}
}
