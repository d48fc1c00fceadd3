/*
 * Lightning beam that either only shows an effect or, once bound to an AI unit, drains that unit's
 * life every frame. SetAi switches on weapon mode and keeps the unit as its channel-damage taker;
 * if the unit cannot take channel damage, the beam is destroyed. SetView keeps the beam as a pure
 * effect. In weapon mode, Update calls DoDamage, which re-aims the beam at the unit and applies
 * damage. On a kill it reports achievement and task events and destroys the beam.
 */
using UnityEngine;

public class ElectrowallLightning : LightningView, IDamage, IChannelDamageDealer
{
  public AiControll targetAi;
  private IChannelDamageTaker taker;
  private bool weapon;

  public Vector3 Position
  {
    get
    {
      return this.transform.position;
    }
  }

  public float ChannelTime
  {
    get
    {
      return 1f;
    }
  }

  public void MakeChannelDamage(IChannelDamageTaker taker)
  {
    // Damage is a per-second rate scaled by frame time: Damage 30 at 0.02 s per frame removes 0.6
    // life.
    taker.Life -= XTime.DeltaTime * this.Damage;
    taker.TakeChannelDamage((IChannelDamageDealer) this);
  }

  public void StopChannelDamage(IChannelDamageTaker taker, float channelTime)
  {
  }

  public void SetAi(AiControll ai)
  {
    this.weapon = true;
    this.targetAi = ai;
    if (this.targetAi is IChannelDamageTaker)
      this.taker = (IChannelDamageTaker) this.targetAi;
    else
      Object.Destroy((Object) this.gameObject);
  }

  public void SetView()
  {
    this.weapon = false;
  }

  public void CreateSparks()
  {
    LightningSparksControl sparks = ((GameObject) Object.Instantiate((Object) WeaponChanger.CurrentSparks.gameObject)).GetComponent<LightningSparksControl>();
    // Reads targetAi's position, so targetAi must be set before this is called.
    sparks.transform.position = this.targetAi.transform.position;
    sparks.transform.parent = this.transform;
    sparks.ShowHit(true);
  }

  public float Damage
  {
    get
    {
      return this.damage;
    }
    set
    {
      this.damage = value;
    }
  }

  private void Update()
  {
    if (!this.weapon)
      return;
    this.DoDamage();
  }

  public override void ShootToTarget(Vector3 trgt)
  {
    base.ShootToTarget(trgt);
  }

  public override void DoDamage()
  {
    if ((Object) this.targetAi != (Object) null)
    {
      if ((Object) this.targetAi.gameObject != (Object) null)
        this.ShootToTarget(this.targetAi.transform.position);
    }
    else
    {
      Object.Destroy((Object) this.gameObject);
      return;
    }
    if (this.taker == null || !((Object) ((MonoBehaviour) this.taker).gameObject != (Object) null))
      return;
    // The ID is read before the damage is applied so the kill events can report it.
    string id = this.taker.ID;
    this.MakeChannelDamage(this.taker);
    if ((double) this.taker.Life > 0.0)
      return;
    AchievmentMain.SendEvent(AchievmentMain.AchievementID.GrandShocker, (object) 1);
    StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, (object) this.special.specialName);
    StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { this.special.specialName, id });
    Object.Destroy((Object) this.gameObject);
  }
}
