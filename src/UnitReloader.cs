/*
 * Ammo carrier for a pillbox. It spawns at the nearest z border, walks to the pillbox, refills
 * half its ammo, then walks back and vanishes. OnSearch calls OnFind once the unit is within
 * attack distance along z, and OnFind schedules Reload. Reload swaps to the empty-handed model and
 * calls GoForAmmo, which returns to the start point and triggers Death two seconds later. Before
 * RunAway, a death after reloading deactivates the object, while a death before reloading
 * schedules Ressurect; SetPillBox reactivates and resurrects it for the next trip.
 */
using UnityEngine;

public class UnitReloader : UnitTech
{
  public PillBoxParent pillbox;
  public Vector3 startPosition;
  public Animation emptyAnimation;
  public Animation fullAnimation;
  private bool reloaded;
  private bool distanseChange;
  private GameObject ragdollTemp;
  private Vector3 scalePillbox;
  [HideInInspector]
  public float aniSpeedNormal;

  public override GameObject RagDoll
  {
    get
    {
      if ((Object) this.ragdollTemp == (Object) null)
      {
        this.ragdollTemp = (GameObject) Object.Instantiate((Object) this.ragdoll, this.selfTransform.position, this.selfTransform.rotation);
        this.ragdollTemp.transform.parent = this.transform;
        this.ragdollTemp.transform.localScale = this.ragdoll.transform.localScale;
      }
      return this.ragdollTemp;
    }
  }

  private void Start()
  {
  }

  public override Vector3 CurrentScale
  {
    get
    {
      return this.scalePillbox;
    }
  }

  public override void OnSearch()
  {
    // Only the z gap counts: target z 10, own z 13 and distanceAttack 4 give 3 < 4, so OnFind
    // runs.
    if ((double) Mathf.Abs(this.selfTransform.position.z - this.target.z) >= (double) this.distanceAttack)
      return;
    this.OnFind();
  }

  protected override void Explosion()
  {
    Activator.CreateObject("blood", this.selfTransform.position);
    base.Explosion();
  }

  protected override void ForceExplosion()
  {
    DetonatorForce forceDetonator = ((GameObject) Object.Instantiate((Object) CommonResources.instance.detonatorForce.gameObject, this.selfTransform.position, Quaternion.identity)).GetComponent<DetonatorForce>();
    forceDetonator.power = this.forceExplosionPower;
    forceDetonator.Explode();
    forceDetonator.GetComponent<Detonator>().explodeOnStart = false;
  }

  public override void setSettings(string settingsName)
  {
    base.setSettings(settingsName);
    this.aniSpeedNormal = this.aniSpeed;
  }

  public void SetPillBox(PillBoxParent pill)
  {
    // Cleared so that the next Death schedules a Ressurect rather than deactivating the object.
    this.reloaded = false;
    this.gameObject.SetActive(true);
    this.pillbox = pill;
    this.startPosition = new Vector3(this.pillbox.transform.position.x, this.heightSpawn * this.pillbox.transform.localScale.y, (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMax - this.pillbox.transform.position.z) < (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMin - this.pillbox.transform.position.z) ? Level.instance.PlayingBorderLevel.zMax : Level.instance.PlayingBorderLevel.zMin);
    this.selfTransform.position = this.startPosition;
    this.Load();
    this.aiScript.layerCheck = CommonResources.instance.pillboxWorkers;
    // distanseChange limits the reach scaling to the first SetPillBox, so repeated trips do not
    // enlarge it again.
    if (!this.distanseChange)
      this.DistanseScale();
    this.scalePillbox = this.pillbox.transform.localScale;
    // Ressurect restores full life, switches to the full-carry model and heads for the pillbox.
    this.Ressurect();
  }

  public void DistanseScale()
  {
    // Needs pillbox set. distanceAttack 2 with pillbox scale 3 and own scale 1 becomes 2 + (3 - 1)
    // * 2 * 0.5 = 4.
    this.distanceAttack = ((float) ((double) this.pillbox.transform.localScale.x * (double) this.selfTransform.localScale.x - 1.0) * this.distanceAttack * 0.5f) + this.distanceAttack;
    this.distanseChange = true;
  }

  public override void Load()
  {
    base.Load();
    this.particlesName = "vandal";
  }

  public override void TargetTesla()
  {
    this.target = this.pillbox.transform.position;
    this.aiScript.Find(this.target);
  }

  public override void OnFind()
  {
    base.OnFind();
    // Reload runs waitBeforeAttacks seconds after arrival.
    this.Invoke("Reload", this.waitBeforeAttacks);
  }

  private void Reload()
  {
    // Adds half the pillbox's maximum ammo, for example 15 when maxAmmo is 30.
    this.pillbox.ReloadIt(this.pillbox.maxAmmo * 0.5f);
    this.reloaded = true;
    // From here, animations points at the empty model, so later clips play on it.
    this.animations = this.emptyAnimation;
    this.emptyAnimation.gameObject.SetActive(true);
    this.fullAnimation.gameObject.SetActive(false);
    this.GoForAmmo();
  }

  public override void Death()
  {
    if (this.runAway == -1)
    {
      base.Death();
    }
    else
    {
      this.CancelInvoke();
      this.StopGlow();
      // Moved 1000 units backward along its facing and hidden instead of destroyed, so the object
      // can be reused.
      this.selfTransform.position = this.selfTransform.TransformPoint(0.0f, 0.0f, -1000f);
      this.animations.gameObject.SetActive(false);
      this.aiScript.Stop();
      // A unit that already delivered stays inactive until SetPillBox sends it again.
      if (!this.reloaded)
        this.Invoke("Ressurect", this.pillbox.ressurcetTime);
      else
        this.gameObject.SetActive(false);
      this.tag = "Untagged";
      if (!((Object) this.ice != (Object) null))
        return;
      this.aniSpeed = 2f;
      this.enabled = true;
      this.IsVisible = true;
      Object.Destroy((Object) this.ice);
    }
  }

  public override void Stop()
  {
    base.Stop();
    // Sets the idle clip's speed to zero, holding it on its current frame.
    this.animations["idle"].speed = 0.0f;
  }

  public void RunAway()
  {
    this.CancelInvoke();
    if (this.state == AiControll.States.Freeze)
    {
      this.UnFroze();
      this.aniSpeed = this.aniSpeedNormal;
    }
    // Flees to z +100000 when at or below the Tesla's z, otherwise to -100000.
    this.target = (double) this.selfTransform.position.z <= (double) TeslaScript.instance.transform.position.z ? new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, 100000f) : new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, -100000f);
    // From here, Death defers to the base class and BeginReSearch keeps the unit fleeing.
    this.runAway = -1;
    this.aiScript.Find(this.target);
    this.state = AiControll.States.RunAway;
    this.Move();
    UIAnimation.DoCall(this, new System.Action(this.RealDeath), 2f);
  }

  private void RealDeath()
  {
    // Returns if the object has already been destroyed.
    if (!(bool) (Object) this.gameObject)
      return;
    Object.Destroy((Object) this.gameObject);
  }

  protected override void BeginReSearch()
  {
    Debug.Log((object) ("BeginResearch  runaway = " + (object) this.runAway));
    if (this.runAway < 0)
    {
      if (this.state == AiControll.States.Freeze)
      {
        this.UnFroze();
        this.aniSpeed = this.aniSpeedNormal;
      }
      this.state = AiControll.States.RunAway;
      this.aiScript.Find(this.target);
      this.Move();
      UIAnimation.DoCall(this, new System.Action(this.RealDeath), 2f);
    }
    else
      base.BeginReSearch();
  }

  private void Ressurect()
  {
    this.Life = this.lifeMax;
    this.tag = "AiController";
    this.aniSpeed = this.aniSpeedNormal;
    this.enabled = this.collider.enabled = true;
    this.selfTransform.position = this.startPosition;
    // Switches back to the full-carry model, which matches reloaded being false.
    this.animations = this.fullAnimation;
    this.fullAnimation.gameObject.SetActive(true);
    this.emptyAnimation.gameObject.SetActive(false);
    this.BeginReSearch();
    this.TargetTesla();
    if (this.viewRenderers.Length > 0)
    {
      // Each renderer gets back only its shared material, dropping any others.
      for (int index = 0; index < this.viewRenderers.Length; ++index)
        this.viewRenderers[index].materials = new Material[1]
        {
          this.viewRenderers[index].sharedMaterial
        };
    }
    Debug.Log((object) "Ressurect");
  }

  public override float Life
  {
    get
    {
      return base.Life;
    }
    set
    {
      base.Life = value;
      Debug.Log((object) ("Life = " + (object) this.life + " val =" + (object) value));
    }
  }

  private void GoForAmmo()
  {
    // Cancels any still-pending Invoke on this unit before the two-second Death is scheduled.
    this.CancelInvoke();
    this.aiScript.Find(this.startPosition);
    this.Move();
    this.Invoke("Death", 2f);
  }

  protected override void TakeCharge()
  {
  }
}
