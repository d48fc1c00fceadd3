/*
 * Turns the vandal into a boss that starts untagged, motionless and invisible, and falls once on
 * first ground contact without standing up. BossDead stands it up after 1 s, shows the boss health
 * bar and registers it with SceneTag. Its own Fall and StandUp drop the helper call, the quick
 * fall and the low-life crawl. The Life setter and Death keep the bar in step.
 */
using UnityEngine;
public class UnitVandalBoss : UnitVandal
{
	private bool turnOnIcon;
	private bool firstTimeFall;

	/// <summary>
	/// Only caches the transform and the controller, without calling the base PreLoad.
	/// </summary>
	public override void PreLoad()
	{
		this.selfTransform = base.transform;
		this.controller = base.GetComponent<CharacterController>();
	}

	public override void Load()
	{
		base.Load();
		// Stays untagged until BossDead tags it AiController.
		base.tag = "Untagged";
		this.CurrentSpeed = 0f;
		this.IsVisible = false;
	}

	public override void StandUp()
	{
		// The boss always stands up, however low its life.
		if (this.needStandUp)
		{
			this.state = AiControll.States.Idle;
			string text = "standUp" + this.fallType + UnityEngine.Random.Range(1, 3);
			this.animations[text].speed = this.aniSpeed;
			this.aniTime = this.animations[text].length / this.aniSpeed;
			this.animations.CrossFade(text);
			base.Invoke("BeginReSearch", this.aniTime);
		}
		else
		{
			this.BeginReSearch();
		}
	}

	public override void OnControllerColliderHit(ControllerColliderHit hit)
	{
		base.OnControllerColliderHit(hit);
		// The first ground contact starts a fall with no scheduled stand-up, and turnOnIcon keeps
		// this from repeating.
		if (!this.turnOnIcon && hit.collider.CompareTag("Ground"))
		{
			this.turnOnIcon = true;
			this.firstTimeFall = true;
			this.Fall();
		}
	}

	private void SwitchBossBar()
	{
		LevelUIController.instanse.bossHpBar.TurnOn("bossVandal");
		LevelUIController.instanse.bossHpBar.SetVal(this.life, this.lifeMax);
	}

	public void BossDead()
	{
		UIAnimation.DoCall(this, delegate
		{
			this.SwitchBossBar();
			this.StandUp();
			SceneTag.AddAi(this);
			base.tag = "AiController";
		}, 1f);
	}

	public override void Fall()
	{
		string text = "fall" + this.fallType + UnityEngine.Random.Range(1, 3);
		this.animations[text].speed = this.aniSpeed;
		this.aniTime = this.animations[text].length / this.aniSpeed;
		this.animations.CrossFade(text);
		if (this.channelDamageStop)
		{
			base.Invoke("PlayFall", this.aniTime * 0.7f);
			this.channelDamageStop = false;
		}
		if (this.state != AiControll.States.Quakeed)
		{
			base.Invoke("SetIdle", this.aniTime);
			// The stand-up is skipped only after the first landing; BossDead stands the boss up
			// instead.
			if (!this.firstTimeFall)
			{
				base.Invoke("StandUp", this.aniTime + 1f);
			}
			this.firstTimeFall = false;
		}
		else
		{
			this.fallSpeed = 0f;
		}
		this.state = AiControll.States.Fall;
	}

	public override float Life
	{
		get
		{
			return base.Life;
		}
		set
		{
			base.Life = value;
			// Every life change is pushed to the boss bar after the base setter runs.
			LevelUIController.instanse.bossHpBar.SetVal(this.life, this.lifeMax);
		}
	}

	public override void Death()
	{
		LevelUIController.instanse.bossHpBar.TurnOff();
		base.Death();
	}
}
