/*
 * The player's tower. It holds life and energy, regenerates both each frame, drives the glow and
 * lightning shader values, gives sound and UI warnings at the 20% and 10% marks, and counts level
 * time while the Level is enabled. Damage applies only while SpecialShield is off. CheckDeath
 * starts a one-time death sequence that disables enemies and input, runs small explosions and then
 * the big Explosion, and finally opens the stats or survival score screen. Reset restores values
 * from Prefs according to game mode, New starts fresh from the XML settings, and the static
 * instance serves WallScript and GetZWallForAxeX.
 */
using System;
using UnityEngine;

public class TeslaScript : LifeParent, ILife, IDamageTaker, IChannelDamageTaker, setSettingsInterFace
{
	public float energy = 100f;

	public float energyRegen = 5f;

	public float lifeRegen = 2f;
	
	public Transform lightningSource;

	public Renderer TeslaGlowEffect;

	public GameObject viewTesla;

	public GameObject wall;

	public WeaponTeslaParent lightningPreFab;

	public Renderer teslaLightningEffect;

	public AudioClip[] clips;

	private bool energyDown;

	private bool energyLow;

	private bool lifeDown;

	private bool lifeLow;

	public ForceEffect forceEffect;

	public bool ltng;
	
	/// <summary>
	/// Number of active lightnings. Zero means idle, which lets energy regenerate and selects the
	/// calmer glow.
	/// </summary>
	private int lightningsCount;

	private bool specialWeaponActive;

	public float maxEnergy;

	protected float lifePrev;

	/// <summary>
	/// Death timing: simpleExplosions small blasts spaced explosionDelaySimple apart, then the big
	/// Explosion explosionBigDelay later. With the defaults that is 4 × 0.2 + 0.8 = 1.6 s after
	/// death.
	/// </summary>
	private float explosionDelaySimple = 0.2f;

	private float explosionBigDelay = 0.8f;

	private int simpleExplosions = 4;

	/// <summary>
	/// Half-width of the box around the tower where the small death blasts appear; the height only
	/// goes upward from the base.
	/// </summary>
	private float rangeExplosion = 50f;

	private float forceExplosionPower = 2000f;

	private Transform selfTransform;

	private bool shutDown;

	public float time;

	public Level level;

	/// <summary>
	/// Set in Awake, so the last tower to wake is the one that the static helpers and WallScript
	/// read.
	/// </summary>
	public static TeslaScript instance;

	/// <summary>
	/// Filled by setSettings. The Scale properties pick the iPhone value on wide screens and the
	/// iPad value otherwise.
	/// </summary>
	[HideInInspector]
	public float scaleIpad = 1f;
	
	[HideInInspector]
	public float scaleIphone = 1f;
	
	[HideInInspector]
	public float scaleIpadTower;
			
	[HideInInspector]
	public float scaleIpadStolb;
		
	[HideInInspector]
	public float scaleIphoneTower;

	[HideInInspector]
	public float scaleIphoneStolb;

	public GameObject[] body;

	public Detonator[] explosions;

	private bool dead;

	public GameObject teslaDestroyedView;

	private bool notificationSentLife;

	private bool notificationSentEnergy;

	private bool hasRadar = true;

	public LevelUIController UIController;

	public TeslaRadarUpgrade radarUpgrade;

	public Renderer radarRenderer;

	private float radarRotateSpeed = 60f;

	private bool wasHitted;

	private int usedSpecials;

	/// <summary>
	/// Power-on animation state: while turnTeslaOn is set, val ramps the glow brightness up to 10
	/// and back down over timeOn seconds.
	/// </summary>
	private bool turnTeslaOn;

	private float timeOn = 3f;

	private bool grow = true;

	private float val;

	public bool IsLightning
	{
		get
		{
			return ltng;
		}
		set
		{
			ltng = value;
		}
	}
	
	public int LightningCount
	{
		get
		{
			return lightningsCount;
		}
		set
		{
			lightningsCount = value;
		}
	}
	
	public bool SpecialWeaponActive
	{
		get
		{
			return specialWeaponActive;
		}
		set
		{
			specialWeaponActive = value;
			// The regular lightning effect is hidden while a special weapon is active.
			teslaLightningEffect.enabled = !specialWeaponActive;
		}
	}
	
	public bool ShutDown
	{
		get
		{
			return shutDown;
		}
	}
	
	public bool IsWasHitted
	{
		get
		{
			return wasHitted;
		}
	}
	
	public int UsedSpecials
	{
		get
		{
			return usedSpecials;
		}
		set
		{
			usedSpecials = value;
		}
	}
	
	public float Scale
	{
		get
		{
			return TextureSelector.IsWideScreen ? scaleIphone : scaleIpad;
		}
	}
	
	public float ScaleTower
	{
		get
		{
			return TextureSelector.IsWideScreen ? scaleIphoneTower : scaleIpadTower;
		}
	}
	
	public float ScaleStolb
	{
		get
		{
			return TextureSelector.IsWideScreen ? scaleIphoneStolb : scaleIpadStolb;
		}
	}

	public void TakeDamage(IDamageDealer dealer)
	{
		// The life loss itself comes through Life. This method reacts to the hit: it sends star
		// task events, updates the warnings, marks the round as hit and checks for death. With the
		// shield up, only the shield effect reacts.
		if (!SpecialShield.shieldOn)
		{
			StarMain.SendTaskEvent(StarMain.StarTasks.NoHitsForTime, 1);
			StarMain.SendTaskEvent(StarMain.StarTasks.KillTen, -1);
			LowNotification();
			if (!wasHitted)
			{
				wasHitted = true;
			}
			if (CheckDeath())
			{
			}
		}
		else
		{
			SpecialShield.HitShield(dealer.Position);
		}
	}
	
	public override float Life
	{
		get
		{
			return base.Life;
		}
		set
		{
			// Assignments are dropped while the shield is on. Code that writes the life field
			// directly, such as the regeneration in Update, is not affected.
			if (!SpecialShield.shieldOn)
			{
				base.Life = value;
			}
		}
	}

	public void TakeChannelDamage(IChannelDamageDealer dealer)
	{
		if (!SpecialShield.shieldOn)
		{
			StarMain.SendTaskEvent(StarMain.StarTasks.NoHitsForTime, 1);
			StarMain.SendTaskEvent(StarMain.StarTasks.KillTen, -1);
			LowNotification();
			if (!wasHitted)
			{
				wasHitted = true;
			}
			if (CheckDeath())
			{
			}
		}
		else if (dealer.ChannelTime < Time.deltaTime * 2f)
		{
			SpecialShield.HitShield(dealer.Position);
		}
	}
	
	public void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
	{
	}
	
	private void Awake()
	{
		instance = this;
		selfTransform = transform;
	}
	
	private void Start()
	{
	}
	
	private void Update()
	{
		// Outside the power-on animation, the look depends on lightning activity. When idle,
		// energy regenerates and the tower uses glowEffects[0] with lower noise. When firing, it
		// uses glowEffects[2] with stronger noise. Wide screens get the larger noise values.
		if (!turnTeslaOn)
		{
			if (LightningCount == 0)
			{
				if (energy < maxEnergy)
				{
					energy += energyRegen * Time.deltaTime;
				}
				if (!specialWeaponActive)
				{
					TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[0];
				}
				if (TextureSelector.IsWideScreen)
				{
					teslaLightningEffect.material.SetFloat("_NoiseScale", 1.7f);
				}
				else
				{
					teslaLightningEffect.material.SetFloat("_NoiseScale", 1f);
				}
			}
			else
			{
				if (!specialWeaponActive)
				{
					TeslaGlowEffect.material = WeaponChanger.instance.glowEffects[2];
				}
				if (TextureSelector.IsWideScreen)
				{
					teslaLightningEffect.material.SetFloat("_NoiseScale", 2.2f);
				}
				else
				{
					teslaLightningEffect.material.SetFloat("_NoiseScale", 1.5f);
				}
			}
		}
		else
		{
			// val changes by 15/timeOn per second and starts falling once it reaches 10. With
			// timeOn 3 that is 5 per second: it peaks at 2 s and is back at 5 by 3 s, the value
			// TurnOnTesla sets when the ramp ends.
			val += 15f / timeOn * Time.deltaTime * ((!grow) ? -1 : 1);
			if (val >= 10f)
			{
				grow = false;
			}
			TeslaGlowEffect.material.SetFloat("_ElectricityBrightness", val);
		}
		if (hasRadar)
		{
			radarRenderer.transform.Rotate(0f, 0f, Time.deltaTime * radarRotateSpeed);
		}
		if (life < lifeMax)
		{
			life += lifeRegen * Time.deltaTime;
		}
		// Two-stage energy warning. energyDown marks the below-20% warning as given, and energyLow
		// marks the near-empty one at 1 or less. Both clear once energy is back at 20%, while
		// rising above 1 re-arms only the near-empty one. With maxEnergy 100: 19 plays clips[1], 1
		// plays clips[0], and 20 re-arms both.
		if (!energyDown)
		{
			if (energy < maxEnergy * 0.2f)
			{
				SoundTW.CreateSound(clips[1], false, clips[1].length);
				LevelUIController.instanse.EnergyLow();
				energyDown = true;
				energyLow = false;
				Debug.Log("load");
			}
		}
		else if (!energyLow)
		{
			if (energy <= 1f)
			{
				SoundTW.CreateSound(clips[0], false, clips[0].length);
				energyLow = true;
				energyDown = true;
				LevelUIController.instanse.EnergyLow();
			}
		}
		else if (energy >= maxEnergy * 0.2f)
		{
			Debug.Log("reset");
			energyLow = false;
			energyDown = false;
		}
		else if (energy > 1f)
		{
			energyLow = false;
		}
		// The same scheme for life at 20% and 10%: below 20% plays clips[1] and shows the UI
		// warning, below 10% plays clips[0], and each flag clears as life rises above its matching
		// mark.
		if (!lifeDown)
		{
			if (life < lifeMax * 0.2f)
			{
				SoundTW.CreateSound(clips[1], false, clips[1].length);
				LevelUIController.instanse.LifeLow();
				lifeDown = true;
				lifeLow = false;
			}
		}
		else if (!lifeLow)
		{
			if (life < lifeMax * 0.1f)
			{
				SoundTW.CreateSound(clips[0], false, clips[0].length);
				lifeLow = true;
				lifeDown = true;
			}
			else if (life > lifeMax * 0.2f)
			{
				lifeDown = false;
			}
		}
		else if (life > lifeMax * 0.2f)
		{
			lifeLow = false;
			lifeDown = false;
		}
		else if (life > lifeMax * 0.1f)
		{
			lifeLow = false;
		}
		if (UIController.Show)
		{
			UIController.BarHP(life, lifeMax);
			UIController.BarEnergy(energy, maxEnergy);
		}
		LevelCounter();
	}
	
	/// <summary>
	/// Reads values from the named XML section. The pillar and tower scales always come from the
	/// stolbWall and towerWall sections, whatever name is passed.
	/// </summary>
	public void setSettings(string name)
	{
		lifeMax = XMLTest.GetFloat(name, "Life");
		maxEnergy = XMLTest.GetFloat(name, "Energy");
		energyRegen = XMLTest.GetFloat(name, "EnergyRegen");
		lifeRegen = XMLTest.GetFloat(name, "LifeRegen");
		scaleIpad = XMLTest.GetFloat(name, "IpadScale");
		scaleIphone = XMLTest.GetFloat(name, "IphoneScale");
		scaleIpadStolb = XMLTest.GetFloat("stolbWall", "IpadScale");
		scaleIphoneStolb = XMLTest.GetFloat("stolbWall", "IphoneScale");
		scaleIpadTower = XMLTest.GetFloat("towerWall", "IpadScale");
		scaleIphoneTower = XMLTest.GetFloat("towerWall", "IphoneScale");
	}
	
	private void OnApplicationQuit()
	{
		shutDown = true;
	}
	
	public void Reset()
	{
		// Story mode restores the saved life and energy. Survival starts full on its first level
		// (survivalLevel 0) and otherwise restores the survival save. Life goes through the
		// shield-aware property.
		ClearRound();
		if (Level.instance.gameMode == Level.GameMode.Story)
		{
			energy = Prefs.GetFloat("teslaEnergy");
			Life = Prefs.GetFloat("teslaLife");
		}
		else if (Prefs.GetInt("survivalLevel") == 0)
		{
			energy = maxEnergy;
			Life = lifeMax;
		}
		else
		{
			energy = Prefs.GetFloat("teslaEnergySurvival");
			Life = Prefs.GetFloat("teslaLifeSurvival");
		}
		if (UIController.Show)
		{
			UIController.BarHP(life, lifeMax);
			UIController.BarEnergy(energy, maxEnergy);
		}
		RadarCheck();
	}
	
	public void RadarCheck()
	{
		if (radarUpgrade != null && radarRenderer != null)
		{
			if (radarUpgrade.Bought)
			{
				radarRenderer.enabled = true;
				hasRadar = true;
			}
			else
			{
				radarRenderer.enabled = false;
				hasRadar = false;
			}
		}
	}

	protected void ClearRound()
	{
		// Brings back the intact model and clears the round timer and the achievement counters.
		dead = false;
		teslaDestroyedView.SetActive(false);
		viewTesla.SetActive(true);
		time = 0f;
		ClearAchievementsCounters();
	}
	
	private void ClearAchievementsCounters()
	{
		wasHitted = false;
		usedSpecials = 0;
	}
	
	public void New()
	{
		// Unlike Reset, this reloads the maximums from XML and writes the full values to Prefs, so
		// a later Story Reset reads them back.
		ClearRound();
		maxEnergy = XMLTest.GetFloat(SettingsName, "Energy");
		energy = maxEnergy;
		lifeMax = XMLTest.GetFloat(SettingsName, "Life");
		life = lifeMax;
		Prefs.SetFloat("teslaLife", life);
		Prefs.SetFloat("teslaEnergy", energy);
		Prefs.SetFloat("teslaLifeMax", lifeMax);
		Prefs.SetFloat("teslaEnergyMax", maxEnergy);
	}
	
	private void LevelCounter()
	{
		if (level.enabled)
		{
			time += Time.deltaTime;
		}
	}
	
	public override bool CheckDeath()
	{
		bool result;
		if (life <= 0f)
		{
			// The dead flag keeps the death sequence to one run, even though every later hit still
			// reports death.
			if (!dead)
			{
				UIController.SetVisible(false);
				Wait4FiveSec();
			}
			result = true;
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	private void Wait4FiveSec()
	{
		dead = true;
		// Disabling this component stops Update and, through OnDisable, turns off touch input and
		// camera rotation.
		base.enabled = false;
		UnityEngine.Object[] units = UnityEngine.Object.FindObjectsOfType(typeof(AiControll));
		if (units != null)
		{
			int i = 0;
			int unitCount = units.Length;
			while (i < unitCount)
			{
				AiControll aiControll = (AiControll)units[i];
				aiControll.TeslaDieReaction();
				i++;
			}
		}
		TurretsLogic.instance.TeslaDieReaction();
		SpecialsLogic.ClearSpecials();
		forceEffect.gameObject.SetActive(false);
		TouchManager.instanse.ClearTrackers();
		// Small blasts land at random points around the tower, with the two delays 0.2 and 0.8 s
		// by default. Each picks clip 5, 6 or 7, since the integer upper bound is excluded.
		UIAnimation.MakeCallsDelay(this, delegate
		{
			Detonator detonator = ((GameObject)UnityEngine.Object.Instantiate(explosions[0].gameObject, selfTransform.position + new Vector3(UnityEngine.Random.Range(-rangeExplosion, rangeExplosion), UnityEngine.Random.Range(0f, rangeExplosion), UnityEngine.Random.Range(-rangeExplosion, rangeExplosion)), Quaternion.identity)).GetComponent<Detonator>();
			detonator.size = 80f;
			AudioClip audioClip = clips[UnityEngine.Random.Range(5, 8)];
			SoundTW.CreateSound(audioClip, false, audioClip.length);
		}, explosionDelaySimple, (float)simpleExplosions * explosionDelaySimple);
		// The big blast follows after the small ones plus explosionBigDelay: 4 × 0.2 + 0.8 = 1.6
		// s.
		UIAnimation.DoCall(this, Explosion, (float)simpleExplosions * explosionDelaySimple + explosionBigDelay);
		if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
		{
			SpecialsMenu3d.instanse.DisableButtons();
			// Only normal levels go on to stats, after 5 seconds; the special buttons stay
			// disabled until LoadStats.
			Invoke("LoadStats", 5f);
		}
		FlurryTW2.SendEvent("TW2 died  at level " + Level.instance.levelNumber + "  at difficultu = " + Level.instance.difficulty);
	}
	
	public void LoadStats()
	{
		SpecialsMenu3d.instanse.ActivateButtons();
		if (Level.instance.gameMode == Level.GameMode.Story)
		{
			StatsLogic.instance.LoadStatsMenu(StatsLogic.Result.LOSE);
		}
		else
		{
			Debug.Log("Death");
			BlackScreen.SwitchScreens(0.5f, delegate
			{
				StatsLogic.ResetSurvivalProgress();
				Level.ClearLevel();
				ScoreMenuTW.instance.Create(false, Level.instance.ReplayLevel);
			}, 0.5f);
		}
	}
	
	public virtual void Explosion()
	{
		// Scatters body pieces from the Activator pool up to 10 units sideways and 20 above the
		// tower, pushes them with a force blast, layers three detonators and swaps in the
		// destroyed model. It then stops the level clock and this component.
		for (int i = 0; i < body.Length; i++)
		{
			body[i] = Activator.CreateObject("tesla", selfTransform.position + new Vector3(UnityEngine.Random.Range(-10, 11), 20f, UnityEngine.Random.Range(-10, 11)));
		}
		DetonatorForce detonatorForce = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.detonatorForce.gameObject, selfTransform.position, Quaternion.identity)).GetComponent<DetonatorForce>();
		detonatorForce.power = forceExplosionPower;
		detonatorForce.Explode();
		for (int j = 0; j < body.Length; j++)
		{
			body[j].layer = gameObject.layer;
		}
		SoundTW.CreateSound(clips[4], false, clips[4].length);
		Detonator detonator = ((GameObject)UnityEngine.Object.Instantiate(explosions[1].gameObject, selfTransform.position, Quaternion.identity)).GetComponent<Detonator>();
		detonator.size = 160f;
		Detonator detonator2 = ((GameObject)UnityEngine.Object.Instantiate(explosions[2].gameObject, selfTransform.position, Quaternion.identity)).GetComponent<Detonator>();
		detonator2.size = 50f;
		Detonator detonator3 = ((GameObject)UnityEngine.Object.Instantiate(explosions[0].gameObject, selfTransform.position, Quaternion.identity)).GetComponent<Detonator>();
		detonator3.size = 80f;
		if (radarUpgrade != null && radarRenderer != null && radarUpgrade.Bought)
		{
			radarRenderer.enabled = false;
			hasRadar = false;
		}
		teslaDestroyedView.SetActive(true);
		viewTesla.SetActive(false);
		teslaLightningEffect.enabled = false;
		// clips[8] loops for 5 seconds. The random 0 or 1 gives clips[9] a one-in-two chance each
		// time the delayed call runs.
		SoundTW.CreateSound(clips[8], true, 5f);
		UIAnimation.MakeCallsDelay(this, delegate
		{
			if (UnityEngine.Random.Range(0, 2) == 0)
			{
				SoundTW.CreateSound(clips[9], false, clips[9].length);
			}
		}, 0.25f, 4f);
		level.enabled = false;
		base.enabled = false;
	}
	
	private void OnEnable()
	{
		// Enabling and disabling this component also toggles touch input and camera rotation, so
		// disabling it on death freezes player input; enabling also resets the lightning count to
		// zero.
		TouchManager.instanse.enabled = true;
		CameraRotate.TurnOn();
		LightningCount = 0;
	}
	
	private void OnDisable()
	{
		TouchManager.instanse.enabled = false;
		if (CameraRotate.instanse != null)
		{
			CameraRotate.TurnOff();
		}
	}
	
	private void LowNotification()
	{
		// Runs on every hit. Below 10% life it turns on the camera vignette, and each 20% message
		// is sent once and re-armed only when the value is back at 20% or more.
		if (life / lifeMax < 0.1f)
		{
			CameraRotate.TurnVingetting();
		}
		if (!notificationSentLife)
		{
			if (life / lifeMax < 0.2f)
			{
				notificationSentLife = true;
				MessagePlaneMain.AddNotification("Tesla HP lower than 20%");
			}
		}
		else if (life / lifeMax >= 0.2f)
		{
			notificationSentLife = false;
		}
		if (!notificationSentEnergy)
		{
			if (energy / maxEnergy < 0.2f)
			{
				notificationSentEnergy = true;
				MessagePlaneMain.AddNotification("Tesla Energy lower than 20%");
			}
		}
		else if (energy / maxEnergy >= 0.2f)
		{
			notificationSentEnergy = false;
		}
	}
	
	public void TurnOnTesla()
	{
		// Ignored while the power-on animation runs. With at least four clips, it plays clips[3]
		// and starts the timeOn-second glow ramp; either way it shows the lightning effect at the
		// glow's position.
		if (!turnTeslaOn)
		{
			if (clips.Length > 3)
			{
				val = 0f;
				grow = true;
				TeslaGlowEffect.material.SetFloat("_ElectricityBrightness", 0f);
				SoundTW.CreateSound(clips[3], false, clips[3].length);
				turnTeslaOn = true;
				UIAnimation.DoCall(this, delegate
				{
					TeslaGlowEffect.material.SetFloat("_ElectricityBrightness", 5f);
					turnTeslaOn = false;
				}, timeOn);
			}
			teslaLightningEffect.enabled = true;
			teslaLightningEffect.transform.position = TeslaGlowEffect.transform.position;
		}
	}
	
	public static float GetZWallForAxeX(float x)
	{
		// stolbs are taken in order of decreasing x. The loop finds the pair that brackets x and
		// interpolates z linearly between them. Pillars at (x 10, z 4) and (x 0, z 2) give, for x
		// 5: (4-2)/(10-0)*(5-0)+2 = 3. Outside every segment, it falls back to the tower's own z.
		Transform[] stolbs = instance.wall.GetComponent<WallScript>().stolbs;
		for (int i = 0; i < stolbs.Length - 1; i++)
		{
			if (x <= stolbs[i].position.x && x > stolbs[i + 1].position.x)
			{
				return (stolbs[i].position.z - stolbs[i + 1].position.z) / (stolbs[i].position.x - stolbs[i + 1].position.x) * (x - stolbs[i + 1].position.x) + stolbs[i + 1].position.z;
			}
		}
		return instance.transform.position.z;
	}
	
	public string SettingsName
	{
		get { return "tesla"; }
	}
}
