/*
 * Lobs a grenade along the z axis from its launch point to a target's depth, then damages a tesla,
 * spawns splash damage and plays a sound. ShootToTarget builds one position curve per axis and
 * schedules DoDamage after time seconds. While ready is true, Update moves the object along those
 * curves. After the hit the grenade is hidden and put back in launcher.slot for reuse, or
 * destroyed if the launcher no longer exists.
 */
using UnityEngine;

public class UnitGrenadeWeapon : DamageParent, IDamage, IDamageDealer {     //handles its own firing and hitting.
    public IDamageTaker taker;
    public float time;
    private float inTime;
    public UnitGrenade launcher;        //set by Unit grenade
    private AnimationCurve[] positionAxes;
    public AudioClip clip;
    private bool ready = false;
    public Transform backSlot;  //set by unit grenade
    /// <summary>
    /// Height added at the middle of the flight, above the average of the start and target heights.
    /// </summary>
    private float height = 50f;
    public TrailRenderer trail;

    public bool Ready {
        get { return ready; }
        set { ready = value; }
    }
    public float Damage {
        get {return damage;}
        set {damage = value;}
    }

    public Vector3 Position
    {
        get {return transform.position;}
    }

    void Start(){
        trail.enabled = false;
    }

    public void MakeDamage(IDamageTaker taker){
        taker.Life -= Damage;
        taker.TakeDamage (this);
    }

    public override void ShootToTarget(Vector3 trgt){
        trail.enabled = true;
        inTime = 0f;
        gameObject.SetActive (true);
        ready = true;
        selfTransform.parent = null;
        // Only z comes from the target; x and y stay at the launch point, so the flight runs
        // straight along z.
        this.target = new Vector3(selfTransform.position.x, selfTransform.position.y, trgt.z);
        selfTransform.LookAt (this.target);
        Invoke ("DoDamage", time);
            positionAxes = new AnimationCurve[3];
            // Stepping by 2 builds only the x and z curves, each with a start key at 0 and a
            // target key at time.
            for(int i=0;i<positionAxes.Length;i+=2){
                    positionAxes[i] = new AnimationCurve();
                    positionAxes [i].AddKey (0, selfTransform.position [i]);
                    positionAxes [i].AddKey (time, this.target [i]);
            }
            //Y
            positionAxes [1] = new AnimationCurve();
            positionAxes [1].AddKey (0, selfTransform.position [1]);
            positionAxes [1].AddKey (time, this.target [1]);
            // The target y equals the start y, so a start y of 10 gives a peak of 10 + 50 = 60
            // halfway through the flight.
            positionAxes [1].AddKey (time*0.5f, (this.target[1] + selfTransform.position [1]) * 0.5f + height );
    }
    void Update(){
        if (ready) {
            inTime += Time.deltaTime;
            transform.position = new Vector3 (positionAxes[0].Evaluate (inTime), positionAxes[1].Evaluate (inTime), positionAxes[2].Evaluate (inTime));
        }
    }

    public override void DoDamage(){
        // Expects taker to be assigned before the hit; if that taker died during the flight, a
        // tesla is looked up by this x instead.
        if (!taker.IsLive) {
            taker = AiControll.FindTesla (selfTransform.position.x);
        }
        if (taker.IsLive) {
            MakeDamage (taker);
        }
        SplashDamage splash = ((GameObject)GameObject.Instantiate (CommonResources.instance.GetRandomSplash ().gameObject)).GetComponent<SplashDamage> ();
        splash.NeedMark = false;
        splash.DoDamage (Damage, 50f,selfTransform.position);
        if (SoundTW.Enable) {
            audioSource = SoundTW.CreateSound (clip, false, clip.length, AiControll.AudioVolume);
        }
        ready = false;
        gameObject.SetActive (false);
        // Reparents to launcher.slot only while the launcher still exists.
        if (launcher != null) {
            transform.parent = launcher.slot;
        }
        trail.enabled = false;
        if (launcher != null) {
            // The grenade reloads only while the launcher is attacking; otherwise it waits hidden
            // in the slot.
            if (launcher.state == AiControll.States.Attacking) {
                launcher.Reload ();
            }
        } else {
            GameObject.Destroy (gameObject);
        }
    }
}
