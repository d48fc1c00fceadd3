/*
 * Boss rocket that first drops from its launcher, then flies straight to a target and explodes.
 * DropDown and ShootToTarget switch the state that Update moves by, and Explosion is also called
 * from BossCopterRocketSpot.
 */
using UnityEngine;

public class BossCopterRocket : DamageParent, IDamage,IDamageDealer
{
    public IDamageTaker taker;
    public float flyTime = 0.2f;
    float speed;
    float speedDown;
    public ParticleRenderer pr;

    State state;
    public void DropDown(float height,float time)
    {
        // Falls at a constant rate along local down; for example, a height of 5 over 2 s gives 2.5
        // units per second.
        speedDown = height/time;
        state = State.Dropping;
        if (SoundTW.Enable)
        {
            // The audio source is created only when sound is enabled, and every later use checks
            // the same flag.
            audioSource = SoundTW.CreateSound(audioClips[0],false);
        }
        pr.enabled = true;
    }

    public override void ShootToTarget(Vector3 trgt)
    {
        transform.parent = null;
        target = trgt;
        selfTransform.LookAt(target);
        // Speed is set so the rocket arrives after flyTime, the same delay as the scheduled hit
        // below.
        speed = Vector3.Distance(selfTransform.position, target)/flyTime;
        state = State.Attack;
       if(SoundTW.Enable)
       {
           audioSource.PlayNew(audioClips[1],false);
       }
        UIAnimation.DoCall(this, () =>
        {
            // If the assigned taker is no longer alive, the hit goes to TeslaScript.instance
            // instead.
            if (taker.IsLive)
            {
                MakeDamage(taker);
            }
            else
            {
                MakeDamage(TeslaScript.instance);
            }
            Explosion();
        }, flyTime);
    }

    public float radius = 50f;

    public Vector3 Position
    {
        get { return transform.position; }        
    }

    public void Explosion()
    {
        SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.NeedMark = false;
        splash.DoDamage(damage, radius, selfTransform.position);
        // The explosion clip is given one extra second beyond its length.
        SoundTW.CreateSound(audioClips[2], false, audioClips[2].length +1);
        if (SoundTW.Enable)
        {
            audioSource.Destroy();
        }
        Destroy(gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.None:
                break;
            case State.Dropping:
                selfTransform.Translate(0, -speedDown * Time.deltaTime, 0);
                break;
            case State.Attack:
                selfTransform.Translate(0, 0, speed * Time.deltaTime);
                break;
        }
    }
   

    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    enum State
    {
        None,Dropping,Attack
    }
}
