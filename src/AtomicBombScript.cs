/*
 * Drops a bomb from above a target point and, on trigger contact, flashes the scene's directional
 * light, then ends every active unit, pillbox and wounded body that SceneTag finds. ShootToTarget
 * places the bomb and plays the fall sound. Update moves the bomb down at speed until detonation,
 * then drives the light from a curve built in Start. OnTriggerEnter spawns the explosion and
 * schedules DoDamage at the flash peak and DestroyIt after the curve ends; DestroyIt restores the
 * light's starting intensity.
 */
using UnityEngine;

public class AtomicBombScript : SpecialDamageParent
{
    public GameObject explosionPreFab;
    public GameObject afterEffect;
    public float speed;
    public float height;
    private Light dirLight;
    bool detonated;
    float curLight;
    /// <summary>
    /// Start builds this curve from the light's intensity at that moment: the starting intensity at
    /// 0 s, explosionLight (8) at timeLight (1 s), and the starting intensity again at timeLight +
    /// timeLightDown (1.5 s). For example, a scene intensity of 0.6 rises to 8 at 1 s and returns
    /// to 0.6 at 1.5 s.
    /// </summary>
    private AnimationCurve lightCurve;
    private float explosionLight = 8.0f;
    private float timeLight = 1.0f;
    float timeLightDown = 0.5f;

    private float currentTime;

    public override void ShootToTarget(Vector3 trgt)
    {
        target = trgt;
        selfTransform.position = target + new Vector3(0, height, 0);
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
    }

    // Use this for initialization
    void Start()
    {
        dirLight = GameObject.Find("DirLight").GetComponent<Light>();
        curLight = dirLight.intensity;

        lightCurve = new AnimationCurve();
        lightCurve.AddKey(0, curLight);
        lightCurve.AddKey(timeLight, explosionLight);
        lightCurve.AddKey(timeLight + timeLightDown, curLight);

        selfTransform = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (detonated)
        {
            dirLight.intensity = lightCurve.Evaluate(currentTime);
            currentTime += Time.deltaTime;
        }
        else
        {
            selfTransform.Translate(0, -speed * Time.deltaTime, 0);
        }
    }

    public override void DoDamage()
    {
        GameObject[] gos = SceneTag.FindActiveAiController();

        Debug.Log("UNITS = " + gos.Length + " Level enabled = " + Level.instance.enabled);

        foreach (GameObject go in gos)
        {
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, special.specialName);
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { special.specialName, go.GetComponent<AiControll>().unitName });

            go.GetComponent<AiControll>().DieAnimation();
        }

        // The achievement receives the number of units found, which is 0 when none are active.
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.Cleaner, gos.Length);

        gos = SceneTag.FindActivePillBoxes();

        foreach (GameObject go in gos)
        {
            go.GetComponent<PillBoxParent>().Explosion();

            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, special.specialName);
        }

        gos = SceneTag.FindActiveWounded();

        foreach (GameObject go in gos)
        {
            go.GetComponent<UpperBody>().Die();
        }        
    }

    void OnTriggerEnter(Collider obj)
    {
        detonated = true;

        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);

        GameObject ExplosionI = (GameObject)Instantiate(explosionPreFab);
        // The explosion is placed on the ground plane (y = 0) under the bomb, whatever height the
        // trigger was hit at.
        ExplosionI.transform.position = new Vector3(selfTransform.position.x, 0, selfTransform.position.z);

        if (afterEffect != null)
        {
            Instantiate(afterEffect, new Vector3(selfTransform.position.x, 5, selfTransform.position.z), Quaternion.identity);
        }

        // The bomb is moved far below the scene rather than destroyed, so its Update keeps running
        // the flash and the scheduled Invoke calls still fire.
        selfTransform.position = new Vector3(0, -1000, 0);
        // DoDamage runs at the brightest point of the flash. DestroyIt runs 0.1 s after the curve
        // has returned to its start, and it overwrites the last evaluated value with curLight.
        Invoke("DoDamage", timeLight);
        Invoke("DestroyIt", timeLight + timeLightDown + 0.1f);

        if (!dirLight.enabled)
        {
            dirLight.enabled = true;
            dirLight.transform.LookAt(TeslaScript.instance.transform.position);
        }
    }

    void DestroyIt()
    {
        dirLight.intensity = curLight;
        Destroy(gameObject);
    }

    public override void setSettings(string name)
    {
        speed = XMLTest.GetFloat(name, "Speed");
        height = XMLTest.GetFloat(name, "Height");
    }

}
