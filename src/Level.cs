/*
 * Runs one play session: it sizes a level from curves read at the level number plus a difficulty
 * offset, pre-builds units, waves, groups and parachute drops, releases them on random spawn ticks
 * from Update, and tracks score, kills, combos and the win. Init must run first, since it creates
 * the random enemy selector and the spawn borders, and setSettings must supply the tuning values
 * that level sizing divides by. Story mode draws on a prebuilt, inactive pool and wins through
 * ZeroMonsters once the field is empty and any boss is gone. Survival instantiates units as it
 * goes and moves to the next level when its count runs out. ClearLevel destroys the previous
 * level's objects and zeroes the per-level counters before each rebuild, and static helpers reach
 * the live object through instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Implements ILocalized through DoLocalize, IsLocalized and CurrentLanguage, and
/// setSettingsInterFace through SettingsName and setSettings; Awake publishes the most recently
/// awakened object as the static instance.
/// </summary>
public class Level : MonoBehaviour, ILocalized, setSettingsInterFace
{
	public enum GameMode : byte
	{
		Story,
		Survival
	}

	public enum Difficulty : byte
	{
		NORMAL,

		ADVANCED,

		HARD
	}

	/// <summary>
	/// Each value is the streak length that earns the title, and the same numbers (2, 3, 5, 8, 10)
	/// are the byte keys of comboCounts. NullValues seeds exactly those keys and ComboMaker
	/// increments them, so adding a member also needs a matching key in both places; TRIPLEKILL
	/// takes the implicit value 3.
	/// </summary>
	public enum ComboStreakAchivements : byte
	{
		DOUBLEKILL = 2,

		TRIPLEKILL,

		MULTIKILL = 5,

		EXCELENT = 8,

		GOD = 10
	}

	private const float scoreAniTimeShow = 0.7f;

	private const float jumpLength = 70f;

	public TeslaScript tesla;

	protected bool init;

	/// <summary>
	/// Evaluated at level plus DifficultyLevelAdd and floored, it gives the level's total unit
	/// count; wide screens use vandalsCount and other screens vandalsCountPad, both here and in
	/// SetLevelParameters.
	/// </summary>
	public AnimationCurve vandalsCount;

	public AnimationCurve vandalsCountPad;

	/// <summary>
	/// Read at the same x as the unit curve, these give spawnFrequencyMax and spawnFrequencyMin,
	/// the bounds of the random seconds between spawn ticks; the Iphone pair replaces them when
	/// TextureSelector reports a wide screen.
	/// </summary>
	public AnimationCurve spawnFreqCurve;

	public AnimationCurve minFreqCurve;

	public AnimationCurve spawnFreqCurveIphone;

	public AnimationCurve minFreqCurveIphone;

	/// <summary>
	/// Its value, truncated to int, becomes difficultyCurrentLevel: only enemy prefabs whose
	/// DifficultyLevel is at or below it enter the random selector, and it is passed to
	/// NeedJediLeader when waves are filled.
	/// </summary>
	public AnimationCurve difficultyLevelCurve;

	private int difficultyCurrentLevel;


	/// <summary>
	/// Single units still to release. SetLevelParameters sets the total, story generation subtracts
	/// the units handed to waves, groups and parachutes, each spawn tick removes one, and
	/// StarTaskUnitKill can add more.
	/// </summary>
	public int countOfMonsters;


	/// <summary>
	/// After story generation this equals the number of single units in the pool; the progress bar
	/// shows it minus countOfMonsters, so the bar fills as units are released.
	/// </summary>
	protected int maxCountOfMonsters;

	public float spawnFrequencyMax;

	public float spawnFrequencyMin;

	public int maxLevelOfMonsters;

	/// <summary>
	/// These counts fall as each prebuilt wave, drop or group is used, and the decremented count is
	/// the array index, so the prebuilt arrays are consumed from the last element to the first.
	/// </summary>
	public int countOfWaves;

	public int countOfParachutes;

	public int countOfGroups;

	public int levelNumber;

	public int levelAccess;

	public int countOfDefenses;

	/// <summary>
	/// Minimum distance, from the DefensesDistance setting, that a new pillbox tries to keep from
	/// every active pillbox.
	/// </summary>
	private float defenseDist;

	protected AllEnemies enemiesScript;

	/// <summary>
	/// time counts down from freq. A spawn tick fires only while time equals freq exactly, which is
	/// the frame after freq was copied into time; the tick then lowers time, so it fires once per
	/// interval.
	/// </summary>
	protected float time;

	protected float freq;

	/// <summary>
	/// Number of single-unit spawns between special events, set by RecalcFreqs. Each matching
	/// counter below rises once per released unit, and the event fires when counter modulo its freq
	/// is zero.
	/// </summary>
	protected int waveFreq;

	protected int defFreq;

	protected int parachuteFreq;

	protected int groupFreq;

	protected int waveMonstersGo;

	protected int defMonstersGo;

	protected int parachuteMonstersGo;

	protected int groupMonstersGo;

	protected int bossMonstersGo;

	public ParticleSystem coinsGold;

	public AudioClip[] coinSounds;

	/// <summary>
	/// Units set aside for waves; NextLevelGenerate splits this number evenly, by integer division,
	/// among the waves.
	/// </summary>
	private int unitsInWaves;

	private int minimumWaveLevel;

	/// <summary>
	/// These defaults apply only until setSettings overwrites them with configured values.
	/// </summary>
	private float percentOfUnitsInWaves = 0.4f;

	private float percentWavePercent = 0.5f;

	private int minimumWaveCount = 10;

	private int unitsInParachutes;

	private int minimumParachutesLevel;

	private float percentOfUnitsInParachutes = 0.05f;

	private float percentParachutes = 0.5f;

	private int minimumParachutesCount = 5;

	private int unitsInGroups;

	private int minimumGroupsLevel;

	private float percentOfUnitsInGroups = 0.05f;

	private float percentGroups = 0.5f;

	private int minimumGroupsCount = 5;

	/// <summary>
	/// Single units per pillbox: SetLevelParameters divides the unit count by it as an integer, so
	/// it must be nonzero before a non-boss level is built.
	/// </summary>
	private int pillboxUnitDiv;

	public Font fontRussian;

	public Font fontEnglish;

	public int fontSizeEnglish;

	public int fontSizeWideScreenEnglish;

	public int fontSizeRussian;

	public int fontSizeWideScreenRussian;

	/// <summary>
	/// Spawning and the combo timer run only while pause is false. pauseTimer decides whether
	/// paused frames count pauseTime down, and the large initial pauseTime keeps a fresh level
	/// still until SetPause or SetUnPause changes it.
	/// </summary>
	public bool pause = true;

	public bool pauseTimer = true;

	protected float pauseTime = 10000000f;

	/// <summary>
	/// Created in Init, then cleared and refilled with eligible enemy prefabs by each
	/// SetLevelParameters call.
	/// </summary>
	private RandomSelector randomSelector;

	/// <summary>
	/// Half extent of the spawn area along x; together with widthSpawn, the half extent along z,
	/// FindSpawnPos replaces both from camera raycasts.
	/// </summary>
	public float spawnDepth = 200f;

	public float widthSpawn = 350f;

	/// <summary>
	/// Inactive single units for a story level; Spawn activates them from the end of the list by
	/// using the just-decremented countOfMonsters as the index.
	/// </summary>
	private List<GameObject> curLevel;

	/// <summary>
	/// Root for every unit, wave and group built for the level, so destroying it in
	/// ClearLevelObjects also removes inactive children that tag searches cannot find.
	/// </summary>
	private GameObject parentUnits;

	private WaveGenerator[] waves;

	private ParachuteWave[] parachutesWaves;

	private GroupGenerator[] groups;

	public GameObject location;

	public GameObject[] locations;

	private bool needTeslaSpawnAnimation;

	public static Level instance;

	public float levelScore;

	public float levelTeslars;

	public float currentLevelScore;



	/// <summary>
	/// Unscaled z distance from the tesla to the border hit; collisionBorder uses it, while
	/// playingBorder uses widthSpawn, which is 1.25 times larger.
	/// </summary>
	public float borderSpawn;

	private PlayingBorder playingBorder;



	private PlayingBorder collisionBorder;

	public LayerMask borderMask;

	/// <summary>
	/// Life and damage bonuses from the difficulty section of the settings; the getters below
	/// choose the per-difficulty value that matches the current difficulty.
	/// </summary>
	private float difficultyLifePercentAdd;

	private float difficultyNormalLifeAdd;

	private float difficultyADVANCEDLifeAdd;

	private float difficultyHARDLifeAdd;

	private float difficultyDamagePercentAdd;

	private float difficultyNormalDamageAdd;

	private float difficultyADVANCEDDamageAdd;

	private float difficultyHARDDamageAdd;

	private float difficultyPillboxLifePercentAdd;

	private float difficultyPillboxNormalLifeAdd;

	private float difficultyPillboxADVANCEDLifeAdd;

	private float difficultyPillboxHARDLifeAdd;

	private float difficultyPillboxDamagePercentAdd;

	private float difficultyPillboxNormalDamageAdd;

	private float difficultyPillboxADVANCEDDamageAdd;

	private float difficultyPillboxHARDDamageAdd;

	/// <summary>
	/// Points multipliers per difficulty, returned by DifficultyPointsKoef.
	/// </summary>
	private float difficultyNormalPoints;

	private float difficultyAdvancedPoints;

	private float difficultyHardPoints;

	public AiControll boss;

	/// <summary>
	/// In ZeroMonsters, false means a final boss still has to be made once the field is clear, and
	/// true means the boss step is done or not needed, so an empty field with no boss wins. Level
	/// generation sets it true for level type 0 and false for every other type.
	/// </summary>
	private bool createBoss = true;

	private bool replayLevel;

	public Dictionary<string, int> killsDictionary;

	public int killsCount;

	public int runAways;

	/// <summary>
	/// Keys are streak lengths, the byte values of ComboStreakAchivements; the values count how
	/// often each title was earned this level.
	/// </summary>
	public Dictionary<byte, int> comboCounts = new Dictionary<byte, int>();

	private int comboStreak;

	public Combo comboObjPreFab;

	/// <summary>
	/// Seconds left before the current streak ends; each new kill within the window refills it to
	/// comboTimeReset.
	/// </summary>
	private float comboTime;

	private float comboTimeReset;

	private Combo comboScreen;

	[HideInInspector]
	public int combo2x;

	[HideInInspector]
	public int combo3x;

	[HideInInspector]
	public int combo5x;

	[HideInInspector]
	public int combo8x;

	[HideInInspector]
	public int combo10x;

	[HideInInspector]
	public float combo2xScore;

	[HideInInspector]
	public float combo3xScore;

	[HideInInspector]
	public float combo5xScore;

	[HideInInspector]
	public float combo8xScore;

	[HideInInspector]
	public float combo10xScore;

	public int points;

	public float pointScoreKoef;

	public int shots;

	public int hits;

	public GameMode gameMode;

	public Difficulty difficulty;

	public Upgrade teslaMaxLife;

	public int spawnTimes;

	/// <summary>
	/// Released single units between mid-level boss appearances; for example, 90 units and 2 spawn
	/// times give 90 / 3 = 30, so bosses come at the 30th and 60th unit.
	/// </summary>
	private int needMonsters;

	private bool needIntro;

	public bool showTutorial;

	private UIButtonPressAble goStatsButton;

	/// <summary>
	/// The win screen opens only after both the five-second delay has elapsed and the player has
	/// tapped, in either order; these two flags record which has happened.
	/// </summary>
	private bool fiveSecWinDelayPressed;

	private bool fiveSecDelayEnd;

	private bool needFirstUnitTutorial;

	private bool firstUnitTutorialShow;

	private bool tutorialTesla;

	private bool tutorialTurrets;

	private AiControll firstUnitTutorialAi;

	private string doublekill;

	private string triplekill;

	private string multikill;

	private string excelent;

	private string godlike;

	private bool isLocalized;


	/// <summary>
	/// Starts as None, so the first DoLocalize call always loads the strings.
	/// </summary>
	private Localization.Languages curLanguage = Localization.Languages.None;

	public int DifficultyCurrentLevel
	{
		get
		{
			return difficultyCurrentLevel;
		}
	}

	private AnimationCurve SpawnFreqCurve
	{
		get
		{
			return TextureSelector.IsWideScreen ? spawnFreqCurveIphone : spawnFreqCurve;
		}
	}

	private AnimationCurve MinFreqCurve
	{
		get
		{
			return TextureSelector.IsWideScreen ? minFreqCurveIphone : minFreqCurve;
		}
	}

	public AnimationCurve VandalCurrentDeviceCount
	{
		get
		{
			return TextureSelector.IsWideScreen ? vandalsCount : vandalsCountPad;
		}
	}

	public static int PillboxUnitDivSpawn
	{
		get
		{
			return instance.pillboxUnitDiv;
		}
	}

	protected Font LocalFont
	{
		get
		{
			// Language value 0 selects the Russian font; every other language uses the English
			// font.
			return (((int)Localization.GetLanguage == 0) ? fontRussian : fontEnglish);
		}
	}

	protected int CurrentDeviceScreenFontSize
	{
		get
		{
			// Scales the configured size from a 768-pixel reference height; for example, size 20
			// on a screen 1536 pixels high gives 20 / 768 * 1536 = 40.
			return (int)((float)((!TextureSelector.IsWideScreen) ? (((int)Localization.GetLanguage != 0) ? fontSizeEnglish : fontSizeRussian) : (((int)Localization.GetLanguage != 0) ? fontSizeWideScreenEnglish : fontSizeWideScreenRussian)) / 768f * (float)Screen.height);
		}
	}

	public GameObject ParentLevel
	{
		get
		{
			return parentUnits;
		}
	}

	public bool NeedTeslaSpawnAnimation
	{
		get
		{
			return needTeslaSpawnAnimation;
		}
	}

	public PlayingBorder PlayingBorderLevel
	{
		get
		{
			return playingBorder;
		}
	}

	public static PlayingBorder CollisionBorder
	{
		get
		{
			return instance.collisionBorder;
		}
	}

	public float DifficultyPointsKoef
	{
		get
		{
			// AddPoints truncates this to int for points but uses the full float for score and
			// money, so a value of 1.5 adds one times the points and 1.5 times the score.
			switch (difficulty)
			{
			case Difficulty.NORMAL:
				return difficultyNormalPoints;
			case Difficulty.ADVANCED:
				return difficultyAdvancedPoints;
			case Difficulty.HARD:
				return difficultyHardPoints;
			default:
				return 0f;
			}
		}
	}

	public float UnitsDifficultyLifeAddPercent
	{
		get
		{
			return difficultyLifePercentAdd;
		}
	}

	public float UnitsDifficultyLifeAdd
	{
		get
		{
			switch (difficulty)
			{
			case Difficulty.NORMAL:
				return difficultyNormalLifeAdd;
			case Difficulty.ADVANCED:
				return difficultyADVANCEDLifeAdd;
			case Difficulty.HARD:
				return difficultyHARDLifeAdd;
			default:
				return 0f;
			}
		}
	}

	public float PillboxDifficultyLifeAddPercent
	{
		get
		{
			return difficultyPillboxLifePercentAdd;
		}
	}

	public float PillboxDifficultyLifeAdd
	{
		get
		{
			switch (difficulty)
			{
			case Difficulty.NORMAL:
				return difficultyPillboxNormalLifeAdd;
			case Difficulty.ADVANCED:
				return difficultyPillboxADVANCEDLifeAdd;
			case Difficulty.HARD:
				return difficultyPillboxHARDLifeAdd;
			default:
				return 0f;
			}
		}
	}

	public float UnitsDifficultyDamagePercentAdd
	{
		get
		{
			return difficultyDamagePercentAdd;
		}
	}

	public float UnitsDifficultyDamageAdd
	{
		get
		{
			switch (difficulty)
			{
			case Difficulty.NORMAL:
				return difficultyNormalDamageAdd;
			case Difficulty.ADVANCED:
				return difficultyADVANCEDDamageAdd;
			case Difficulty.HARD:
				return difficultyHARDDamageAdd;
			default:
				return 0f;
			}
		}
	}

	public float PillboxDifficultyDamagePercentAdd
	{
		get
		{
			return difficultyPillboxDamagePercentAdd;
		}
	}

	public float PillboxDifficultyDamageAdd
	{
		get
		{
			switch (difficulty)
			{
			case Difficulty.NORMAL:
				return difficultyPillboxNormalDamageAdd;
			case Difficulty.ADVANCED:
				return difficultyPillboxADVANCEDDamageAdd;
			case Difficulty.HARD:
				return difficultyPillboxHARDDamageAdd;
			default:
				return 0f;
			}
		}
	}

	public bool ReplayLevel
	{
		get
		{
			return replayLevel;
		}
	}

	public int DifficultyLevelAdd
	{
		get
		{
			// Shifts curve lookups per difficulty: as an example, with 30 levels HARD (value 2)
			// adds 60, so level 5 on HARD reads every curve at 65.
			return (int)difficulty * StatsLogic.LevelsCount;
		}
	}

	private void Awake()
	{
		// Runs before Start on other scripts, so instance and enemiesScript are ready when they
		// look them up.
		instance = this;
		enemiesScript = AllEnemies.instance;
	}

	public string SettingsName
	{
		get
		{
			return "level";
		}
	}

	public void Init()
	{
		// Guarded by the init flag, so it runs once. FindSpawnPos needs Camera.main and
		// TeslaScript.instance to exist, and killsDictionary must be created here before
		// NullValues writes to it.
		if (!init)
		{
			randomSelector = new RandomSelector();
			FindSpawnPos();
			DoLocalize();
			killsDictionary = new Dictionary<string, int>();
			init = true;
			Debug.Log("INit who ?");
		}
	}

	public void ProfileLoad()
	{
		// levelNumber and levelAccess both start from the saved player level; the saved difficulty
		// int is cast straight to the enum.
		levelNumber = (levelAccess = Prefs.GetInt("playerLevel"));
		levelScore = Prefs.GetFloat("playerScore");
		levelTeslars = Prefs.GetFloat("playerTeslars");
		difficulty = (Difficulty)Prefs.GetInt("difficulty");
	}

	/// <summary>
	/// Casts a ray from the middle of the screen's left edge and one from the middle of its bottom
	/// edge onto borderMask, and turns the hits into distances from the tesla. If a ray misses, the
	/// earlier value stays. Example: a left hit 200 units away in z gives borderSpawn 200 and
	/// widthSpawn 250; a bottom hit 300 units away in x gives spawnDepth 255.
	/// </summary>
	public void FindSpawnPos()
	{
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(0f, (float)Screen.height * 0.5f, 0f));
		RaycastHit hitInfo;
		if (Physics.Raycast(ray, out hitInfo, 1500f, borderMask.value))
		{
			widthSpawn = Mathf.Abs(TeslaScript.instance.transform.position.z - hitInfo.point.z)*1.25f;
			borderSpawn = Mathf.Abs(TeslaScript.instance.transform.position.z - hitInfo.point.z);
		}
		ray = Camera.main.ScreenPointToRay(new Vector3((float)Screen.width * 0.5f, 0f, 0f));
		if (Physics.Raycast(ray, out hitInfo, 1500f, borderMask.value))
		{
			spawnDepth = Mathf.Abs(TeslaScript.instance.transform.position.x - hitInfo.point.x)*0.85f;
		}
		// Both borders are centred on the tesla; they differ only in z half extent, widthSpawn for
		// spawning and group placement and borderSpawn for collisions.
		playingBorder=new PlayingBorder(TeslaScript.instance.transform.position.x,TeslaScript.instance.transform.position.z,spawnDepth,widthSpawn);
		collisionBorder = new PlayingBorder(TeslaScript.instance.transform.position.x, TeslaScript.instance.transform.position.z, spawnDepth, borderSpawn);
	}

	/// <summary>
	/// Order per frame: update the progress bar, run the mode's spawn tick, then the combo timer.
	/// While paused, spawning and combo decay both stop, and only a running pause timer counts
	/// down.
	/// </summary>
	private void Update()
	{
		CodeProfiler.Begin("Level: Update");
		if (!Testing.working)
		{
			if (!pause)
			{
				// Passes released units against the total, so the bar reads 0 at the start and
				// full when the pool is empty.
				TeslaScript.instance.UIController.BarLevelProccess((float)maxCountOfMonsters - (float)countOfMonsters, maxCountOfMonsters);
				switch (gameMode)
				{
				case GameMode.Story:
					Spawn();
					break;
				case GameMode.Survival:
					SpawnSurvive();
					break;
				}
				ComboTimer();
			}
			else if (pauseTimer)
			{
				PauseSpawn();
			}
		}
		CodeProfiler.End("Level: Update");

		// Raspawn zone debug
		Debug.DrawLine(new Vector3(100f-spawnDepth, 10f, 100f-widthSpawn), new Vector3(100f + spawnDepth, 10f, 100f - widthSpawn), Color.green);

		// Draws the spawn rectangle around the fixed point x 100, z 100 at height 10, using the
		// current spawnDepth and widthSpawn; the lines appear only in the editor Scene view.
		Debug.DrawLine(new Vector3(100f + spawnDepth, 10f, 100f - widthSpawn), new Vector3(100f + spawnDepth, 10f, 100f + widthSpawn), Color.green);

		Debug.DrawLine(new Vector3(100f + spawnDepth, 10f, 100f + widthSpawn), new Vector3(100f - spawnDepth, 10f, 100f + widthSpawn), Color.green);

		Debug.DrawLine(new Vector3(100f - spawnDepth, 10f, 100f + widthSpawn), new Vector3(100f - spawnDepth, 10f, 100f - widthSpawn), Color.green);
	}

	/// <summary>
	/// Reads the level tuning from the section passed in and the difficulty bonuses from the fixed
	/// difficulty section. The percents, minimums and pillboxUnitDiv must be loaded before
	/// SetLevelParameters uses them.
	/// </summary>
	public void setSettings(string name)
	{
		defenseDist = XMLTest.GetFloat(name, "DefensesDistance");
		comboTimeReset = XMLTest.GetFloat(name, "ComboTime");
		pointScoreKoef = XMLTest.GetFloat(name, "PointScoreKoef");
		combo2x = XMLTest.GetInt(name, "combo2x");
		combo3x = XMLTest.GetInt(name, "combo3x");
		combo5x = XMLTest.GetInt(name, "combo5x");
		combo8x = XMLTest.GetInt(name, "combo8x");
		combo10x = XMLTest.GetInt(name, "combo10x");
		combo2xScore = XMLTest.GetFloat(name, "combo2xScore");
		combo3xScore = XMLTest.GetFloat(name, "combo3xScore");
		combo5xScore = XMLTest.GetFloat(name, "combo5xScore");
		combo8xScore = XMLTest.GetFloat(name, "combo8xScore");
		combo10xScore = XMLTest.GetFloat(name, "combo10xScore");
		percentOfUnitsInWaves = XMLTest.GetFloat(name, "percentOfUnitsInWaves");
		percentOfUnitsInParachutes = XMLTest.GetFloat(name, "percentOfUnitsInParachutes");
		percentOfUnitsInGroups = XMLTest.GetFloat(name, "percentOfUnitsInGroups");
		minimumWaveCount = XMLTest.GetInt(name, "minimumUnitsInWave");
		minimumParachutesCount = XMLTest.GetInt(name, "minimumUnitsInParachutes");
		minimumGroupsCount = XMLTest.GetInt(name, "minimumUnitsInGroups");
		minimumWaveLevel = XMLTest.GetInt(name, "minimumWaveLevel");
		percentWavePercent = XMLTest.GetFloat(name, "percentWavePercent");
		minimumGroupsLevel = XMLTest.GetInt(name, "minimumGroupsLevel");
		percentParachutes = XMLTest.GetFloat(name, "percentParachutesPercent");
		minimumParachutesLevel = XMLTest.GetInt(name, "minimumParachutesLevel");
		percentGroups = XMLTest.GetFloat(name, "percentGroupsPercent");
		pillboxUnitDiv = XMLTest.GetInt(name, "pillboxUnitDiv");
		difficultyLifePercentAdd = XMLTest.GetFloat("difficulty", "LevelIncreaseLifePercent");
		difficultyDamagePercentAdd = XMLTest.GetFloat("difficulty", "LevelIncreaseDamagePercent");
		difficultyNormalLifeAdd = XMLTest.GetFloat("difficulty", "NORMALLifeAdd");
		difficultyNormalDamageAdd = XMLTest.GetFloat("difficulty", "NORMALDamageAdd");
		difficultyADVANCEDLifeAdd = XMLTest.GetFloat("difficulty", "ADVANCEDLifeAdd");
		difficultyADVANCEDDamageAdd = XMLTest.GetFloat("difficulty", "ADVANCEDDamageAdd");
		difficultyHARDLifeAdd = XMLTest.GetFloat("difficulty", "HARDLifeAdd");
		difficultyHARDDamageAdd = XMLTest.GetFloat("difficulty", "HARDDamageAdd");
		difficultyPillboxLifePercentAdd = XMLTest.GetFloat("difficulty", "PillboxLifePercentAdd");
		difficultyPillboxNormalLifeAdd = XMLTest.GetFloat("difficulty", "PillboxNormalLifeAdd");
		difficultyPillboxADVANCEDLifeAdd = XMLTest.GetFloat("difficulty", "PillboxADVANCEDLifeAdd");
		difficultyPillboxHARDLifeAdd = XMLTest.GetFloat("difficulty", "PillboxHARDLifeAdd");
		difficultyPillboxDamagePercentAdd = XMLTest.GetFloat("difficulty", "PillboxDamagePercentAdd");
		difficultyPillboxNormalDamageAdd = XMLTest.GetFloat("difficulty", "PillboxNormalDamageAdd");
		difficultyPillboxADVANCEDDamageAdd = XMLTest.GetFloat("difficulty", "PillboxADVANCEDDamageAdd");
		difficultyPillboxHARDDamageAdd = XMLTest.GetFloat("difficulty", "PillboxHARDDamageAdd");
		difficultyNormalPoints = XMLTest.GetFloat("difficulty", "NormalPoints");
		difficultyAdvancedPoints = XMLTest.GetFloat("difficulty", "AdvancedPoints");
		difficultyHardPoints = XMLTest.GetFloat("difficulty", "HardPoints");
	}

	/// <summary>
	/// Reads the score values from the static instance rather than this object; an unlisted enum
	/// value earns 0.
	/// </summary>
	public float GetComboScore(ComboStreakAchivements combo)
	{
		switch (combo)
		{
		case ComboStreakAchivements.DOUBLEKILL:
			return instance.combo2xScore;
		case ComboStreakAchivements.TRIPLEKILL:
			return instance.combo3xScore;
		case ComboStreakAchivements.MULTIKILL:
			return instance.combo5xScore;
		case ComboStreakAchivements.EXCELENT:
			return instance.combo8xScore;
		case ComboStreakAchivements.GOD:
			return instance.combo10xScore;
		default:
			return 0f;
		}
	}

	/// <summary>
	/// Called from Spawn on ticks after single units run out. The field counts as empty only when
	/// no AI units, defenses, active waves or wounded units remain and no mid-level boss spawns are
	/// left.
	/// </summary>
	private void ZeroMonsters()
	{
		if (SceneTag.LengthAi <= 0 && SceneTag.LengthDefense <= 0 && GameObject.FindGameObjectsWithTag("Wave").Length <= 0 && spawnTimes == 0 && SceneTag.LengthWounded == 0)
		{
			// Boss-fight levels: the final boss is created only while the tesla lives, and
			// createBoss then turns true so the next empty tick checks for the win instead.
			if (!createBoss)
			{
				if (TeslaScript.instance.IsLive)
				{
					CreateBoss();
					((BossParent)boss).SetBossAppearance(BossParent.BossAppearance.Normal, 0, true);
					createBoss = true;
                    GUIMain.SetScreenSettings(GUIMain.Screens.BossFight);
				}
			}
			else if (boss == null && TeslaScript.instance.IsLive)
			{
				GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
				// Disabling the component stops Update, so this win sequence runs once; OnDisable
				// also sets pause.
				enabled = false;
				pause = true;
				SpecialsMenu3d.instanse.DisableButtons();
				TouchManager.instanse.ClearTrackers();
				TeslaScript.instance.enabled = false;
				ScoreMenuTW.instance.CreateFlawless();
				// No units escaped during the level.
				if (runAways == 0)
				{
					ScoreMenuTW.instance.NoMercy();
				}
				UIAnimation.DoCall(this, delegate
				{
					ScoreMenuTW.instance.CreateFirework(5f);
				}, 2f);
				UIAnimation.DoCall(this, FiveSecondWinDelay, 5f);
				// Invisible full-screen button; a tap records the press, and the stats screen
				// opens once the five-second call has also run.
				goStatsButton = UIButtonPressAble.Create(new Rect((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, Screen.width, Screen.height), null, delegate
				{
					PressFiveSecondWin();
				}, null);
				goStatsButton.Transform3D.parent = parentUnits.transform;
				goStatsButton.Z = UICamera.distanseUI;
				goStatsButton.Visible = false;
			}
		}
	}

	/// <summary>
	/// Story spawn tick. Each tick releases one pooled unit, advances every event counter, may show
	/// the first-unit tutorial and a mid-level boss, then checks waves, groups, parachute drops and
	/// pillboxes before lowering time.
	/// </summary>
	private void Spawn()
	{
		if (time == freq)
		{
			if (countOfMonsters > 0)
			{
				countOfMonsters--;
				defMonstersGo++;
				waveMonstersGo++;
				parachuteMonstersGo++;
				groupMonstersGo++;
				bossMonstersGo++;
				// Skips an entry that was already destroyed; the count still falls, so the slot is
				// used up.
				if ((bool)curLevel[countOfMonsters])
				{
					curLevel[countOfMonsters].SetActive(true);
				}
				if (needFirstUnitTutorial)
				{
					Debug.Log("Need first unit = " + Prefs.GetInt("tutorialFirstUnit"));
					// A saved 0 means the tip has not been shown yet; it is stored as 1 once the
					// player closes it.
					if (Prefs.GetInt("tutorialFirstUnit") == 0)
					{
						TouchManager.instanse.enabled = false;
						LevelUIController.instanse.DisableButtons();
						firstUnitTutorialAi = curLevel[countOfMonsters].GetComponent<AiControll>();
						needFirstUnitTutorial = false;
						firstUnitTutorialShow = false;
						// The tip opens two seconds after the unit appears and points at the
						// unit's screen position, with y flipped because WorldToScreenPoint
						// measures from the bottom.
						UIAnimation.DoCall(firstUnitTutorialAi, delegate
						{
							Debug.Log("Need first unit after = " + Prefs.GetInt("tutorialFirstUnit"));
							GUIMain.SetPause();
							TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, Localization.GetString("IntroTutorial", "tutorialFirstUnit"));
							Vector2 screenPos = Camera.main.WorldToScreenPoint(firstUnitTutorialAi.transform.position);
							screenPos = new Vector2(screenPos.x, (float)Screen.height - screenPos.y);
							TipMenu.instance.CreateAim(screenPos);
							TipMenu.instance.onClose += delegate
							{
								TouchManager.instanse.enabled = true;
								LevelUIController.instanse.ActivateButtons();
								GUIMain.SetUnPause();
								Prefs.SetInt("tutorialFirstUnit", 1);
								firstUnitTutorialShow = true;
							};
						}, 2f);
					}
					else
					{
						needFirstUnitTutorial = false;
						firstUnitTutorialShow = true;
					}
				}
				// Mid-level bosses come every needMonsters released units. The counter resets even
				// when the tesla is dead, but spawnTimes falls only when a boss is actually made.
				if (spawnTimes > 0 && bossMonstersGo % needMonsters == 0)
				{
					bossMonstersGo = 0;
					if (TeslaScript.instance.IsLive)
					{
						CreateBoss();
						((BossParent)boss).SetBossAppearance(BossParent.BossAppearance.JustSpawn, 1, needIntro);
						spawnTimes--;
					}
				}
			}
			else
			{
				ZeroMonsters();
			}
			// The count test comes first, so a waveFreq left at 0 on a level without waves is
			// never used as a divisor. These checks also run after single units are gone, when the
			// counters no longer rise. Example: 60 units and 2 waves give waveFreq 20, so waves
			// fire at the 20th and 40th units.
			if (countOfWaves > 0 && waveMonstersGo % waveFreq == 0)
			{
				waveMonstersGo = 0;
				countOfWaves--;
				waves[countOfWaves].Activate();
			}
			if (countOfGroups > 0 && groupMonstersGo % groupFreq == 0)
			{
				groupMonstersGo = 0;
				countOfGroups--;
				groups[countOfGroups].StartSpawn();
			}
			if (countOfParachutes > 0 && parachuteMonstersGo % parachuteFreq == 0)
			{
				parachuteMonstersGo = 0;
				countOfParachutes--;
				parachutesWaves[countOfParachutes].BeginDrop();
			}
			SpawnDef();
			// Lowering time right after the tick breaks the equality, so the next frames only
			// count down.
			time -= Time.deltaTime;
		}
		else if (time > 0f)
		{
			time -= Time.deltaTime;
		}
		else
		{
			// Once time is at or below zero a new random interval starts, and the next frame,
			// seeing time equal to freq, fires the tick.
			freq = UnityEngine.Random.Range(spawnFrequencyMin, spawnFrequencyMax);
			time = freq;
		}
	}

	/// <summary>
	/// Adds a pillbox every defFreq released units while fewer than five are active. If five are
	/// already up, the counter still resets but countOfDefenses stays, so that pillbox waits for a
	/// later multiple. Each candidate lies a random fraction of spawnDepth to either side of the
	/// tesla in x and 0.4 times widthSpawn to either side in z, with up to six attempts.
	/// </summary>
	private void SpawnDef()
	{
		if (countOfDefenses > 0 && defMonstersGo % defFreq == 0)
		{
			defMonstersGo = 0;
			GameObject[] pillBoxes = SceneTag.FindActivePillBoxes();
			if (pillBoxes.Length < 5)
			{
				GameObject defensePrefab = enemiesScript.defenses[UnityEngine.Random.Range(0, enemiesScript.defenses.Length)];
				bool positionFree = true;
				GameObject bunker = (GameObject)UnityEngine.Object.Instantiate(defensePrefab);
				int attempts = 0;
				do
				{
					Vector3 candidatePos = new Vector3(TeslaScript.instance.transform.position.x + (float)((UnityEngine.Random.Range(0, 2) != 0) ? 1 : (-1)) * instance.spawnDepth * UnityEngine.Random.Range(0f, 1f), 0f, TeslaScript.instance.transform.position.z + (float)((UnityEngine.Random.Range(0, 2) != 0) ? 1 : (-1)) * instance.widthSpawn * 0.4f);
					bunker.transform.position = candidatePos;
					foreach (GameObject pillBox in pillBoxes)
					{
						if (Vector3.Distance(candidatePos, pillBox.transform.position) <= defenseDist)
						{
							positionFree = false;
						}
					}
					attempts++;
				}
				while (!positionFree && attempts <= 5);
				// Turns the pillbox toward the tesla's z line at its own x, so it faces across the
				// field.
				bunker.transform.LookAt(new Vector3(bunker.transform.position.x, bunker.transform.position.y, TeslaScript.instance.transform.position.z));
				countOfDefenses--;
			}
		}
	}

	/// <summary>
	/// Survival version: builds a wave on demand instead of using a prebuilt array, with 5 to 9
	/// units, since int Range leaves out its upper bound.
	/// </summary>
	private void SpawnWave()
	{
		if (countOfWaves > 0 && waveMonstersGo % waveFreq == 0)
		{
			waveMonstersGo = 0;
			WaveGenerator waveGenerator = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.waves[0])).GetComponent<WaveGenerator>();
			waveGenerator.Size = UnityEngine.Random.Range(5, 10);
			// At most the first unit is the jedi chief; needJedi is cleared after one use.
			bool needJedi = waveGenerator.NeedJediLeader(difficultyCurrentLevel, (byte)difficulty);
			GameObject[] waveUnits = new GameObject[waveGenerator.Size];
			for (int i = 0; i < waveGenerator.Size; i++)
			{
				GameObject unitPrefab;
				if (needJedi)
				{
					unitPrefab = waveGenerator.unitJediChiefPrefab.gameObject;
					needJedi = false;
				}
				else
				{
					unitPrefab = ChooseRandomEnemy();
				}
				GameObject unit = (GameObject)UnityEngine.Object.Instantiate(unitPrefab);
				unit.SetActive(false);
				unit.transform.parent = parentUnits.transform;
				waveUnits[i] = unit;
			}
			waveGenerator.CreateWave(waveUnits);
			waveGenerator.transform.parent = parentUnits.transform;
			// The wave starts one unit before or behind the tesla in z, chosen at random;
			// WaveGenerator.Activate then takes over.
			waveGenerator.transform.position = new Vector3(TeslaScript.instance.transform.position.x, TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? (TeslaScript.instance.transform.position.z - 1f) : (TeslaScript.instance.transform.position.z + 1f));
			waveGenerator.Activate();
			countOfWaves--;
		}
	}

	/// <summary>
	/// Survival version of the group spawn: 3 to 5 fresh units, placed at a random x inside the
	/// playing border on its near or far z edge.
	/// </summary>
	private void SpawnGroup()
	{
		if (countOfGroups > 0 && groupMonstersGo % groupFreq == 0)
		{
			groupMonstersGo = 0;
			GroupGenerator groupGenerator = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.group)).GetComponent<GroupGenerator>();
			groupGenerator.Size = UnityEngine.Random.Range(3, 6);
			GameObject[] groupUnits = new GameObject[groupGenerator.Size];
			for (int i = 0; i < groupGenerator.Size; i++)
			{
				GameObject unit = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
				unit.SetActive(false);
				unit.transform.parent = parentUnits.transform;
				groupUnits[i] = unit;
			}
			groupGenerator.CreateGroup(groupUnits);
			groupGenerator.transform.parent = parentUnits.transform;

			groupGenerator.transform.position = new Vector3(UnityEngine.Random.Range(instance.PlayingBorderLevel.xMin, instance.PlayingBorderLevel.xMax), TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? instance.PlayingBorderLevel.zMin : instance.PlayingBorderLevel.zMax);
			groupGenerator.StartSpawn();
			countOfGroups--;
		}
	}

	/// <summary>
	/// Survival parachute drop of 5 to 9 units, made and dropped at once.
	/// </summary>
	private void SpawnParachutes()
	{
		if (countOfParachutes > 0 && parachuteMonstersGo % parachuteFreq == 0)
		{
			parachuteMonstersGo = 0;
			ParachuteWave parachuteWave = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.parachuteWave.gameObject)).GetComponent<ParachuteWave>();
			parachuteWave.SetCount(UnityEngine.Random.Range(5, 10));
			parachuteWave.BeginDrop();
			countOfParachutes--;
		}
	}

	/// <summary>
	/// Survival spawn tick, timed like Spawn but instantiating each unit directly. When the count
	/// is spent it moves to the next level number, which refills countOfMonsters, so survival has
	/// no win check here.
	/// </summary>
	private void SpawnSurvive()
	{
		if (time == freq)
		{
			if (countOfMonsters > 0)
			{
				countOfMonsters--;
				defMonstersGo++;
				waveMonstersGo++;
				parachuteMonstersGo++;
				groupMonstersGo++;
				bossMonstersGo++;
				GameObject unit = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
				// Random 1 to 199, compared with the tesla's z, picks the side. Example: with the
				// tesla at z 100 a roll of 150 places the unit at 100 + widthSpawn, and a roll of
				// 40 at 100 - widthSpawn.
				float spawnZ = UnityEngine.Random.Range(1, 200);
				AiControll unitAi = unit.GetComponent<AiControll>();
				spawnZ = ((!(spawnZ > TeslaScript.instance.transform.position.z)) ? (TeslaScript.instance.transform.position.z - widthSpawn) : (TeslaScript.instance.transform.position.z + widthSpawn));
				float x = UnityEngine.Random.Range(tesla.transform.position.x - spawnDepth, tesla.transform.position.x + spawnDepth);
				unit.transform.position = new Vector3(x, unitAi.HeightSpawn, spawnZ);
				unit.transform.parent = parentUnits.transform;
			}
			else
			{
				Debug.Log(string.Format("Count of Monsters = {0}", countOfMonsters));
				SurviveNextLevel(levelNumber + 1);
			}
			SpawnWave();
			SpawnGroup();
			SpawnDef();
			SpawnParachutes();
			time -= Time.deltaTime;
		}
		else if (time > 0f)
		{
			time -= Time.deltaTime;
		}
		else
		{
			freq = UnityEngine.Random.Range(spawnFrequencyMin, spawnFrequencyMax);
			time = freq;
		}
	}

	/// <summary>
	/// The tap handler; it ends the level at once only if the five-second call has already run.
	/// </summary>
	private void PressFiveSecondWin()
	{
		fiveSecWinDelayPressed = true;
		if (fiveSecDelayEnd)
		{
			FiveSecondWinDelay();
		}
	}

	/// <summary>
	/// Reached both from the five-second call and from a tap. Without a tap it marks the delay as
	/// over and shows the tap prompt; with one it closes the streak and opens the win stats.
	/// </summary>
	private void FiveSecondWinDelay()
	{
		if (fiveSecWinDelayPressed)
		{
			EndStreak();
			StatsLogic.instance.LoadStatsMenu(StatsLogic.Result.WIN);
			goStatsButton.Remove();
		}
		else
		{
			fiveSecDelayEnd = true;
			LevelUIController.instanse.ShowTextAnimatied(Localization.GetCommonString("tap"));
		}
	}

	private GameObject ChooseRandomEnemy()
	{
		return randomSelector.ChooseRandom();
	}

	/// <summary>
	/// Chooses the location prefab from levelNumber, ten levels per location, clamped to the last
	/// one. Example: level 23 gives index 2, and with only two locations index 1. Textures of every
	/// location prefab are unloaded before the chosen one is instantiated at the tesla.
	/// </summary>
	private void LocationGenerate()
	{
		UnloadLocations();
		if ((bool)location)
		{
			UnityEngine.Object.Destroy(location);
		}
		int locationIndex = levelNumber / 10;
		locationIndex = ((locationIndex < locations.Length) ? locationIndex : (locations.Length - 1));
		location = (GameObject)UnityEngine.Object.Instantiate(locations[locationIndex]);
		location.transform.position = tesla.transform.position;
		location.GetComponent<LocationController>().SetTexturesToMat();
		Debug.Log("New location loaded");
	}

	private void UnloadLocations()
	{
		for (int i = 0; i < locations.Length; i++)
		{
			locations[i].GetComponent<LocationController>().UnloadTextureFromMat();
		}
	}

	/// <summary>
	/// Sizes a level from curves read at level plus DifficultyLevelAdd. A story boss-fight level
	/// gets no units, waves, drops, defenses or groups, and keeps the previous frequencies and
	/// selector.
	/// </summary>
	private void SetLevelParameters(int level)
	{
		if (gameMode == GameMode.Story && StatsLogic.GetLevelType == StatsLogic.LevelType.BossFight)
		{
			countOfMonsters = 0;
			countOfParachutes = 0;
			countOfWaves = 0;
			countOfDefenses = 0;
			countOfGroups = 0;
		}
		else
		{
			// Floored, so a curve value of 47.9 gives 47 units.
			countOfMonsters = Mathf.FloorToInt((!TextureSelector.IsWideScreen) ? vandalsCountPad.Evaluate(level + DifficultyLevelAdd) : vandalsCount.Evaluate(level + DifficultyLevelAdd));
			if (level + DifficultyLevelAdd >= minimumWaveLevel)
			{
				// Example: 100 units with percentOfUnitsInWaves 0.4 gives 40 wave units. With
				// minimum 10, the division 40/10 is an integer division giving 4; times 0.5 gives
				// 2; so there are 1 or 2 waves, because the int Range leaves out maxWaves + 1.
				unitsInWaves = (int)((float)countOfMonsters * percentOfUnitsInWaves);
				// Wave units must be strictly above the minimum. Exactly minimumWaveCount gives no
				// waves, which also keeps maxWaves from being 0.
				if (unitsInWaves > minimumWaveCount)
				{
					int maxWaves = (int)((float)(unitsInWaves / minimumWaveCount) * percentWavePercent);
					countOfWaves = UnityEngine.Random.Range(1, maxWaves + 1);
				}
				else
				{
					countOfWaves = 0;
				}
			}
			else
			{
				countOfWaves = 0;
			}
			if (level + DifficultyLevelAdd >= minimumParachutesLevel)
			{
				unitsInParachutes = (int)((float)countOfMonsters * percentOfUnitsInParachutes);
				// Example: 100 units at 0.05 gives 5 parachute units, which is not above a minimum
				// of 5, so there are no drops.
				if (unitsInParachutes > minimumParachutesCount)
				{
					int maxParachutes = (int)((float)(unitsInParachutes / minimumParachutesCount) * percentParachutes);
					countOfParachutes = UnityEngine.Random.Range(1, maxParachutes + 1);
				}
				else
				{
					countOfParachutes = 0;
				}
			}
			else
			{
				countOfParachutes = 0;
			}
			if (level + DifficultyLevelAdd >= minimumGroupsLevel)
			{
				unitsInGroups = (int)((float)countOfMonsters * percentOfUnitsInGroups);
				if (unitsInGroups > minimumGroupsCount)
				{
					// Groups are not randomized: for example, 200 units at 0.05 gives 10, 10 / 5 =
					// 2, times 0.5 gives exactly 1 group.
					int groupCount = (int)((float)(unitsInGroups / minimumGroupsCount) * percentGroups);
					countOfGroups = groupCount;
				}
				else
				{
					countOfGroups = 0;
				}
			}
			else
			{
				countOfGroups = 0;
			}
			// Example: 100 units with pillboxUnitDiv 20 gives 5 pillboxes.
			int defenseCount = countOfMonsters / pillboxUnitDiv;
			countOfDefenses = defenseCount;
			spawnFrequencyMax = SpawnFreqCurve.Evaluate(level + DifficultyLevelAdd);
			spawnFrequencyMin = MinFreqCurve.Evaluate(level + DifficultyLevelAdd);
			randomSelector.Clear();
			difficultyCurrentLevel = (int)difficultyLevelCurve.Evaluate(level + DifficultyLevelAdd);
			GameObject[] enemies = enemiesScript.enemies;
			// Only enemies at or below the curve's difficulty level become candidates;
			// CountPercents runs once all of them have been added.
			foreach (GameObject enemyPrefab in enemies)
			{
				int difficultyLevel = enemyPrefab.GetComponent<AiControll>().DifficultyLevel;
				if (difficultyLevel <= difficultyCurrentLevel)
				{
					randomSelector.AddAiControll(enemyPrefab.GetComponent<AiControll>());
				}
			}
			randomSelector.CountPercents();
			freq = UnityEngine.Random.Range(spawnFrequencyMin, spawnFrequencyMax);
			RecalcFreqs();
		}
	}

	/// <summary>
	/// Spreads each event evenly over the single units: count / (events + 1). Example: 60 units and
	/// 3 drops give parachuteFreq 15, so drops come at the 15th, 30th and 45th units. A frequency
	/// is updated only when its event count is nonzero, and every progress counter is reset.
	/// </summary>
	private void RecalcFreqs()
	{
		if (countOfWaves != 0)
		{
			waveFreq = countOfMonsters / (countOfWaves + 1);
		}
		if (countOfDefenses != 0)
		{
			defFreq = countOfMonsters / (countOfDefenses + 1);
		}
		if (countOfParachutes != 0)
		{
			parachuteFreq = countOfMonsters / (countOfParachutes + 1);
		}
		if (countOfGroups != 0)
		{
			groupFreq = countOfMonsters / (countOfGroups + 1);
		}
		bossMonstersGo = (defMonstersGo = (waveMonstersGo = (parachuteMonstersGo = (groupMonstersGo = 0))));
	}

	/// <summary>
	/// Chooses tower and wall prefabs from the tesla life upgrade level, five upgrades per tier.
	/// The tower is rebuilt only when the current clone's name differs, which also decides whether
	/// the spawn animation plays. Unused assets are freed at the end, after old models are
	/// destroyed.
	/// </summary>
	private void CreateTeslaModel()
	{
		int towerTier = 0;
		towerTier = teslaMaxLife.level / 5 + 1;
		// Example: level 12 gives tier 3 and name part 03; tier 10 and above all map to 10, so
		// levels 45 and 60 load the same tower.
		string towerTierText = ((towerTier >= 10) ? "10" : ("0" + towerTier));
		string towerCloneName = "TowerLevel" + towerTierText + "(Clone)";
		Debug.Log(string.Format("[1]={0}\r\n[2]={1}", towerCloneName, tesla.viewTesla.name));
		if (tesla.viewTesla.name != towerCloneName)
		{
			tesla.viewTesla.GetComponent<TeslaModelLoad>().UnLoadTexture();
			UnityEngine.Object.Destroy(tesla.viewTesla);
			GameObject towerPrefab = (GameObject)Resources.Load("Tesla/TowerLevel" + ((towerTier >= 10) ? "10" : ("0" + towerTier)));
			TeslaModelLoad towerModel = ((GameObject)UnityEngine.Object.Instantiate(towerPrefab)).GetComponent<TeslaModelLoad>();
			tesla.viewTesla = towerModel.gameObject;
			towerModel.Scale();
			towerModel.transform.position = tesla.transform.position;
			towerModel.transform.parent = tesla.transform;
			towerModel.LoadTexture();
			tesla.lightningSource = towerModel.lightningSource;
			tesla.TeslaGlowEffect = towerModel.glowEffect;
			needTeslaSpawnAnimation = true;
		}
		else
		{
			tesla.viewTesla.GetComponent<TeslaModelLoad>().CheckSkin(SkinMenu.CurrentSkin);
			needTeslaSpawnAnimation = false;
		}
		int wallTier = teslaMaxLife.level / 5 + 1;
		// Wall tiers stop at 5.
		wallTier = ((wallTier <= 5) ? wallTier : 5);
		if (tesla.wall.name != "WallLevel" + wallTier + "(Clone)")
		{
			UnityEngine.Object.Destroy(tesla.wall);
			GameObject wallPrefab = (GameObject)Resources.Load("Wall/PreFabs/WallLevel" + wallTier);
			tesla.wall = (GameObject)UnityEngine.Object.Instantiate(wallPrefab);
			tesla.wall.transform.position = tesla.transform.position;
			tesla.wall.GetComponent<WallScript>().Scale();
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Same build as the NextLevelGenerate coroutine, done in a single frame without loading-screen
	/// updates.
	/// </summary>
	public void NextLevelGenerateSync(int level)
	{
        SpecialsLogic.instance.ResetAll();
		if (curLevel != null && curLevel.Count != 0)
		{
			foreach (GameObject item in curLevel)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item);
				}
			}
		}
		// ClearLevel also destroys the old parentUnits, so a new root is created right after it.
		ClearLevel();
		parentUnits = new GameObject("UnitsTospawn");
		parentUnits.transform.parent = base.transform;
		WeaponChanger.instance.RefreshAccess();
		WeaponChanger.instance.Reset();


		LocationGenerate();
		// Parameters are set before the special groups are built, because their counts and unit
		// budgets come from SetLevelParameters.
		SetLevelParameters(level);
		CreateTeslaModel();
		Debug.Log("Counts of waves");
		waves = new WaveGenerator[countOfWaves];
		for (int i = 0; i < countOfWaves; i++)
		{
			waves[i] = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.waves[0])).GetComponent<WaveGenerator>();
			// Integer split: for example, 40 wave units over 3 waves gives 13 each, and 100 total
			// units minus 39 leaves 61 singles, so the remainder stays with the single units.
			waves[i].Size = (int)((float)unitsInWaves / (float)countOfWaves);
			Debug.Log("waves[i].size = " + waves[i].Size + " i = " + i);
		}
		for (int j = 0; j < countOfWaves; j++)
		{
			countOfMonsters -= waves[j].Size;
		}
		groups = new GroupGenerator[countOfGroups];
		for (int k = 0; k < countOfGroups; k++)
		{
			groups[k] = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.group)).GetComponent<GroupGenerator>();
			groups[k].Size = (int)((float)unitsInGroups / (float)countOfGroups);
		}
		for (int l = 0; l < countOfGroups; l++)
		{
			countOfMonsters -= groups[l].Size;
		}
		int builtCount = 0;
		parachutesWaves = new ParachuteWave[countOfParachutes];
		for (int m = 0; m < countOfParachutes; m++)
		{
			ParachuteWave parachuteWave = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.parachuteWave.gameObject)).GetComponent<ParachuteWave>();
			parachuteWave.SetCount((int)((float)unitsInParachutes / (float)countOfParachutes));
			parachutesWaves[m] = parachuteWave;
		}
		for (int n = 0; n < countOfParachutes; n++)
		{
			countOfMonsters -= parachutesWaves[n].Count;
		}
		curLevel = new List<GameObject>();
		// Single units are built inactive at a spawn edge and wait in curLevel until Spawn
		// activates them.
		for (int unitIndex = 0; unitIndex < countOfMonsters; unitIndex++)
		{
			GameObject unit = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
			unit.SetActive(false);
			curLevel.Add(unit);
			float spawnZ = UnityEngine.Random.Range(1, 200);
			AiControll unitAi = unit.GetComponent<AiControll>();
			spawnZ = ((!(spawnZ > TeslaScript.instance.transform.position.z)) ? (TeslaScript.instance.transform.position.z - widthSpawn) : (TeslaScript.instance.transform.position.z + widthSpawn));
			float x = UnityEngine.Random.Range(tesla.transform.position.x - spawnDepth, tesla.transform.position.x + spawnDepth);
			unit.transform.position = new Vector3(x, unitAi.HeightSpawn, spawnZ);
			unit.transform.parent = parentUnits.transform;
			builtCount++;
		}
		StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { "LevelGenerate", 0 });
		// RecalcFreqs runs again after this, so event spacing uses only single units, not the full
		// total.
		maxCountOfMonsters = countOfMonsters;
		Debug.Log("MaxCount = " + maxCountOfMonsters + " curLevel = " + curLevel.Count);
		RecalcFreqs();
		for (int waveIndex = 0; waveIndex < countOfWaves; waveIndex++)
		{
			GameObject[] waveUnits = new GameObject[waves[waveIndex].Size];
			for (int waveUnitIndex = 0; waveUnitIndex < waves[waveIndex].Size; waveUnitIndex++)
			{
				// Each slot asks NeedJediLeader on its own, so how many slots get the chief
				// depends on that method.
				bool needJedi = waves[waveIndex].NeedJediLeader(difficultyCurrentLevel, (byte)difficulty);
				GameObject unitPrefab;
				if (needJedi)
				{
					unitPrefab = waves[waveIndex].unitJediChiefPrefab.gameObject;
					needJedi = false;
				}
				else
				{
					unitPrefab = ChooseRandomEnemy();
				}
				GameObject waveUnit = (GameObject)UnityEngine.Object.Instantiate(unitPrefab);
				waveUnit.SetActive(false);
				waveUnit.transform.parent = parentUnits.transform;
				waveUnits[waveUnitIndex] = waveUnit;
			}
			waves[waveIndex].CreateWave(waveUnits);
			waves[waveIndex].transform.parent = parentUnits.transform;
			waves[waveIndex].transform.position = new Vector3(TeslaScript.instance.transform.position.x, TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? (TeslaScript.instance.transform.position.z - 1f) : (TeslaScript.instance.transform.position.z + 1f));
			// Kept inactive until Spawn calls Activate on it.
			waves[waveIndex].gameObject.SetActive(false);
			builtCount++;
		}
		for (int groupIndex = 0; groupIndex < countOfGroups; groupIndex++)
		{
			GameObject[] groupUnits = new GameObject[groups[groupIndex].Size];
			for (int groupUnitIndex = 0; groupUnitIndex < groups[groupIndex].Size; groupUnitIndex++)
			{
				GameObject groupUnit = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
				groupUnit.SetActive(false);
				groupUnit.transform.parent = parentUnits.transform;
				groupUnits[groupUnitIndex] = groupUnit;
			}
			groups[groupIndex].CreateGroup(groupUnits);
			groups[groupIndex].transform.parent = parentUnits.transform;

			groups[groupIndex].transform.position = new Vector3(UnityEngine.Random.Range(instance.PlayingBorderLevel.xMin, instance.PlayingBorderLevel.xMax), TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? instance.PlayingBorderLevel.zMin : instance.PlayingBorderLevel.zMax);
		}
		// Level type 0 allows mid-level bosses: for example, 90 single units and 2 spawn times
		// give needMonsters 30. The intro flag is set only when exactly one mid-level boss
		// appears.
		if ((int)StatsLogic.GetLevelType == 0)
		{
			createBoss = true;
			boss = null;
			spawnTimes = StatsLogic.SpawnTimes;
			if (spawnTimes > 0)
			{
				needMonsters = (int)((float)maxCountOfMonsters / (float)(spawnTimes + 1));
				needIntro = ((spawnTimes == 1) ? true : false);
			}
		}
		else
		{
			createBoss = false;
		}
		SpecialsLogic.instance.enabled = true;
		// Playing a lower level or a lower difficulty than saved counts as a replay, and AddPoints
		// then gives points but no score or money.
		if (level < Prefs.GetInt("playerLevel") || (int)difficulty < Prefs.GetInt("difficulty"))
		{
			replayLevel = true;
		}
		else
		{
			replayLevel = false;
		}
		TurretsLogic.UITurretVisible(true);
		if (!LevelUIController.instanse.Show)
		{
			LevelUIController.instanse.Create();
		}
		TeslaScript.instance.UIController.BarLevelProccess(0f, 1f);
		TeslaScript.instance.RadarCheck();
		GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
	}

	/// <summary>
	/// Builds a story level across frames, yielding after each stage and after every single unit so
	/// the loading screen can redraw. Progress runs 0.4 to 0.9 over single units plus waves: for
	/// example, 60 units and 2 waves give 62 steps, so after 31 units the bar shows 0.4 + 0.5 * 0.5
	/// = 0.65.
	/// </summary>
	public IEnumerator NextLevelGenerate(int level)
	{
		LoadingScreenTW.instanse.RunToValue(0f);
		yield return new WaitForEndOfFrame();
		Debug.Log("NextLevelGenerate");
        SpecialsLogic.instance.ResetAll();
		LoadingScreenTW.instanse.RunToValue(0.1f);
		yield return new WaitForEndOfFrame();
		if (curLevel != null && curLevel.Count != 0)
		{
			foreach (GameObject item in curLevel)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item);
				}
			}
		}
		LoadingScreenTW.instanse.RunToValue(0.2f);
		yield return new WaitForEndOfFrame();
		ClearLevel();
		parentUnits = new GameObject("UnitsTospawn");
		parentUnits.transform.parent = base.transform;
		WeaponChanger.instance.RefreshAccess();
		WeaponChanger.instance.Reset();
		LoadingScreenTW.instanse.RunToValue(0.25f);
		yield return new WaitForEndOfFrame();
		Debug.Log("WeaponChanger");
		LocationGenerate();
		Debug.Log("Cash  upgrades menu loaded");
		Debug.Log("Level prooperties loadded");
		LoadingScreenTW.instanse.RunToValue(0.3f);
		yield return new WaitForEndOfFrame();
		SetLevelParameters(level);
		CreateTeslaModel();
		LoadingScreenTW.instanse.RunToValue(0.4f);
		yield return new WaitForEndOfFrame();
		Debug.Log("Counts of waves" + countOfWaves);
		waves = new WaveGenerator[countOfWaves];
		for (int i2 = 0; i2 < countOfWaves; i2++)
		{
			waves[i2] = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.waves[0])).GetComponent<WaveGenerator>();
			waves[i2].Size = (int)((float)unitsInWaves / (float)countOfWaves);
			Debug.Log("waves[i].size = " + waves[i2].Size + " i = " + i2);
		}
		for (int i3 = 0; i3 < countOfWaves; i3++)
		{
			countOfMonsters -= waves[i3].Size;
		}
		groups = new GroupGenerator[countOfGroups];
		for (int i4 = 0; i4 < countOfGroups; i4++)
		{
			groups[i4] = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.group)).GetComponent<GroupGenerator>();
			groups[i4].Size = (int)((float)unitsInGroups / (float)countOfGroups);
			Debug.Log("size = " + groups[i4].Size);
		}
		for (int i5 = 0; i5 < countOfGroups; i5++)
		{
			countOfMonsters -= groups[i5].Size;
		}
		Debug.Log("Units in froups = " + unitsInGroups + " count of groups = " + countOfGroups);
		parachutesWaves = new ParachuteWave[countOfParachutes];
		for (int j = 0; j < countOfParachutes; j++)
		{
			ParachuteWave pwave = ((GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.parachuteWave.gameObject)).GetComponent<ParachuteWave>();
			pwave.SetCount((int)((float)unitsInParachutes / (float)countOfParachutes));
			parachutesWaves[j] = pwave;
		}
		for (int j2 = 0; j2 < countOfParachutes; j2++)
		{
			countOfMonsters -= parachutesWaves[j2].Count;
		}
		int count = 0;
		int all = countOfMonsters + countOfWaves;
		curLevel = new List<GameObject>();
		for (int i6 = 0; i6 < countOfMonsters; i6++)
		{
			GameObject monster = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
			monster.SetActive(false);
			curLevel.Add(monster);
			float x = UnityEngine.Random.Range(1, 200);
			AiControll ctrlAni = monster.GetComponent<AiControll>();
			// Here x holds the z coordinate and z the x coordinate; the placement is the same as
			// in the other spawn loops.
			x = ((!(x > TeslaScript.instance.transform.position.z)) ? (TeslaScript.instance.transform.position.z - widthSpawn) : (TeslaScript.instance.transform.position.z + widthSpawn));
			float z = UnityEngine.Random.Range(tesla.transform.position.x - spawnDepth, tesla.transform.position.x + spawnDepth);
			monster.transform.position = new Vector3(z, ctrlAni.HeightSpawn, x);
			monster.transform.parent = parentUnits.transform;
			count++;
			LoadingScreenTW.instanse.RunToValue(0.4f + (float)count / (float)all * 0.5f);
			yield return new WaitForEndOfFrame();
		}
		StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { "LevelGenerate", 0 });
		maxCountOfMonsters = countOfMonsters;
		Debug.Log("MaxCount = " + maxCountOfMonsters + " curLevel = " + curLevel.Count);
		RecalcFreqs();
		for (int k = 0; k < countOfWaves; k++)
		{
			GameObject[] tempsWave = new GameObject[waves[k].Size];
			for (int l = 0; l < waves[k].Size; l++)
			{
				bool needJedi = waves[k].NeedJediLeader(difficultyCurrentLevel, (byte)difficulty);
				GameObject rndEnemy;
				if (needJedi)
				{
					rndEnemy = waves[k].unitJediChiefPrefab.gameObject;
					needJedi = false;
				}
				else
				{
					rndEnemy = ChooseRandomEnemy();
				}
				GameObject monster2 = (GameObject)UnityEngine.Object.Instantiate(rndEnemy);
				monster2.SetActive(false);
				monster2.transform.parent = parentUnits.transform;
				tempsWave[l] = monster2;
			}
			waves[k].CreateWave(tempsWave);
			waves[k].transform.parent = parentUnits.transform;
			waves[k].transform.position = new Vector3(TeslaScript.instance.transform.position.x, TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? (TeslaScript.instance.transform.position.z - 1f) : (TeslaScript.instance.transform.position.z + 1f));
			waves[k].gameObject.SetActive(false);
			count++;
			LoadingScreenTW.instanse.RunToValue(0.4f + (float)count / (float)all * 0.5f);
		}
		for (int m = 0; m < countOfGroups; m++)
		{
			GameObject[] tempGroup = new GameObject[groups[m].Size];
			for (int n = 0; n < groups[m].Size; n++)
			{
				GameObject monster3 = (GameObject)UnityEngine.Object.Instantiate(ChooseRandomEnemy());
				monster3.SetActive(false);
				monster3.transform.parent = parentUnits.transform;
				tempGroup[n] = monster3;
			}
			groups[m].CreateGroup(tempGroup);
			groups[m].transform.parent = parentUnits.transform;

			groups[m].transform.position = new Vector3(UnityEngine.Random.Range(instance.PlayingBorderLevel.xMin, instance.PlayingBorderLevel.xMax), TeslaScript.instance.transform.position.y, (UnityEngine.Random.Range(0, 2) != 0) ? instance.PlayingBorderLevel.zMin : instance.PlayingBorderLevel.zMax);
		}
		if ((int)StatsLogic.GetLevelType == 0)
		{
			createBoss = true;
			boss = null;
			spawnTimes = StatsLogic.SpawnTimes;
			if (spawnTimes > 0)
			{
				needMonsters = (int)((float)maxCountOfMonsters / (float)(spawnTimes + 1));
				needIntro = ((spawnTimes == 1) ? true : false);
			}
		}
		else
		{
			createBoss = false;
		}
		LoadingScreenTW.instanse.RunToValue(0.9f);
		yield return new WaitForEndOfFrame();
		LoadingScreenTW.instanse.EndOfLoad();

        SpecialsLogic.instance.enabled = true;
		if (level < Prefs.GetInt("playerLevel") || (int)difficulty < Prefs.GetInt("difficulty"))
		{
			replayLevel = true;
		}
		else
		{
			replayLevel = false;
		}
		TurretsLogic.UITurretVisible(true);
		if (!LevelUIController.instanse.Show)
		{
			LevelUIController.instanse.Create();
		}
		TeslaScript.instance.UIController.BarLevelProccess(0f, 1f);
		TeslaScript.instance.RadarCheck();
		LoadingScreenTW.instanse.RunToValue(1f);
		yield return new WaitForEndOfFrame();
		GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
		yield return 0;
	}

	/// <summary>
	/// Starts play after generation. Touch input stays off until the camera intro ends and the
	/// first-unit tip has been handled. An orthographic camera zooms from 1.25 times its size to
	/// normal over three seconds; a perspective camera starts 200 units back at a fifth of its
	/// speed, and speed returns after three seconds, since 0.2 * 5 = 1. Tutorial tips then follow
	/// in order: tesla, turrets, then specials.
	/// </summary>
	public void StartLevel()
	{
		Debug.Log("TeslaScript = "+TeslaScript.instance.enabled);
		TeslaScript.instance.enabled = true;
		TouchManager.instanse.enabled = false;
		CameraRotate.CameraResetPosition();
		LevelUIController.instanse.ShowLevelIntro(levelNumber + (byte)difficulty * StatsLogic.LevelsCount);
		StarMain.ShowTasksProgresses();
		TurretsLogic.StartLevel();
		if (CameraRotate.instanse.camera.orthographic)
		{
			AnimationCurve orthoCurvePosition = new AnimationCurve();
			float totalTime = 3f;
			orthoCurvePosition.AddKey(0f, CameraRotate.instanse.GetOrthoSize * 1.25f);
			orthoCurvePosition.AddKey(totalTime, CameraRotate.instanse.GetOrthoSize);
			// Read before the middle key exists, so the value from the two-key curve at 2.1
			// seconds is placed at 1.5 seconds, which makes the zoom move faster early on.
			float orthoMidSize = orthoCurvePosition.Evaluate(0.7f * totalTime);
			orthoCurvePosition.AddKey(0.5f * totalTime, orthoMidSize);
			float orthoTime = 0f;
			UIAnimation.NewUpdate(this, delegate
			{
				CameraRotate.instanse.camera.orthographicSize = CameraRotate.instanse.GetOrthoSize * 1.25f;
			}, delegate
			{
				CameraRotate.instanse.camera.orthographicSize = CameraRotate.instanse.GetOrthoSize;
				if (!GUIMain.IsPause && firstUnitTutorialShow)
				{
					TouchManager.instanse.enabled = true;
				}
			}, delegate
			{
				CameraRotate.instanse.camera.orthographicSize = orthoCurvePosition.Evaluate(orthoTime);
				orthoTime += Time.deltaTime;
			}, totalTime);
		}
		else
		{
			CameraRotate.instanse.transform.Translate(0f, 0f, -200f);
			CameraRotate.instanse.speedCamera *= 0.2f;
			UIAnimation.DoCall(this, delegate
			{
				CameraRotate.instanse.speedCamera *= 5f;
			}, 3f);
			UIAnimation.DoCall(this, delegate
			{
				if (!GUIMain.IsPause && firstUnitTutorialShow)
				{
					TouchManager.instanse.enabled = true;
				}
			}, 2f);
		}
		// A saved 0 means the tesla tip is still due; the buttons stay off until the tip chain
		// finishes.
		tutorialTesla = ((Prefs.GetInt("tutorialTesla") == 0) ? true : false);
		if (tutorialTesla)
		{
			LevelUIController.instanse.DisableButtons();
		}
		UIAnimation.DoRealDelayCall(this, delegate
		{
			if (tutorialTesla)
			{
				GUIMain.SetPause();
				TipMenu.instance.Create(TextureSelector.IsWideScreen ? 4 : 3, new Vector2((float)Screen.width * 0.72f, (float)Screen.height * 0.81f), Localization.GetString("IntroTutorial", "tutorialTesla"));
				Vector3 screenPoint = Camera.main.WorldToScreenPoint(TeslaScript.instance.transform.position);
				Vector2 pos = new Vector2(screenPoint.x, (float)Screen.height - screenPoint.y);
				TipMenu.instance.CreateArrowFromTo(new Vector2(pos.x + TipMenu.SizeArrow.x * 2f, pos.y), new Vector2(pos.x + TipMenu.SizeArrow.x, pos.y), 0.5f);
				// Closing the tesla tip saves its flag and either goes on to the turret tip,
				// pointing at turret slot 1, or unpauses and checks the specials tip.
				TipMenu.instance.onClose = delegate
				{
					Prefs.SetInt("tutorialTesla", 1);
					tutorialTurrets = ((Prefs.GetInt("tutorialTurrets") == 0) ? true : false);
					if (!tutorialTurrets)
					{
						LevelUIController.instanse.ActivateButtons();
					}
					UIAnimation.DoRealDelayCall(this, delegate
					{
						if (tutorialTurrets)
						{
							TipMenu.instance.Create(TextureSelector.IsWideScreen ? 4 : 3, Localization.GetString("IntroTutorial", "tutorialTurrets"));
							screenPoint = Camera.main.WorldToScreenPoint(TurretsLogic.instance.slots[1].transform.position);
							pos = new Vector2(screenPoint.x, (float)Screen.height - screenPoint.y);
							TipMenu.instance.CreateArrowFromTo(new Vector2(pos.x + TipMenu.SizeArrow.x * 2f, pos.y), new Vector2(pos.x + TipMenu.SizeArrow.x, pos.y), 0.5f);
							TipMenu.instance.onClose = delegate
							{
								Prefs.SetInt("tutorialTurrets", 1);
								UIAnimation.DoRealDelayCall(this, delegate
								{
									LevelUIController.instanse.ActivateButtons();
									GUIMain.SetUnPause();
									SpecialTutorialCheck();
								}, 0.5f);
							};
						}
						else
						{
							GUIMain.SetUnPause();
							SpecialTutorialCheck();
						}
					}, 0.5f);
				};
			}
			else
			{
				SpecialTutorialCheck();
			}
		}, 2f);
		// The first-unit tip is shown by Spawn; until it closes, the camera intro leaves touch
		// input off.
		needFirstUnitTutorial = ((Prefs.GetInt("tutorialFirstUnit") == 0) ? true : false);
		firstUnitTutorialShow = !needFirstUnitTutorial;
		TurretsLogic.ShowRange();
		TeslaScript.instance.TurnOnTesla();
		MusicTW.StopAllMusic(1f);
	}

	/// <summary>
	/// Runs only if a special has been bought and its tip is unseen. The pause button is held off
	/// until the tip opens six seconds later, with an arrow pointing at that button.
	/// </summary>
	private void SpecialTutorialCheck()
	{
		if (SpecialsLogic.IsAnySpecialBought() && Prefs.GetInt("tutorialUseSpecialShow") == 0)
		{
			if (!SpecialsMenu3d.instanse.IsCreated)
			{
				LevelUIController.instanse.pauseButton.Enabled = false;
			}
			UIAnimation.DoCall(this, delegate
			{
				showTutorial = true;
				GUIMain.SetPause();
				LevelUIController.instanse.pauseButton.Enabled = true;
				TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, Localization.GetString("SpecialTutorial", "inGameText"));
				Rect currentRect = LevelUIController.instanse.pauseButton.GetCurrentRect;
				TipMenu.instance.CreateArrowFromTo(new Vector2(currentRect.x, currentRect.y + currentRect.height * 3f), new Vector2(currentRect.x, currentRect.y + currentRect.height * 2f), 0.5f);
				TipMenu.instance.TurnOffEnable(false);
				TipMenu.instance.HideTipOff(true);
			}, 6f);
		}
	}

	/// <summary>
	/// Depends on CreateTeslaModel having run: a newly built tower plays its spawn animation, and a
	/// kept one only spins.
	/// </summary>
	public void SpawnTeslaAnimation()
	{
		Debug.Log("Spawn = " + needTeslaSpawnAnimation);
		if (needTeslaSpawnAnimation)
		{
			tesla.viewTesla.GetComponent<TeslaModelLoad>().Spawn();
		}
		else
		{
			tesla.viewTesla.GetComponent<TeslaModelLoad>().Spin();
		}
	}

	public void NextLevelGenerate()
	{
		StartCoroutine(NextLevelGenerate(levelNumber));
	}

	/// <summary>
	/// Adds extra pooled units for a task. Because Spawn indexes from the end, while the pool
	/// length equals countOfMonsters these units are released first.
	/// </summary>
	public void StarTaskUnitKill(GameObject go, int countTask)
	{
		for (int i = 0; i < countTask; i++)
		{
			GameObject unit = (GameObject)UnityEngine.Object.Instantiate(go);
			unit.SetActive(false);
			curLevel.Add(unit);
			float spawnZ = UnityEngine.Random.Range(1, 200);
			AiControll unitAi = unit.GetComponent<AiControll>();
			spawnZ = ((!(spawnZ > TeslaScript.instance.transform.position.z)) ? (TeslaScript.instance.transform.position.z - widthSpawn) : (TeslaScript.instance.transform.position.z + widthSpawn));
			float x = UnityEngine.Random.Range(tesla.transform.position.x - spawnDepth, tesla.transform.position.x + spawnDepth);
			unit.transform.position = new Vector3(x, unitAi.HeightSpawn, spawnZ);
			unit.transform.parent = parentUnits.transform;
		}
		countOfMonsters += countTask;
	}

	public void SurviveReset()
	{
		Debug.Log("Count of monsters = " + countOfMonsters);
		StartCoroutine(SurviveReseting());
		Debug.Log("Survive RESET");
	}

	/// <summary>
	/// Single-frame survival restart. Difficulty is read first because SurviveNextLevel sizes the
	/// level with DifficultyLevelAdd; a saved survival level of 0 means starting from the player's
	/// story level.
	/// </summary>
	public void SurviveResetin2gSync()
	{
		difficulty = (Difficulty)Prefs.GetInt("difficulty");
		int survivalLevel = Prefs.GetInt("survivalLevel");
		levelNumber = ((survivalLevel != 0) ? survivalLevel : Prefs.GetInt("playerLevel"));
        SpecialsLogic.instance.ResetAll();
		Debug.Log("Cannons Loaded");
		if (curLevel != null && curLevel.Count != 0)
		{
			foreach (GameObject item in curLevel)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item);
				}
			}
		}
		ClearLevel();
		parentUnits = new GameObject("UnitsTospawn");
		parentUnits.transform.parent = base.transform;
		WeaponChanger.instance.RefreshAccess();
		WeaponChanger.instance.Reset();
		Debug.Log("WeaponChanger");
		LocationGenerate();
		Debug.Log("New location loaded");
		CreateTeslaModel();
		Debug.Log("NextLevelGenerate END");
		LoadingScreenTW.instanse.EndOfLoad();
        SpecialsLogic.instance.enabled = true;
		if (!LevelUIController.instanse.Show)
		{
			LevelUIController.instanse.Create();
		}
		TeslaScript.instance.UIController.BarLevelProccess(0f, 1f);
		TeslaScript.instance.RadarCheck();
		TurretsLogic.UITurretVisible(true);
		if (survivalLevel != 0)
		{
			SurviveNextLevel(survivalLevel);
		}
		else
		{
			SurviveNextLevel(Prefs.GetInt("playerLevel"));
		}
		GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
	}

	/// <summary>
	/// Coroutine version of the survival restart, with loading-screen steps between stages; the
	/// level is sized at the end through SurviveNextLevel.
	/// </summary>
	private IEnumerator SurviveReseting()
	{
		LoadingScreenTW.instanse.RunToValue(0f);
		Debug.Log("NextLevelGenerate");
		difficulty = (Difficulty)Prefs.GetInt("difficulty");
		int survivalLevel = Prefs.GetInt("survivalLevel");
		levelNumber = ((survivalLevel != 0) ? survivalLevel : Prefs.GetInt("playerLevel"));
        SpecialsLogic.instance.ResetAll();
		LoadingScreenTW.instanse.RunToValue(0.2f);
		yield return new WaitForEndOfFrame();
		Debug.Log("Cannons Loaded");
		if (curLevel != null && curLevel.Count != 0)
		{
			foreach (GameObject item in curLevel)
			{
				if ((bool)item)
				{
					UnityEngine.Object.Destroy(item);
				}
			}
		}
		LoadingScreenTW.instanse.RunToValue(0.3f);
		yield return new WaitForEndOfFrame();
		ClearLevel();
		parentUnits = new GameObject("UnitsTospawn");
		parentUnits.transform.parent = base.transform;
		WeaponChanger.instance.RefreshAccess();
		WeaponChanger.instance.Reset();
		LoadingScreenTW.instanse.RunToValue(0.4f);
		yield return new WaitForEndOfFrame();
		Debug.Log("WeaponChanger");
		LocationGenerate();
		Debug.Log("New location loaded");
		CreateTeslaModel();
		LoadingScreenTW.instanse.RunToValue(0.6f);
		yield return new WaitForEndOfFrame();
		LoadingScreenTW.instanse.RunToValue(0.8f);
		yield return new WaitForEndOfFrame();
		LoadingScreenTW.instanse.RunToValue(1f);
		yield return new WaitForEndOfFrame();
		Debug.Log("NextLevelGenerate END");
		LoadingScreenTW.instanse.EndOfLoad();
        SpecialsLogic.instance.enabled = true;
        if (!LevelUIController.instanse.Show)
		{
			LevelUIController.instanse.Create();
		}
		TeslaScript.instance.UIController.BarLevelProccess(0f, 1f);
		TeslaScript.instance.RadarCheck();
		TurretsLogic.UITurretVisible(true);
		if (survivalLevel != 0)
		{
			SurviveNextLevel(survivalLevel);
		}
		else
		{
			SurviveNextLevel(Prefs.GetInt("playerLevel"));
		}
		GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
		yield return 0;
	}

	/// <summary>
	/// Saves survival progress, then sizes the new level; maxCountOfMonsters takes the full count,
	/// since survival builds no pool or prebuilt waves.
	/// </summary>
	private void SurviveNextLevel(int level)
	{
		levelNumber = level;
		StatsLogic.NextDifficultyGo();
		StatsLogic.SaveSurvivalProgress();
		SetLevelParameters(level);
		maxCountOfMonsters = countOfMonsters;
		Debug.Log("Level = " + level + " Count of Monsters = " + countOfMonsters);
	}

	/// <summary>
	/// Timed pause: PauseSpawn counts pauseTime down each paused frame and clears pause once it
	/// falls below zero.
	/// </summary>
	public void SetPause(float t)
	{
		pause = true;
		pauseTime = t;
		pauseTimer = true;
		Debug.Log("set pause for " + t);
	}

	public bool GetPause()
	{
		return pause;
	}

	/// <summary>
	/// Untimed pause; the countdown freezes until SetUnPause. Example: SetPause(3), one second
	/// passes, SetPause(), then SetUnPause resumes with 2 seconds left.
	/// </summary>
	public void SetPause()
	{
		pause = true;
		pauseTimer = false;
		Debug.Log("set pause");
	}

	public void SetUnPause()
	{
		Debug.Log("set unpause = " + pauseTime);
		pauseTimer = true;
		if (pauseTime <= 0f)
		{
			pause = false;
		}
	}

	private void PauseSpawn()
	{
		pauseTime -= Time.deltaTime;
		if (pauseTime < 0f)
		{
			pause = false;
		}
	}

	/// <summary>
	/// The very long pause holds spawning until the loading screen's flow resumes play.
	/// </summary>
	public void Load()
	{
		SetPause(100000f);
		if (gameMode == GameMode.Story)
		{
			LoadingScreenTW.instanse.Do();
		}
		else
		{
			LoadingScreenTW.instanse.DoSurvive();
		}
	}

	/// <summary>
	/// Resets per-level statistics on the static instance. Every enemy's kill count is keyed by its
	/// SettingsName, and all five combo keys are recreated so ComboMaker can increment them;
	/// killsDictionary must already exist from Init.
	/// </summary>
	public static void NullValues()
	{
		for (int i = 0; i < instance.enemiesScript.enemies.Length; i++)
		{
			instance.killsDictionary[instance.enemiesScript.enemies[i].GetComponent<AiControll>().SettingsName] = 0;
		}
		instance.currentLevelScore = 0f;
		instance.points = 0;
		instance.killsCount = 0;
		instance.runAways = 0;
		instance.comboCounts = new Dictionary<byte, int>();
		instance.comboCounts[2] = 0;
		instance.comboCounts[3] = 0;
		instance.comboCounts[5] = 0;
		instance.comboCounts[8] = 0;
		instance.comboCounts[10] = 0;
		instance.hits = 0;
		instance.shots = 0;
		instance.fiveSecWinDelayPressed = false;
		instance.fiveSecDelayEnd = false;
		instance.spawnTimes = 0;
		instance.needMonsters = 0;
		instance.needIntro = false;
		instance.defMonstersGo = 0;
		instance.waveMonstersGo = 0;
		instance.groupMonstersGo = 0;
		instance.parachuteMonstersGo = 0;
		instance.bossMonstersGo = 0;
		Debug.Log("Clear Level");
	}

	/// <summary>
	/// Destroys level objects by tag, and pillbox controllers are removed before their objects. Tag
	/// searches find only active objects, so inactive pooled units go when parentUnits is destroyed
	/// at the end.
	/// </summary>
	public static void ClearLevelObjects()
	{
		TurretsLogic.DropTargets();
		SpecialsLogic.ClearSpecials();
		LightController.SetDefault();
		GameObject[] aiControllers = GameObject.FindGameObjectsWithTag("AiController");
		foreach (GameObject aiController in aiControllers)
		{
			UnityEngine.Object.Destroy(aiController);
		}
		GameObject[] waveObjects = GameObject.FindGameObjectsWithTag("Wave");
		foreach (GameObject waveObject in waveObjects)
		{
			UnityEngine.Object.Destroy(waveObject);
		}
		GameObject[] aiDefenses = GameObject.FindGameObjectsWithTag("AiDefense");
		foreach (GameObject aiDefense in aiDefenses)
		{
			aiDefense.GetComponent<PillBoxParent>().controller.Remove();
			UnityEngine.Object.Destroy(aiDefense);
		}
		GameObject[] aiWeapons = GameObject.FindGameObjectsWithTag("AiWeapon");
		foreach (GameObject aiWeapon in aiWeapons)
		{
			UnityEngine.Object.Destroy(aiWeapon);
		}
		GameObject[] bossObjects = GameObject.FindGameObjectsWithTag("Boss");
		foreach (GameObject bossObject in bossObjects)
		{
			UnityEngine.Object.Destroy(bossObject);
		}
		GameObject[] weapons = GameObject.FindGameObjectsWithTag("weapon");
		foreach (GameObject weapon in weapons)
		{
			UnityEngine.Object.Destroy(weapon);
		}
		GameObject[] woundedAis = GameObject.FindGameObjectsWithTag("AiControllerWounded");
		foreach (GameObject woundedAi in woundedAis)
		{
			UnityEngine.Object.Destroy(woundedAi);
		}
		if ((bool)instance.boss)
		{
			UnityEngine.Object.Destroy(instance.boss.gameObject);
		}
		if ((bool)instance.parentUnits)
		{
			UnityEngine.Object.Destroy(instance.parentUnits);
		}
		LevelUIController.instanse.SetVisible(false);
		TurretsLogic.UITurretVisible(false);
	}

	/// <summary>
	/// Objects are cleared before counters are reset, and sounds are cleared last.
	/// </summary>
	public static void ClearLevel()
	{
		ClearLevelObjects();
		NullValues();
		SoundTW.ClearAllSounds();
	}

	/// <summary>
	/// Places the boss of StatsLogic's current index the way single units are placed, on a random z
	/// side at tesla.z plus or minus widthSpawn, and keeps it in boss for ZeroMonsters.
	/// </summary>
	private void CreateBoss()
	{
		int bossIndex = StatsLogic.GetBossIndex;
		GameObject bossObject = (GameObject)UnityEngine.Object.Instantiate(AllEnemies.instance.bosses[bossIndex].gameObject);
		float spawnZ = UnityEngine.Random.Range(1, 200);
		AiControll bossAi = bossObject.GetComponent<AiControll>();
		spawnZ = ((!(spawnZ > TeslaScript.instance.transform.position.z)) ? (TeslaScript.instance.transform.position.z - widthSpawn) : (TeslaScript.instance.transform.position.z + widthSpawn));
		float x = UnityEngine.Random.Range(TeslaScript.instance.transform.position.x - spawnDepth, TeslaScript.instance.transform.position.x + spawnDepth);
		bossObject.transform.position = new Vector3(x, bossAi.HeightSpawn, spawnZ);
		bossObject.transform.parent = parentUnits.transform;
		boss = bossObject.GetComponent<BossParent>();
		boss.gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops pending UIAnimation calls on this object so delayed win or tutorial callbacks cannot
	/// fire after the clear, records the loss, and cancels any pending Invoke of the win or stats
	/// methods.
	/// </summary>
	public void Restart()
	{
		UIAnimation.StopAllCalls(this);
		ClearLevel();
		instance.enabled = false;
		TeslaScript.instance.enabled = false;
		StatsLogic.instance.LevelProgress = StatsLogic.Result.LOSE;
		StatsLogic.instance.RestoreProgressLevel();
		TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
		if (IsInvoking("FiveSecondWinDelay"))
		{
			CancelInvoke("FiveSecondWinDelay");
		}
		if (TeslaScript.instance.IsInvoking("LoadStats"))
		{
			TeslaScript.instance.CancelInvoke("LoadStats");
		}
	}

	private void OnDisable()
	{
		// Any disable, including the one at a win, leaves spawning paused until it is explicitly
		// resumed.
		pause = true;
	}

	public void Restart(int levelNum)
	{
		levelNumber = levelNum;
		Restart();
	}

	/// <summary>
	/// A kill extends the streak if the window is still open or no streak exists; otherwise the
	/// streak restarts at 1. Example with thresholds 2, 3, 5, 8, 10: the second quick kill shows
	/// DOUBLEKILL, the third TRIPLEKILL, and reaching combo10x shows GOD and resets the streak to
	/// 0.
	/// </summary>
	public void ComboMaker(Vector3 pos)
	{
		if (comboTime > 0f || comboStreak == 0)
		{
			comboTime = comboTimeReset;
		}
		else
		{
			comboStreak = 0;
		}
		comboStreak++;
		Debug.Log("Combo Strwak " + comboStreak);
		StarMain.SendTaskEvent(StarMain.StarTasks.ReachComboLevel, comboStreak);
		if (comboStreak == combo2x)
		{
			comboScreen = ((GameObject)UnityEngine.Object.Instantiate(comboObjPreFab.gameObject)).GetComponent<Combo>();
			comboScreen.ShowCombo(ComboStreakAchivements.DOUBLEKILL);
			comboScreen.transform.position = pos;
			Dictionary<byte, int> dictionary = comboCounts;
			// The key must already exist, which NullValues ensures, since the indexer increment
			// throws on a missing key.
			dictionary[2]++;
			StarMain.SendTaskEvent(StarMain.StarTasks.MultiCombo, 1);
		}
		else if (comboStreak == combo3x)
		{
			comboScreen = ((GameObject)UnityEngine.Object.Instantiate(comboObjPreFab.gameObject)).GetComponent<Combo>();
			comboScreen.ShowCombo(ComboStreakAchivements.TRIPLEKILL);
			comboScreen.transform.position = pos;
			Dictionary<byte, int> dictionary2 = comboCounts;
			dictionary2[3]++;
		}
		else if (comboStreak == combo5x)
		{
			comboScreen = ((GameObject)UnityEngine.Object.Instantiate(comboObjPreFab.gameObject)).GetComponent<Combo>();
			comboScreen.ShowCombo(ComboStreakAchivements.MULTIKILL);
			comboScreen.transform.position = pos;
			Dictionary<byte, int> dictionary3 = comboCounts;
			dictionary3[5]++;
		}
		else if (comboStreak == combo8x)
		{
			comboScreen = ((GameObject)UnityEngine.Object.Instantiate(comboObjPreFab.gameObject)).GetComponent<Combo>();
			comboScreen.ShowCombo(ComboStreakAchivements.EXCELENT);
			comboScreen.transform.position = pos;
			Dictionary<byte, int> dictionary4 = comboCounts;
			dictionary4[8]++;
		}
		else if (comboStreak == combo10x)
		{
			comboScreen = ((GameObject)UnityEngine.Object.Instantiate(comboObjPreFab.gameObject)).GetComponent<Combo>();
			comboScreen.ShowCombo(ComboStreakAchivements.GOD);
			comboScreen.transform.position = pos;
			Dictionary<byte, int> dictionary5 = comboCounts;
			dictionary5[10]++;
			comboStreak = 0;
		}
	}

	/// <summary>
	/// Runs only on unpaused frames. With no streak the window stays full, so the first kill starts
	/// with a full comboTimeReset.
	/// </summary>
	private void ComboTimer()
	{
		if (comboStreak > 0)
		{
			comboTime -= Time.deltaTime;
			if (comboTime <= 0f)
			{
				EndStreak();
			}
		}
		else
		{
			comboTime = comboTimeReset;
			comboStreak = 0;
		}
	}

	private void EndStreak()
	{
		comboStreak = 0;
		Debug.Log("ComboEnd ");
	}

	/// <summary>
	/// Example: 10 points with multiplier 1.5 and pointScoreKoef 2 add 10 to points and 30 to score
	/// and money. Score and money are given only on non-replay level type 0, and nothing counts
	/// while the component is disabled.
	/// </summary>
	public void AddPoints(int pts, Vector3 position)
	{
		if (enabled)
		{
			points += pts * (int)DifficultyPointsKoef;
			if (!ReplayLevel && (int)StatsLogic.GetLevelType == 0)
			{
				currentLevelScore += (float)pts * pointScoreKoef * DifficultyPointsKoef;
				CreateMoney((float)pts * pointScoreKoef * DifficultyPointsKoef, position);
			}
		}
	}

	/// <summary>
	/// Shows a yellow +$ amount, truncated to int, that fades in, grows and rises 70 pixels over
	/// 0.7 seconds before its holder is removed, and plays coin particles and one of the first two
	/// coin clips; coinSounds therefore needs at least two entries.
	/// </summary>
	private void CreateMoney(float val, Vector3 position)
	{
		AudioClip clip;
		Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
		GUIPlaneController txtHolder = GUIPlaneController.Create(new Rect(screenPos.x, (float)Screen.height - screenPos.y, 1f, 1f));
		txtHolder.Z = UICamera.distanseUI + 100f;
		Text3D text3D = Text3D.CreateText(new Rect(txtHolder.GetCurrentRect.x, txtHolder.GetCurrentRect.y, 500f, 100f), "+$" + ((int)val).ToString());
		text3D.MainColor = Color.yellow;
		text3D.Transform3D.parent = txtHolder.Transform3D;
		text3D.Z = txtHolder.Z - 1f;
		UIAnimation.AlphaFromTo(text3D, 0f, 1f, 0.7f, 0f, UIAnimation.GUIType.Normal, delegate
		{
		}, delegate
		{
		});
		UIAnimation.SizeTo(txtHolder, new Vector2(3f, 3f), 0.7f, 0f, UIAnimation.GUIType.Normal, delegate
		{
		}, delegate
		{
			txtHolder.Remove();
		});
		UIAnimation.ScreenPositionTo(txtHolder, new Vector2(txtHolder.GetCurrentRect.x, txtHolder.GetCurrentRect.y - 70f), 0.7f, UIAnimation.GUIType.Normal);
		ParticleSystem coinParticles = (ParticleSystem)UnityEngine.Object.Instantiate(coinsGold, position, coinsGold.transform.rotation);
		int soundIndex = UnityEngine.Random.Range(0, 2);
		clip = coinSounds[soundIndex];
		SoundTW.CreateSound(clip, false, coinSounds[soundIndex].length);
		coinParticles.Play();
	}

	/// <summary>
	/// Same scoring as the other overload, plus a kill count. Unit names not in the dictionary are
	/// counted under stickVandal.
	/// </summary>
	public void AddPoints(int pts, string unitName, Vector3 position)
	{
		if (enabled)
		{
			points += pts * (int)DifficultyPointsKoef;
			if (!ReplayLevel && (int)StatsLogic.GetLevelType == 0)
			{
				currentLevelScore += (float)pts * pointScoreKoef * DifficultyPointsKoef;
				CreateMoney((float)pts * pointScoreKoef * DifficultyPointsKoef, position);
			}
			if (killsDictionary.ContainsKey(unitName))
			{
				killsDictionary[unitName]++;
			}
			else if (killsDictionary.ContainsKey("stickVandal"))
			{
				killsDictionary["stickVandal"]++;
			}
			else
			{
				killsDictionary["stickVandal"] = 1;
			}
			killsCount++;
		}
	}

	/// <summary>
	/// Escapes during a pause are not counted; each counted one also sends NoMercy progress of -1.
	/// </summary>
	public void AddRunAway(string unitName)
	{
		if (!pause)
		{
			runAways++;
			StarMain.SendTaskEvent(StarMain.StarTasks.NoMercy, -1);
		}
	}

	/// <summary>
	/// Every call counts a shot; hits go up only for true.
	/// </summary>
	public void AddHit(bool hit)
	{
		shots++;
		hits += (hit ? 1 : 0);
		Debug.Log("shots = " + shots + " hits" + hits);
	}

	/// <summary>
	/// Returns the strings loaded by DoLocalize, so they are null until it has run.
	/// </summary>
	public string GetComboAchievementString(ComboStreakAchivements combo)
	{
		switch (combo)
		{
		case ComboStreakAchivements.DOUBLEKILL:
			return doublekill;
		case ComboStreakAchivements.TRIPLEKILL:
			return triplekill;
		case ComboStreakAchivements.MULTIKILL:
			return multikill;
		case ComboStreakAchivements.EXCELENT:
			return excelent;
		case ComboStreakAchivements.GOD:
			return godlike;
		default:
			return "What the fuck up is this?";
		}
	}

	/// <summary>
	/// Reloads the combo strings only on the first call or after the language changes.
	/// </summary>
	public void DoLocalize()
	{
		if (!isLocalized || curLanguage != Localization.GetLanguage)
		{
			doublekill = Localization.GetString("level", "doublekill");
			triplekill = Localization.GetString("level", "triplekill");
			multikill = Localization.GetString("level", "multikill");
			excelent = Localization.GetString("level", "excelent");
			godlike = Localization.GetString("level", "godlike");
			curLanguage = Localization.GetLanguage;
			isLocalized = true;
		}
	}

	public bool IsLocalized
	{
		get
		{
			return isLocalized;
		}
	}

	public Localization.Languages CurrentLanguage
	{
		get
		{
			return curLanguage;
		}
	}

	/// <summary>
	/// Axis-aligned rectangle centred on (x, z) with half extents xDif and zDif. Example: x 100
	/// with xDif 255 gives xMin -155 and xMax 355.
	/// </summary>
	public struct PlayingBorder
	{
		public float x;

		public float z;
		public float xDif;

		public float zDif;

		public float xMax;

		public float xMin;

		public float zMax;

		public float zMin;

		public PlayingBorder(float x, float z, float xDif, float zDif)
		{
			this.x = x;
			this.z = z;
			this.xDif = xDif;
			this.zDif = zDif;
			xMax = x + xDif;
			xMin = x - xDif;
			zMax = z + zDif;
			zMin = z - zDif;
		}
	}
}
