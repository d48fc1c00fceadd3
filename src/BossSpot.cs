/*
 * Weak point of a boss that passes laser and lightning damage to its boss. Each hit subtracts the
 * same per-frame damage from the spot's own life and the boss's life, then CheckBoss reports the
 * hit to the boss. An activated spot takes multiplied damage, and when its small life pool runs
 * out it tells the boss it was hit and switches back off. SetBoss must run first, since every hit
 * reads the boss.
 */
using UnityEngine;

public class BossSpot : LifeParent, ILife, IChannelDamageTaker, ILaserTaker, setSettingsInterFace
{
    protected BossParent boss;

    protected bool activated;

    protected float multiplierDamage = 10f;
    /// <summary>
    /// Life given to the spot on Activate; setSettings overwrites it.
    /// </summary>
    protected float lifeDamageTake = 0.01f;


    public virtual void TakeLaser(ILaserDealer dealer)
    {
		// Damage per second, multiplied while activated; for example 2 with multiplier 10 gives
		// 20. It is scaled by frame time and skipped when the boss was already hit this frame.
		float d = boss.damageTakeFromLightningAndLaser * (activated ? multiplierDamage : 1f);
        if (!boss.IsHitThisFrame)
        {
			life -= d * XTime.DeltaTime;			
			boss.life -= d * XTime.DeltaTime;			
        }

        CheckBoss();

    }

    /// <summary>
    /// Multiplies the current value, so repeated calls compound.
    /// </summary>
    public void SetLifeDamageTakeScale(float scale)
    {
        lifeDamageTake *= scale;
           
    }

    /// <summary>
    /// Reads as 0 and ignores writes; damage uses the life field directly.
    /// </summary>
    public override float Life
    {
        get
        {
            return 0f;
        }
        set
        { }
    }
    public BossParent Boss
    {
        get { return boss; }
    }
    public override string ID
    {
        get
        {
            return "bossSpot";
		}
	}

	/// <summary>
	/// Stores the boss and loads the spot settings from the "BossSpot" block.
	/// </summary>
	public void SetBoss(BossParent setBoss)
	{
		boss = setBoss;
        setSettings(SettingsName);
	}

   

	public virtual void Activate()
	{
        activated = true;
        // With a lifeDamageTake of 0.01 and 20 damage per second, one 0.02 s frame removes 0.4 and
        // empties it at once.
        life = lifeDamageTake;
        
	}

    public virtual void Deactivate()
    {
        activated = false;
        life = 0;
    }

    public virtual void TakeChannelDamage(IChannelDamageDealer dealer)
    {
		float d = boss.damageTakeFromLightningAndLaser * (activated ? multiplierDamage : 1f);
		if (!boss.IsHitThisFrame)
        {
			life -= d * XTime.DeltaTime;			
			boss.life -= d * XTime.DeltaTime;			
            Debug.Log("Life = " + life + "  damage = " + d + "  delta =  "+  XTime.DeltaTime);
        }

        
        CheckBoss();
    }

    public void StopTakeChannelDamage(IChannelDamageDealer dealer, float channelTime)
    {
    }



    /// <summary>
    /// The boss always gets TakeSpotHit. Only while it is alive does an emptied spot end: an
    /// activated one calls BossHitted first, then it deactivates.
    /// </summary>
    protected virtual void CheckBoss()
    {
		if(!boss.CheckDeath())
        {
			boss.TakeSpotHit(activated);			
            if (life <= 0)
            {
                if (activated)
                {
                    BossHitted();                    
                }
                Deactivate();				
            }
        }
		else
		{
			boss.TakeSpotHit(activated);	
		}
    }


    public virtual  void BossHitted()
    {

        boss.Hitted();
        

    }

    public void setSettings(string name)
	{
        multiplierDamage = XMLTest.GetFloat(name, "spotMultiplier");
        lifeDamageTake = XMLTest.GetFloat(name, "spotLifeDamageTake");
	}

	public string SettingsName {
		get {
            return "BossSpot";
		}
	}
}
