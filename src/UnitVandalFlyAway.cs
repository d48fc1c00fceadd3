using UnityEngine;

public class UnitVandalFlyAway : MonoBehaviour, IDeathView
{
	private bool dead;

	private bool isStart;

	public ParticleRenderer smoke;

	public ParticleRenderer fire;

	private float force = 3000f;

	private float time = 3f;

	public Renderer rnd;

	public float particleScale = 1f;

	private ParticleEmitter[] emitters;

	public void SetForce(float forceSet)
	{
		force = forceSet;
	}

	private void Awake()
	{
		((Renderer)smoke).enabled = false;
		((Renderer)fire).enabled = false;
		fire.particleEmitter.useWorldSpace = true;
		smoke.particleEmitter.useWorldSpace = true;
	}

	public void ShowDeath()
	{
		base.transform.parent = null;
		isStart = true;
		float side = Mathf.Sign(base.transform.position.z - TeslaScript.instance.transform.position.z);
		base.rigidbody.AddForce(new Vector3(0f, 0f, side) * force, ForceMode.Impulse);
		int effectChoice = Random.Range(0, 3);
		((Renderer)smoke).enabled = (effectChoice == 0 || effectChoice == 1);
		((Renderer)fire).enabled = (effectChoice == 1 || effectChoice == 2);
		SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[3], false, 3f, AiControll.AudioVolume);
		if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Computer)
		{
			BeginPhase();
		}
		UIAnimation.DoCall(this, StopEmit, time * 0.8f);
		UIAnimation.DoCall(this, Die, time);
	}

	private void StopEmit()
	{
		fire.GetComponent<ParticleEmitter>().emit = false;
		smoke.GetComponent<ParticleEmitter>().emit = false;
	}

	private void BeginPhase()
	{
		rnd = base.GetComponentInChildren<SkinnedMeshRenderer>();
		if (rnd != null)
		{
			float alpha = 1f;
			UIAnimation.NewUpdate(this, delegate
			{
			}, delegate
			{
			}, delegate
			{
				this.rnd.material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
				alpha -= 1f / (time * 0.8f) * Time.deltaTime;
			}, time * 0.8f);
		}
	}

	public void Die()
	{
		dead = true;
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public bool IsStart
	{
		get
		{
			return isStart;
		}
	}

	public bool Dead
	{
		get
		{
			return dead;
		}
	}

	public GameObject DeathView
	{
		get
		{
			return base.gameObject;
		}
	}

	public void Scale()
	{
		emitters = new ParticleEmitter[2];
		emitters[0] = fire.GetComponent<ParticleEmitter>();
		emitters[1] = smoke.GetComponent<ParticleEmitter>();
		ParticleEmitter[] emittersToScale = emitters;
		foreach (ParticleEmitter particleEmitter in emittersToScale)
		{
			particleEmitter.minSize *= particleScale;
			particleEmitter.maxSize *= particleScale;
			particleEmitter.worldVelocity *= particleScale;
			particleEmitter.localVelocity *= particleScale;
			particleEmitter.rndVelocity *= particleScale;
			particleEmitter.angularVelocity *= particleScale;
			particleEmitter.rndAngularVelocity *= particleScale;
			particleEmitter.GetComponent<ParticleAnimator>().force *= particleScale;
		}
	}
}
