/*
 * Loads the enemy, jedi leader, pillbox, wave, group and boss prefabs from Resources behind a
 * loading screen, keeps them in fields for other code, and frees them again. LoadingScreen picks
 * the route. On the first load it fades out, builds the loading screen, hooks callbacks to its
 * OnLoadComplete event and starts the LoadPrefabs coroutine, which loads one asset per frame and
 * advances the progress bar. SetSettings and, for Story or Survival, StartLoadLevel are among
 * those callbacks. Once everything is loaded, later calls skip loading and go straight to the
 * level or the callback, and UnLoadPrefabs undoes the loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllEnemies: MonoBehaviour, ITextureLoadable
	{
		/// <summary>
		/// Chooses what LoadingScreen does after prefabs are ready: Story generates the current
		/// story level, Survival resets the survival level, and None only runs the caller's
		/// callback and closes the loading screen.
		/// </summary>
		public enum NeedToLoadType
		{
			Story,
			Survival,
			None
		}
		public enum Units : byte
		{
			stickVandal,
			stickDroid,
			stickExo,
			stickTankVulcan,
			stickRocketLauncher,
			stickRobot,
			rocketStick,
			stickBochka,
			parashutStick,
			stickTankHighTech,
			stickGraviBike,
			stickSiege,
			stickBlaster,
			stickMissile,
			stickRifle,
			stickInvis,
			stickMiniGun,
			stickReaper,
			stickWorker,
			stickKam,
			stickGrenade,
			stickFire,
			stickJedai,
			stickVertHelp
			
		}
		
		public enum BossNames :  byte
		{
			BossCyclop,
			BossCyborg,
			BossCopter
		}
		
		/// <summary>
		/// Set in Awake, so the static GetAiControll and other callers reach whichever AllEnemies
		/// woke last.
		/// </summary>
		public static AllEnemies instance;
		/// <summary>
		/// Kept apart from the enemies array and filled by LoadPrefabs; it is still registered in
		/// the AiControll lookup and configured by SetSettings.
		/// </summary>
		public static GameObject unitJediLeader;
		/// <summary>
		/// Maps AiControll.unitName to the component on the loaded prefab; it stays null until
		/// LoadPrefabs first runs.
		/// </summary>
		private Dictionary<string , AiControll> allAiControlls;
		
		// Ссылки на юнитов
		public GameObject[] enemies;
		public GameObject[] waves;
		public GameObject group;
	
		// Ссылки на враждебные пилоны
		public GameObject[] defenses;
		
		// Ссылка на волну десанта
		public ParachuteWave parachuteWave;
		public GameObject[] bosses;
		
		
		public GameObject upBody;
		public GameObject botBody;
		public GameObject vertBody;
		
		
		
		
		public GameObject bloodExp;
		public GameObject disolve;
		
		
		public Texture2D pillBoxBackTex;
		public Texture2D pillBoxEnergyTex;
		public Texture2D pillBoxBuildTex;
		public Texture2D pillBoxBuildTopTex;

		
		public GameObject jetWithSmoke;
		
		
		
		/// <summary>
		/// True only after LoadPrefabs has finished every asset, and reset by UnLoadPrefabs; it
		/// decides both whether loading happens and which route LoadingScreen takes.
		/// </summary>
		private bool loaded;
		private bool isResourcesLoaded;
		
		
		
		
		private NeedToLoadType loadType = NeedToLoadType.None;
		
		private void Awake()
		{
			instance = this;
			
		}

		#region ITextureLoadable implementation
		
		public bool IsLoaded 
	    {
	        get
	        {
	            return this.loaded;
	        }
	    }
		public NeedToLoadType LoadType
		{
			get{return loadType;}
		}

	    
		
		public void LoadingScreen (MenuParentNew prevs, Action onLoadComplete , AllEnemies.NeedToLoadType setLoadType)
		{
			// Set before branching because the deferred callbacks below read the field when they
			// run, not the value it has at this moment.
			this.loadType = setLoadType;
			if (!loaded)
			{
				// First load: the fade callback clears the previous menu, creates the loading
				// screen and subscribes handlers in this order: the caller's callback, then
				// SetSettings, then either a delayed DestroyElements of the loading screen for
				// None or StartLoadLevel otherwise.
				BlackScreen.SwitchScreens (0.5f , () =>
				{
					prevs.DestroyElements();
					LoadingScreenTW.instanse.Create();
					LoadingScreenTW.instanse.OnLoadComplete += onLoadComplete;
					LoadingScreenTW.instanse.OnLoadComplete += this.SetSettings;
					if (loadType == NeedToLoadType.None)
					{
						LoadingScreenTW.instanse.OnLoadComplete += () => {
							UIAnimation.DoCall(this, new Action(LoadingScreenTW.instanse.DestroyElements), 0.5f);
						};
					}else
					{
						LoadingScreenTW.instanse.OnLoadComplete += this.StartLoadLevel;
					}
					
					
				}, 0.5f);
				
				
				
				// LoadPrefabs runs as a coroutine on this component so it spreads over many frames
				// and reports progress to LoadingScreenTW.instanse, which the fade callback above
				// creates.
				UIAnimation.DoCall(this,  new Action(() => {
					StartCoroutine(LoadPrefabs());
						
				}), 1f);
			}
			else if(loadType != NeedToLoadType.None)
			{
				// Already loaded with a level to build: StartLoadLevel is appended to the caller's
				// delegate, so it runs after the callback once the fade has cleared the previous
				// menu; if onLoadComplete was null, the combined delegate holds only
				// StartLoadLevel.
				onLoadComplete += StartLoadLevel;
				BlackScreen.SwitchScreens (0.5f , () =>
				{
					prevs.DestroyElements();
					onLoadComplete.Invoke();
				}, 0.5f);
				
			}
			else
			{
				// Already loaded and no level requested: the callback runs at once with no fade,
				// so onLoadComplete must not be null here.
				onLoadComplete.Invoke();
			}
		}
		
		private void StartLoadLevel()
		{
			StartCoroutine(LoadLevel());
		}
		
		/// <summary>
		/// All work runs synchronously on the coroutine's first step. Story rebuilds Level.instance
		/// at its levelNumber, and any other type takes the survival reset. Both branches disable
		/// the Level component first and then tell the loading screen it is complete.
		/// </summary>
		private IEnumerator LoadLevel()
		{
			switch(loadType)
			{
			case NeedToLoadType.Story:
				Level.instance.enabled = false;
				Level.instance.NextLevelGenerateSync(Level.instance.levelNumber);
				LoadingScreenTW.instanse.LoadComplete();
				break;
			default:
				Level.instance.enabled = false;
				Level.instance.SurviveResetin2gSync();
				LoadingScreenTW.instanse.LoadComplete();
				break;
			}
			yield return 0;
		}
		
		public void LoadingScreen (MenuParentNew prevs, Action onLoadComplete)
		{
			LoadingScreen(prevs,onLoadComplete,NeedToLoadType.None);
		}

		/// <summary>
		/// Returns the AiControll registered under that unitName, or null for an unknown key;
		/// before LoadPrefabs first runs the dictionary is null and the lookup throws.
		/// </summary>
		public static AiControll GetAiControll(string key)
		{
			
			if (instance.allAiControlls.ContainsKey(key))
			return instance.allAiControlls[key];
			return null;
		}
		
		/// <summary>
		/// Does nothing when already loaded. Each asset is loaded with Resources.Load, the bar
		/// moves to n/34 and the coroutine waits for the end of the frame. A path with no asset
		/// yields null, which later fails in the AiControll loop or in SetSettings.
		/// </summary>
		public IEnumerator LoadPrefabs()
		{
			if (!loaded)
			{
				allAiControlls = new Dictionary<string, AiControll>();

				int indexEnemy = 0;
				
				// Progress step: step 3 reports 3/34, about 0.088, and the last boss reports 34/34
				// = 1.
				float valDif = 1f/34f;
				
				// Sized for exactly the 24 unit prefabs loaded below; indexEnemy ends at 24, which
				// the log after the last load prints.
				enemies = new GameObject[24];

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitVandalTW_2")  as GameObject;
				indexEnemy++;
				LoadingScreenTW.instanse.RunToValue(1f*valDif);
				yield return new WaitForEndOfFrame();
			

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitBochkaNew")  as GameObject;
					indexEnemy++;
				
				
				LoadingScreenTW.instanse.RunToValue(2f*valDif);
				yield return new WaitForEndOfFrame();
		
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitFlamerNew")  as GameObject;
				indexEnemy++;
				
				
				LoadingScreenTW.instanse.RunToValue(3f*valDif);
				yield return new WaitForEndOfFrame();

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitCyborgNew")  as GameObject;
				indexEnemy++;
		
				LoadingScreenTW.instanse.RunToValue(4f*valDif);
				yield return new WaitForEndOfFrame();

				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitGraviNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(5f*valDif);
				yield return new WaitForEndOfFrame();

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitGrenadeNew")  as GameObject;
				indexEnemy++;
				LoadingScreenTW.instanse.RunToValue(6f*valDif);
				yield return new WaitForEndOfFrame();
			
				
				LoadingScreenTW.instanse.RunToValue(7f*valDif);
				
				yield return new WaitForEndOfFrame();

				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitInvisibleNew2")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(8f*valDif);
				yield return new WaitForEndOfFrame();
				
				
				
				// The jedi leader goes to the static field, not into enemies, so indexEnemy is not
				// advanced here.
				unitJediLeader = Resources.Load("Units/Unit/UnitJediChiefNew")  as GameObject;
				
				
				LoadingScreenTW.instanse.RunToValue(9f*valDif);
				
				yield return new WaitForEndOfFrame();

				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitKamikadzeNew")  as GameObject;
				indexEnemy++;
				
				
				LoadingScreenTW.instanse.RunToValue(11f*valDif);
				
				yield return new WaitForEndOfFrame();
				

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitMinigunNew2")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(12f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitMissilerNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(13f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitRocketLauncherNew")  as GameObject;				
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(14f*valDif);
				yield return new WaitForEndOfFrame();
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitRocketmanNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(15f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitSubgunnerNew2")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(16f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitTankNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(17f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitBlasterNew2")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(18f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitVulcanoNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(19f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitWaspNew")  as GameObject;
				indexEnemy++;
				
				
				LoadingScreenTW.instanse.RunToValue(20f*valDif);
				
				yield return new WaitForEndOfFrame();
		

				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitVertoletChel")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(21f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitVertoletSlide")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(22f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitExoVandal")  as GameObject;
				indexEnemy++;
				LoadingScreenTW.instanse.RunToValue(23f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitJediNew2")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(24f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitJediBezFlagaNew")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(25f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitSiegeTank")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(26f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				enemies[indexEnemy] = Resources.Load("Units/Unit/UnitDroid")  as GameObject;
				indexEnemy++;
				
				LoadingScreenTW.instanse.RunToValue(27f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				Debug.Log ("Enemy length = " + enemies.Length + "  indexEnemy = " + indexEnemy);
				// Every enemy prefab must carry an AiControll component. Assigning through the
				// indexer means a repeated unitName keeps the later prefab instead of throwing.
				for (int i = 0; i < enemies.Length; i++)
				{
					Debug.Log (" i = " + i + " enemies = " + enemies[i]);
					AiControll ai = enemies[i].GetComponent<AiControll>();
					
					allAiControlls[ai.unitName] = ai;
				}
				
				AiControll jediAi = unitJediLeader.GetComponent<AiControll>();
				
				allAiControlls[jediAi.unitName] = jediAi;
				
				defenses = new GameObject[3];
				
				defenses[0] = Resources.Load("PillBox/PillBoxGun")  as GameObject;
				LoadingScreenTW.instanse.RunToValue(28f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				defenses[1] = Resources.Load("PillBox/PillBoxPulse")  as GameObject;
				LoadingScreenTW.instanse.RunToValue(29f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				defenses[2] = Resources.Load("PillBox/PillBoxRocket")  as GameObject;
				LoadingScreenTW.instanse.RunToValue(30f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				waves = new GameObject[1];
				waves[0] = Resources.Load("Units/Unit/Wave")  as GameObject;
				group = Resources.Load("Units/Unit/Group")  as GameObject;
				LoadingScreenTW.instanse.RunToValue(31f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				
				// Stored in the order the BossNames enum lists them.
				bosses = new GameObject[3];
				
				bosses[0] = (Resources.Load("Units/Unit/Boss/BossCyclopTW") as GameObject);
				LoadingScreenTW.instanse.RunToValue(32f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				bosses[1] = (Resources.Load("Units/Unit/Boss/BossCyborg") as GameObject);
				LoadingScreenTW.instanse.RunToValue(33f*valDif);
				
				yield return new WaitForEndOfFrame();
				
				
				bosses[2] = (Resources.Load("Units/Unit/Boss/BossCopter") as GameObject);
				LoadingScreenTW.instanse.RunToValue(34f*valDif);
				
				yield return new WaitForEndOfFrame();
					
				ScoreMenuTW.instance.LoadFireWorks();
				ScoreMenuTW.instance.LoadFlawless();
				
				// loaded is set only here, at the very end, so IsLoaded stays false while the
				// coroutine is still yielding.
				LoadResources();	
				loaded = true;
			}
		}
		
		/// <summary>
		/// Pushes settings into every loaded prefab: for enemies, pillboxes, bosses and the jedi
		/// leader, the first MonoBehaviour found by GetComponent is cast to setSettingsInterFace
		/// and handed its own SettingsName. That first component must implement the interface, or
		/// the cast gives null and the call throws.
		/// </summary>
		private void SetSettings()
		{
			Debug.Log ("Time = " + Time.realtimeSinceStartup);
			
			for (int i = 0; i < enemies.Length; i++)
			{
				setSettingsInterFace set = enemies[i].GetComponent<MonoBehaviour>() as setSettingsInterFace;
				set.setSettings(set.SettingsName);
			}
			
			Debug.Log ("Time = " + Time.realtimeSinceStartup);
			
			for (int i = 0; i< defenses.Length; i++)
			{
				setSettingsInterFace set = defenses[i].GetComponent<MonoBehaviour>() as setSettingsInterFace;
				set.setSettings(set.SettingsName);
			}
			
			
			for (int i = 0; i< bosses.Length; i++)
			{
				setSettingsInterFace set = bosses[i].GetComponent<MonoBehaviour>() as setSettingsInterFace;
				set.setSettings(set.SettingsName);
			}
			
			setSettingsInterFace setF = unitJediLeader.GetComponent<MonoBehaviour>() as setSettingsInterFace;
			setF.setSettings(setF.SettingsName);
			
		}
		
		/// <summary>
		/// Only acts when loaded. For each enemy and boss it unloads the _MainTex texture of the
		/// second material on the first child Renderer, so each of those prefabs needs at least two
		/// materials there, and then it drops the array references.
		/// </summary>
		public void UnLoadPrefabs()
		{
		
			if (loaded)
			{
				for (int i = 0; i < enemies.Length; i++)
				{
					Renderer unitRender = enemies[i].GetComponentInChildren<Renderer>();
					Resources.UnloadAsset(unitRender.materials[1].GetTexture("_MainTex"));
					unitRender.materials[1].SetTexture("_MainTex", null);
					enemies[i] = null;
					
				}

				enemies = null;
				
				for (int i = 0; i < defenses.Length; i++)
				{
					
					defenses[i] = null;
					
				}
				
				defenses = null;
				
				for (int i = 0; i < waves.Length; i++)
				{
					waves[i] = null;
				}
				
				waves = null;
				
				
				
				
				for (int i = 0; i< bosses.Length; i++)
				{
					Renderer unitRender = bosses[i].GetComponentInChildren<Renderer>();
					Resources.UnloadAsset(unitRender.materials[1].GetTexture("_MainTex"));
					unitRender.materials[1].SetTexture("_MainTex", null);
					bosses[i] = null;
					
				}
				
				bosses = null;
				
				
				// Pillbox textures are released too, then Resources.UnloadUnusedAssets can free
				// assets nothing references any more; loaded = false makes the next LoadingScreen
				// call reload everything.
				UnLoadResources();	
				
				Resources.UnloadUnusedAssets();
				loaded = false;
			}
		}
		/// <summary>
		/// Loads the four pillbox HUD textures from the folder TextureSelector.TextureFolder names,
		/// e.g. folder F gives GUIBar/Pillbox/F/ramka; the flag turns repeat calls into no-ops
		/// until UnLoadResources clears it.
		/// </summary>
		public void LoadResources()
		{
			if (!isResourcesLoaded)
			{
					pillBoxBackTex = Resources.Load("GUIBar/Pillbox/" + TextureSelector.TextureFolder + "/ramka") as Texture2D;
					pillBoxEnergyTex = Resources.Load("GUIBar/Pillbox/" + TextureSelector.TextureFolder + "/energy") as Texture2D;
					pillBoxBuildTex = Resources.Load("GUIBar/Pillbox/" + TextureSelector.TextureFolder + "/molotok") as Texture2D;
					pillBoxBuildTopTex = Resources.Load("GUIBar/Pillbox/" + TextureSelector.TextureFolder + "/krug") as Texture2D;
				
				isResourcesLoaded = true;
			}
		}
		
		/// <summary>
		/// Releases the four textures and nulls the fields so that IsResourcesLoaded and
		/// LoadResources agree again.
		/// </summary>
		public void UnLoadResources()
		{
			if (isResourcesLoaded)
			{
				
				Resources.UnloadAsset(pillBoxBackTex);
				Resources.UnloadAsset(pillBoxBuildTex);
				Resources.UnloadAsset(pillBoxBuildTopTex);
				Resources.UnloadAsset(pillBoxEnergyTex);
				
				
				pillBoxEnergyTex = pillBoxBackTex = pillBoxBuildTex = pillBoxBuildTopTex = null;
				
				isResourcesLoaded = false;
			}
		}
		public bool IsResourcesLoaded 
		{
			get
			{
				return this.isResourcesLoaded;
			}
		}
		
		
		#endregion
	}
