/*
 * Timed area strike. ShootToTarget moves the effect to the target, starts its fire scaling and
 * sets a one-second timer. Update counts the timer down while the object is active. It applies
 * splash damage once when the timer falls to 0.8 and destroys the object when it reaches zero.
 */
using UnityEngine;

public class Impulse : SpecialDamageParent
{
  public GameObject effectGO;
  public float heigth;
  public float radius;
  /// <summary>
  /// Starts at 10, so if ShootToTarget is never called, the damage comes 9.2 seconds after
  /// activation.
  /// </summary>
  private float t = 10f;
  private bool damageDone;
  public ParticleScale holyFire;
  public GameObject viewSplash;

  public override void ShootToTarget(Vector3 trgt)
  {
    this.target = trgt;
    this.t = 1f;
    this.effectGO.transform.position = this.target;
    this.holyFire.Scale();
  }

  private void Start()
  {
  }

  public override void DoDamage()
  {
    SplashDamage splash = ((GameObject) Object.Instantiate((Object) CommonResources.instance.GetRandomSplash())).GetComponent<SplashDamage>();
    splash.DamageSourceName = this.special.specialName;
    splash.explosionPreFab = this.viewSplash;
    splash.NeedVibro = false;
    // Centres the splash 5 units above the target point.
    splash.DoDamage(this.damage, this.radius, this.target + new Vector3(0.0f, 5f, 0.0f));
    SoundTW.CreateSound(this.audioClips[0], false, this.audioClips[0].length);
    Debug.Log((object) ("radius = " + (object) this.radius + " dam = " + (object) this.damage));
  }

  private void Update()
  {
    if (!this.gameObject.activeSelf)
      return;
    this.t -= XTime.DeltaTime;
    if (!this.damageDone)
    {
      // With t reset to 1, damage lands 0.2 s after the shot.
      if ((double) this.t > 0.800000011920929)
        return;
      this.DoDamage();
      this.damageDone = true;
    }
    else
    {
      if ((double) this.t > 0.0)
        return;
      this.Death();
    }
  }

  private void Death()
  {
    Object.Destroy((Object) this.gameObject);
  }

  public override void setSettings(string name)
  {
    base.setSettings(name);
    this.damage = XMLTest.GetFloat(name, "Damage");
    this.radius = XMLTest.GetFloat(name, "Radius");
    this.heigth = XMLTest.GetFloat(name, "Height");
  }
}
