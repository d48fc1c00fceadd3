using UnityEngine;

public class RagDollScript : MonoBehaviour, IDeathView
{
	private bool done;

	public GameObject detonator;

	public Transform helpBone;

	public Transform whereDetonator;

	public bool bloodExplosion;

	public Renderer rnd;

	private float time = 5f;

	public bool rotate = true;

	protected bool rotateMem;

	private bool showDeath;

	public Transform HelpBoneConntector
	{
		get
		{
			if (helpBone != null)
			{
				return helpBone;
			}
			return base.transform;
		}
	}

	public void SetDone(bool dn)
	{
		done = dn;
	}

	private void StartRagDoll()
	{
		rotateMem = rotate;
		done = false;
		showDeath = true;
		UIAnimation.DoCall(this, Die, time);
	}

	private void EndRagDoll()
	{
		UIAnimation.StopAllCalls(this);
		rotate = false;
		Die();
		done = true;
	}

	private void Update()
	{
		OnUpdate();
	}

	protected virtual void OnUpdate()
	{
		if (rotateMem)
		{
			base.transform.Rotate(90f * Time.deltaTime, Time.deltaTime * 30f, 0f);
		}
		CheckHeight();
	}

	protected void CheckHeight()
	{
		if (!done && base.transform.position.y < 30f)
		{
			EndRagDoll();
		}
	}

	public void OnCollisionEnter(Collision col)
	{
		if (!done && (col.collider.CompareTag("Ground") || col.collider.CompareTag("Wall")))
		{
			EndRagDoll();
		}
	}

	public void ShowDeath()
	{
		StartRagDoll();
	}

	public bool Dead
	{
		get
		{
			return done;
		}
	}

	public GameObject DeathView
	{
		get
		{
			return base.gameObject;
		}
	}

	public void BeginPhase()
	{
		if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Computer)
		{
			if (rnd != null)
			{
				float alpha = 1f;
				UIAnimation.NewUpdate(this, delegate
				{
				}, delegate
				{
					UnityEngine.Object.Destroy(this.gameObject);
				}, delegate
				{
					this.rnd.material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
					alpha -= 1f / (this.time * 0.8f) * Time.deltaTime;
				}, time * 0.8f);
			}
			else
			{
				UnityEngine.Object.Destroy(base.gameObject, 0.8f * time);
			}
			return;
		}
		UnityEngine.Object.Destroy(base.gameObject, 0.8f * time);
	}

	public void Die()
	{
		if ((bool)detonator)
		{
			SplashDamage splash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
			splash.explosionPreFab = detonator;
			splash.SetScale(base.transform.localScale.x);
			splash.NeedVibro = false;
			splash.DoDamage(100f, 100f, (whereDetonator == null) ? base.transform.position : whereDetonator.position);
			SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[6], false, CommonResources.instance.effectsAudioClips[6].length);
		}
		if (bloodExplosion)
		{
			Activator.CreateObject("blood", base.transform.position);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public bool IsStart
	{
		get
		{
			return showDeath;
		}
	}
}
