/*
 * Turns a combo achievement into a visual and a sound: each of the five handled values picks the
 * matching slot in both arrays. It swaps the texture on this object's particle material and plays
 * that slot's clip for its full length. The object then removes itself when the particle system's
 * duration ends.
 */
using UnityEngine;

public class Combo : MonoBehaviour {
	public Texture2D[] comboTexs;
	public AudioClip[] audioClips;
	
	/// <summary>
	/// Any value without a case gets no texture or sound, but the object is still destroyed.
	/// </summary>
	public void ShowCombo(Level.ComboStreakAchivements combo) {
		switch (combo) {
		case Level.ComboStreakAchivements.DOUBLEKILL:
			particleSystem.renderer.material.SetTexture("_MainTex", comboTexs[0]);
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			break;
		case Level.ComboStreakAchivements.TRIPLEKILL:
			particleSystem.renderer.material.SetTexture("_MainTex", comboTexs[1]);
			SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
			break;	
		case Level.ComboStreakAchivements.MULTIKILL:
			particleSystem.renderer.material.SetTexture("_MainTex", comboTexs[2]);
			SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
			break;
		case Level.ComboStreakAchivements.EXCELENT:
			particleSystem.renderer.material.SetTexture("_MainTex", comboTexs[3]);
			SoundTW.CreateSound(audioClips[3], false, audioClips[3].length);
			break;
		case Level.ComboStreakAchivements.GOD:
			particleSystem.renderer.material.SetTexture("_MainTex", comboTexs[4]);
			SoundTW.CreateSound(audioClips[4], false, audioClips[4].length);
			break;
		}
		
		Destroy(gameObject, particleSystem.duration);
	}
}
