/*
 * Keeps fixed pools of pre-made effect objects (blood splashes and particles per enemy kind) under
 * string keys and hands them out in turn. Awake stores the static instance; setSettings then reads
 * the per-kind scales and calls ResetDictionary, which reads that instance, so Awake must run
 * first. CreateObject looks up a key and asks that pool's ActivatorParent for the next free
 * object. If every object in a pool is busy, one is deactivated and reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class Activator : MonoBehaviour, setSettingsInterFace {

	public float scaleVandal;
	public float scaleTank;
	public float scaleVulcano;
	public float scaleGravi;
	public float scaleCyborg;
	public float scaleTesla;
	public float scaleSiege;
	public static Activator instance;
	public GameObject[] bloods;	
	public GameObject[] bloodsBlue;
	public GameObject[] vandalsParticles;
	public GameObject[] tankParticles;
	public GameObject[] vulcanoParticles;
	public GameObject[] graviParticles;
	public GameObject[] robotParticles;
	public GameObject[] teslaParticles;
	public GameObject[] siegeParticles;
	static Dictionary<string,ActivatorParent> dictionary;

	public void setSettings(string name) {
		// The key suffix is "iPhone" on wide screens and "iPad" otherwise, so the lookup is for
		// example "scaleVandaliPhone".
		scaleVandal = XMLTest.GetFloat(name,"scaleVandal" + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleTank = XMLTest.GetFloat(name,"scaleTank"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleVulcano = XMLTest.GetFloat(name,"scaleVulcano"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleGravi = XMLTest.GetFloat(name,"scaleGravi"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleCyborg = XMLTest.GetFloat(name,"scaleCyborg"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleTesla = XMLTest.GetFloat(name,"scaleTesla"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));
		scaleSiege = XMLTest.GetFloat(name,"scaleSiege"   + (TextureSelector.IsWideScreen ? "iPhone" : "iPad"));

		// Rebuilds every pool, so the scales just read are applied to all pooled objects.
		ResetDictionary();

	}

	public string SettingsName {
		get {
			return "Activator";
		}
	}

	void Awake()
	{
		instance = this;

	}

	/// <summary>
	/// Until this runs, dictionary is null and CreateObject fails. Each call replaces all pools and
	/// deactivates their objects. Blood pools keep their scale.
	/// </summary>
	public static void ResetDictionary()
	{
		dictionary = new Dictionary<string, ActivatorParent>();
		dictionary["blood"] = new ActivatorParent(instance.bloods);
		dictionary["bloodBlue"] = new ActivatorParent(instance.bloodsBlue);
		dictionary["vandal"] = new ActivatorParent(instance.vandalsParticles,instance.scaleVandal);
		dictionary["tank"] = new ActivatorParent(instance.tankParticles,instance.scaleTank);
		dictionary["vulcano"] = new ActivatorParent(instance.vulcanoParticles,instance.scaleVulcano);
		dictionary["gravi"] = new ActivatorParent(instance.graviParticles,instance.scaleGravi);
		dictionary["cyborg"] = new ActivatorParent(instance.robotParticles,instance.scaleCyborg);
		dictionary["tesla"] = new ActivatorParent(instance.teslaParticles,instance.scaleTesla);
		dictionary["siege"] = new ActivatorParent(instance.siegeParticles,instance.scaleSiege);
	}

	/// <summary>
	/// A key not set in ResetDictionary throws KeyNotFoundException.
	/// </summary>
	public static GameObject CreateObject(string key, Vector3 position)
	{
		return dictionary[key].CreateItem(position);
	}

	public static void DisableGO(IActivable item)
	{
		item.DeActivate();
	}

	// Update is called once per frame
	void Update () {
	
	}
}

/// <summary>
/// Round-robin pool over a fixed array. last holds the index handed out most recently.
/// </summary>
public class ActivatorParent
{
	GameObject[] items;
	int last;

	public ActivatorParent (GameObject[] gos)
	{
		items = gos;
		last = 0;
		foreach (var item in gos) {
			// Only this one MonoBehaviour is tested for IActivable.
			MonoBehaviour go = item.GetComponent<MonoBehaviour>();
			if(go is IActivable)
			{
				IActivable sb = (IActivable)go;
				sb.DeActivate();

			}else
			{
				Debug.LogError("GO " + item.name + "  is not IActivable");
			}
		}
	}

	public ActivatorParent (GameObject[] gos,float scale)
	{
		items = gos;
		last = 0;
		foreach (var item in gos) {
			MonoBehaviour go = item.GetComponent<MonoBehaviour>();
			// Every item is scaled uniformly. Items that are not IActivable are skipped here
			// without any log.
			item.transform.localScale = Vector3.one * scale;
			if(go is IActivable)
			{
				IActivable sb = (IActivable)go;
				sb.DeActivate();

			}else
			{
			}
		}
	}
	
	/// <summary>
	/// Steps forward from last, wrapping around, until it finds an inactive item. For example, with
	/// three items and last at 0, it checks indices 1, 2 and 0. The third check reaches
	/// items.Length, so items[0] is deactivated and reused. An empty array throws on the modulo.
	/// </summary>
	public GameObject CreateItem(Vector3 position)
	{
		int count = 0;
		GameObject t = null;
		do
		{
			last++;
			last = last%items.Length;
			t = items[last];
			count ++;
			if(count >= items.Length)
			{
				((IActivable)t.GetComponent<MonoBehaviour>()).DeActivate();
				break;
			}
		}
		while(t.activeSelf);
		
		IActivable interfaceT = ((IActivable)t.GetComponent<MonoBehaviour>());
		interfaceT.Activate(position);
		
		return t;
	}
}
