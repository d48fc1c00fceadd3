using UnityEngine;

public class TurretsLogic : MonoBehaviour,ITextureLoadable,ITeslaDeadEffectable,setSettingsInterFace {
		
	public static TurretsLogic instance;//экземпляр
	public TurretParent[] cannons;//Массив указателей на скрипты с возможными турелями, замечу что указатель именно на скрипт=D
	public CannonSlotScript[] slots;
	
	public enum TurretIndex {
		TurretGun,
		TurretRocket,
		TurretFlame,
		TurretFreeze,
		TurretLaser,
		TurretImpulse,
	}
		
	public AudioClip[] audioClips;
	
	public void TeslaDieReaction() {
		for (int i=0;i<instance.slots.Length;i++)
			if (instance.slots[i].cannonScript!=null) 
				instance.slots[i].cannonScript.Stop();
	}
	
	
	// Use this for initialization
	void Awake () {
		instance=this;//Инициализируем экземляр логики турелей=D
	}
	
	//Вызываем помещение в каждый слот скрипта текущей выбранной турели
	//И установки номера слота для каждого скрипта и его вида (если турель уже имеется)
	public static void StartLevel() {
		for (int i=0;i<instance.slots.Length;i++)
			if (instance.slots[i].cannonScript!=null) instance.slots[i].cannonScript.StartLevel();
	}
	
	//Загружаем на уровне турели, если они есть.

	public void LevelLoad() {//Присвоим слоту турель, если сохранена
		for (int i=0;i<slots.Length;i++) {
			// LoadResources returns early once loaded, so calling it for every slot without UI
			// loads the textures only once.
			if (!slots[i].UICreated) {
				LoadResources();//Если нет UI, то загружаем текстуры, гинстанцируем префабы и создаем ui
				slots[i].CreateUI();
			}
			// Any turret still in the slot is destroyed first so a reload never leaves two
			// instances on one position.
			if (slots[i].cannonScript!=null) { //Если кан есть, то удаляем
				if (slots[i].cannonScript.gameObject!=null) Destroy(slots[i].cannonScript.gameObject);//Удаляем если имеется турель
				slots[i].cannonScript=null;//Ставим нул, на всякий случай
			}
			
			if (Prefs.GetInt ("cannonSlot"+(i+1))!=-1) { //Если игрок хоть передвигал турель, то создаем
				// A stored value of -1 means the slot is empty; any other value indexes cannons,
				// so it must stay within that array's range.
				GameObject go=(GameObject) Instantiate (cannons[Prefs.GetInt ("cannonSlot"+(i+1))].gameObject);//Инстантированиф префаба из массива
				go.transform.position=slots[i].transform.position;//Указываем его коориданты
				slots[i].cannonScript=go.GetComponent<TurretParent>();//Помещаем в слот
				slots[i].DoUpgrades(); //Выполняем улучшения
				
				// Upgrade levels across all grades are summed to pick the look. With
				// turretViewChangeLevel 5, totals 0-4 give view One, 5-9 give Two, 10 or more give
				// Three.
				int level=0;
				for (int j=0;j<slots[i].turretGrades.Length;j++) {
					level+=slots[i].turretGrades[j].level;
				}
				if (level<turretViewChangeLevel) {
					slots[i].cannonScript.SetView(TurretParent.ViewType.One);
				} else if (level<turretViewChangeLevel*2) {
					slots[i].cannonScript.SetView(TurretParent.ViewType.Two);
				} else {
					slots[i].cannonScript.SetView(TurretParent.ViewType.Three);
				}
				
				
				// && binds tighter than ||, so this reads Epic, or Survival on survivalLevel 0.
				// Only those cases take the per-level life key.
				if (Level.instance.gameMode==Level.GameMode.Story || Level.instance.gameMode==Level.GameMode.Survival && Prefs.GetInt("survivalLevel")==0) {
					slots[i].cannonScript.life=Prefs.GetFloat ("cannonSlot"+(i+1)+"LevelLife");
				} else {
					slots[i].cannonScript.life=Prefs.GetFloat("cannonSlot" + (i + 1) + "LevelSurvivalLife");
					// In the other modes a saved survival life of exactly zero means the turret
					// was destroyed, so the slot is left empty and the fresh instance is removed.
					if(slots[i].cannonScript.life==0f)
					{
						slots[i].cannonScript=null;
						Destroy (go);
					}
				}
			}
		}
	}
	
	public void BuyTurret(CannonSlotScript.CannonSlot slot,int idx) {
		// Slot enum values start at 1, so one is subtracted to index the slots array.
		int i=(int) slot-1;//Вычитаем единицу, не будем же мы присваивать номер 0 неизвестному говну
		GameObject go=(GameObject) Instantiate (cannons[idx].gameObject);//Инстантированиф префаба из массива
		slots[i].cannonScript=go.GetComponent<TurretParent>();//Помещаем в слот
		slots[i].cannonScript.transform.position=slots[i].transform.position;
		// A newly bought turret has no upgrades yet, so it always starts with the first view.
		slots[i].cannonScript.SetView(TurretParent.ViewType.One);
		
		// SetSlot runs after cannonScript is assigned, since it works on the slot's current
		// turret.
		slots[i].SetSlot();
	}
	
	public static void ShowRange() {
		for (int i=0;i<instance.slots.Length;i++) {
			if (instance.slots[i].cannonScript!=null) {
				instance.slots[i].SetRange(instance.slots[i].cannonScript.range);
			}
		}
	}
	
	public static void DropTargets() {
		for (int i=0;i<instance.slots.Length;i++) {
			if (instance.slots[i].cannonScript!=null) {
				instance.slots[i].cannonScript.DropTarget();
			}
		}
	}
	
	//Метод проверки всех слотов после добавления новой турели.
	public void CheckSlots() {
		for (int i=0;i<slots.Length;i++) {
			if (slots[i].cannonScript!=null) {
				slots[i].SetSlot();
			} else slots[i].ClearSlot();
		}
	}
	
	public static void ReloadControl(bool enable) {
		for (int i=0;i<instance.slots.Length;i++)
			instance.slots[i].ReloadControl(enable);
		Debug.Log ("Reload control = "+enable);
	}

	#region ui
	
	/// <summary>
	/// Static so slot-level code can read it; setSettings overwrites the default of 5 from the XML.
	/// </summary>
	public static int turretViewChangeLevel=5;//Устанавливается в xml и задает, по сколько улучшений нужно на каждый вид
	
	//Нельзя просто так взять и GUI-тексуры либо никак в строчку подставить, поэтому:
	public Texture2D turretUIBgTex;
	public Texture2D lifeBgTex;
	public Texture2D lifeGradientTex;
	public Texture2D leftMaskTex;
	public Texture2D rightMaskTex;
	public Texture2D energyBgTex;
	public Texture2D energyTex;
	public Texture2D turretBgTex;
	public Texture2D reloadTex;
	public Texture2D[] reloadButtonTex;

	private bool isResourcesLoaded=false;//Загружены ли ресурсы

	public void LoadResources() {
		if(!isResourcesLoaded)
		{
			turretUIBgTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/cannon-scale-background");
			lifeBgTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/life");
			lifeGradientTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/life-scale-mask-gradient");
			// The left mask field loads the "right" file and the right field loads the "left"
			// file; the two assignments go together.
			leftMaskTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/life-scale-mask-right");
			rightMaskTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/life-scale-mask-left");
			energyBgTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/cannon-energy-background");
			energyTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/energy-scale-all");
			turretBgTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/cannon-reload-background");
			reloadTex=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/cannon-reload");
			reloadButtonTex=new Texture2D[2];
			reloadButtonTex[0]=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/reload1");
			reloadButtonTex[1]=(Texture2D)Resources.Load("GUIBar/Cannon/"+TextureSelector.TextureFolder+"/reload2");
			isResourcesLoaded=true;
		}
	}
	
	public void UnLoadResources() {
		if (isResourcesLoaded) {
			Resources.UnloadAsset(turretUIBgTex);
			Resources.UnloadAsset(lifeBgTex);
			Resources.UnloadAsset(lifeGradientTex);
			Resources.UnloadAsset(leftMaskTex);
			Resources.UnloadAsset(rightMaskTex);
			Resources.UnloadAsset(energyBgTex);
			Resources.UnloadAsset(energyTex);
			Resources.UnloadAsset(turretBgTex);
			Resources.UnloadAsset(reloadTex);
			Resources.UnloadAsset(reloadButtonTex[0]);
			Resources.UnloadAsset(reloadButtonTex[1]);
			// Fields are nulled after unloading so no stale texture is drawn; LoadResources
			// reloads them when the flag is false again.
			turretUIBgTex=lifeBgTex=lifeGradientTex=leftMaskTex=rightMaskTex=energyTex=energyBgTex=turretBgTex=null;
			reloadTex=null;reloadButtonTex=null;
			isResourcesLoaded=false;
		}
	}
	
	public bool IsResourcesLoaded {
		get {return isResourcesLoaded;}
	}
	
	
	public static void UITurretVisible(bool setVisible) {
		for (int i=0;i<instance.slots.Length;i++)
			instance.slots[i].UIVisible=setVisible;
	}
	
	#endregion
	#region Настройки из XML

	[HideInInspector]
	public float heightIpad=30.0f;
	[HideInInspector]
	public float heightIphone=30.0f;
	
	/// <summary>
	/// name must match the XML section, which SettingsName gives as "turretsLogic".
	/// </summary>
	public void setSettings(string name) {
		turretViewChangeLevel=XMLTest.GetInt (name,"TurretViewChangeLevel");
		heightIpad=XMLTest.GetInt (name,"HeightSpawnIpad");
		heightIphone=XMLTest.GetInt (name,"HeightSpawnIphone");
		
        // Slots keep their x and z and only take the spawn height picked by screen shape: iPhone
        // height on wide screens, iPad height otherwise.
        for (int i = 0; i < slots.Length; i++)
            slots[i].transform.position = new Vector3(slots[i].transform.position.x, TextureSelector.IsWideScreen ? heightIphone : heightIpad,slots[i].transform.position.z);
	}
	
	public string SettingsName {
		get {return "turretsLogic";}
	}

	#endregion
	
}
