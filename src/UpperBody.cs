using UnityEngine;

public class UpperBody : LifeParent, IDamage, ILife, IDamageDealer, IChannelDamageTaker, ILaserTaker, ISplashTaker, IFreezable, IForceTaker, IElectrowallTaker
{
	public enum State
	{
		Run,
		Crawl,
		RunAway,
		Attack,
		Idle
	}

	public GameObject ragdoll;

	public string IDParent;

	private bool upperLive;

	public ParticleSystem psHit;

	private GameObject ice;

	private bool hitWall;

	public AudioClip[] audioClips;

	public ParticleSystem blood;

	public ParticleSystem toxicBlood;

	public float animationSpeed;

	private float preAniSpeed;

	public Animation animations;

	[HideInInspector]
	public float damage;

	private string attackName;

	public Transform bloodAttach;

	public float distanseAttack = 30f;

	public float speed;

	private float currentSpeed;

	[HideInInspector]
	public bool redBlood = true;

	private CharacterController cc;

	private State state = State.Idle;

	private float crawlPercent = 35f;

	private float runPercent = 35f;

	public void TakeForce(IForceDealer dealer)
	{
		if (base.enabled)
		{
			state = State.Idle;
			AniSpeed = 0f;
			base.tag = "Untagged";
			base.enabled = false;
		}
	}

	public Vector3 Position
	{
		get
		{
			return base.transform.position;
		}
		set
		{
			Debug.Log("value = " + value);
			base.transform.position = value;
		}
	}

	public GameObject RagDoll
	{
		get
		{
			return ragdoll;
		}
	}

	public void Froze(float time)
	{
		Debug.Log("Froze");
		base.CancelInvoke();
		if (base.enabled)
		{
			ice = (GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.ice);
			ice.transform.position = base.transform.position;
			ice.transform.localScale = base.transform.localScale;
			base.enabled = false;
			if (state == State.RunAway)
			{
				base.transform.Rotate(0f, 180f, 0f);
			}
			state = State.Idle;
			ice.transform.parent = base.transform;
			AniSpeed = 0f;
		}
		Invoke("UnFroze", time);
	}

	public void UnFroze()
	{
		if (ice != null)
		{
			IceExplosion iceExplosion = ice.GetComponent<IceExplosion>();
			if (iceExplosion != null)
			{
				iceExplosion.Phase(delegate
				{
					base.enabled = true;
					animationSpeed = preAniSpeed;
					BeginReSearch();
				});
			}
			else
			{
				UnityEngine.Object.Destroy(ice);
				base.enabled = true;
				animationSpeed = preAniSpeed;
				BeginReSearch();
			}
		}
		else
		{
			base.enabled = true;
			animationSpeed = preAniSpeed;
			BeginReSearch();
		}
	}

	public float CurrentSpeed
	{
		get
		{
			return currentSpeed;
		}
		set
		{
			currentSpeed = value;
		}
	}

	public float AniSpeed
	{
		get
		{
			return animationSpeed;
		}
		set
		{
			animationSpeed = value;
			AnimationState currentClip = GetCurrentClip(animations);
			if (currentClip != null)
			{
				currentClip.speed = value;
			}
		}
	}

	public void HitElectrowall(bool hit)
	{
		hitWall = hit;
	}

	public bool IsHittedByLightning
	{
		get
		{
			return hitWall;
		}
	}

	public void MakeDamage(IDamageTaker taker)
	{
		taker.Life -= Damage;
		taker.TakeDamage(this);
	}

	public float Damage
	{
		get
		{
			return damage;
		}
		set
		{
			damage = value;
		}
	}

	public void TakeSplashDamage(ISplashDealer dealer)
	{
		Die();
	}

	public void TakeLaser(ILaserDealer dealer)
	{
		Die();
	}

	private void Start()
	{
		upperLive = true;
		SceneTag.AddWounded(this);
		cc = base.gameObject.GetComponent<CharacterController>();
		preAniSpeed = animationSpeed;
		if (ragdoll != null)
		{
			ragdoll.SetActive(false);
		}
		base.transform.LookAt(new Vector3(base.transform.position.x, base.transform.position.y, TeslaScript.instance.transform.position.z));
		BeginReSearch();
		if (!OptionsMenuTW.IsAllowBlood)
		{
			blood.enableEmission = false;
			toxicBlood.enableEmission = false;
		}
		else if (redBlood)
		{
			toxicBlood.enableEmission = false;
		}
		else
		{
			blood.enableEmission = false;
		}
		speed *= UnityEngine.Random.Range(0.5f, 1.5f);
	}

	private void BeginReSearch()
	{
		float roll = UnityEngine.Random.Range(0, 100);
		if (roll < crawlPercent)
		{
			Crawl();
			return;
		}
		if (roll < crawlPercent + runPercent)
		{
			Run();
			return;
		}
		RunAway();
	}

	private void Crawl()
	{
		currentSpeed = speed;
		state = State.Crawl;
		animations["crawl"].speed = animationSpeed;
		animations.Play("crawl");
	}

	private void Run()
	{
		currentSpeed = speed * 2f;
		state = State.Run;
		animations["run"].speed = animationSpeed;
		animations.Play("run");
	}

	private void RunAway()
	{
		animations["crawl"].speed = animationSpeed;
		animations.Play("crawl");
		currentSpeed = speed;
		state = State.RunAway;
		base.InvokeRepeating("CheckRunAway", 1f, 1f);
		base.transform.Rotate(0f, 180f, 0f);
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.collider.CompareTag("Wall"))
		{
			Attack();
		}
	}

	private void Update()
	{
		switch (state)
		{
		case State.Idle:
			break;
		case State.Run:
		case State.Crawl:
		case State.RunAway:
			cc.SimpleMove(base.transform.TransformDirection(0f, 0f, 1f) * currentSpeed);
			break;
		}
	}

	private void Attack()
	{
		attackName = ((state != State.Crawl) ? "attack" : "attackCrawl");
		toxicBlood.transform.parent = bloodAttach;
		blood.transform.parent = bloodAttach;
		toxicBlood.transform.position = bloodAttach.position;
		blood.transform.position = bloodAttach.position;
		psHit.transform.position = base.transform.TransformPoint((state != State.Run) ? new Vector3(15f, 30f, 0f) : new Vector3(0f, 45f, 0f));
		state = State.Attack;
		AttackAni();
	}

	private void AttackAni()
	{
		animations[attackName].speed = animationSpeed;
		float delay = animations[attackName].length / animationSpeed;
		animations.Play(attackName);
		UIAnimation.DoCall(this, delegate
		{
			MakeDamage(AiControll.FindTesla(base.transform.position.x));
			state = State.Idle;
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			UIAnimation.DoCall(this, AttackAni, 1f);
		}, delay);
	}

	private void CheckRunAway()
	{
		if (!AiControll.IsSeeByMainCamera(base.transform.position))
		{
			UnityEngine.Object.Destroy(base.gameObject);
			Level.instance.AddRunAway("stickVandal");
			AchievmentMain.SendEvent(AchievmentMain.AchievementID.Merciful, 1);
		}
	}

	public void TakeChannelDamage(IChannelDamageDealer dealer)
	{
		Die();
	}

	public override void Death()
	{
		Die();
	}

	public void Die()
	{
		if (upperLive)
		{
			if (OptionsMenuTW.IsAllowBlood)
			{
				Activator.CreateObject("blood", base.transform.position);
			}
			upperLive = false;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void OnDestroy()
	{
		SceneTag.RemoveWounded(this);
	}

	public void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
	{
	}

	protected AnimationState GetCurrentClip(Animation ani)
	{
		foreach (AnimationState item in ani)
		{
			if (item.enabled)
			{
				return item;
			}
		}
		return null;
	}
}
