/*
 * Pillbox crew unit that spawns at the play-area z border nearest its pillbox and walks to it. On
 * its attack it hands over a pilot model, which the pillbox seats four seconds later. SetPillBox
 * must run first: it sets the spawn point, loads the unit, and scales attack reach and
 * CurrentScale from the pillbox. Until RunAway is called, a death only hides the unit and
 * schedules Ressurect after the pillbox's delay. After RunAway, the unit flees along z, Death
 * defers to the base class, and the object is destroyed two seconds later.
 */
using UnityEngine;

public class UnitPilot : UnitVandal
{
  public PillBoxParent pillbox;
  public Vector3 startPosition;
  private GameObject fire;
  public GameObject pilot;
  private GameObject ragdollTemp;
  private Vector3 scalePillbox;
  [HideInInspector]
  public float aniSpeedNormal;

  public override GameObject RagDoll
  {
    get
    {
      // Created once on first access, parented to this unit and given the prefab's own local
      // scale; later reads return the same instance.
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

  public override void setSettings(string settingsName)
  {
    base.setSettings(settingsName);
    // Saves the configured animation speed so that unfreezing and resurrection can restore it.
    this.aniSpeedNormal = this.aniSpeed;
  }

  public void SetPillBox(PillBoxParent pill)
  {
    this.gameObject.SetActive(true);
    this.pillbox = pill;
    // x follows the pillbox and y is heightSpawn times the pillbox's y scale. z is whichever
    // border is nearer: pillbox z 20 with zMin -50 and zMax 40 compares 20 with 70, so zMax 40; a
    // tie picks zMin.
    this.startPosition = new Vector3(this.pillbox.transform.position.x, this.heightSpawn * this.pillbox.transform.localScale.y, (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMax - this.pillbox.transform.position.z) < (double) Mathf.Abs(Level.instance.PlayingBorderLevel.zMin - this.pillbox.transform.position.z) ? Level.instance.PlayingBorderLevel.zMax : Level.instance.PlayingBorderLevel.zMin);
    this.selfTransform.position = this.startPosition;
    this.Load();
    this.aiScript.layerCheck = CommonResources.instance.pillboxWorkers;
    // Grows reach with the combined x scale: distanceAttack 2, pillbox scale 3 and own scale 1
    // give 2 + (3 - 1) * 2 * 0.5 = 4. The current value is scaled each time SetPillBox runs.
    this.distanceAttack = ((float) ((double) this.pillbox.transform.localScale.x * (double) this.selfTransform.localScale.x - 1.0) * this.distanceAttack * 0.5f) + this.distanceAttack;
    this.scalePillbox = this.pillbox.transform.localScale;
    this.callHelper = true;
    this.aniSpeed = this.aniSpeedNormal;
  }

  public override void TargetTesla()
  {
    this.target = this.pillbox.transform.position;
    this.aiScript.Find(this.target);
  }

  public override void Load()
  {
    base.Load();
    this.pilot.gameObject.SetActive(false);
  }

  protected override void AttackAni()
  {
    this.tag = "Untagged";
    this.animations.gameObject.SetActive(false);
    this.pilot.transform.parent = (Transform) null;
    this.pilot.transform.position = this.transform.TransformPoint(0.0f, 5f, 0.0f);
    this.pilot.gameObject.SetActive(true);
    this.pilot.gameObject.transform.parent = this.pillbox.transform;
    // Destroy is deferred to the end of the frame and the invoke below runs on the pillbox, so the
    // handover still completes.
    Object.Destroy((Object) this.gameObject);
    this.pillbox.Invoke("PilotSit", 4f);
    Debug.Log((object) "Invoke Pilot");
  }

  public override void Move()
  {
    base.Move();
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
      // Waits the clip length divided by play speed: a 1.5 s clip at speed 1.5 gives 1 s before
      // BeginReSearch.
      this.aniTime = this.animations[name].length / this.aniSpeed;
      this.animations.CrossFade(name);
      this.Invoke("BeginReSearch", this.aniTime);
    }
    else
      this.BeginReSearch();
  }

  public void RunAway()
  {
    // Drops pending Invoke calls such as a scheduled Ressurect or Death.
    this.CancelInvoke();
    if (this.state == AiControll.States.Freeze)
    {
      this.UnFroze();
      this.aniSpeed = this.aniSpeedNormal;
    }
    // Flees to z +100000 when at or below the Tesla's z, otherwise to -100000, keeping x and y.
    this.target = (double) this.selfTransform.position.z <= (double) TeslaScript.instance.transform.position.z ? new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, 100000f) : new Vector3(this.selfTransform.position.x, this.selfTransform.position.y, -100000f);
    // With runAway at -1, Death defers to the base class and BeginReSearch keeps fleeing instead
    // of searching again.
    this.runAway = -1;
    this.aiScript.Find(this.target);
    this.state = AiControll.States.RunAway;
    this.Move();
    UIAnimation.DoCall(this, new System.Action(this.RealDeath), 2f);
  }

  private void RealDeath()
  {
    if (!(bool) (Object) this.gameObject)
      return;
    Object.Destroy((Object) this.gameObject);
  }

  private void Ressurect()
  {
    this.Life = this.lifeMax;
    this.aniSpeed = this.aniSpeedNormal;
    this.tag = "AiController";
    this.enabled = this.collider.enabled = true;
    this.selfTransform.position = this.startPosition;
    this.animations.gameObject.SetActive(true);
    this.BeginReSearch();
    this.TargetTesla();
    if (this.viewRenderers.Length <= 0)
      return;
    // Each renderer gets a one-element array holding only its shared material, dropping any
    // others.
    for (int index = 0; index < this.viewRenderers.Length; ++index)
      this.viewRenderers[index].materials = new Material[1]
      {
        this.viewRenderers[index].sharedMaterial
      };
  }

  protected override void BeginReSearch()
  {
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

  protected override void Ignite()
  {
    // Ignored while running away; Ignite itself sets that state, so a burning unit is not ignited
    // twice.
    if (this.state == AiControll.States.RunAway)
      return;
    this.CancelInvoke();
    this.animations["runFire"].speed = this.aniSpeed + 0.3f;
    this.animations.Play("runFire");
    this.fire = (GameObject) Object.Instantiate((Object) CommonResources.instance.fire);
    this.fire.transform.position = this.selfTransform.position;
    this.fire.GetComponent<ParticleScale>().particleScale = !TextureSelector.IsWideScreen ? this.scaleIpad : this.scaleIphone - 0.2f;
    this.fire.transform.parent = this.selfTransform;
    this.state = AiControll.States.RunAway;
    this.tag = "Untagged";
    this.CurrentSpeed = this.speed * 0.5f;
    // Heads at half speed for a point 1000 units behind itself and dies one second later.
    this.aiScript.Find(this.selfTransform.TransformPoint(0.0f, 0.0f, -1000f));
    this.Invoke("Death", 1f);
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
      // Hides the unit by moving it 1000 units backward along its facing and disabling its model,
      // so Ressurect can reuse the object.
      this.selfTransform.position = this.selfTransform.TransformPoint(0.0f, 0.0f, -1000f);
      this.animations.gameObject.SetActive(false);
      this.aiScript.Stop();
      this.Invoke("Ressurect", this.pillbox.ressurcetTime);
      this.tag = "Untagged";
      if ((Object) this.fire != (Object) null)
        Object.Destroy((Object) this.fire);
      if (!((Object) this.ice != (Object) null))
        return;
      this.aniSpeed = 2f;
      this.enabled = true;
      this.IsVisible = true;
      Object.Destroy((Object) this.ice);
    }
  }
}
