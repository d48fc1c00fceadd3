/*
 * Pooled falling object. Activate places and shows it, and it spins until it drops below height 20
 * or hits Ground or Wall. After time seconds, DeActivate spawns the detonator, hides the object
 * and parks it at the Activator's position. On iPad, the renderer's alpha also fades out over the
 * last 80% of that time.
 */
using System;
using UnityEngine;

public class JointLife : MonoBehaviour, IActivable
{
	public GameObject detonator;

	protected bool rotateMem;

	public float time = 5f;

	public bool rotate = true;

	public Renderer rnd;

	public bool Active
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
		}
	}

	public Vector3 Position
	{
		get
		{
			return transform.position;
		}
		set
		{
			transform.position = value;
		}
	}

	public virtual void Activate(Vector3 position)
	{
		// Clearing pending Invokes and UIAnimation calls lets a reused object start its timer
		// again, so a call left over from an earlier activation cannot hide it.
		CancelInvoke();
		UIAnimation.StopAllCalls(this);
		if (rnd != null)
		{
			rnd.material.SetColor("_Color", Color.white);
		}
		base.gameObject.layer = 0;
		// rotate is the configured setting; rotateMem is the copy for this activation, which
		// CheckHeight and collisions switch off.
		rotateMem = rotate;
		Active = true;
		Position = position;
		if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iPad)
		{
			Invoke("BeginPhase", time * 0.2f);
		}
		Invoke("DeActivate", time);
	}

	private void Update()
	{
		if (rotateMem)
		{
			transform.Rotate(90f * Time.deltaTime, Time.deltaTime * 30f, 0f);
		}
		CheckHeight();
	}

	private void BeginPhase()
	{
		if (rnd != null)
		{
			float alpha = 1f;
			UIAnimation.NewUpdate(this, delegate
			{
			}, delegate
			{
			}, delegate
			{
				rnd.material.SetColor("_Color", new Color(1f, 1f, 1f, alpha));
				// Alpha drops by 1 over time*0.8 seconds. With time 5, the fade starts at 1 s and
				// reaches 0 at 5 s, as DeActivate runs.
				alpha -= 1f / (time * 0.8f) * Time.deltaTime;
			}, time * 0.8f);
		}
	}

	public virtual void DeActivate()
	{
		if ((bool)detonator)
		{
			GameObject item = (GameObject)UnityEngine.Object.Instantiate(detonator);
			ExplosionCounter.instance.AddExplosion(item);
			item.transform.position = transform.position;
		}
		Active = false;
		if (rnd != null)
		{
			rnd.material.SetColor("_Color", Color.white);
		}
		Position = Activator.instance.transform.position;
	}

	protected virtual void CheckHeight()
	{
		if (transform.position.y < 20f)
		{
			rotateMem = false;
		}
	}

	public virtual void OnCollisionEnter(Collision col)
	{
		if (col.collider.CompareTag("Ground") || col.collider.CompareTag("Wall"))
		{
			rotateMem = false;
		}
	}
}
