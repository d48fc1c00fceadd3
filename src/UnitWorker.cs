/*
 * Builder unit for a pillbox. It spawns at the nearest z border, walks to an assigned slot on the
 * pillbox and loops build animations, each of which adds build work. SetPillBox must run before
 * use; it sets the pillbox, slot, spawn point and CurrentScale. Before RunAway, a death hides the
 * unit, tells the pillbox a worker died and schedules Ressurect, which sends it back to its slot.
 * After RunAway, it flees along z and is destroyed two seconds later.
 */
using UnityEngine;

public class UnitWorker : UnitVandal
{
  public PillBoxParent pillbox;
  public Transform slot;
  public Vector3 startPosition;
  private GameObject fire;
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

  public void SetPillBox(PillBoxParent pill, Transform sl)
  {
    this.pillbox = pill;
    this.slot = sl;
    this.startPosition = new Vector3(this.pillbox.transform.position.x, this.heightSpawn * this.pillbox.transform.localScale.y, (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMax - this.pillbox.transform.position.z) < (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMin - this.pillbox.transform.position.z) ? Level.instance.PlayingBorderLevel.zMax : Level.instance.PlayingBorderLevel.zMin);
    this.selfTransform.position = this.startPosition;
    this.Load();
    this.aiScript.layerCheck = CommonResources.instance.pillboxWorkers;
    // Combines the pillbox scale with this unit's x scale: pillbox (2, 2, 2) with own scale 1.5
    // gives (3, 3, 3).
    this.scalePillbox = this.pillbox.transform.localScale * this.selfTransform.localScale.x;
    this.callHelper = true;
    this.aniSpeed = this.aniSpeedNormal;
  }

  public override void setSettings(string settingsName)
  {
    base.setSettings(settingsName);
    this.aniSpeedNormal = this.aniSpeed;
  }

  public override void TargetTesla()
  {
    // Targets the assigned slot rather than the pillbox's own position.
    this.target = this.slot.position;
    this.aiScript.Find(this.target);
  }

  protected override void AttackAni()
  {
    // Integer Range excludes the upper bound, so this picks attack1 or attack2.
    int attackVariant = UnityEngine.Random.Range(1, 3);
    this.animations["attack" + (object) attackVariant].speed = this.aniSpeed;
    // aniTime is the clip length over play speed: a 2 s clip at speed 1.25 gives 1.6 s.
    this.aniTime = this.animations["attack" + (object) attackVariant].length / this.aniSpeed;
    this.animations.CrossFade("attack" + (object) attackVariant);
    // Build fires when the clip ends, and AttackAni repeats after a further waitBeforeAttacks,
    // looping until CancelInvoke.
    this.Invoke("Build", this.aniTime);
    this.Invoke("AttackAni", this.aniTime + this.waitBeforeAttacks);
  }

  private void Build()
  {
    // Passes the last clip's duration to BuildIt.
    this.pillbox.BuildIt(this.aniTime);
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
      // Moved 1000 units backward along its facing and hidden, so Ressurect can reuse the object.
      this.selfTransform.position = this.selfTransform.TransformPoint(0.0f, 0.0f, -1000f);
      this.animations.gameObject.SetActive(false);
      this.aiScript.Stop();
      this.Invoke("Ressurect", this.pillbox.ressurcetTime);
      this.tag = "Untagged";
      if ((Object) this.fire != (Object) null)
        Object.Destroy((Object) this.fire);
      if ((Object) this.ice != (Object) null)
      {
        this.aniSpeed = 2f;
        this.enabled = true;
        this.IsVisible = true;
        Object.Destroy((Object) this.ice);
      }
      // Notifies the pillbox each time a worker is taken out, before the state becomes Dead.
      this.pillbox.WorkerDie();
      this.state = AiControll.States.Dead;
    }
  }

  public override void Move()
  {
    // Does not call base.Move; it only sets the run clip, the speed and the hitByChain flag.
    this.animations["run"].speed = this.aniSpeed;
    this.animations.CrossFade("run");
    this.CurrentSpeed = this.speed;
    this.hitByChain = false;
  }

  public override void StandUp()
  {
    if (this.needStandUp)
    {
      this.state = AiControll.States.Idle;
      string name = "standUp" + this.fallType.ToString() + "1";
      this.animations[name].speed = this.aniSpeed;
      // Waits clip length over speed, so a 1.5 s clip at speed 1.5 gives 1 s before BeginReSearch.
      this.aniTime = this.animations[name].length / this.aniSpeed;
      this.animations.CrossFade(name);
      this.Invoke("BeginReSearch", this.aniTime);
    }
    else
      this.BeginReSearch();
  }

  public void RunAway()
  {
    Debug.Log((object) ("Runaway = " + (object) this.runAway));
    // Drops pending Invoke calls, including the build loop and any scheduled Ressurect.
    this.CancelInvoke();
    if (this.state == AiControll.States.Freeze)
    {
      this.UnFroze();
      this.aniSpeed = this.aniSpeedNormal;
    }
    // Flees to z +100000 when at or below the Tesla's z, otherwise to -100000.
    this.target = (double) this.selfTransform.position.z <= (double) TeslaScript.instance.transform.position.z ? new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, 100000f) : new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, -100000f);
    // With runAway at -1, Death defers to the base class and BeginReSearch keeps fleeing.
    this.runAway = -1;
    this.aiScript.Find(this.target);
    this.state = AiControll.States.RunAway;
    this.Move();
    UIAnimation.DoCall(this, new System.Action(this.RealDeath), 2f);
  }

  protected override void BeginReSearch()
  {
    Debug.Log((object) ("BeginResearch  runaway = " + (object) this.runAway));
    // Only runAway below zero means fleeing; any other value uses the base search.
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

  private void RealDeath()
  {
    Debug.Log((object) "RealDeat = ");
    // Returns if the object has already been destroyed.
    if (!(bool) (Object) this.gameObject)
      return;
    Debug.Log((object) ("RealDeat = " + (object) this.gameObject));
    Object.Destroy((Object) this.gameObject);
  }

  private void Ressurect()
  {
    Debug.Log((object) "Ressurect");
    this.Life = this.lifeMax;
    this.aniSpeed = this.aniSpeedNormal;
    this.tag = "AiController";
    this.selfTransform.position = this.startPosition;
    this.enabled = this.collider.enabled = true;
    this.animations.gameObject.SetActive(true);
    this.BeginReSearch();
    this.TargetTesla();
    // Resets each renderer to a single material, its shared one, dropping any others.
    if (this.viewRenderers.Length <= 0)
      return;
    for (int index = 0; index < this.viewRenderers.Length; ++index)
      this.viewRenderers[index].materials = new Material[1]
      {
        this.viewRenderers[index].sharedMaterial
      };
  }

  protected override void Ignite()
  {
    Debug.Log((object) "Ignite");
    // Ignored while running away; Ignite itself sets that state, so a burning worker is not
    // ignited twice.
    if (this.state == AiControll.States.RunAway)
      return;
    this.CancelInvoke();
    this.animations["runFire"].speed = this.aniSpeed + 0.3f;
    this.animations.Play("runFire");
    this.fire = (GameObject) Object.Instantiate((Object) CommonResources.instance.fire);
    this.fire.transform.position = this.selfTransform.position;
    // Widescreen uses scaleIphone minus 0.2; other screens use scaleIpad.
    this.fire.GetComponent<ParticleScale>().particleScale = !TextureSelector.IsWideScreen ? this.scaleIpad : this.scaleIphone - 0.2f;
    this.fire.transform.parent = this.selfTransform;
    this.state = AiControll.States.RunAway;
    this.tag = "Untagged";
    // Burning workers move at half speed toward a point 1000 units behind them and die one second
    // later.
    this.CurrentSpeed = this.speed * 0.5f;
    this.aiScript.Find(this.selfTransform.TransformPoint(0.0f, 0.0f, -1000f));
    this.Invoke("Death", 1f);
  }
}
