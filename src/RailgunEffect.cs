using UnityEngine;

public class RailgunEffect : MonoBehaviour
{
	public GameObject splash;

	public ParticleSystem circles;

	public ParticleSystem hitEffect;

	public LineRenderer lr;

	private float startW = 20f;

	private float endW = 60f;

	private float minusWStart;

	private float minusWEnd;

	private float curStart;

	private float curEnd;

	private int countOfCircles = 7;

	private float timeToWidth = 0.5f;

	public float LifeTime
	{
		get
		{
			return timeToWidth;
		}
	}

	public void ShootToTarget(Vector3 target)
	{
		CancelInvoke();
		((Renderer)lr).enabled = true;
		base.transform.LookAt(target);
		UnityEngine.Object.Instantiate(splash, base.transform.position, Quaternion.identity);
		for (int i = 0; i < countOfCircles; i++)
		{
			ParticleSystem circle = ((GameObject)UnityEngine.Object.Instantiate(circles.gameObject)).GetComponent<ParticleSystem>();
			circle.startDelay = 0.05f * (float)i;
			circle.transform.rotation = base.transform.rotation;
			circle.transform.position = base.transform.TransformPoint(0f, 0f, 700 / countOfCircles * (i + 1));
			circle.Play();
		}
		lr.SetWidth(startW, endW);
		curStart = startW;
		curEnd = endW;
		minusWStart = startW / timeToWidth;
		minusWEnd = endW / timeToWidth;
		InvokeRepeating("LowWidth", 0.1f, 0.1f);
		Invoke("CancelWidth", timeToWidth);
	}

	public void CancelWidth()
	{
		CancelInvoke();
		((Renderer)lr).enabled = false;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	private void LowWidth()
	{
		lr.SetWidth(curStart, curEnd);
		curStart -= minusWStart * 0.1f;
		curEnd -= minusWEnd * 0.1f;
	}

	public void CreateHitEffect(Vector3 target)
	{
		ParticleSystem hitParticles = ((GameObject)UnityEngine.Object.Instantiate(hitEffect.gameObject, target, Quaternion.identity)).GetComponent<ParticleSystem>();
		hitParticles.Play();
	}
}
