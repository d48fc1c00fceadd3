/*
 * Pulse projectile. ShootToTarget aims it, computes the flight time from the distance and a fixed
 * speed, and schedules DoDamage; Update moves it forward in the meantime, and DoDamage hits
 * whichever Tesla is found at its x before hiding it.
 */
using UnityEngine;

public class PillBoxPulseWeapon : DamageParent, IDamage, IDamageDealer
{
    public PillBoxPulse parent;
    private float time;
    private float speed = 700f;
    public IDamageTaker taker;
    private bool ready;
    public GameObject iskres;


    /// <summary>
    /// True while a shot is in flight, from ShootToTarget until DoDamage.
    /// </summary>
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
        // At speed 700, a target 350 units away gives a 0.5 s flight.
        time = Vector3.Distance(selfTransform.position, target) / speed;
        gameObject.SetActive(true);
        Invoke("DoDamage",time);
        
    }

    void Update()
    {
        if (ready)
        {
            selfTransform.Translate(0,0, speed * Time.deltaTime);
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
        print("Taker = " + taker);
        Instantiate(iskres,selfTransform.position,Quaternion.identity);
        SoundTW.CreateSound(audioClips[0], false,  audioClips[0].length);
        // The taker is looked up again here, replacing the value the pillbox assigned.
        taker = AiControll.FindTesla(selfTransform.position.x);
        MakeDamage(taker);
        ready = false;
        gameObject.SetActive(false);
    }
}
