/*
 * Fires the boss pulse projectile: ShootToTarget launches it from a point in front of backSlot and
 * schedules DoDamage for when it should reach the target. DoDamage hits the Tesla only if it lies
 * within range, always spawns splash damage and a sound, then hides the projectile and returns it
 * to backSlot for reuse, or destroys it if there is no slot.
 */
using System;
using UnityEngine;

public class BossCyborgPulse : UnitBlasterWeapon
{
    public AudioClip clip;
    public float range = 50f;
    public float TimeFly { get { return this.time; } }
    public override void ShootToTarget(UnityEngine.Vector3 trgt)
    {
        this.selfTransform.position = this.backSlot.TransformPoint(0.0f, 0.0f, 55f);
        this.gameObject.SetActive(true);
        this.ready = true;
        this.selfTransform.parent = (Transform)null;
        this.target = trgt;
        this.selfTransform.LookAt(this.target);
        // Flight time uses only the z distance; for example, target z 100, launch z 40 and speed
        // 20 give 60 / 20 = 3 seconds.
        this.time = Mathf.Abs(this.target.z - this.selfTransform.position.z) / this.speed;
        UIAnimation.DoCall((MonoBehaviour)this, new Action(this.DoDamage), this.time);
    }
    public override void DoDamage()
    {
        // Height is ignored here, since only the x and z positions are compared against range.
        if ((double)Vector2.Distance(new Vector2(this.selfTransform.position.x, this.selfTransform.position.z), new Vector2(TeslaScript.instance.transform.position.x, TeslaScript.instance.transform.position.z)) < (double)this.range)
        {
            if (this.taker == null)
                this.taker = AiControll.FindTesla(this.selfTransform.position.x);
            if (this.taker != null)
                this.MakeDamage(this.taker);
        }
        SplashDamage splash = ((GameObject)UnityEngine.Object.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.NeedMark = false;
        splash.DoDamage(this.damage, this.range, this.selfTransform.position);
        SoundTW.CreateSound(this.clip, false, this.clip.length);
        this.ready = false;
        this.gameObject.SetActive(false);
        if (this.backSlot != null)
        {
            this.selfTransform.position = this.backSlot.position;
            this.selfTransform.parent = this.backSlot;
        }
        else
            UnityEngine.Object.Destroy(this.gameObject);
    }
}
