/*
 * Flies a missile straight along z to the wall line at its own x and hits after a fixed time. At
 * that moment it damages its taker, spawns a splash, then hides itself and asks its launcher to
 * reload. A missile with no launcher is destroyed instead.
 */
using UnityEngine;
using TWLib;

public class UnitMissilerWeapon : DamageParent, IDamage, IDamageDealer
{
    public IDamageTaker taker;
    public UnitMissiler launcher;
    private ParticleRenderer jetObject;

    public float time;
    float speed;
    bool ready;
    public bool Ready
    {
        get { return ready; }
        set { ready = value; }
    }

    #region IDamage
    public float Damage { get { return damage; } set { damage = value; } }
    public Vector3 Position { get { return transform.position; } }
    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }
    #endregion

    public UnityEngine.Transform backSlot;

    void Awake()
    {
        selfTransform = transform;
        jetObject = GetComponentInChildren<ParticleRenderer>();
        jetObject.enabled = false;
    }

    public override void ShootToTarget(Vector3 trgt)
    {
        gameObject.SetActive(true);
        ready = true;
        selfTransform.parent = null;
        // The destination comes only from the missile's current x and the wall z for that x.
        target = new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x));
        selfTransform.LookAt(target);

        // The hit is timed by DoDamage rather than detected by collision.
        Invoke("DoDamage", time);

        // The speed is chosen so the trip takes exactly `time`. For example, 600 units over 2 s
        // gives 300 units per second.
        speed = Mathf.Abs(target.z - selfTransform.position.z) / time;
        jetObject.enabled = true;
    }

    void Update()
    {
        if (ready)
        {
            selfTransform.Translate(0, 0, (speed) * Time.deltaTime);
        }
    }

    public override void DoDamage()
    {

        // If the original taker has died, a replacement is looked up by this missile's x.
        if (!taker.IsLive)
        {
            taker = AiControll.FindTesla(selfTransform.position.x);
        }

        if (taker.IsLive)
        {
            MakeDamage(taker);
        }
        SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.NeedMark = false;
        splash.DoDamage(Damage, 50, selfTransform.position);

        jetObject.enabled = false;
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        ready = false;
        // The missile is deactivated rather than destroyed so UnitMissiler can reuse it.
        gameObject.SetActive(false);

        if (launcher != null)
        {
            // Reload is requested only while the launcher is still in the Attacking state.
            if (launcher.state == AiControll.States.Attacking)
            {
                launcher.Reload();
            }
        }
        else
        { Destroy(gameObject); }
    }
}
