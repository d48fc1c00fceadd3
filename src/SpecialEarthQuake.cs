/*
 * Shakes the ground for the ability's duration. TurnOn starts a looping sound, pauses the level
 * for timeToExist and calls BeginQuake, which shakes the camera, spawns the wave at the tesla's
 * lightning source and caches every pillbox tagged AiDefense. Each 0.1 s tick puts grounded
 * UnitVandal units into the quake state and damages them. Grounded UnitTech units and the cached
 * pillboxes lose 0.1 × Damage life per tick, while the sound fades with the time left. On
 * turn-off, EndQuake destroys the wave, releases vandals still quaked or falling and clears the
 * static IsActive flag.
 */
using UnityEngine;

public class SpecialEarthQuake : SpecialContinious, IDamage, IDamageDealer, IEarthQuakeDealer {
    /// <summary>
    /// The flag is static, so it is shared by every instance and readable without a reference.
    /// </summary>
    private static bool isActive = false;

    public static bool IsActive
	{
		get
		{
			return isActive;
		}
	}
    public Vector3 Position
    {
        get { return transform.position; }
    }

    public float damageToTech;
    private PillBoxParent[] pillboxes;
    public GameObject quakeWavePrefab;
    private GameObject quakeWave;
    public float amplitude;

    public void BeginQuake()
    {
        CameraQuake.instanse.AddQuake(timeToExist, amplitude, 0.1f);
        quakeWave = (GameObject)Instantiate(quakeWavePrefab, TeslaScript.instance.lightningSource.position, quakeWavePrefab.transform.rotation);
        isActive = true;
        // Pillboxes are captured only here, so ones that appear after the quake starts take no
        // quake damage.
        GameObject[] pillboxs = GameObject.FindGameObjectsWithTag("AiDefense");
        pillboxes = new PillBoxParent[pillboxs.Length];
        for (int i = 0; i < pillboxs.Length; i++)
        {
            pillboxes[i] = pillboxs[i].GetComponent<PillBoxParent>();
        }
    }
    public void EndQuake()
    {
        if (quakeWave != null)
            Destroy(quakeWave);

        // Выбираем объекты игровой сцены
        GameObject[] aiController = SceneTag.FindActiveAiController();
        foreach (GameObject a in aiController)
        {
            AiControll ai = a.GetComponent<AiControll>();

            if (ai is UnitVandal)
            {
                if (!ai.flyable)
                {
                    // Only grounded vandals still in the Quakeed or Fall state are told the quake
                    // has ended.
                    if (ai.state == AiControll.States.Quakeed || ai.state == AiControll.States.Fall)
                    {
                        ai.TakeEndEarthQuake(this);
                    }
                }

            }
           
        }


        Debug.Log("End= " + Time.realtimeSinceStartup);
        isActive = false;
    }

    protected override void Timer()
    {
        // Изменение громкости
        if (SoundTW.Enable)
            audioSource.SetVolume(lastTimeToExist / timeToExist);
        GameObject[] aiController = SceneTag.FindActiveAiController();
        foreach (GameObject a in aiController)
        {
            AiControll ai = a.GetComponent<AiControll>();
            if (ai is UnitVandal)
            {
                if (!ai.flyable)
                {
                    
                    // TakeBeginEarthQuake runs only for units not yet quaked, so later ticks do
                    // not restart it, while TakeQuakeDamage runs on every tick.
                    if (ai.state != AiControll.States.Quakeed)
                    {
                        ai.TakeBeginEarthQuake(this);
                    }
                    ai.TakeQuakeDamage(this);
                }
            }
            else if (ai is UnitTech)
            {
                if (!ai.flyable)
                {
                    // Each tick removes a tenth of Damage, e.g. DamageToTech 20 takes 2 life per
                    // tick, about 20 per second of game time.
                    ai.Life -= 0.1f * Damage;
                    ai.TakeQuakeDamage(this);
                }
            }
        }

     

        foreach (PillBoxParent pillbox in pillboxes)
        {
            // Unity's null check skips pillboxes destroyed since they were cached.
            if (pillbox != null && pillbox.gameObject != null)
            {
                pillbox.Life -= 0.1f * Damage;
                pillbox.TakeQuakeDamage(this);
            }
        }
        // base.Timer runs last, so the final tick deals its damage before the countdown can reach
        // OnTurnOff and EndQuake.
        base.Timer();
    }

    public float QuakeTime
    {
        get
        {
            return timeToExist;
        }
        set
        {
            timeToExist = value;
        }
    }

    public float Damage
    {
        get
        {
            return damageToTech;
        }
        set
        {
            damageToTech = value;
        }
    }

    protected override void TurnOn()
    {
        base.TurnOn();

        // Запускаем звук
        if (SoundTW.Enable)
            audioSource = SoundTW.CreateSound(audioClips[0],true);

        // The level stays paused for the whole quake duration.
        Level.instance.SetPause(timeToExist);
        BeginQuake();
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        // Выключение звука
        if (SoundTW.Enable)
            if (audioSource != null)
                audioSource.Destroy();

        // EndQuake runs after base.OnTurnOff has stopped the timer, so no damage tick follows the
        // release.
        EndQuake();
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        amplitude = XMLTest.GetFloat(name, "Amplitude");
        damageToTech = XMLTest.GetFloat(name, "DamageToTech");
    }

    /// <summary>
    /// Unlike the per-tick share, this deals the full Damage in one hit.
    /// </summary>
    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }
}
