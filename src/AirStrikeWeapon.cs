/*
 * Drops a projectile from a set height onto a ground point and deals splash damage where it lands.
 * ShootToTarget places it above the target and aims it. Update then moves it forward with rising
 * speed. Touching a Ground-tagged collider triggers DoDamage, which spawns the splash and sparks
 * and destroys the projectile.
 */
using UnityEngine;

public class AirStrikeWeapon : SpecialDamageParent
{
  public float radius;
  public float height;
  public float speed;
  public GameObject viewSplash;
  public ParticleSystem airstrike_sparks;

  private void Start()
  {
    // Plays the first clip when spawned; the second clip plays on impact.
    SoundTW.CreateSound(this.audioClips[0], false, this.audioClips[0].length);
  }

  public override void ShootToTarget(Vector3 trgt)
  {
    this.target = trgt;
    this.selfTransform.position = new Vector3(this.target.x, this.target.y + this.height, this.target.z);
    this.selfTransform.LookAt(this.target);
  }

  private void Update()
  {
    // Moves along local forward, which ShootToTarget pointed at the target, so the fall is
    // straight down.
    this.selfTransform.Translate(0.0f, 0.0f, this.speed * XTime.DeltaTime);
    // Speed grows by 9.8 per second: from 10, one second later it is about 19.8.
    this.speed += 9.8f * XTime.DeltaTime;
  }

  private void OnTriggerEnter(Collider col)
  {
    if (!col.CompareTag("Ground"))
      return;
    this.DoDamage();
  }

  public override void DoDamage()
  {
    SplashDamage splash = ((GameObject) Object.Instantiate((Object) CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
    splash.DamageSourceName = this.special.specialName;
    splash.explosionPreFab = this.viewSplash;
    splash.NeedVibro = false;
    splash.DoDamage(this.damage, this.radius, this.selfTransform.position);
    Object.Instantiate((Object) this.airstrike_sparks, this.selfTransform.position, this.airstrike_sparks.transform.rotation);
    Object.Destroy((Object) this.gameObject);
    SoundTW.CreateSound(this.audioClips[1], false, this.audioClips[1].length);
  }

  public override void setSettings(string name)
  {
    base.setSettings(name);
    this.damage = XMLTest.GetFloat(name, "Power");
    this.radius = XMLTest.GetFloat(name, "Radius");
    this.speed = XMLTest.GetFloat(name, "Speed");
    // Height is read here, so this must run before ShootToTarget, which uses it.
    this.height = XMLTest.GetFloat(name, "Height");
  }
}
