/*
 * Pulse pillbox that plays all its build stages as clips on the first view. In combat it fires a
 * PillBoxPulseWeapon straight along z toward the Tesla, at most once per freqAttack seconds and
 * only while no shot is in flight.
 */
using UnityEngine;

public class PillBoxPulse : PillBoxParent
{
    public PillBoxPulseWeapon weapon;
    public float freqAttack;
    public Transform slot;
    public GunFire shotEffect;
    public FlashSpot flashSpot;

    private Animation pulseAnimation;
    private bool ready = true;
    

    public override void Load()
    {
        // base.Load has to run first because it applies the difficulty scaling, so the weapon
        // receives the scaled damage.
        base.Load();
        weapon.parent = this;
        weapon.gameObject.SetActive(false);
        weapon.Damage = damage;

        shotEffect.OneShot = true;
        flashSpot.SetVisible(false);

        pulseAnimation = views[0].GetComponent<Animation>();
    }

    public override void StartViewBuild()
    {
        base.StartViewBuild();
        pulseAnimation.Play("build1");
    }

    /// <summary>
    /// Does not call base, so views 1 and 2 stay hidden and every stage plays on views[0].
    /// </summary>
    public override void ChangeViewBuild()
    {
        pulseAnimation.Play("build2");
    }

    public override void EndViewBuild()
    {
        pulseAnimation.Play("build3");
    }

    public override void OnAttacking()
    {
        if (ammo > 0 && !weapon.IsReady && ready)
        {
            Attack();
        }
        base.OnAttacking();
    }

    void Attack()
    {
        ammo--;
        weapon.taker = tesla;
        weapon.transform.position = slot.position;
        weapon.ShootToTarget(new Vector3(selfTransform.position.x, slot.position.y, TeslaScript.instance.transform.position.z));
        weapon.audioClips = new AudioClip[1];
        
        // Clip 2 becomes the weapon's impact sound, and clip 1 plays as the shot.
        weapon.audioClips[0] = audioClips[2];
        
        flashSpot.Show(new Color(1,0.5f,1));
        // The ready flag is cleared here and restored by SetReady after freqAttack seconds, which
        // limits the fire rate.
        ready = false;
        Invoke("SetReady", freqAttack);
        shotEffect.Begin();
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
      
    }
    void SetReady()
    {
        ready = true;
    }
}
