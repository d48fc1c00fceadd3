/*
 * A mine that, after Activate has been called, explodes when a ground unit or a wounded body
 * enters its sphere trigger. It deals splash damage through a spawned SplashDamage object and then
 * destroys itself.
 */
using UnityEngine;


public class MineScript : SpecialDamageParent
{
    public float radius;
    public SphereCollider cc;
    public ParticleSystem mineSet;
    public GameObject viewSplash;

    private bool triggered;

    // Use this for initialization
    void Start()
    {
        // The trigger radius comes from the Radius setting, so setSettings has to run before
        // Start.
        cc.radius = radius;

        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);

        Instantiate(mineSet.gameObject, transform.position, mineSet.transform.rotation);
    }

    void OnTriggerEnter(Collider obj)
    {
        // Contacts before Activate are ignored, and units marked flyable never set the mine off.
        if (triggered)
        {
            if (obj.CompareTag("AiController"))
            {
                AiControll ac = obj.GetComponent<AiControll>();

                if (!ac.flyable)
                {
                    // The flag is cleared before detonating so another collider entering in the
                    // same step cannot detonate the mine a second time before Destroy takes
                    // effect.
                    triggered = false;
                    DoDamage();
                }
            }
            else if (obj.CompareTag("AiControllerWounded"))
            {
                triggered = false;
                DoDamage();
            }
        }
    }

    public override void DoDamage()
    {
        SplashDamage sdmg = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        sdmg.DamageSourceName = special.specialName;

        sdmg.explosionPreFab = viewSplash;
        sdmg.DamageCutPercent = 1f;
        sdmg.NeedVibro = false;
        // The splash receives twice the trigger radius and is centered on the mine.
        sdmg.DoDamage(damage, radius * 2, selfTransform.position);

        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
        
        Destroy(gameObject);
    }

    public override void setSettings(string name)
    {
        damage = XMLTest.GetFloat(name, "Power");
        radius = XMLTest.GetFloat(name, "Radius");
    }

    public void Activate()
    {
        if (!triggered)
        {
            triggered = true;
        }
    }
}
