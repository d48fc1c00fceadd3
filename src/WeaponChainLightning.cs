/*
 * Chain lightning weapon. While the main beam fires, Updating adds to a shared static energy pool,
 * split across the active beams. Once the pool reaches needEnergyToSpawn, DoDamage spawns a bolt
 * copy of this object aimed at the nearest eligible unit. Each bolt carries one fewer remaining
 * jump, extra damage and a short lifetime, and when it self-destructs it tries to jump again.
 * OnDestroy ends channel damage on the taker; for the main beam only, it also updates the beam
 * count, sounds, effects and miss accounting.
 */
using UnityEngine;

public class WeaponChainLightning : WeaponLightning
{
    /// <summary>
    /// Static, so a single setSettings call changes the threshold for every instance.
    /// </summary>
    public static float needEnergyToSpawn = 10;

    /// <summary>
    /// Energy pooled across all beams; reset to zero when a bolt spawns.
    /// </summary>
    public static float energySpawn;
    public static float boltDamageAdd;

    public bool IsBolt;
    public int bolts = 3;
    public GameObject boltHitEffectPrefab;

    private float range = 500;

    public override void setSettings(string name)
    {
        base.setSettings(name);
        needEnergyToSpawn = XMLTest.GetFloat(name, "EnergyNeed");
        boltDamageAdd = XMLTest.GetFloat(name, "BoltDamageKoef");
        bolts = XMLTest.GetInt(name, "Bolts");
        range = XMLTest.GetFloat( name, "BoltRange" );
    }

    /// <summary>
    /// Bolts are not counted in LightningCount, so the energy split and the decrement in OnDestroy
    /// cover main beams only.
    /// </summary>
    public override void AddToTouchTracker()
    {
        if (!IsBolt)
        {
            TeslaScript.instance.LightningCount++;
        }
    }

    void Start()
    {
        if (!IsBolt)
        {
            if (SoundTW.Enable)
            {
                audioSource = SoundTW.CreateSound(audioClips[0], false);
                audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
                audioSource.SetVolume(0.3f);

                startFireSource = SoundTW.CreateSound(audioClips[7], false);
                startFireSource.SetVolume(0.7f);
            }
        }
    }

    public override void Updating()
    {
        if (!IsBolt)
        {
            base.Updating();
            if (TeslaScript.instance.LightningCount > 0)
            {
                // Dividing by LightningCount keeps the pooled rate the same however many beams are
                // active; for example, energyCost 5 with two beams adds 2.5 per second from each,
                // 5 in total.
                energySpawn += energyCost * XTime.DeltaTime / TeslaScript.instance.LightningCount;
            } 
        }
    }

    public override void ShootToTarget(Vector3 trgt)
    {
        base.ShootToTarget(trgt);
    }

    public override void DoDamage()
    {
        base.DoDamage();
        if (energySpawn >= needEnergyToSpawn)
        {
            if (SpawnBolt())
            {
                // Energy is kept when no target is found, so the next DoDamage tries again.
                energySpawn = 0;
            }
        }
    }

    bool SpawnBolt()
    {
        if (bolts > 0)
        {
            // A candidate must be on screen, visible, able to take channel damage, not yet
            // chained, and more than 10 but less than range from the current target point; the
            // closest one wins.
            float minDist = 10000;
            GameObject newTarget = null;

            foreach (GameObject aiGo in SceneTag.FindActiveAiController())
            {
                if (AiControll.IsSeeByMainCamera(aiGo.transform.position))
                {
                    AiControll aiControll = aiGo.GetComponent<AiControll>();
                    if (aiControll != null)
                    {
                        if (aiControll.IsVisible == false) continue;

                        if (aiControll is IChannelDamageTaker && aiControll is IChainHittable && !((IChainHittable)aiControll).HitByChain)
                        {
                            float dist = Vector3.Distance(target, aiGo.transform.position);
                            if (dist < range && dist > 10)
                            {
                                if (dist < minDist)
                                {
                                    minDist = dist;
                                    newTarget = aiGo;
                                }
                            }
                        }
                    }
                }

            }
            if (newTarget != null)
            {
               IChainHittable hit =  (IChainHittable) newTarget.GetComponent<LifeParent>();
               // Marking the unit first stops later jumps from picking it again.
               hit.HitByChain = true;

                // The copy is a clone of this object, so it keeps the current damage and settings;
                // it then gets one fewer bolt and IsBolt set.
                WeaponChainLightning newBolt =
                    ((GameObject)Instantiate(gameObject)).GetComponent<WeaponChainLightning>();
                newBolt.bolts = bolts - 1;
                newBolt.IsBolt = true;
                // For example, damage 10 with BoltDamageKoef 0.5 gives a bolt damage of 15, which
                // is taken from the unit's Life at once.
                newBolt.Damage = newBolt.Damage*(1f + boltDamageAdd);
                newTarget.GetComponent<LifeParent>().Life -= newBolt.Damage;
                
                AiControll aiController = newTarget.GetComponent<AiControll>();
                aiController.TakeChannelDamage(newBolt);
                // Channel damage is stopped after 0.5 only if the unit survived the hit.
                if (aiController.IsLive && aiController.state != AiControll.States.Dead)
                {
                    newTarget.GetComponent<AiControll>().StopTakeChannelDamage(newBolt, 0.5f);
                }
                
                newBolt.taker = aiController;
                
                newBolt.tag = "Untagged";
                newBolt.collider.enabled = false;

                Instantiate(boltHitEffectPrefab, newTarget.transform.position + new Vector3(0, 5, 0), boltHitEffectPrefab.transform.rotation);
                newBolt.countOfLightnings = 1;
                newBolt.SetCountOfLightnings(1);
                newBolt.gameObject.transform.position = target;
                newBolt.ShootToTarget(newTarget.transform.position);
                newBolt.stTime = Time.time;
                // The lifetime is scaled by timeScale; SelfDestroy then tries the next jump from
                // this bolt until bolts reaches zero.
                newBolt.Invoke("SelfDestroy",0.2f * Time.timeScale );

                SoundTW.CreateSound(audioClips[5], false, audioClips[5].length);
                return true;
            }
        }
        return false;
    }

     void SelfDestroy()
    {
        SpawnBolt();
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (taker != null)
        {
            if (taker.IsLive)
            {
                if (Time.timeScale > 0)
                {
                    // The scaled time since stTime is divided by timeScale; when timeScale is
                    // zero, 1 is passed instead so there is no division by zero.
                    StopChannelDamage(taker, (Time.time - stTime)/Time.timeScale);
                }
                else
                {
                    StopChannelDamage(taker, 1);
                }
            }
            if (!IsBolt)
                SoundTW.CreateSound(audioClips[4], false, audioClips[4].length);
        }

        if(!IsBolt)
        {
            TeslaScript.instance.LightningCount--;
            if (SoundTW.Enable)
            {
                if (audioSource != null)  audioSource.PlayAndDestroy( audioClips[2], audioClips[2].length );
                if (startFireSource != null) startFireSource.Destroy();
                SoundTW.CreateSound(  audioClips[6], false, audioClips[6].length);
            }
            if (effectCreate)
            {
                effect.LeftToShow(0.1f);
            }

            // Unless a hit event has already been sent, the beam counts as a miss for accuracy.
            if (!isHitSendEvent)
            {
                isHitSendEvent = true;
                Level.instance.AddHit(false);
                StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 0);
            }
        }
    }

    protected override void OnHit(GameObject go)
    {
        // Bolts skip hit handling; the main beam's direct target is marked as chained so bolts
        // cannot jump back to it.
        if (!IsBolt)
        {
            base.OnHit(go);
            if (go.GetComponent<AiControll>() is IChainHittable)
            {
                IChainHittable hit = go.GetComponent<AiControll>();
                hit.HitByChain = true;
            }
        }
    }

}
