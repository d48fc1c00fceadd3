/*
 * Ice fragment that fades over one second once Phase is called, then runs the callback and
 * destroys itself. It plays its clip on each collision with a Ground-tagged object.
 */
using UnityEngine;

public class IcePart : MonoBehaviour {
	bool phase;
	float alpha = 1f;
	float alphaDif = 0.05f;
	public AudioClip audioClip;
	public void Phase(System.Action endPhase){
		if(!phase){
			phase = true;
			UIAnimation.MakeCallsDelay(this, () =>{
				alpha -= alphaDif;
				renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
			}, alphaDif, 1f);
			UIAnimation.DoCall(this, () => { 
				endPhase(); 
				Destroy(gameObject);
			}, 1f); 
		}
	}

	void OnCollisionEnter(Collision col){
		if(col.collider.CompareTag("Ground")){
			SoundTW.CreateSound(audioClip, false, audioClip.length);
		}
	}
}
