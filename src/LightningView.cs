/*
 * Beam that faces its target and refreshes its lightning line to reach it.
 */
using UnityEngine;

public class LightningView : SpecialDamageParent
{
  public LightningNew ln;

  public override void ShootToTarget(Vector3 trgt)
  {
    this.target = trgt;
    this.selfTransform.LookAt(this.target);
    this.ln.Refresh(this.target);
  }
}
