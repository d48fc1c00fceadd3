using UnityEngine;

/// <summary>
/// Continuous ability that draws lightning between wall posts and strikes ground attackers within
/// distanseToAttack of the tesla on z.
/// </summary>
public class SpecialElectroWall : SpecialContinious
{

    public float distanseToAttack;
    public float distanseToAttackAdd;
    public Vector3 position = new Vector3(0, 5, 0);
    public int countOfView = 3;

    private ElectrowallLightning lightningPreFab;
    private ElectrowallLightning[] lightnings;
    private Transform[] pos;
    private AudioSourceTW lightningSound;
    private GameObject activeElectroWalls = null;

    private int count = 0;

    public override void UseSpecial()
    {
        base.UseSpecial();
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        lightningPreFab = specialContiniousItem.GetComponent<ElectrowallLightning>();

        distanseToAttack = XMLTest.GetFloat(name, "Distanse");
        distanseToAttackAdd = XMLTest.GetFloat(name, "DistanseAdd");
        // Range grows linearly with level, e.g. 10 plus 2 per level gives 14 at level 3.
        distanseToAttack += (levelSpecial - 1) * distanseToAttackAdd;
        lightningPreFab.damage = CommonResources.instance.lightning.damage;
    }

    protected override void TurnOn()
    {
        base.TurnOn();
        activeElectroWalls = new GameObject("ActiveElectroLightnings");

        // Запускаем звук
        if (SoundTW.Enable)
        {
            audioSource = SoundTW.CreateSound(audioClips[0],true);
            lightningSound = SoundTW.CreateSound(audioClips[1], true);
            lightningSound.SetVolume(0);
        }

        pos = TeslaScript.instance.wall.GetComponent<WallScript>().stolbs;
        // countOfView bolts are drawn for each gap between neighbouring posts, so n posts need
        // countOfView × (n−1) slots.
        lightnings = new ElectrowallLightning[countOfView * (pos.Length - 1)];
        for (int i = 0; i < pos.Length - 1; i++)
        {
            for (int v = 0; v < countOfView; v++ )
            {
                ElectrowallLightning lightning = ((GameObject)Instantiate(lightningPreFab.gameObject)).GetComponent<ElectrowallLightning>();
                lightning.special = this;
                lightning.SetView();
                lightning.transform.position = pos[i].transform.position + position;
                lightning.ShootToTarget(pos[i + 1].transform.position + position);
                lightnings[i * countOfView + v] = lightning;
            }
        }
    }

    protected override void Timer()
    {
        base.Timer();

		// Timer can tick before TurnOn has built the container; it skips the tick until then.
		if ( activeElectroWalls == null ) return;

        count = 0;
        foreach (GameObject a in SceneTag.FindActiveAiController())
        {
            AiControll ai = a.GetComponent<AiControll>();

            // The IsHittedByLightning check keeps a unit from being struck again on every tick.
            if (ai is IElectrowallTaker && !(ai as IElectrowallTaker).IsHittedByLightning)
            { 
                //проверка дистанции
                if (!ai.flyable)
                    if (Mathf.Abs(TeslaScript.instance.transform.position.z - a.transform.position.z) < distanseToAttack)
                    {
                        ElectrowallLightning electro = ((GameObject)Instantiate(lightningPreFab.gameObject)).GetComponent<ElectrowallLightning>();
                        electro.SetAi(ai);
                        ai.HitElectrowall(true);

                        float x = ai.transform.position.x;
                        float z = TeslaScript.instance.transform.position.z;
                        for (int i = 0; i < pos.Length - 1; i++)
                        {
                            // Posts are taken in falling x order; the bolt starts on the wall line
                            // drawn straight between the two posts around the unit.
                            if (x <= pos[i].transform.position.x && x > pos[i + 1].transform.position.x)
                            {
                                // Linear interpolation, e.g. posts (10,0) and (0,10) at x=5 give
                                // z=5.
                                z = (pos[i].transform.position.z - pos[i + 1].transform.position.z) / (pos[i].transform.position.x - pos[i + 1].transform.position.x) * (x - pos[i + 1].transform.position.x) + pos[i + 1].transform.position.z;
                                break;
                            }
                        }
                        electro.transform.position = new Vector3(ai.transform.position.x, position.y, z);
                        electro.ShootToTarget(a.transform.position);
                        electro.CreateSparks();
                        ai.visible = false;
                        count++;
                        electro.transform.parent = activeElectroWalls.transform;
                    }
            }        
        }

        GameObject[] wounded = SceneTag.FindActiveWounded();
        for (int wn = 0; wn < wounded.Length; wn++)
        {
            GameObject w = wounded[wn];
            UpperBody ai = w.GetComponent<UpperBody>();

            if (ai is IElectrowallTaker && !(ai as IElectrowallTaker).IsHittedByLightning)
            {
                //проверка дистанции
                    if (Mathf.Abs(TeslaScript.instance.transform.position.z - w.transform.position.z) < distanseToAttack)
                    {
                        ElectrowallLightning electro = ((GameObject)Instantiate(lightningPreFab.gameObject)).GetComponent<ElectrowallLightning>();
                        ai.HitElectrowall(true);

                        float x = ai.transform.position.x;
                        float z = TeslaScript.instance.transform.position.z;
                        for (int i = 0; i < pos.Length - 1; i++)
                        {
                            if (x <= pos[i].transform.position.x && x > pos[i + 1].transform.position.x)
                            {
                                z = (pos[i].transform.position.z - pos[i + 1].transform.position.z) / (pos[i].transform.position.x - pos[i + 1].transform.position.x) * (x - pos[i + 1].transform.position.x) + pos[i + 1].transform.position.z;
                                break;
                            }
                        }
                        electro.transform.position = new Vector3(ai.transform.position.x, position.y, z);
                        electro.ShootToTarget(w.transform.position);
                        // Wounded units die 0.25 s after being struck, and the bolt is removed
                        // with them.
                        UIAnimation.DoCall(electro, () => 
                            { 
                                ai.Die();
                                if (electro != null) Destroy(electro.gameObject);
                            }, 0.25f);
                        count++;
                        electro.transform.parent = activeElectroWalls.transform;
                    }
            }
        }

        // The crackle loop plays at full volume only on ticks where something was struck.
        if (SoundTW.Enable)
        {
            if (count > 0)
            {
                lightningSound.SetVolume(1);
            }
            else
            {
                lightningSound.SetVolume(0);
            }
        }
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        
        // Выключение звука
        if (SoundTW.Enable)
        {
            if (audioSource != null)
                audioSource.Destroy();
            if (lightningSound != null)
                lightningSound.Destroy();
        }

        foreach (ElectrowallLightning l in lightnings)
        {
            if (l != null)
                Destroy(l.gameObject);
        }
        Debug.Log("Active = " + activeElectroWalls);
        if (activeElectroWalls != null)
        {

            ElectrowallLightning[] el = activeElectroWalls.GetComponentsInChildren<ElectrowallLightning>();

            for (int i = 0; i < el.Length; i++)
            {
                // Released targets stop taking channel damage and lose the hit flag, so the next
                // wall can strike them again.
                if (el[i].targetAi != null && el[i].targetAi.IsLive)
                {
                    el[i].targetAi.StopTakeChannelDamage(lightningPreFab, 0f);
                    el[i].targetAi.HitElectrowall(false);
                }
            }
            Destroy(activeElectroWalls);
            activeElectroWalls = null;
        }
    }

#if UNITY_EDITOR
    private void OnGUI()
    {
        if (GUI.Button(new Rect(300, 100, 100, 100), "Electro"))
        {
            Reset();
            UseSpecial();
        }
    }
#endif
}
