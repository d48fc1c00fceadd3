/*
 * Runs a rocket in one of three modes. Weapon follows per-axis curves to its target and calls
 * DoDamage on arrival. Disable falls under gravity and explodes after `time`. Trigger flies
 * straight ahead once Activate gives it speed. In trigger mode, a Wall contact deals direct
 * damage, AI units or a "weapon" contact make it explode, and a "weapon" contact also counts
 * toward an achievement. Explosion spawns the big splash, destroys the rocket, plays the impact
 * sound and removes the engine sound.
 */
using UnityEngine;
using TWLib;

public class UnitRocketLauncherWeapon : DamageParent, IDamage, IDamageDealer
{
    public float time;
    protected float inTime;
    public enum State { Weapon, Trigger, Disable }

    public ParticleRenderer pr;
    public Rigidbody rigid;
    public CapsuleCollider cc;
    float speedTriggered;
    public float explosionDamage;
    public float radiusExplosion;

    public State state = State.Weapon;
    /// <summary>
    /// Holds one curve each for x, y and z, evaluated against time in flight.
    /// </summary>
    AnimationCurve[] positionAxes = new AnimationCurve[3];

    public IDamageTaker taker;
    #region IDamage
    public Vector3 Position { get { return transform.position; } }
    public float Damage { get { return damage; } set { damage = value; } }
    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }

    #endregion

    public override void ShootToTarget(Vector3 trgt)
    {

        print("target = " + trgt + "Selftransform = " + selfTransform);
        state = State.Weapon;
        target = trgt;
        selfTransform.LookAt(target);

        inTime = 0;
        // Each axis runs from start at 0 to target at `time`. The midpoint key takes the value the
        // curve had at 10% of the flight, and the 0.8 key takes the old midpoint value, so the
        // rocket still reaches the target at `time`.
        for (int i = 0; i < positionAxes.Length; i++)
        {
            positionAxes[i] = new AnimationCurve();
            positionAxes[i].AddKey(0, selfTransform.position[i]);
            positionAxes[i].AddKey(time, target[i]);
            float lastvalue = positionAxes[i].Evaluate(time * 0.5f);
            positionAxes[i].AddKey(time * 0.5f, positionAxes[i].Evaluate(time * 0.1f));
            positionAxes[i].AddKey(time * 0.8f, lastvalue);
        }
        // The damage is timed to arrival regardless of collisions.
        Invoke("DoDamage", time);
    }

    public void Disable()
    {
        if (gameObject != null)
        {
            pr.enabled = false;
            state = State.Disable;
            // The collider and gravity turn on, and Explosion follows after `time`.
            cc.enabled = true;
            rigid.useGravity = true;
            Invoke("Explosion", time);
        }
    }

    public void TriggerIn(float t)
    {
        // Disable sets up the physics, but its state and scheduled Explosion are replaced. With t
        // 2 and time 2, Activate runs at 2 s and Explosion at 4 s.
        Disable();
        state = State.Trigger;
        CancelInvoke("Explosion");
        Invoke("Activate", t);
        Invoke("Explosion", t + time);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Wall"))
        {
            DoDamage();
        }
        else
            if (col.CompareTag("AiController") || col.CompareTag("AiDefense"))
            {
                Explosion();
            }
        else if (col.CompareTag("weapon"))
        {
            Explosion();
            AchievmentMain.SendEvent(AchievmentMain.AchievementID.Interceptor, 1);
        }
    }

    void Activate()
    {
        // Making the collider a trigger lets OnTriggerEnter react; with gravity off the rocket
        // flies at 300 units per second.
        cc.isTrigger = true;
        rigid.useGravity = false;
        speedTriggered = 300;

        pr.enabled = true;
        if (SoundTW.Enable)
        {
            audioSource = SoundTW.CreateSound(audioClips[1], false);
            audioSource.SetVolume(AiControll.AudioVolume);
        }
    }

    void Update()
    {
        switch (state)
        {
            case State.Weapon:
                inTime += Time.deltaTime;
                selfTransform.position = new Vector3(positionAxes[0].Evaluate(inTime), positionAxes[1].Evaluate(inTime), positionAxes[2].Evaluate(inTime));
                break;
            case State.Trigger:
                // speedTriggered stays 0 until Activate, so the rocket does not move forward
                // before then.
                selfTransform.Translate(0, 0, (speedTriggered) * Time.deltaTime);
                break;
            case State.Disable:
                break;
        }
    }

    public override void DoDamage()
    {
        // The taker is always re-found by this rocket's x, whatever the launcher assigned.
        taker = AiControll.FindTesla(selfTransform.position.x);
        if (taker.IsLive)
        {
            MakeDamage(taker);
        }

        Explosion();
    }

    void Explosion()
    {
        SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.splashBigRocketWeapon.gameObject)).GetComponent<SplashDamage>();
        splash.NeedMark = false;
        splash.DoDamage(explosionDamage, radiusExplosion, selfTransform.position, gameObject);
        // Unity defers Destroy to the end of the frame, so the sound lines below still run.
        Destroy(gameObject);
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.AudioVolume);
        if(SoundTW.Enable && audioSource != null)
        {audioSource.Destroy();}
    }
}
