/*
 * Base for the enemy units that run toward the nearest Tesla target and damage it. Awake registers
 * the unit with SceneTag and Start runs Load, which applies level difficulty, fills life, starts
 * running and picks a target. Each frame Update dispatches on the state field to a virtual
 * per-state handler that subclasses fill in. Freezing, force hits, earthquakes and the aura buff
 * pause or change the unit through Invoke calls and coroutines. Explosion and DieAnimation lead to
 * Death, which scores the kill and sets the Dead state.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Implemented by units that a timed aura can buff; AllowBuff says whether the unit accepts it.
/// </summary>
public interface JediChiefAuraEffectable
{
    bool AllowBuff { get; }
    /// <summary>
    /// Applies a damage multiplier for timeEffect seconds and shows viewPrefab while it lasts.
    /// </summary>
    void AddEffect(float timeEffect, float percentBuff, GameObject viewPrefab);
}

public class AiControll : LifeParent, IDamage, ILife, IDamageDealer, IDamageTaker, IChannelDamageTaker, ILaserTaker,ISplashTaker,IToxicTaker, IIgniteTaker, IFreezable,
	IForceTaker, IEarthQuakeTaker, ITeslaDeadEffectable, IChainHittable, ITurretGunDamageTaker, ITurretImpulseTaker, JediChiefAuraEffectable, setSettingsInterFace,
    IElectrowallTaker
{
    /// <summary>
    /// Public constant; the explosion itself uses forceExplosionPower below.
    /// </summary>
    public const float ForcePower = 200000;

    public enum States : byte
    {
        Idle,
        Searching,
        Attacking,
        Attacked,
        RunAway,
        Fall,
        Freeze,
        Dead,
        Quakeed
    }

    public float rareness = 1f;
    public string unitName;
    public string viewName;

    /// <summary>
    /// Name handed to Activator.CreateObject for each piece Explosion spawns.
    /// </summary>
    protected string particlesName;
    

    public bool visible = true;

    /// <summary>
    /// Read from settings by setSettings and exposed through DifficultyLevel.
    /// </summary>
    protected int difficultyLevel = 1;

    [HideInInspector]
    public int points = 20;

    /// <summary>
    /// Scale used when TextureSelector.IsWideScreen is true; scaleIpad is used otherwise.
    /// </summary>
    [HideInInspector]
    public float scaleIphone = 1f;
    [HideInInspector]
    public float scaleIpad = 1f;
    /// <summary>
    /// When false, setSettings leaves localScale and heightSpawn unchanged.
    /// </summary>
    [HideInInspector]
    public bool needScale = true;

    protected float forceExplosionPower = 200000f;
    protected float forcePowerLevelAdd = 20000f;
    
    public float speed;
    public float currentSpeed = 0f;


    public float aniSpeed;
    public float aniTime;


    public Animation animations;
    public MyRunOver aiScript;
    /// <summary>
    /// Selects which handler Search calls each frame.
    /// </summary>
    public States state = States.Searching;


    protected Transform selfTransform;
    /// <summary>
    /// Destination given to aiScript.Find: x from RunToX, the unit's own y, and the main Tesla's z.
    /// </summary>
    protected Vector3 target;

    public bool flyable;

    public float distanceAttack = 30f;

    protected bool isHitByLightning = false;


    /// <summary>
    /// For non-flyable units setSettings multiplies this by the device scale.
    /// </summary>
    public float heightSpawn;
    public float damage;

    /// <summary>
    /// Current Tesla this unit damages; DoDamage replaces it once it is no longer alive.
    /// </summary>
    protected IDamageTaker tesla;

    

    public int runAway = 1;
    public float waitBeforeAttacks = 1f;
    public float fall_distance_multiplier = 1f;
    public bool hitByChain = false;
    
    
    public GameObject[] body;
    
    public GameObject ragdoll;
    protected GameObject ice;

    public MonoBehaviour deathView;
    
    protected AudioSourceTW audioSource;

    public AudioClip[] audioClips;
    

    protected CharacterController controller;
    /// <summary>
    /// Guards DifficultyChanger so the level scaling is applied at most once.
    /// </summary>
    protected bool difficultyChange = false;

    /// <summary>
    /// X coordinate to run toward: the custom value once one has been assigned, otherwise the
    /// unit's current x, so by default it runs straight along z.
    /// </summary>
    public float RunToX
    {
        get
        {
            if (setCustomX)
            {
                return customXRunTo;
            }
            return selfTransform.position.x;
        }
        set
        {
            customXRunTo = value;
            setCustomX = true;
        }
    }
    protected float customXRunTo;
    protected bool setCustomX = false;


    /// <summary>
    /// Multiplier applied by the Damage getter; the aura raises it and its coroutine restores the
    /// default.
    /// </summary>
    protected float damageBuffPercent = DamageBuffPercentDefault;

    public GameObject[] viewSplashes;
    public Renderer[] viewRenderers;


    public virtual Vector3 CurrentScale
    {
        get
        {
            return transform.localScale;
        }
    }

    protected static float audioVolume = 0.6f;

    public static float AudioVolume
    {
        get
        {
            return audioVolume;
        }
    }

    

    public bool IsVisible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }
    
    public int DifficultyLevel
    {
        get
        {
            return difficultyLevel;
        }
    }

    public float HeightSpawn
    {
        get
        {
            return heightSpawn;
        }
    }

    public int Points
    {
        get
        {
            return points;
        }
    }

	public override string ID {
		get {
			return unitName;
		}
	}

    /// <summary>
    /// Getter returns the buffed value; for example damage 10 with a 1.5 aura buff gives 15. The
    /// setter stores the base value only.
    /// </summary>
    public float Damage
    {
        get
        {
            return damage * damageBuffPercent;
        }
        set
        {
            damage = value;
        }
    }
    
    /// <summary>
    /// Also pushes the speed to the pathing script so movement follows it.
    /// </summary>
    public float CurrentSpeed
    {
        get
        {
            return this.currentSpeed;
        }
        set
        {
            this.currentSpeed = value;
			this.aiScript.speed = value;
            
        }
    }

	public bool HitByChain {
		get {
			return hitByChain;
		}
		set {
			hitByChain = value;
		}
	}

    /// <summary>
    /// Also applies the speed to whichever clip is playing, so setting 0 pauses the current pose.
    /// </summary>
    public float AniSpeed
    {
        get
        {
            return this.aniSpeed;
        }
        set
        {
            this.aniSpeed = value;
            AnimationState ciClip = GetCurrentClip(this.animations);
            if (ciClip != null)
            {
                ciClip.speed = value;
            }
        }
    }

	public string SettingsName {
		get {
			return this.unitName;
		}
	}


	public Vector3 Position {
		get {
			return this.selfTransform.position;
		}
		set {
			this.selfTransform.position = value;
		}
	}

	public virtual GameObject RagDoll {
		get {
            return ragdoll;
		}
	}

    void Awake()
    {
        this.PreLoad();
    }

    void Start()
    {
        this.Load();
    }

    /// <summary>
    /// Components disabled by Froze, TakeForce or similar calls stop getting Update, which pauses
    /// all state handling.
    /// </summary>
    void Update()
    {
        this.Search();
        AfterSearch();
    }

    protected virtual void AfterSearch()
    {
    }

    public virtual void OnControllerColliderHit(ControllerColliderHit hit)
    {
    }

    /// <summary>
    /// Caches the transform and CharacterController and registers the unit in SceneTag;
    /// OnDestroyCall removes it again.
    /// </summary>
    public virtual void PreLoad()
    {
        this.selfTransform = base.transform;
        this.controller = base.GetComponent<CharacterController>();
        SceneTag.AddAi(this);
    }

    void OnDestroy()
    {
        OnDestroyCall();
    }

    public virtual void OnDestroyCall()
    {
        SceneTag.RemoveAi(this);
    }

    /// <summary>
    /// Order matters: difficulty is applied before life is set to lifeMax, so the unit starts with
    /// the scaled maximum, and Move runs before TargetTesla.
    /// </summary>
    public virtual void Load()
    {
        if (this.ragdoll != null)
        {
            this.ragdoll.SetActive(false);
        }

        if (deathView != null)
            deathView.gameObject.SetActive(false);

        // Falls back to every SkinnedMeshRenderer under the animation object when none were
        // assigned; Froze and UnFroze swap materials on these.
        if (viewRenderers.Length == 0)
        {
            viewRenderers = animations.GetComponentsInChildren<SkinnedMeshRenderer>();
        }
        this.aiScript.layerCheck = CommonResources.instance.vandalLayerCheck;
      

            // Three slots, one for each piece Explosion spawns.
            this.body = new GameObject[3];
        DifficultyChanger();

        
        this.life = this.lifeMax;
        
        this.Move();
        this.TargetTesla();
    }

    public virtual void DifficultyChanger()
    {
        if (!difficultyChange)
        {
            // For example lifeMax 100, life add 20, level 3 and percent 0.1 give (100 + 20) * (1 +
            // 2 * 0.1) = 144; level 1 only adds the flat amount.
            lifeMax = (lifeMax + Level.instance.UnitsDifficultyLifeAdd)*(1 +(Level.instance.levelNumber- 1) * Level.instance.UnitsDifficultyLifeAddPercent);
            damage = (damage + Level.instance.UnitsDifficultyDamageAdd) * (1 + (Level.instance.levelNumber - 1) * Level.instance.UnitsDifficultyDamagePercentAdd);

			difficultyChange = true;

        }
        
    }


    public virtual void TargetTesla()
    {
        
        // Picks the Tesla nearest in x to the run line.
        tesla = FindTesla(RunToX);


        target = new Vector3(RunToX, selfTransform.position.y, TeslaScript.instance.transform.position.z);
        
        this.aiScript.Find(target);
    }

    /// <summary>
    /// Dead and Quakeed have no case, so in those states Update does nothing here.
    /// </summary>
    public virtual void Search()
    {
        switch (this.state)
        {
            
            case States.Searching:
                {
                    this.OnSearch();
                    break;
                }
            case States.Attacked:
                {
                    this.OnAttacked();
                    break;
                }
            case States.Idle:
                {
                    this.OnIdle();
                    break;
                }
            case States.RunAway:
                {
                    this.OnRunAway();
                    break;
                }
            case States.Attacking:
                {
                    this.OnAttacking();
                    break;
                }
            case States.Fall:
                {
                    this.OnFall();
                    break;
                }
            case States.Freeze:
                {
                    OnFreeze();
                    break;
                }
        }
    }

    public virtual void OnFreeze()
    {
        
    }

    public virtual void OnAttacked()
    {

    }

    public virtual void OnSearch()
    {

    }

    public virtual void OnAttacking()
    {

    }

    public virtual void OnIdle()
    {

    }

    public virtual void OnRunAway()
    {

    }

    public virtual void OnFall()
    {

    }

    /// <summary>
    /// Stop sets Idle, so the Attacking state must be set after it.
    /// </summary>
    public virtual void OnFind()
    {
        this.Stop();
        this.state = States.Attacking;
    }

	/// <summary>
	/// Loads stats from the XML block named settingsName, then scales the unit for the screen type.
	/// </summary>
	public virtual void setSettings(string settingsName)
	{
        speed = XMLTest.GetFloat(settingsName, "Speed");
        aniSpeed = XMLTest.GetFloat(settingsName, "AniSpeed");
        heightSpawn = XMLTest.GetFloat(settingsName, "HeightSpawn");
        difficultyLevel = XMLTest.GetInt(settingsName, "DifficultyLevel");
        points = XMLTest.GetInt(settingsName, "Points");
        distanceAttack = XMLTest.GetFloat(settingsName, "DistanceAttack");
        damage = XMLTest.GetFloat(settingsName, "Damage");
        lifeMax = XMLTest.GetFloat(settingsName, "Life");
        waitBeforeAttacks = XMLTest.GetFloat(settingsName, "WaitBeforeAttack");
        rareness = XMLTest.GetFloat(settingsName, "Rareness");
        viewName = Localization.GetString("Units", this.unitName);
        scaleIphone = XMLTest.GetFloat(settingsName, "IphoneScale");

        scaleIpad = XMLTest.GetFloat(settingsName, "IpadScale");

        // Wide screens use scaleIphone, others scaleIpad; flyable units keep their spawn height
        // unscaled.
        if (needScale)
        {
            if (TextureSelector.IsWideScreen)
            {
                this.transform.localScale = scaleIphone * Vector3.one;
				if (!flyable) {
					heightSpawn *= scaleIphone;
                }
            }
            else
            {
                this.transform.localScale = Vector3.one * scaleIpad;
                if (!flyable)
                {
                    heightSpawn *= scaleIpad;
                }
            }
        }
    }

    /// <summary>
    /// Returns to Searching, re-issues the path to the stored target and restarts the run animation
    /// and speed.
    /// </summary>
    protected virtual void BeginReSearch()
    {
        state = AiControll.States.Searching;
        aiScript.Find(target);
        Move();
    }

    

    /// <summary>
    /// Plays the run clip at aniSpeed, restores full speed and clears the chain-hit flag.
    /// </summary>
    public virtual void Move()
    {
        this.animations["run"].speed = this.aniSpeed;
        this.animations.CrossFade("run");
        this.CurrentSpeed = this.speed;

		hitByChain = false;
    }
    

    /// <summary>
    /// Idle plays at half the animation speed; speed 0 and aiScript.Stop halt movement.
    /// </summary>
    public virtual void Stop()
    {
        this.state = States.Idle;
        this.animations["idle"].speed = this.aniSpeed * 0.5f;
        this.animations.CrossFade("idle");
        this.CurrentSpeed = 0f;
        this.aiScript.Stop();
    }
    
    public virtual void TakeDamage(IDamageDealer dealer)
    {

    }

    /// <summary>
    /// If the stored Tesla is dead, retargets the one nearest to the unit's own x before hitting.
    /// </summary>
    public virtual void DoDamage()
    {
		if (!tesla.IsLive) {
            tesla = FindTesla(selfTransform.position.x);
		}
		MakeDamage(tesla);
    }

	/// <summary>
	/// Subtracts the buffed Damage from the taker, then notifies it with this unit as the dealer.
	/// </summary>
	public virtual void MakeDamage (IDamageTaker taker)
	{
		taker.Life -= Damage;		
		taker.TakeDamage(this);
	}
    
    public virtual void TakeChannelDamage(IChannelDamageDealer dealer)
    {
     

    }

    public virtual void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
    {
        
    }

    public virtual void TakeLaser(ILaserDealer dealer)
    {

    }

    


    public virtual void TakeSplashDamage(ISplashDealer dealer)
    {
        
    }

    public virtual void TakeToxicDamage(IToxicDealer dealer)
    {
        
    }

    public virtual void TakeIgnite(IIgniteDealer dealer)
    {
        
    }

    /// <summary>
    /// CancelInvoke first drops any pending Invoke on this component, such as an earlier UnFroze or
    /// EndQuakeDelay, so only the new timer runs.
    /// </summary>
    public virtual void Froze(float time)
    {
        CancelInvoke();
        // Disabled units skip the visual freeze, but UnFroze is still scheduled below.
        if (enabled)
        {

            state = States.Freeze;
            ice = (GameObject)Instantiate(CommonResources.instance.ice);
            ice.transform.position = selfTransform.position;
            ice.transform.localScale = CurrentScale;
            // Disabling the component stops Update, so no state handler runs while frozen.
            enabled = false;
            this.aiScript.Stop();

            IsVisible = false;


            

            ice.transform.parent = selfTransform;

			AniSpeed = 0f;
            if (viewRenderers.Length > 0)
            {
                for (int i = 0; i < viewRenderers.Length; i++)
                {
                    // Each renderer gets two materials: its existing one plus the ice overlay in
                    // the second slot.
                    Material[] materials = new Material[2];
                    if (viewRenderers[i].sharedMaterial == null)
                    {
                        materials[0] = viewRenderers[i].material;
                    }
                    else
                    {
                        materials[0] = viewRenderers[i].sharedMaterial;
                    }
                    

                    materials[1] = CommonResources.instance.iceMaterial;
                    
                    this.viewRenderers[i].materials = materials;
                }
            }



        }




        Invoke("UnFroze", time);
    }


    /// <summary>
    /// Does nothing for dead units. Otherwise re-enables the unit either when the ice break effect
    /// reports its phase, or at once if there is no such effect or no ice.
    /// </summary>
    public virtual void UnFroze()
    {
        if(state != States.Dead)
        {
            if (ice != null)
            {

                IceExplosion expl = ice.GetComponent<IceExplosion>();

                if (expl != null)
                {
                    expl.Phase(() =>
                    {
                        enabled = true;

                        // Froze set aniSpeed to 0 through AniSpeed, so the configured value is
                        // read back before BeginReSearch calls Move.
                        aniSpeed = XMLTest.GetFloat(SettingsName, "AniSpeed");
                        IsVisible = true;
                        BeginReSearch();
                    });
                }
                else
                {
                    Destroy(ice);

                    enabled = true;

                    aniSpeed = XMLTest.GetFloat(SettingsName, "AniSpeed");
                    IsVisible = true;
                    BeginReSearch();
                }
            }
            else
            {
                enabled = true;

                aniSpeed = XMLTest.GetFloat(SettingsName, "AniSpeed");
                IsVisible = true;
                BeginReSearch();
            }

			// Replaces the two-material array with a single material, dropping the ice overlay.
			if (viewRenderers.Length > 0) {
				for (int i = 0; i < viewRenderers.Length; i++) {
					Material[] materials = new Material[1];							
					materials[0] = viewRenderers[i].sharedMaterial;					
					this.viewRenderers[i].materials = materials; 
				}
			}
        }
    }
    
    /// <summary>
    /// Only for enabled units: stops them, disables updates, marks them not alive and clears the
    /// tag.
    /// </summary>
    public virtual void TakeForce(IForceDealer dealer)
    {
        if (enabled)
        {
            CancelInvoke();
            Stop();
            enabled = false;
            isAlive = false;
            tag = "Untagged";
        }
    }

    public virtual void TakeBeginEarthQuake(IEarthQuakeDealer dealer)
    {
        
    }

    public virtual void TakeQuakeDamage(IEarthQuakeDealer dealer)
    {
        if(this.CheckDeath())
            Explosion();
    }

    public virtual void TakeEndEarthQuake(IEarthQuakeDealer dealer)
    {
        // Units resume at staggered random times between 0.5 and 1.5 seconds after the quake ends.
        Invoke("EndQuakeDelay", UnityEngine.Random.Range(0.5f, 1.5f));
    }

    /// <summary>
    /// Called by name through Invoke from TakeEndEarthQuake.
    /// </summary>
    void EndQuakeDelay()
    {
        enabled = true;
        BeginReSearch();
    }
    

    
    
    public virtual void TakeImpulse(ITurretImpulseDealer dealer)
    {
    }
    
    public virtual void TakeTurretGunDamage(ITurretGunDamageDealer dealer)
    {
		
    }

    public void HitElectrowall(bool hit)
    {
        isHitByLightning = hit;
    }

    public bool IsHittedByLightning
    {
        get
        {
            return isHitByLightning;
        }
    }

    public virtual void TeslaDieReaction()
    {
        Stop();
    }

    public bool AllowBuff
    {
        get { return allowJediAuraBuff; }
    }


    public bool allowJediAuraBuff;
    private GameObject effectAura;

    /// <summary>
    /// A repeated buff restarts the timer: the pending coroutine is stopped, the existing aura
    /// object is kept and the new percentage replaces the old one.
    /// </summary>
    public virtual void AddEffect(float timeEffect, float percentBuff, GameObject viewPrefab)
    {
        RemoveAuraEffect();
        if (!effectAura)
        {
            effectAura = (GameObject)Instantiate(viewPrefab);
            effectAura.transform.position = new Vector3(selfTransform.position.x, TeslaScript.instance.transform.position.y + 10, selfTransform.position.z);
            effectAura.transform.parent = selfTransform;
            Debug.Log("Create aura ");
        }
        damageBuffPercent = percentBuff;
        // Started by name so RemoveAuraEffect can stop it by the same name.
        StartCoroutine("AddEffectCoroutine", timeEffect);
    }
    /// <summary>
    /// After the delay, resets the damage multiplier and removes the aura view.
    /// </summary>
    IEnumerator AddEffectCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        damageBuffPercent = DamageBuffPercentDefault;
        if (effectAura != null)
        {
            Destroy(effectAura);
            Debug.Log("Remove aura ");
            effectAura = null;
        }
    }
    void RemoveAuraEffect()
    {

        
        StopCoroutine("AddEffectCoroutine");
    }

	public float DamageBuffPercent {
		get {
			return damageBuffPercent;
		}
	}
    protected const float DamageBuffPercentDefault = 1f;

    #region search functions

    /// <summary>
    /// Returns the object tagged Tesla closest in x to x; if none lies within 100000 units, or the
    /// closest one has no LifeParent that is an IDamageTaker, it returns TeslaScript.instance.
    /// </summary>
    public static IDamageTaker FindTesla(float x)
    {
        float minDist = 100000;
        GameObject minObject = TeslaScript.instance.gameObject;

        foreach (var item in GameObject.FindGameObjectsWithTag("Tesla"))
        {
            float dist = Mathf.Abs(x - item.transform.position.x);
            if (dist < minDist)
            {
                minDist = dist;
                minObject = item;
            }
        }

        LifeParent life = minObject.GetComponent<LifeParent>();
        if (life is IDamageTaker)
            return (IDamageTaker)life;
        else
            return TeslaScript.instance;
    }


    /// <summary>
    /// Same nearest-in-x search as FindTesla, typed for channel damage.
    /// </summary>
    public static IChannelDamageTaker FindChannelTesla(float x)
    {
        float minDist = 100000;
        GameObject minObject = TeslaScript.instance.gameObject;

        foreach (var item in GameObject.FindGameObjectsWithTag("Tesla"))
        {
            float dist = Mathf.Abs(x - item.transform.position.x);
            if (dist < minDist)
            {
                minDist = dist;
                minObject = item;
            }


        }

        LifeParent life = minObject.GetComponent<LifeParent>();
        if (life is IChannelDamageTaker)
            return (IChannelDamageTaker)life;
        else
            return TeslaScript.instance;
        


    }

    #endregion


    public virtual void BossDeathReaction()
    {
        Explosion();
    }

    /// <summary>
    /// Skipped once Dead, so a unit explodes at most once. Each body slot gets a piece spawned 20
    /// units above the unit with a random x and z offset from -15 to 15, sized by the device scale,
    /// with mass 100.
    /// </summary>
    protected virtual void Explosion()
    {
        if (state != States.Dead)
        {
            for (int i = 0; i < body.Length; i++)
            {
                body[i] = (GameObject)Activator.CreateObject(particlesName, transform.position + new Vector3(UnityEngine.Random.Range(-15, 16), 20, UnityEngine.Random.Range(-15, 16)));


                body[i].transform.localScale = Vector3.one * (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad);

   

                body[i].rigidbody.mass = 100;
            }



            // The pieces are created before the force detonator fires, so they already exist when
            // it explodes.
            ForceExplosion();



            for (int i = 0; i < body.Length; i++)
            {
                body[i].layer = gameObject.layer;
            }
            Death();
        }

    }

    /// <summary>
    /// Spawns the force detonator at the unit using forceExplosionPower and fires it immediately;
    /// explodeOnStart is then cleared.
    /// </summary>
    protected virtual void ForceExplosion()
    {
        DetonatorForce df = ((GameObject)Instantiate(CommonResources.instance.detonatorForce.gameObject, selfTransform.position, Quaternion.identity)).GetComponent<DetonatorForce>();

		df.power = forceExplosionPower;

        df.Explode();
        df.GetComponent<Detonator>().explodeOnStart = false;
    }

    

    /// <summary>
    /// With a death view that implements IDeathView, there is a 20 percent chance (random value at
    /// most 0.2) to show it, detached from the unit, instead of exploding; otherwise the unit
    /// explodes.
    /// </summary>
    public  virtual void DieAnimation()
    {


        if (deathView != null && deathView is IDeathView)
        {
            if (UnityEngine.Random.Range(0f, 1f ) <= 0.2f)
            {

                deathView.transform.parent = null;
                deathView.gameObject.SetActive(true);


                ((IDeathView)deathView).ShowDeath();

                ((UnitVandalFlyAway)deathView).particleScale = TextureSelector.IsWideScreen ? scaleIphone - 0.3f : scaleIpad;
                ((UnitVandalFlyAway)deathView).Scale();

                EffectDieAnimation();
                Death();
                return;
                
            }

            


        }
        Explosion();
                    



    }

    protected virtual void EffectDieAnimation()
    {
        
    }

    protected virtual void AddPoints()
    {
                Level.instance.AddPoints(points, SettingsName, transform.position);
                Level.instance.ComboMaker(transform.position);       
                StarMain.SendTaskEvent(StarMain.StarTasks.KillTen, 1);

    }

    /// <summary>
    /// Points, combo and the kill task are only counted while the Level component is enabled. The
    /// state becomes Dead before the base death so later Explosion and UnFroze calls see it.
    /// </summary>
    public override void Death()
    {
        if (Level.instance.enabled)
        {
			AddPoints();        
        }


        state = States.Dead;

        CancelInvoke();

        base.Death();
    }


    
    /// <summary>
    /// A frozen unit always dies: it shatters, sends the achievement event, has its life forced
    /// below zero and reports true.
    /// </summary>
    public override bool CheckDeath()
    {
        if (state == States.Freeze)
        {
            Explosion();
            AchievmentMain.SendEvent(AchievmentMain.AchievementID.BadSanta, 1);

            
            
			Life = -1;
            return true;
        }
        else
            return base.CheckDeath();
    }

    /// <summary>
    /// Returns the first enabled animation state, or null when none is playing.
    /// </summary>
    protected AnimationState GetCurrentClip(Animation ani)
    {
        foreach (AnimationState ani_state in ani)
        {
            if (ani_state.enabled)
            {
                return ani_state;
            }
        }
        return null;
    }
    
    /// <summary>
    /// True only when the point falls within the 0 to 1 viewport square and lies in front of the
    /// main camera.
    /// </summary>
    public static bool IsSeeByMainCamera(Vector3 posCheck)
    {
        Vector3 point = Camera.main.WorldToViewportPoint(posCheck);
        if (point.x < 0.0 || point.x > 1.0 || point.y < 0.0 || point.y > 1.0 || point.z <= 0.0)
            return false;
        else
            return true ;
    }



    protected ParticleSystem hitGlowPs;
    protected bool glowCreate;
    /// <summary>
    /// Only lightning weapons create the glow, and only once until StopGlow clears the flag.
    /// </summary>
    protected virtual void HitLightning(IChannelDamageDealer dealer)
    {
        if (dealer is WeaponLightning)
        {
            if (!glowCreate && CommonResources.instance.lightningHitGlow != null)
            {
                hitGlowPs = ((GameObject)Instantiate(CommonResources.instance.lightningHitGlow.gameObject)).GetComponent<ParticleSystem>();
                hitGlowPs.transform.position = new Vector3(selfTransform.position.x, 2, selfTransform.position.z);
                hitGlowPs.transform.parent = selfTransform;
                hitGlowPs.Play();
                glowCreate = true;
            }
        }
    }


    /// <summary>
    /// Removes the glow after twice the channel time.
    /// </summary>
    protected virtual void EndLightning(float chTime)
    {
        if (glowCreate)
        {
            UIAnimation.DoCall(this, StopGlow, chTime * 2);            
        }
    }


    protected void StopGlow()
    {
        if (glowCreate)
        {
            Destroy(hitGlowPs.gameObject);            
            glowCreate = false;
        }
    }



}
