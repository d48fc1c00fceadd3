/*
 * Fires a charged boss laser: a sphere grows in place, then detaches and flies straight to the
 * target, where it deals direct and splash damage. ShootToTarget sets the state and schedules both
 * timed phases, and Update animates whichever state is current.
 */
using UnityEngine;

public class BossCopterLaser : DamageParent, IDamage,IDamageDealer
{
    public IDamageTaker taker;
    public float timeFly = 0.5f;
    float speed;

    public float finalSizeSphere = 3f;
    public float timeToCreateSphere;
    float speedGrow;
    public Transform sphere;
    public ParticleSystem ps;
    public AudioClip clip;

    public float radius = 50f;

    public void MakeDamage(IDamageTaker taker)
    {
        // Lowers taker.Life by Damage, then notifies the taker with this dealer.
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }

    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    State state = State.None;
    public override void ShootToTarget(Vector3 trgt)
    {
        sphere.localScale = Vector3.zero;
        selfTransform.LookAt(trgt);
        target = trgt;
        // Speed is set so the shot arrives after timeFly; for example, a distance of 30 with
        // timeFly 0.5 gives 60 units per second. The distance is measured when ShootToTarget is
        // called.
        speed = Vector3.Distance(selfTransform.position, target)/timeFly;
        state = State.Creating;
        ps.enableEmission = true;
        // Growth per second, so the sphere reaches finalSizeSphere exactly when timeToCreateSphere
        // ends.
        speedGrow = finalSizeSphere/timeToCreateSphere;
        Debug.Log("SpeedGrow");
        UIAnimation.DoCall(this, () =>
        {
            SoundTW.CreateSound(audioClips[0],false,timeFly);
            ps.enableEmission = false;
            state = State.Moving;
            // Unparenting lets the shot fly free of whatever held it while charging.
            transform.parent = null;
            UIAnimation.DoCall(this, () =>
            {
                // taker must be set before the flight ends; if it is no longer alive, the hit goes
                // to TeslaScript.instance instead.
                if (taker.IsLive)
                {
                    MakeDamage(taker);
                }
                else
                {
                    MakeDamage(TeslaScript.instance);
                }
                SplashDamage splash = ((GameObject)Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
                splash.DoDamage(damage,radius,selfTransform.position);
                Destroy(gameObject);
                // audioClips needs at least two clips, for launch and impact.
                SoundTW.CreateSound(audioClips[1], false,audioClips[1].length);
            }
            , timeFly);

        }, timeToCreateSphere);
    }

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case State.Creating:
                float delta = speedGrow*Time.deltaTime;
                sphere.localScale += new Vector3(delta, delta, delta );
                break;
            case State.Moving:
                selfTransform.Translate(0,0,speed*Time.deltaTime);
                break;
            case State.None:
                break;

        }
    }

    enum State
    {
        Creating,Moving,None
    }
}
