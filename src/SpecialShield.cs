/*
 * Runs the shield ability: while it is on, the static HitShield plays one of two hit sounds and,
 * where post effects are enabled, sends a jittered hit point to a ShieldPro effect. TurnOn spawns
 * either that ShieldPro or a plain Shield object and starts the looping sound, and OnTurnOff tears
 * down whichever exists. HitShield reads only static fields, so Reset, which calls Init to set
 * instance, must run before any hit.
 */
using System;
using UnityEngine;

public class SpecialShield : SpecialContinious
{
    GameObject shGO;
    public ShieldPro shieldProPrefab;
    static ShieldPro shieldPro;
    static SpecialShield instance;
    public bool effectsIphone4;
    public bool effectsIphone4s;
    public bool effectsIphone5;
    public bool effectsIphone5c;
    public bool effectsIphone5s;
    public bool effectsIphone6;
    public bool effectsIphone6Plus;
    public bool effectsIpad1;
    public bool effectsIpad2;
    public bool effectsIpad3;
    public bool effectsIpad4;
    public bool effectsIpad5;
    public bool effectsIpadMini;
    public bool effectsIpadMini2;
    public bool effectsIpod1;
    public bool effectsIpod2;
    public bool effectsIpod3;
    public bool effectsIpod4;
    public bool effectsIpod5;
    public bool effectsIphoneUnknown;
    public static bool shieldOn = false;
    public float heightHit = 30;
    public float noiseX = 10;
    public float noiseY = 5;
    /// <summary>
    /// Set true in Init only on Android and never set back to false, so other platforms use the
    /// plain Shield object.
    /// </summary>
    static bool effectWorks;

    public static bool PostEffectsWorks
    {
        get { return effectWorks; }
    }

    public override void Reset()
    {
        base.Reset();
        Init();
        shieldOn = false;
    }

    public static void HitShield(Vector3 position)
    {
        if (shieldOn)
        {
            // Integer Range excludes the upper bound, so rnd is 3 or 4, and audioClips needs at
            // least five entries.
            int rnd = UnityEngine.Random.Range(3, 5);
            SoundTW.CreateSound(instance.audioClips[rnd], false, instance.audioClips[rnd].length);
            if (effectWorks)
            {
                // With the default fields, x moves up to 10 either way, y lands between 30 and 35,
                // and z is kept.
                shieldPro.Hit(new Vector3(position.x + instance.noiseX * UnityEngine.Random.Range(-1f, 1f), instance.heightHit + instance.noiseY * UnityEngine.Random.Range(0f, 1f), position.z));
            }
        }
    }

    protected override void TurnOn()
    {
        base.TurnOn();
        shieldOn = true;
        if (effectWorks)
        {
            shieldPro = ((GameObject)Instantiate(shieldProPrefab.gameObject)).GetComponent<ShieldPro>();
            shieldPro.transform.position = new Vector3(100, 0, 100);
        }
        else
        {
            shGO = (GameObject)Instantiate(specialContiniousItem);
            shGO.transform.position = new Vector3(103, 22, 102);
            shGO.GetComponent<Shield>().Show(timeToExist);
        }
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
        if(SoundTW.Enable)
        audioSource = SoundTW.CreateSound(audioClips[0], true);
    }

    public override void OnTurnOff()
    {
        base.OnTurnOff();
        shieldOn = false;
        SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
        if (SoundTW.Enable && audioSource != null)
            audioSource.Destroy();
        if (shGO != null)
            Destroy(shGO);
        if (shieldPro != null)
        {
            Destroy(shieldPro.gameObject);
            // Cleared so the static field does not hold a destroyed object across uses.
            shieldPro = null;
        }
    }

    void Init()
    {
        if (Application.platform == RuntimePlatform.Android)
            effectWorks = true;
        instance = this;
        Debug.Log("effects = " + effectWorks);
    }
}
