using UnityEngine;

public class ParticlesScaler : MonoBehaviour
{
	public float scaleSize;

	private void Start()
	{
	}
}
