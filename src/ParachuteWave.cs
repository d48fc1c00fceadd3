/*
 * Drops a wave of parachuting enemies near the Tesla. BeginDrop works only once: it places a
 * target marker, plays warning particles and after timeSpot seconds calls Drop. Drop schedules one
 * parachute per count at even delays and then destroys the marker and this object. Each parachute
 * gets a fresh, inactive pilot picked from a fixed list of enemy indexes.
 */
using UnityEngine;

public class ParachuteWave : MonoBehaviour, setSettingsInterFace
{
	
	public UnitParachute		prefab;

	public AudioClip[]			audioClips;
    /// <summary>
    /// Indexes into AllEnemies.instance.enemies from which pilots are picked.
    /// </summary>
    int[] allEnemiesIndexes = {20, 21, 12, 9, 7, 5, 0};
	
	public Transform 			target;
	public ParticleSystem[] 	ps;

	[HideInInspector]
	int							countOfParachutes;
	
    public int Count
    {
        get
        {
            return countOfParachutes;
        }
    }

	bool						beginDrop;

    [HideInInspector]
    public float percentZ = 0.5f;

    [HideInInspector]
	public float timeSpot = 5f;

	[HideInInspector]
	public float delay = 0.5f;
	
    
    

	
	/// <summary>
	/// Particles stay off until BeginDrop.
	/// </summary>
	void Awake ()
	{
		for (int i = 0; i < ps.Length; i++)
		{
			ps[i].Stop();
		}
	}
	
	public void SetCount (int count)
	{
		countOfParachutes = count;
	}
	
	public void BeginDrop ()
	{
		if (!beginDrop)
		{
			
			// Marker sits at the Tesla's x, height 2, and a z offset of percentZ times the
			// border's z range, before or behind the border z with equal chance.
			target.position = new Vector3(TeslaScript.instance.transform.position.x, 2, Level.instance.PlayingBorderLevel.z + percentZ * Level.instance.PlayingBorderLevel.zDif * (Random.Range(0,2) == 0 ? 1 : -1)) ; 
			
			for (int i = 0; i < ps.Length; i++)
			{
				ps[i].Play();
			}

			UIAnimation.DoCall(this, Drop,timeSpot);
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			beginDrop = true;
		}
	}
	
	/// <summary>
	/// With 3 parachutes and delay 0.5 they are created at 0.5, 1.0 and 1.5 seconds.
	/// </summary>
	void Drop ()
	{
		for (int i = 0; i < countOfParachutes; i++)
		{
			UIAnimation.DoCall(this, CreateParachute, delay * (i + 1));
		}		
		UIAnimation.DoCall(this, DestroySelf,countOfParachutes * delay);
	}

	void CreateParachute ()
	{
		UnitParachute parachute = ((GameObject)Instantiate(prefab.gameObject)).GetComponent<UnitParachute>();				

        
		// Random x across the playing border, spawn height from the prefab, and the marker's z.
		parachute.transform.position = new Vector3(Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax), parachute.HeightSpawn, target.position.z);

		// The prefab's pilot is destroyed and replaced with a randomly chosen enemy.
		if (parachute.pilot != null)
			Destroy(parachute.pilot.gameObject);

        int index = allEnemiesIndexes[Random.Range(0, allEnemiesIndexes.Length)];

        Debug.Log("index = " + index + " length = " + AllEnemies.instance.enemies.Length);

        parachute.pilot = ((GameObject)Instantiate(AllEnemies.instance.enemies[index])).GetComponent<UnitVandal>();


		parachute.pilot.transform.parent = parachute.transform;
		parachute.pilot.transform.position = parachute.transform.position;
		// The pilot is parented to the parachute and left inactive.
		parachute.pilot.gameObject.SetActive(false);
	}
	
	void DestroySelf ()
	{
		Destroy(target.gameObject);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Warning particles live exactly timeSpot seconds; the parachute prefab also loads its own
	/// settings.
	/// </summary>
	public void setSettings(string name)
	{
        percentZ = XMLTest.GetFloat(name, "zDistanseToTeslaPercent");
		timeSpot = XMLTest.GetFloat(name, "timeSpot");
		for (int i = 0; i < ps.Length; i++)
		{
			ps[i].startLifetime = timeSpot;
		}
		prefab.setSettings(prefab.SettingsName);
	}
	public string SettingsName {
		get {
			return "PararchuteWave";
		}
	}

}
