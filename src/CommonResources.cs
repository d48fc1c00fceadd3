/*
 * Scene-wide holder of shared effect prefabs, materials, clips and layer masks. Awake publishes it
 * through instance and fills the static access dictionary under string keys. setSettings, reached
 * through setSettingsInterFace, rewrites two layer masks from the aiTech Physics setting and then
 * passes settings on to unitVandalHelper. The black GUI texture is loaded on the first BlackGUI
 * read.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonResources : MonoBehaviour, setSettingsInterFace {
	
	public static CommonResources instance;
	public static Dictionary<string, object> access ;

	public SplashDamage pillBoxSplash;
	public SplashDamage[] splashes;
	public SplashDamage splashSphereLightning;

	public SplashDamage splashBigRocketWeapon;

	public WeaponLightning lightning;

	public WeaponLaser laser;

	public WeaponChainLightning chainLightning;
	public WeaponSphere sphere;

	public explosionMark hitSpot;

	public GameObject bloodExplosion;
	public GameObject fire;
	public GameObject verticalRaspil;
	public GameObject legs;
	public GameObject body;

	public LayerMask vandalLayerCheck;
	public LayerMask pillboxWorkers;

	public GameObject disolve;

	public GameObject ice;

	public AudioClip[] effectsAudioClips;

	public SmokeVandal smokeVandal;

	public DetonatorComponent detonatorForce;

	public explosionMark explosionMark;

	public Material lightningHitMaterial;
	public Material iceMaterial;

	public ParticleSystem lightningHitGlow;

	void Awake(){
		instance = this;
		LoadToDictionary();
	}

	void LoadPhysics(){
		// Each mask becomes a binary string, one character is replaced by the first digit of the
		// setting, and the string is parsed back. Position 20 counts from the highest set bit, so
		// which layer bit changes depends on the mask's width.
		string snum = System.Convert.ToString(pillboxWorkers.value, 2);
		string snum2 = System.Convert.ToString(vandalLayerCheck.value, 2);
		
		char[] buf = snum2.ToCharArray();  
		char[] buf2 = snum.ToCharArray();  
		int i = XMLTest.GetInt("aiTech", "Physics");
		buf[20] = i.ToString()[0];
		buf2[20] = i.ToString()[0];

		snum2 = new string(buf);  
		snum = new string(buf2); 
		vandalLayerCheck.value = System.Convert.ToInt32(snum2, 2);
		pillboxWorkers.value = System.Convert.ToInt32(snum, 2);
		// Layers 10 and 11 collide only when the setting is 1.
		Physics.IgnoreLayerCollision(10, 11, i == 1 ? false : true);
	}

	public GameObject GetRandomSplash(){
		// The integer Random.Range excludes its upper bound, so idx always stays inside splashes.
		int idx = Random.Range(0, splashes.Length);
		return splashes[idx].gameObject;
	}

	public void LoadToDictionary(){
		access = new Dictionary<string, object>();
		access["splash"] = splashes;
		access["lightning"] = lightning;
		access["laser"] = laser;
		access["chainLightning"] = chainLightning;
		access["sphere"] = sphere;
		access["explosionMark"] = hitSpot;
		access["blood"] = bloodExplosion;
		access["fire"] = fire;
		access["vertical"] = verticalRaspil;
		access["legs"] = legs;
		access["body"] = body;
	}

	public void setSettings (string name)
	{
		LoadPhysics();
		unitVandalHelper.setSettings(unitVandalHelper.SettingsName);
	}

	public string SettingsName{
		get{return "CommonResources";}
	}

	public Texture2D blackGUI ;

	public Texture2D BlackGUI{
		get{ 
			// Resources are loaded only while the field is still unassigned.
			if(blackGUI == null){LoadResources();}
			return  blackGUI ; 
		} 
	}

	public void LoadResources(){
		blackGUI = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/blackGUI") as Texture2D;
		Debug.Log("Balc gui = " + blackGUI);
	}

	public float DoDamageDelay;
	public UnitVandalHelper unitVandalHelper;
	public ChargedTech chargedTechPrefab;
}
