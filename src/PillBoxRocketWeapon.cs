/*
 * Rocket that starts from rest and accelerates so it covers the z gap to its target in exactly
 * time seconds, after a short launch delay. On arrival it deals direct and splash damage and
 * returns to its slot. It reappears partway through the cooldown and becomes ready again after
 * parent.freqAttack.
 */
using UnityEngine;

public class PillBoxRocketWeapon : DamageParent, IDamage, IDamageDealer
{
    public PillBoxRocket parent;
    public float time;
    private float speed;
    private float accel;
    public IDamageTaker taker;
    private bool ready;
    private bool fly;
    public ParticleRenderer fireEffect;
    public Transform slot;

    private float fireDelay = 0.25f;




    public bool IsReady   { get { return ready;}}

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public override void ShootToTarget(Vector3 trgt)
    {
        ready = true;
        target = trgt;
        selfTransform.LookAt(target);
        // From d = a * t * t / 2 starting at rest: a gap of 50 with time 0.25 gives 2 * 50 /
        // 0.0625 = 1600.
        accel = 2 * Mathf.Abs(selfTransform.position.z - target.z) / (time * time);
        speed = 0f;
        gameObject.SetActive(true);
        fireEffect.enabled = true;
        // The launch sound lasts for the delay plus the flight.
        SoundTW.CreateSound(audioClips[0], false, time + fireDelay);
        // Flight starts after fireDelay, and DoDamage is scheduled only then, so impact comes 0.5
        // s after launch with the values PillBoxRocket sets.
        UIAnimation.DoCall(this, () => { Invoke("DoDamage", time); fly = true; }, fireDelay);
    }

    void Update()
    {
        if (ready && fly)
        {
            speed += accel * Time.deltaTime;
            
            selfTransform.Translate(0, 0, speed * Time.deltaTime);
            
        }
    }

    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
      
    }

    public float Damage
    {
        get
        {
            return damage;
        }
        set
        {
            damage = value;
        }
    }

    public override void DoDamage()
    {

        // Retargets only when the assigned Tesla is dead, and skips the direct hit if the new
        // target is dead too; the splash happens either way.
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
        
        // The splash is applied at the impact point with the same damage value.
        splash.DoDamage(Damage, 50, selfTransform.position);
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);

        fireEffect.enabled = false;
        // Returns to the slot before hiding, so the next launch starts from there.
        selfTransform.position = slot.position;
        selfTransform.rotation = slot.rotation;
        gameObject.SetActive(false);
        fly = false;
        if (parent != null)
        {
            // Reappears after half the cooldown; ready clears after the full freqAttack, which
            // allows the next shot.
            SetVisible(0.5f);
            UIAnimation.DoCall(parent, () => ready = false, parent.freqAttack);
        }
    }

    public void SetVisible(float per)
    {
        // Clamps the fraction to 0..1; with freqAttack 2 and per 0.5 the rocket shows again after
        // 1 s.
        per = per >= 1 ? 1 : per <= 0 ? 0 : per;
        UIAnimation.DoCall(parent, () => gameObject.SetActive(true), parent.freqAttack * per);
    }
}
