/*
 * Shared base for the turrets: a per-frame state machine, an energy pool, shield-aware damage
 * handling and death. Update calls the virtual handler for the current state, then checks energy.
 * Subclasses fill in Search, Attack and Attacking, and end each engagement with DropTarget.
 * DropTarget clears the target and returns to searching unless a reload is under way. Empty energy
 * moves the turret to WaitReload and sets the refill rate from reloadTime; Reload adds energy
 * until full and then resumes searching.
 */
using UnityEngine;
using System;

public class TurretParent : LifeParent, ILife, IDamageTaker, IChannelDamageTaker, setSettingsInterFace
{
    public enum State : byte
    {
        Seaching,
        Attack,
        Attacking,
        Reload,
		Idle,
		WaitReload
    }
	
	public enum ViewType : int
	{
		One,
		Two,
		Three
	}
	
	public string turretName;
	public string viewName;
	public GameObject weapon;
	public float energy;
	public float energyMax;
	protected float reloadSpeed;
	public LifeParent targetAi;
	protected Vector3 target;
	protected Transform selfTransform;
	public float damage;
	protected bool find;
	
	public Upgrade upgrade;
	
	
	public int index;
	
	public GameObject[] views;
	
	protected ViewType currentType = ViewType.One;
	
	

	public State state;
	
	public TurretUIController uiController;
	
	public AudioClip[] audioClips;
	protected AudioSourceTW audioSource;
	
	[HideInInspector] public float scaleIphone;
	[HideInInspector] public float scaleIpad;

	protected float audioVolume = 0.8f;
	
	#region setSettingsInterFace implementation
	
	public string SettingsName {
		get {
			return turretName;
		}
	}
		
	#endregion

	
	private void Awake ()
	{
		// The transform is cached before Load runs, because Load and every subclass read
		// selfTransform.
		selfTransform = transform;
		Load ();
	}
	
	#region ILife implementation
	
	public override float Life {
		get {
			return base.Life;
		}
		set {
			// While the special shield is on, writes to Life are ignored.
			if(!SpecialShield.shieldOn){
			base.Life = value;
			}
		}
	}
	#endregion
	private void Start ()
	{
		Load();
	}
		
	public virtual void StartLevel ()
	{
		
	}
	
	public virtual void Load ()
	{
		// The scale is picked by screen type from the two values setSettings reads.
		selfTransform.localScale = Vector3.one * (TextureSelector.IsWideScreen ? scaleIphone: scaleIpad );
	}

	public float energyCost = 10f;
	public float reloadTime = 5f;
	public float range = 200f;
	public float rotationSpeed = 1f;
	
	private void Update ()
	{
		
		// Idle has no case, so an idle turret does nothing here until a call such as DropTarget,
		// ReSearch or Stop changes its state.
		switch (state) {
			case State.Seaching:
				Search ();
            
			break;
			case State.Attack:
				Attack ();
            
			break;
			case State.Attacking:
				Attacking ();
        
			break;
			case State.Reload:
				Reload ();
        
			break;
			case State.WaitReload:
				OnWaitReload();
			break;
		}			
		

		// Energy is checked every frame in any state, so an attack that spends the last energy
		// switches to WaitReload on the same frame.
		CheckEnergy ();
	}
	
	public virtual void Search ()
	{
		
	}
	
	public virtual void OnWaitReload ()
	{

	}
	
	public virtual void OnFind ()
	{
		
	}
	
	public virtual void Attack ()
	{
		
	}

	
	
	public virtual void DropTarget ()
	{
		targetAi = null;
		// The turret does not start searching during a reload; Reload itself returns it to
		// Seaching once energy is full.
		if (state != State.Reload && state != State.WaitReload) {
			ReSearch ();
		}
		
	}
     
	
	public virtual void Stop ()
	{
		DropTarget ();
		// A ReSearch that DropTarget scheduled for later must not wake the stopped turret.
		CancelInvoke ("ReSearch");
		state = State.Idle;
	}
	
	public virtual void ReSearch ()
	{
		state = State.Seaching;
    
	}

	
	public virtual void Reload ()
	{
		// For example, energyMax 100 and reloadTime 5 give reloadSpeed 20, so an empty turret
		// refills in five seconds, with any overshoot clamped to the maximum.
		energy += reloadSpeed * XTime.DeltaTime;
        if (energy >= energyMax) {
			state = State.Seaching;
			energy = energyMax;
		
		}
	}
	
	public virtual void Attacking ()
	{

	}

	public virtual void setSettings(string name)
	{
		// Life and energy both start full at their maxima.
		life = lifeMax = XMLTest.GetFloat(name,"LifeMax");
		energy = energyMax = XMLTest.GetFloat(name,"EnergyMax");
		energyCost = XMLTest.GetFloat(name,"EnergyCost");
		reloadTime = XMLTest.GetFloat(name,"ReloadTime");
		// Range has a separate key for each screen type, such as RangeIphone on wide screens.
		range = XMLTest.GetFloat(name,"Range" + (TextureSelector.IsWideScreen ? "Iphone" : "Ipad"));
		rotationSpeed = XMLTest.GetFloat(name,"RotationSpeed");
		damage = XMLTest.GetFloat(name,"Damage");
		scaleIpad = XMLTest.GetFloat(name,"IpadScale");
		scaleIphone = XMLTest.GetFloat(name,"IphoneScale");

	}
	
	protected virtual void Bar ()
	{

	}
	
	protected virtual void CheckEnergy ()
	{
		if (energy <= 0) {
			OnNullEnergy ();
		}
	}
	
	
	protected virtual void OnNullEnergy ()
	{
		// The state is set to WaitReload before DropTarget runs, so DropTarget does not restart
		// the search. CancelInvoke then drops any pending DropTarget or ReSearch call on this
		// turret. A negative overdraw is reset to 0.
		if (state != State.WaitReload) {
			state = State.WaitReload;
			reloadSpeed = energyMax / reloadTime;
			DropTarget ();

			CancelInvoke();
			energy = 0f;
			Debug.Log ("OnNuull");
		
		}
	
	}
	
	#region IDamageTaker implementation 
	
	public void TakeDamage (IDamageDealer dealer)
	{
		if(!SpecialShield.shieldOn){
		if (CheckDeath ())
		{
				Explosion ();
		}}
		else
		{
			SpecialShield.HitShield(dealer.Position);
		}
	}
	public void TakeChannelDamage (IChannelDamageDealer dealer)
	{
		// With the shield up, a channel dealer hits the shield only when its ChannelTime is under
		// two frames.
		if(!SpecialShield.shieldOn){
		if (CheckDeath ())
		{
				Explosion ();			}}
				else if(dealer.ChannelTime < Time.deltaTime * 2f)
				{
					SpecialShield.HitShield(dealer.Position);
				}
	}
	
	public void StopTakeChannelDamage (IChannelDamageDealer dealer, float channelTime)
	{
		
	}
	
	#endregion

	
	protected virtual void Explosion ()
	{
		// Deals a splash of 50 damage with radius 30 at the turret's position, scaled by screen
		// type. It then reports -1 for the TurretsDef task and drops the target before Death.
		var p = ((GameObject)Instantiate (CommonResources.instance.GetRandomSplash ().gameObject)).GetComponent<SplashDamage>();
		p.SetScale( (TextureSelector.IsWideScreen ? scaleIphone : scaleIpad));
		p.DoDamage(50f,30f, selfTransform.position);
		
		// The sound is the last entry of audioClips, so every turret needs at least one clip.
		AudioClip cl = audioClips[audioClips.Length-1];
		SoundTW.CreateSound(cl,false,cl.length);
		StarMain.SendTaskEvent(StarMain.StarTasks.TurretsDef,-1);
		
		DropTarget();
		Death();
	}
	
	public virtual void SetView(ViewType type)
	{
		// The views array needs an entry at the index of each ViewType used.
		for(var i = 0; i < views.Length; i++)
		{
			views[i].SetActive(false);	
		}
		
		views[(int)type].SetActive(true);
		currentType = type;
	}
}
