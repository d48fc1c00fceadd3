/*
 * WeaponTeslaParent is the base for the tesla weapons. It requires a sphere collider and a
 * rigidbody, forwards Unity's Update to the overridable Updating, reads damage from the "Power"
 * setting, and accepts any energy by default. WeaponSphere is a thrown ball: Check works out its
 * energy cost, then ShootToTarget spends that cost, builds a flight path and schedules Detonate,
 * which deals splash damage and removes the ball. A static flag marks whether a ball is currently
 * between launch and detonation. XTime supplies a frame delta that is zero while paused, plus
 * fixed-step approach helpers.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(Rigidbody))]
public class WeaponTeslaParent : DamageParent {
    public SphereCollider scoll;
    public bool isControllAble = true;
    public virtual void AddToTouchTracker() {
    }

    public override void ShootToTarget(Vector3 trgt) {
    }

    /// <summary>
    /// Update is private here, so subclasses override Updating to run per-frame logic.
    /// </summary>
    private void Update() {
        Updating();
    }

    public virtual void Updating() {}

    public override void setSettings(string name)
    {
        damage = XMLTest.GetFloat(name, "Power");
    }

    public virtual bool Check(float energy)
    {
        return true;
    }
}

public class WeaponSphere : WeaponTeslaParent {
    public float radius = 50f;
    [HideInInspector]
    public float energyCost = 1;
    public GameObject viewOnTesla;
    public float time = 0.4f;
    [HideInInspector]
    public float percentMaxEnergy;

    public ParticleSystem leaveAfterExplosion;

    private AnimationCurve[] positionAxes;
    public  GameObject viewGood;
    public  GameObject viewBad;

    public  GameObject splashGood;
    public  GameObject splashBad;

    private float inTime;

    /// <summary>
    /// This flag is shared by every WeaponSphere. It is false from ShootToTarget until Detonate.
    /// </summary>
    private static bool available = true;
    public static bool IsAvailable {
        get { return available; }
    }
    public override void ShootToTarget(Vector3 trgt) {

        target = trgt;
        inTime = 0f;

        positionAxes = new AnimationCurve[3];

        viewBad.SetActive(!EffectsCheck.EffectsWorks);
        viewGood.SetActive(EffectsCheck.EffectsWorks);

        // Each axis gets its own curve, running from the start position at 0 to the target at
        // time. Each extra key takes a value the curve already has later on, so the ball covers
        // most of the distance early and then eases in. Order matters, because each Evaluate sees
        // the keys added before it.
        for (int i = 0; i < positionAxes.Length; i++) {
            positionAxes[i] = new AnimationCurve();
            positionAxes[i].AddKey(0, selfTransform.position[i]);
            positionAxes[i].AddKey(time, target[i]);
            positionAxes[i].AddKey(time*0.5f, positionAxes[i].Evaluate(time*0.85f));
            positionAxes[i].AddKey(time*0.75f, positionAxes[i].Evaluate(time*0.9f));
            positionAxes[i].AddKey(time*0.9f, positionAxes[i].Evaluate(time*0.95f));
        }
        // With timeScale 1 and time 0.4, Detonate fires 0.4 s later, around when inTime reaches
        // the last key.
        Invoke("Detonate", time*Time.timeScale);

        // energyCost is computed in Check, so Check must run before this call for the deducted
        // amount to be current.
        TeslaScript.instance.energy -= energyCost;

        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        available = false;

        if (viewOnTesla != null) {
           GameObject bal = ((GameObject) Instantiate(viewOnTesla));
           bal.transform.position = selfTransform.position;
        }

        selfTransform.LookAt(target);
    }

    public override void Updating() {
        // inTime advances by XTime.DeltaTime, so the ball holds its place while the game is
        // paused.
        inTime += XTime.DeltaTime;
        base.transform.position = new Vector3(positionAxes[0].Evaluate(inTime), positionAxes[1].Evaluate(inTime),
        positionAxes[2].Evaluate(inTime));
    }

    private void Detonate() {
        SplashDamage splashDamage = ((GameObject)Instantiate(CommonResources.instance.splashSphereLightning.gameObject))
        .GetComponent<SplashDamage>();
        splashDamage.NeedMark = false;
        splashDamage.explosionPreFab = EffectsCheck.EffectsWorks ? splashGood : splashBad;
        splashDamage.NeedVibro = false;
        // Damage is dealt at the ball's current position, not at the original target.
        splashDamage.DoDamage(damage, radius, selfTransform.position);
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
        available = true;

        if (EffectsCheck.EffectsWorks) {
            // The trail is detached so it outlives the ball. It stops emitting and is removed 2 s
            // later.
            leaveAfterExplosion.transform.parent = null;
            leaveAfterExplosion.Stop();
            Destroy(leaveAfterExplosion.gameObject, 2f);
        }

        Destroy(gameObject);
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        radius = XMLTest.GetFloat(name, "Radius");
    }

    public override bool Check(float energy)
    {
        // The cost is a fraction of maximum energy: 0.25 of 200 gives 50. An energy of exactly 50
        // passes, while 49.9 plays the refusal sound and shows the low-energy warning.
        energyCost = percentMaxEnergy * TeslaScript.instance.maxEnergy;
        if (energy >= energyCost)
        {
            return true;
        }
        SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
        LevelUIController.instanse.EnergyLow();
        return false;
    }

}

public class XTime {
    private static float deltaTime;
    public static float DeltaTime {
        get {
            // Returns 0 whenever timeScale is 0, so anything driven by it stops while the game is
            // paused.
            return Time.timeScale > 0 ? ThreadAnimationMain.XDeltaTime : 0f;
        }
    }

    public static float LerpStatic(float start, float end, float dif) {
        // Steps start toward end by |dif| and snaps to end once it is within one step. Start 0,
        // end 10, dif 3 gives 3; start 9 gives 10.
        if (Mathf.Abs(end - start) > Mathf.Abs(dif)) {
            return start + dif*Mathf.Sign(end-start);
        }  else {
            return end;
        }
    }

    /// <summary>
    /// Each component is stepped on its own with the float overload.
    /// </summary>
    public static Quaternion LerpStatic(Quaternion start, Quaternion end, float dif) {
        return new Quaternion(LerpStatic(start.x, end.x, dif), LerpStatic(start.y, end.y, dif),
        LerpStatic(start.z, end.z, dif), LerpStatic(start.w, end.w, dif));
    }
    public static Vector3 LerpStatic(Vector3 start, Vector3 end, float dif) {
        return new Vector3(LerpStatic(start.x, end.x, dif), LerpStatic(start.y, end.y, dif),
        LerpStatic(start.z, end.z, dif));
    }
}
