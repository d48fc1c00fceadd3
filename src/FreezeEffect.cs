using UnityEngine;

public class FreezeEffect : MonoBehaviour
{
	public GameObject splash;

	public ParticleSystem accumulate;

	private bool show;

	public void TurnOn()
	{
		if (!show)
		{
			UnityEngine.Object.Instantiate(splash, base.transform.position, Quaternion.identity);
		}
		accumulate.enableEmission = true;
		show = true;
	}

	public void TurnOff()
	{
		show = false;
		accumulate.enableEmission = false;
	}
}
