/*
 * Plays one randomly chosen track from a set of audio sources. TurnOnMusic starts the current
 * track and schedules a switch after the clip's length, and TurnOffMusic stops it and cancels that
 * switch.
 */
using UnityEngine;

public class MusicScript : MonoBehaviour {
	
	public AudioSource[] musicSource;
	private bool musicOn;
	public int indexCurrentPlay;
	public static MusicScript instance;
	// Use this for initialization
	void Awake () {
		instance = this;
		indexCurrentPlay = Random.Range(0, musicSource.Length);
	}

	public void TurnOnMusic()
	{
		if(!musicSource[indexCurrentPlay].isPlaying)
		{
			musicOn = true;
			musicSource[indexCurrentPlay].Play();
			this.Invoke("NextTrackGenerate", musicSource[indexCurrentPlay].clip.length);
		}
	}
	public void TurnOffMusic()
	{
		musicOn = false;
		this.CancelInvoke("NextTrackGenerate");
		musicSource[indexCurrentPlay].Stop();
	}

	void NextTrackGenerate()
	{
		if(musicOn)
		{
			// The new index may repeat the last one. This method schedules no further switch.
			indexCurrentPlay = Random.Range(0, musicSource.Length);
			musicSource[indexCurrentPlay].Play();
		}
	}
}
