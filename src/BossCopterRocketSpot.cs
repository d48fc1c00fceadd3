/*
 * Rocket-mounted boss weak spot: laser and channel damage wear down its life, and when that runs
 * out it may hurt the boss and then detonates the rocket on the same object.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class BossCopterRocketSpot : BossSpot
{
    public GameObject explosionView;

    public override void TakeLaser(ILaserDealer dealer)
    {
        // The damage rate is per second, scaled by XTime.DeltaTime, and multiplied while the spot
        // is activated. For example, 10 × 3 × 0.02 takes 0.6 life in one step.
        float taken = boss.damageTakeFromLightningAndLaser * (activated ? multiplierDamage : 1);
        life -= taken*XTime.DeltaTime;
        CheckBoss();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }

    public override void TakeChannelDamage(IChannelDamageDealer dealer)
    {
        Debug.Log("Take overr"+dealer);
        float taken = boss.damageTakeFromLightningAndLaser * (activated ? multiplierDamage : 1);
        life -= taken*XTime.DeltaTime;
        CheckBoss();
    }

    protected override void CheckBoss()
    {
        Debug.Log("Was Here ="+life+"  activate = "+activated);
        // Runs only while the boss is still alive and this spot's life is used up.
        if (!boss.CheckDeath() && life <= 0f)
        {
            Debug.Log("Activated = "+activated+"  life = "+life);
            // The boss loses lifeDamageTake only if the spot was activated when it broke.
            if (activated)
            {
                boss.life -= lifeDamageTake;
                boss.TakeSpotHit(activated);
                boss.Hitted();
            }
            boss.CheckDeath();
            if (explosionView != null)
            {

                Instantiate(explosionView, transform.position, Quaternion.identity);

            }
            Debug.Log("Activated = " + activated + "  life = " + life);
            Deactivate();
            // Requires a BossCopterRocket component on this GameObject.
            GetComponent<BossCopterRocket>().Explosion();
            Debug.Log("AExplosion");
        }
    }
}
