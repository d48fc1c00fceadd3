/*
 * A lightning bolt that locks onto one AI unit and kills it. SetAi moves the bolt to the Tesla's
 * lightning source, freezes the unit, and stores it as the damage taker. Update keeps aiming at
 * the unit every frame and removes the bolt once the target is gone. DoDamage reports the special
 * kill, sets the unit's life to zero, and destroys the bolt.
 */
using UnityEngine;

public class TeslaStormLightning : LightningView, IDamage, IDamageDealer
{
    public AiControll targetAi;
    IDamageTaker taker;

    public void MakeDamage(IDamageTaker taker)
    {
        // Life is set to zero rather than reduced, so the hit is lethal whatever Damage holds.
        taker.Life = 0;
        taker.TakeDamage(this);
    }

    public Vector3 Position
    {
        get { return transform.position; }
    }

    public float Damage
    {
        get
        {
            return damage;
        }
        set
        {
            damage = value;
        }
    }

    public void SetAi(AiControll ai)
    {
        targetAi = ai;
        selfTransform.position = TeslaScript.instance.lightningSource.position;

        // Cancelling invokes, stopping the unit and setting its animation speed to zero leave it
        // frozen while the bolt holds it; its collider is also disabled.
        targetAi.CancelInvoke();
        targetAi.Stop();
        targetAi.AniSpeed = 0;
        ai.collider.enabled = false;

        if (targetAi is IDamageTaker)
        {
            taker = targetAi;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void CreateSparks()
    {
        LightningSparksControl control = ((GameObject)Instantiate(WeaponChanger.CurrentSparks.gameObject)).GetComponent<LightningSparksControl>();
        control.transform.position = targetAi.transform.position;
        control.transform.parent = transform;
        control.ShowHit(true);
    }

    void Update()
    {
        if (targetAi != null)
        {
            if (targetAi.gameObject != null)
            {
                ShootToTarget(targetAi.transform.position);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public override void DoDamage()
    {
        if (taker.IsLive && (MonoBehaviour)taker != null && ((MonoBehaviour)taker).gameObject != null)
        {
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, special.specialName);
            StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { special.specialName, targetAi.unitName });

            MakeDamage(taker);
            Destroy(gameObject);
        }
    }
}
