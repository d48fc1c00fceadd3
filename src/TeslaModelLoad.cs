/*
 * Presents a Tesla character model: it sets starting rotations, scales to the shared TeslaScript
 * scale, plays a spawn animation that then switches to spin, and swaps skin textures. LoadTexture
 * records the skin it loaded, so CheckSkin reloads only when asked for a different one.
 */
using UnityEngine;

public class TeslaModelLoad : MonoBehaviour 
{
	public Transform lightningSource;
	public Renderer glowEffect;

	AudioSourceTW audioSource;

	SkinMenu.SkinNames skinName;
	void Start()
	{
		transform.Rotate(0,-35,0);
		glowEffect.transform.rotation = Quaternion.Euler(0,0,-40);
	}

	public void Scale()
	{
		transform.localScale = Vector3.one * TeslaScript.instance.Scale;
	}
	public void Spawn()
	{
		animation.CrossFade("spawn");
		UIAnimation.DoCall(this, Spin, animation["spawn"].length);
		Debug.Log("Enable");

		// The spawn sound plays only for spawn animations longer than one second.
		if(animation["spawn"].length > 1)
		{
			AudioClip spawnSound = TeslaScript.instance.clips[2];
			audioSource = SoundTW.CreateSound(spawnSound, false, spawnSound.length);
			// Seconds the sound outlasts the animation: a 3s clip with a 1.5s spawn gives 1.5, so
			// the fade starts once spawn ends.
			float LowerTime = spawnSound.length - animation["spawn"].length;
			if(LowerTime > 1)
			{
				UIAnimation.DoCall(this, () =>
				                   {
				
					UIAnimation.MakeCallsDelay(this, () =>
					{
						audioSource.SetVolume(audioSource.audioSource.volume - 0.1f);
					},
					0.1f, 1);
				},
				animation["spawn"].length);
			}

		}

	}
	
	public void Spin()
	{
		animation.Play("spin");
	}

	public void UnLoadTexture()
	{
		SkinnedMeshRenderer charRen = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		Resources.UnloadAsset(charRen.material.GetTexture("_MainTex"));
		charRen.material.SetTexture("_MainTex",null);
	}

	public void LoadTexture()
	{
		SkinnedMeshRenderer charRen = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		string findBadge = "Tesla/Materials/" + SkinMenu.CurrentSkin.ToString()+"/"+SkinMenu.CurrentSkin.ToString() + charRen.material.name;
		// Strips the suffix Unity adds to instanced material names, so "Body (Instance)" under
		// skin X loads "Tesla/Materials/X/XBody" plus "Tex".
		findBadge = findBadge.Remove(findBadge.IndexOf(" (Instance)"));
		Texture2D spawnedBadge = (Texture2D)Resources.Load(findBadge+"Tex");
		charRen.material.SetTexture("_MainTex", spawnedBadge);
		skinName = SkinMenu.CurrentSkin;
	}

	/// <summary>
	/// Unloading before loading frees the old skin's texture.
	/// </summary>
	public void CheckSkin(SkinMenu.SkinNames needSkin)
	{
		if(needSkin != skinName)
		{
			UnLoadTexture ();
			LoadTexture();
		}
	}
}
