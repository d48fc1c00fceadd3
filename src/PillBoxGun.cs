/*
 * Runs a turret that shoots through a SniperControl. Load turns the sniper off, registers DoDamage
 * as its hit callback and sets an aim point on this turret's x. OnAttacking fires a bullet while
 * ammo is not negative, and the canShoot flag limits it to one shot per delay seconds. Each hit
 * then spends one ammo and damages a live tesla target.
 */
using UnityEngine;

public class PillBoxGun : PillBoxParent 
{
    public SniperControl sniper;
    Animation gunAnimation;
	bool canShoot = true;
	public float delay = .5f;
	public override void Load()
	{
		base.Load();
        sniper.Enable(false);
        sniper.SetCallback(DoDamage);
        sniper.SetShootAt(new Vector3(selfTransform.position.x, sniper.transform.position.y, TeslaScript.GetZWallForAxeX(selfTransform.position.x)));
        gunAnimation = views[0].animation;
	}

	public override void OnAttacking()
	{
		if (ammo >= 0f) 
		{
			if(canShoot)
			{
                sniper.Enable(true);
                sniper.ShootBullet(new Vector3(selfTransform.position.x, sniper.transform.position.y, TeslaScript.instance.transform.position.z));
                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.AudioVolume);
                // canShoot is set back to true only by this delayed call, so rapid OnAttacking
                // calls in between do nothing.
                UIAnimation.DoCall(this, () => { canShoot = true; }, delay);	
				canShoot = false;
			}
		}
        else
        {
            sniper.Enable(false);
        }
		base.OnAttacking();
	}

	public override void StartViewBuild ()
	{
		base.StartViewBuild ();
		gunAnimation.Play("build1");
	}

	public override void ChangeViewBuild ()
	{
		gunAnimation.Play("build2");
	}

	public override void EndViewBuild ()
	{
		gunAnimation.Play("build3");
	}
	void DoDamage()
	{
		// A dead target is replaced with whatever AiControll finds near this turret's x, and
		// damage is applied only if that one is alive.
		if(!tesla.IsLive)
		{
			tesla = AiControll.FindTesla(selfTransform.position.x);
		
		}
		if(tesla.IsLive)
		{
			MakeDamage(tesla);
		}
	
	}
	public override void MakeDamage (IDamageTaker taker)
	{
		ammo--;
		taker.Life -= Damage;
		taker.TakeDamage(this);
	
	}
}
