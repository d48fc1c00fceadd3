/*
 * Flies a boss rocket along a preset list of waypoints and explodes it on contact. SetVector3ToFly
 * must be called first. ShootToTarget then starts the exhaust, and after one second Shoot begins
 * steering toward each waypoint in turn. A timed call moves to the next waypoint once the rocket
 * should have reached the current one. The collider and aiming marker are turned on only at the
 * final waypoint, so only then can trigger contacts blow it up.
 */
using System;
using UnityEngine;

public class BossCyborgRocket : DamageParent, IDamage, IDamageDealer
{
    private bool shoot;
    public UnityEngine.Collider colliderRocket;
    public ParticleEmitter emit;
    private Vector3[] path;
    private int indexPath;
    private bool set;
    private float timeToGet;
    public AimingForBossSpots aim;
    [HideInInspector]
    public float speed;
    [HideInInspector]
    public float radius;
    [HideInInspector]
    public float rotationSpeed;
    private Quaternion lookAt;

    public void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
    }

    public float Damage {
        get { return this.damage; }
        set { this.damage = value; }
    }

    public UnityEngine.Vector3 Position {
        get {
            return this.transform.position;
        }
    }
    public float SpeedRocket {
        get { return this.speed; }
        set { this.speed = value; }
    }
    public float Radius {
        get { return this.radius; }
        set { this.radius = value; }
    }
    public float RotationSpeed {
        get { return this.rotationSpeed; }
        set { this.rotationSpeed = value; }
    }
    public void Init() {
        this.shoot = false;
        this.colliderRocket.enabled = false;
        this.emit.emit = false;
        this.aim.StopWork();
    }
    public void SetVector3ToFly(UnityEngine.Vector3[] toFly) {
        // An empty path leaves set false, so ShootToTarget does nothing.
        if (toFly.Length <= 0) return;
        this.path = toFly;
        this.indexPath = 0;
        this.set = true;
    }
    public override void ShootToTarget(UnityEngine.Vector3 trgt) {
        if (!this.set) return;
        SoundTW.CreateSound(this.audioClips[2], false, (this.audioClips[2].length + 1f));
        this.selfTransform.parent = (Transform)null;
        this.emit.emit = true;
        // Shoot runs one second later, so the rocket stays still while its exhaust starts.
        UIAnimation.DoCall((MonoBehaviour)this, new Action(this.Shoot), 1f);
    }
    private void Shoot() {
        this.NextTartget(this.indexPath);
        this.shoot = true;
    }
    private void Update() {
        if (!this.shoot) return;
        // The rocket moves forward along its own facing while turning smoothly toward the current
        // waypoint, so the flight curves instead of snapping.
        this.selfTransform.Translate(0.0f, 0.0f, this.speed * Time.deltaTime);
        this.selfTransform.rotation = Quaternion.Lerp(this.selfTransform.rotation, this.lookAt, Time.deltaTime * this.rotationSpeed);
    }
    private void NextTartget(int toPoint) {
        this.lookAt = Quaternion.LookRotation(this.selfTransform.TransformDirection(this.selfTransform.InverseTransformPoint(this.path[toPoint])));
        if (toPoint + 1 == this.path.Length) {
            this.colliderRocket.enabled = true;
            // Speed is quartered before the arrival time below is computed; for example, 30 units
            // at speed 40 becomes 30 / 10 = 3 seconds.
            this.speed *= 0.25f;
            this.aim.StartWork();
            SoundTW.CreateSound(this.audioClips[0], false, (this.audioClips[0].length + 1f));
        }
        float distance = Vector3.Distance(this.selfTransform.position, this.path[toPoint]);
        this.timeToGet = distance / this.speed;
        UIAnimation.DoCall((MonoBehaviour)this, new Action(this.GetToTarget), this.timeToGet);
    }
    private void GetToTarget() {
        // After the last waypoint no further call is scheduled, and the rocket keeps flying on its
        // last heading until a trigger hits.
        if (this.indexPath + 1 < this.path.Length) {
            ++this.indexPath;
            this.NextTartget(this.indexPath);
        }
    }
    private void OnTriggerEnter(UnityEngine.Collider col) {
        Debug.Log((object)("Col trig= " + col));
        if (col.CompareTag("weapon")) {
            // Cancels the pending waypoint timer before the rocket is destroyed.
            UIAnimation.StopAllCalls((MonoBehaviour)this);
            this.Explosion();
        }
        else {
            if (!col.CompareTag("Wall"))
                return;
            // Hitting a wall deals direct damage to the Tesla found for this x position, then
            // splash damage as well.
            this.MakeDamage((IDamageTaker)AiControll.FindTesla(this.selfTransform.position.x));
            this.Explosion();
        }
    }

    private void Explosion()
    {
        SplashDamage splash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.NeedMark = false;
        splash.DoDamage(this.Damage, this.Radius, this.selfTransform.position);
        this.aim.StopWork();
        SoundTW.CreateSound(this.audioClips[1], false, (this.audioClips[1].length + 1f));
        Destroy(this.gameObject);
    }
}
