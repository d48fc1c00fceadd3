using UnityEngine;

/// <summary>Starts and stops all particle systems of an effect at once (blood bursts).</summary>
public class ParticleSetting : MonoBehaviour
{
	public void Play()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.Play();
	}

	public void Stop()
	{
		foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
			ps.Stop();
	}
}
