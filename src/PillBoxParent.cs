/*
 * Runs an enemy pillbox's life cycle as a per-frame state machine. Update dispatches on state.
 * Progress added through BuildIt moves the pillbox from NotStarted through Prebuildnig and
 * Building to Ready, PilotSit switches it to Attack, and ReloadIt puts it back into Attack after
 * ammo is added. Each build stage swaps which view is active and drives the shared
 * PillBoxUIController, which is created once building passes 10% and is moved over the pillbox
 * every frame. Subclasses override the virtual hooks for firing and for build animations. The
 * damage handlers only check for death; Explosion then awards points, releases the attached units
 * and removes the UI.
 */
using UnityEngine;

public class PillBoxParent : LifeParent, IDamage, ILife, IDamageDealer, IDamageTaker, IChannelDamageTaker, ILaserTaker, ISplashTaker, IToxicTaker, IIgniteTaker, IFreezable, IEarthQuakeTaker, setSettingsInterFace
{
    /// <summary>
    /// Building stages only move forward. Attack and Reloading are the combat stages, and the stage
    /// reached decides which helper units Explosion releases.
    /// </summary>
    public enum State
    {
        NotStarted,
        Prebuildnig,
        Building,
        Ready,
        Attack,
        Reloading
    }

    public const float PILLBOX_SPAWN_HEIGHT = 0;


    /// <summary>
    /// Found once in Load from the pillbox's x position; subclasses hand it to their weapons.
    /// </summary>
    protected IDamageTaker tesla;
    protected Transform selfTransform;
    
    /// <summary>
    /// Indexed in step with workers: Load gives worker i the slot i, so slots needs at least as
    /// many entries as workers.
    /// </summary>
    public Transform[] slots;
    public UnitWorker[] workers;
    public UnitReloader reloader;
    public UnitPilot pilot;
    public float damage;
    public string settingsName;

    /// <summary>
    /// Subclasses use entries 1 and 2 for firing sounds, and Explosion plays the last entry.
    /// </summary>
    public AudioClip[] audioClips;
    protected AudioSourceTW audioSource;
    public int points;

    public PillBoxUIController controller;

    /// <summary>
    /// Build stages: index 0 is shown at pre-building, 1 at building and 2 when finished, so at
    /// least three entries are needed unless a subclass overrides the view hooks.
    /// </summary>
    public GameObject[] views;
    
    public State state;
    /// <summary>
    /// Total progress required; buildTime accumulates toward it, and the 10%, 50% and 100% marks
    /// drive the state changes.
    /// </summary>
    public float buildingTime;
    public float ammo;
    public float maxAmmo;
    private float buildTime;
    
    /// <summary>
    /// Counts the workers that may still die before building starts; when it reaches zero the
    /// pillbox explodes for double points.
    /// </summary>
    [HideInInspector]
    public int workerCountPreBuild = 10;
    [HideInInspector]
    public float ressurcetTime = 5;

    [HideInInspector]
    public float scaleIphone;
    [HideInInspector]
    public float scaleIpad;

    public GameObject shadowMy;


    public Vector3 Position
    {
        get { return transform.position; }
    }

    /// <summary>
    /// Registered with SceneTag here and removed again in OnDestroy.
    /// </summary>
    void Awake()
    {
        selfTransform = transform;
        SceneTag.AddPillBox(this);
    }

    void Start()
    {
        Load();
        // The shadow stays hidden until StartViewBuild shows it at the pre-building stage.
        if (shadowMy != null)
        {
            shadowMy.renderer.enabled = false;
        }
    }

    public virtual void Load()
    {
        for (int i = 0; i < workers.Length; i++)
		{
            workers[i].SetPillBox(this, slots[i]);
		}

        foreach (GameObject g in views)
            g.SetActive(false);

        // Progress restarts at zero, and the collider stays off until OnNotStarted enables it, so
        // the collider only takes part once building passes 10%.
        buildTime = 0;

        collider.enabled = false;

        // Reloader and pilot stay inactive until the later stages send them in.
        reloader.gameObject.SetActive(false);
        pilot.gameObject.SetActive(false);

        ammo = maxAmmo;
        
        // Keeps its own x and y and takes only the Tesla's z, so the pillbox faces straight along
        // the z axis rather than at the Tesla's exact point.
        selfTransform.LookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));
        tesla = AiControll.FindTesla(selfTransform.position.x);
        // Runs after lifeMax and damage hold their base values and scales them in place, so a
        // second call would compound the increase.
        DifficultyChanger();

        Bar();
    }

    public virtual void DifficultyChanger()
    {


        // The factor grows by the percent for each level past the first plus LevelsCount steps per
        // difficulty tier. Example: level 3, difficulty 0, percent 0.1, add 0 gives 1 + 2 * 0.1 =
        // 1.2, so lifeMax 100 becomes 120.
        lifeMax = lifeMax * (1 + (Level.instance.levelNumber - 1 + StatsLogic.LevelsCount * (byte)Level.instance.difficulty) * Level.instance.PillboxDifficultyLifeAddPercent) + Level.instance.PillboxDifficultyLifeAdd;
        damage = damage * (1 + (Level.instance.levelNumber - 1 + StatsLogic.LevelsCount * (byte)Level.instance.difficulty) * Level.instance.PillboxDifficultyDamagePercentAdd) + Level.instance.PillboxDifficultyDamageAdd;

    }


    void Update()
    {
        // Exactly one stage handler runs per frame; the UI is repositioned every frame whatever
        // the stage.
        switch (state)
        {
            case State.Attack :
                OnAttacking();
                break;
            case State.Building:
                OnBuilding();
                break;
            case State.NotStarted:
                OnNotStarted();
                break;
            case State.Prebuildnig:
                OnPreBuilding();
                break;
            case State.Ready:
                OnReady();
                break;
            case State.Reloading:
                OnReloading();
                break;
            default:
                break;
        }
        ChangeControllerPos();
    }
    void ChangeControllerPos()
    {
        // Screen points have y growing upward while the controller's rects use y growing downward,
        // hence Screen.height - v.y.
        if (controller.Show) { 
         Vector3 v = Camera.main.WorldToScreenPoint(transform.position);
        controller.Relocate(new Vector2(v.x, Screen.height - v.y));

        }
    }
    public virtual void OnAttacking()
    {
        // Once ammo falls to a quarter of maxAmmo, the reloader is sent unless it is already
        // active; with maxAmmo 20 this happens at 5 rounds left.
        if (ammo <= maxAmmo *0.25f)
        {
            if (!reloader.gameObject.activeSelf)
            reloader.SetPillBox(this);
        }
        else if (ammo <= 0)
        {
            state = State.Reloading;

        }
    }

    public virtual void OnBuilding()
    {
        // When progress reaches buildingTime, the UI hides its build icons, the final view shows,
        // the workers leave, the pilot is sent in and the star task counter is updated.
        if (buildTime >= buildingTime)
        {
            state = State.Ready;
            controller.SetReady();
            EndViewBuild();
            SendWorkersBack();
            pilot.SetPillBox(this);
            StarMain.SendTaskEvent(StarMain.StarTasks.ConstructionPillbox, -1);
        }
    }
    public virtual void EndViewBuild()
    {
        views[2].SetActive(true);
        views[1].SetActive(false);
    }
    public virtual void OnNotStarted()
    {
        // Past 10% of buildingTime the pillbox becomes visible and collidable, and its UI is
        // created at its current screen point; Load uses only the rect's position, so a zero size
        // is enough.
        if (buildTime > buildingTime * 0.1f)
        {
            state = State.Prebuildnig;
            StartViewBuild();
            collider.enabled = true;
            Vector3 v = Camera.main.WorldToScreenPoint(transform.position);
            controller.pillBox = this;
            controller.Load( new Rect(v.x,Screen.height - v.y,0,0));
        }
    }

    public virtual void StartViewBuild()
    {
        views[0].SetActive(true);
        if (shadowMy != null)
        {
            shadowMy.renderer.enabled = true;
        }
    }

    public virtual void OnPreBuilding()
    {
        // Past 50% of buildingTime the second build view replaces the first.
        if (buildTime > buildingTime * 0.5f)
        {
            state = State.Building;
            ChangeViewBuild();
        }

    }

    public virtual void ChangeViewBuild()
    {
        views[1].SetActive(true);
        views[0].SetActive(false);
    }

    public virtual void OnReady()
    {
    }
    public virtual void OnReloading()
    {
    }

    /// <summary>
    /// Life grows in proportion to progress: with buildingTime 10 and lifeMax 200, BuildIt(1) adds
    /// 1 to buildTime and 20 to life, capped at lifeMax. Stage changes follow on the next Update.
    /// </summary>
    public void BuildIt(float val)
    {
        buildTime += val;
        life += val / buildingTime * lifeMax;

        if (life > lifeMax)
        {
            life = lifeMax;
        }

        Bar();
    }

    public void WorkerDie()
    {
        // Only deaths before building starts count. Points are doubled before Explosion awards
        // them.
        if (state == State.NotStarted)
        {
            workerCountPreBuild--;

            if (workerCountPreBuild <= 0)
            {
                points *= 2;
                Explosion();
            }
        }
    }

    public void ReloadIt(float inAmmo)
    {
        // Ammo is added without a cap at maxAmmo, and combat resumes on the next Update.
        ammo += inAmmo;
        state = State.Attack;
    }

    public void PilotSit()
    {
        print("PLIOT SIT");
        state = State.Attack;
    }

    public void SendWorkersBack()
    {
        // Null entries are skipped, and each worker is unparented so it no longer moves with the
        // pillbox.
        foreach (UnitWorker w in workers)
            if (w != null)
            {
                w.RunAway();
                w.transform.parent = null;
            }
    }

    /// <summary>
    /// Releases helpers by stage: workers always, the pilot only while Ready because PilotSit has
    /// not yet moved the pillbox to Attack, and the reloader only in the combat stages.
    /// </summary>
    private void SendBackAll()
    {
        SendWorkersBack();
        if (state == State.Ready && pilot != null)
        {
            pilot.gameObject.SetActive(true);
            pilot.RunAway();
            pilot.transform.parent = null;
        }
        if (state == State.Attack || state == State.Reloading)
        {
            if (reloader != null)
            {
                reloader.gameObject.SetActive(true);
                reloader.RunAway();
                reloader.transform.parent = null;
            }
       }
    }
    /// <summary>
    /// View Bar Method
    /// </summary>
    protected virtual void Bar()
    {
        // Skipped until the UI has been created.
        if (controller.Show)
        {
            controller.Bar( life, lifeMax);
        }
    }

    /// <summary>
    /// CheckDeathMethod
    /// </summary>
    public override bool CheckDeath()
    {
        // Refreshes the bar first so the latest life is shown even when the check reports death.
        Bar();
        return base.CheckDeath();
    }

    /// <summary>
    /// Like the other handlers, this does not subtract life itself; it only checks death and
    /// explodes.
    /// </summary>
    public void TakeDamage(IDamageDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    public void TakeChannelDamage(IChannelDamageDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        
        }
        else
        {
            // A surviving hit from channel damage also triggers the UI's lift-and-grow bounce.
            controller.Hit();
        }
    }

    public void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    public void TakeToxicDamage(IToxicDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    public void TakeLaser(ILaserDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    public void TakeSplashDamage(ISplashDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    public void TakeIgnite(IIgniteDealer dealer)
    {
        if (CheckDeath())
        {
            Explosion();
        }
    }

    /// <summary>
    /// The weapon objects deal the damage; this hook does nothing here.
    /// </summary>
    public virtual void MakeDamage(IDamageTaker taker)
    {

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
    public void Explosion()
    {
        // The explosion sound is the last clip, kept apart from the firing clips at 1 and 2.
        AudioClip clip = audioClips[audioClips.Length - 1];

        SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.pillBoxSplash.gameObject)).GetComponent<SplashDamage>();
        splash.transform.position = selfTransform.position;
        splash.ViewSplashAndDestroy();

        SoundTW.CreateSound(clip, false, clip.length, AiControll.AudioVolume);
        print("Explosion ipjone= " + scaleIphone + "   ipad  = " + scaleIpad);
        // Helpers are released before Death so they are detached first.
        SendBackAll();
        Level.instance.AddPoints(points, transform.position);
        Level.instance.ComboMaker(transform.position);
        controller.Remove();
        Death();
    }

    /// <summary>
    /// Freezing has no effect, and the speed properties return 0 and ignore assignments.
    /// </summary>
    public void Froze(float time)
    {
    }

    public void UnFroze()
    {
    }

    public float CurrentSpeed
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    public float AniSpeed
    {
        get
        {
            return 0;
        }
        set
        {
        }
    }

    #region SetSettingsInterFace Members

    /// <summary>
    /// Reads this pillbox's values from the settings section given by name, while the helper units
    /// always read fixed sections. Wide screens use the iPhone scale and all others the iPad scale.
    /// </summary>
    public void setSettings(string name)
    {
        lifeMax = XMLTest.GetFloat(name, "LifeMax");
        damage = XMLTest.GetFloat(name, "Damage");
        buildTime = XMLTest.GetFloat(name, "BuildingTime");
        maxAmmo = XMLTest.GetFloat(name, "MaxAmmo");
        points = XMLTest.GetInt(name, "Points");
        ressurcetTime = XMLTest.GetFloat(name, "RessurectWorkerTime");
        foreach (UnitWorker u in workers)
        {
            u.setSettings("stickWorker");
        }
        reloader.setSettings("stickReload");
        pilot.setSettings("stickPilot");
        scaleIpad = XMLTest.GetFloat(name, "IpadScale");
        scaleIphone = XMLTest.GetFloat(name, "IphoneScale");
        transform.localScale = Vector3.one * (TextureSelector.IsWideScreen? scaleIphone : scaleIpad);
    }

    public string SettingsName
    {
        get { return settingsName; }
    }

    public void TakeBeginEarthQuake(IEarthQuakeDealer dealer)
    {
        //notsuported
    }

    /// <summary>
    /// The end of a quake only re-checks death, which also refreshes the bar; the other quake
    /// events do nothing.
    /// </summary>
    public void TakeEndEarthQuake(IEarthQuakeDealer dealer)
    {
        CheckDeath();
    }

    public void TakeQuakeDamage(IEarthQuakeDealer dealer)
    {
        //notsuported
    }

    #endregion
    void OnDestroy()
    {
        SceneTag.RemovePill(this);
    }
}
