/*
 * Static wrapper over two particle systems held by one instance set in Awake, which also stops
 * both. Show and Hide toggle the main system's renderer together with its playback.
 * HideWithoutRenderer only stops it, so the main system's renderer stays enabled.
 */
using UnityEngine;

public class DustControl : MonoBehaviour
{
	public static DustControl instance;

    public ParticleSystem dustParticlesObject;

    public ParticleSystem dustQuickParticlesObject;

    public static ParticleSystem DustObject
    {
        get { return instance.dustParticlesObject;}
    }

    public static ParticleSystem DustQuickObject
    {
        get { return instance.dustQuickParticlesObject;} 
    }

    public void Awake()
    {
        instance = this;
		
        DustObject.Stop();
		DustQuickObject.Stop();
	}

    public static void Show()
    {
		DustObject.Play();
		DustObject.renderer.enabled = true;
	}

    public static void ShowQuick()
    {
		DustQuickObject.Play();
	}

    public static void Hide()
    {
		DustObject.Stop();
		DustObject.renderer.enabled = false;
	}
	
	public static void HideWithoutRenderer()
    {
		DustObject.Stop();
	}

}
