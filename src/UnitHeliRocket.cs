/*
 * Rocket fired by the helicopter. ShootToTarget detaches the rocket and builds one position curve
 * per axis, and Update moves it along them while it is not ready. One second after launch,
 * DoDamage hits the tesla found by x and spawns splash damage. The rocket then either docks back
 * in slotBack for another shot or destroys itself.
 */
using UnityEngine;

public class UnitHeliRocket : DamageParent, IDamage, IDamageDealer {     //handles its owen firing and hitting.
    public IDamageTaker taker;
    public ParticleRenderer pr;
    private AnimationCurve[] positionAxes = new AnimationCurve[3];
    private bool ready = true;
    private float time = 1f;
    private float inTime;
    public Transform slotBack;
    public UnitHeli heli;


    public bool IsReady {
        get {return ready;}
    }

    public Vector3 Position
    {
        get {return transform.position;}
    }

    public float Damage {
        get {return damage;}
        set {damage = value;}
    }

    public override void ShootToTarget(Vector3 trgt){
        selfTransform.parent = null;
        inTime = 0f;
        this.target = trgt;
        selfTransform.LookAt (target);
        pr.enabled = true;
        for (int i = 0; i < positionAxes.Length; i++) {
            positionAxes [i] = new AnimationCurve ();
            positionAxes [i].AddKey (0, selfTransform.position [i]);
            positionAxes [i].AddKey (time,  target [i]);
            // a, and the value at 5% of the flight, are read from the two-key curve before the
            // extra keys are added.
            float a = positionAxes[i].Evaluate(time * 0.2f);
            positionAxes [i].AddKey (time * 0.5f,positionAxes [i].Evaluate(time*0.05f));
            // The keys at half and at 80% of the flight hold values close to the start. The rocket
            // therefore stays near its launch point and covers most of the distance in the last
            // fifth.
            positionAxes [i].AddKey (time * 0.8f, a);

        }
        ready = false;
        Invoke ("DoDamage", time);
    }

    void Update(){
        if (!ready) {
            inTime += Time.deltaTime;
            selfTransform.position = new Vector3 (positionAxes[0].Evaluate (inTime), positionAxes[1].Evaluate (inTime), positionAxes[2].Evaluate (inTime));
        }
    }

    public void MakeDamage(IDamageTaker taker){
        taker.Life -= Damage;
        taker.TakeDamage (this);
    }

    public override void DoDamage(){
        taker = AiControll.FindTesla (selfTransform.position.x);
        MakeDamage (taker);
        SplashDamage splash = ((GameObject)GameObject.Instantiate (CommonResources.instance.GetRandomSplash ().gameObject)).GetComponent<SplashDamage> ();
        splash.NeedMark = false;
        splash.DoDamage (Damage, 50f,selfTransform.position);
        
		// rocketCount is read at impact, after Attack has already counted this shot. With one shot
		// or fewer left, the rocket is destroyed instead of reused.
		if (heli != null && heli.rocketCount >1) {
            pr.enabled = false;
            ready = true;
            selfTransform.position = slotBack.position;
            selfTransform.parent = slotBack;
        } else {
            GameObject.Destroy (gameObject);
        }
    }
}
