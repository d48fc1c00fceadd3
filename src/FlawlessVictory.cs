/*
 * After delay seconds from Start, plays audioClip through SoundTW, passing its length plus one
 * second.
 */
using UnityEngine;

public class FlawlessVictory : MonoBehaviour {

	public AudioClip audioClip;
	public float delay;

	void Start()
	{
		UIAnimation.DoCall(this,()=>
			{
				SoundTW.CreateSound(audioClip, false,audioClip.length + 1f);
			},delay);
	}
}
