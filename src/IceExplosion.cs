/*
 * Ice block that plays its ice animation at four times speed. Phase fades the renderer over one
 * second, runs the callback and destroys the block with play cleared. OnDestroy, skipped during
 * TeslaScript shutdown, plays the first clip unless play was cleared. If no fade ran, it frees the
 * detonator, scatters the parts around it with clips 1–3, starts their fades and explodes.
 */
using UnityEngine;

public class IceExplosion : MonoBehaviour {

	public Detonator detonator;

	public Transform[] parts;

	public float noise;

	bool phase;

	float alpha = 1f;
	float alphaDif = 0.05f;

	public Renderer iceRenderer;

	public Animation iceAni;

	public float powerNoisePercent = 0.2f;

	bool play = true;

	/// <summary>
	/// The detonator stays inactive until OnDestroy releases it.
	/// </summary>
	void Awake(){
		if(detonator != null){detonator.gameObject.SetActive(false);}
	}

	void Start(){
		iceAni = GetComponentInChildren <Animation>();
		iceAni["ice"].speed = 4f;
		iceAni.Play("ice");
	}

	public void Phase(System.Action endPhase){
		if(!phase){
			phase = true;
			UIAnimation.MakeCallsDelay(this, () =>{
				alpha -= alphaDif;
				iceRenderer.material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
			}, alphaDif, 1f);
			UIAnimation.DoCall(this, () => { 
				endPhase();
				play = false;
				Destroy(gameObject);
			}, 1f); 
		}
	}

	public AudioClip[] audioClips;
	static System.Action jc ;
	void OnDestroy(){
		if(!TeslaScript.instance.ShutDown){
			if(play){
				SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			}
			if(!phase && detonator != null){
				detonator.transform.position = transform.position;
				detonator.gameObject.SetActive(true);
				detonator.transform.parent = null;
				for(int i = 0; i < parts.Length; i++){
					parts[i].rigidbody.mass = 100f;
					parts[i].position = new Vector3(detonator.transform.position.x + Random.Range(-1f, 1f) * noise, detonator.transform.position.y + noise, detonator.transform.position.z + Random.Range(-1f, 1f) * noise);
					parts[i].GetComponent<IcePart>().Phase(()=>{Debug.Log("destroy");});
					parts[i].GetComponent<IcePart>().audioClip = audioClips[Random.Range(1, 4)];
				}
				detonator.Explode();
				for(int i = 0; i < parts.Length; i++){
					parts[i].gameObject.layer = 10;
				}
			}
		}
	}
}
