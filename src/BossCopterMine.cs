/*
 * Boss mine that is pushed across the ground toward a target and explodes when it reaches a wall
 * or is struck by a weapon.
 */
using UnityEngine;

public class BossCopterMine : DamageParent, IDamage, IDamageDealer
{
    public IDamageTaker taker;

    Vector3 force;
    bool create;

    public GameObject viewSplash;

    bool hitFloor;
    public float radius = 50;
    public override void ShootToTarget(Vector3 trgt)
    {
        create = true;
        selfTransform.LookAt(new Vector3(trgt.x,selfTransform.position.y,trgt.z));
            // Force is 40 units along the horizontal facing direction; Update keeps adding it
            // while create is true, so the mine accelerates until it collides.
            force = 4f * selfTransform.TransformDirection(0, 0, 10);
    }    

    public Vector3 Position
    {
        get { return transform.position; }
    }

    void Update()
    {
        if (create)
        {
            rigidbody.AddForce(force);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // On reaching a wall, it deals unmarked splash damage, then deals direct damage to
        // whatever AiControll.FindTesla returns for its x, but only if that taker is alive.
        if (col.collider.CompareTag("Wall"))
        {
            SplashDamage splash = ((GameObject) Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
            splash.NeedMark = false;
            splash.DoDamage(damage,radius,selfTransform.position);
            taker = AiControll.FindTesla(selfTransform.position.x);
            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
            if (taker.IsLive)
            {
                MakeDamage(taker);
            }
            else
            {
                Debug.Log("NoTesla");
            }
            Destroy(gameObject);
        }
        // The landing sound plays only on the first ground contact, and only if a first clip
        // exists.
        if (!hitFloor && col.collider.CompareTag("Ground"))
        {
            hitFloor = true;
            if (audioClips.Length > 0)
            {
                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // A weapon hit detonates the mine with the viewSplash effect and splash damage only, with
        // no direct damage.
        if (col.CompareTag("weapon"))
        {
            SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
            splash.explosionPreFab = viewSplash;
            splash.DoDamage(damage, radius, selfTransform.position);
            Destroy(gameObject);
            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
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
}
