using UnityEngine;
using System.Collections.Generic;
#if Settings
using ConfigData;
#endif

public class WeaponLightning : WeaponTeslaParent, IDamage, IChannelDamageDealer {
    public float energyCost = 1;
    public int countOfLightnings = 1;

    protected IChannelDamageTaker taker;
    protected float stTime;

    //Views
    public LightningNew lightningView;

    public Material lightMaterial;
    protected Material prevMaterial;
    protected bool destroySelf;
    protected LightningSparksControl effect;
    protected bool effectCreate = false;

    protected AudioSourceTW startFireSource;

    public int currentLightnings;
    protected bool viewsCreate = false;
    protected bool isHitSendEvent = false;

    public List<LightningNew> views;

    protected bool hitBoss = false;

    public IDamageUpgrade upgrade;
    #region Methods

    public float ChannelTime {
        get { return (Time.timeScale > 0) ? (Time.time - stTime) / Time.timeScale : 1f; }
    }
    public Vector3 Position {
        get { return transform.position; }
    }

    public int GetUpgradeLevel {
        get { return (upgrade != null) ? upgrade.level : 1; }
    }

    #endregion
    #region Interfaces
    public float Damage {
        get { return damage; }
        set { damage = value; }
    }
    #endregion

    public override void AddToTouchTracker() {
        base.AddToTouchTracker();
        TeslaScript.instance.LightningCount++;
    }

    private void Start() {
        if (SoundTW.Enable) {
            audioSource = SoundTW.CreateSound(audioClips[0], false);
            audioSource.PlayNew(audioClips[1], true, audioClips[0].length);
            audioSource.SetVolume(0.3f);
            startFireSource = SoundTW.CreateSound(audioClips[5], false);
            startFireSource.SetVolume(0.7f);
        }
    }

    public void SetCountOfLightnings(int setCount) {
        if (setCount < currentLightnings && setCount >= 1) {
            currentLightnings = setCount;
            int a = views.Count - (setCount - 1);
            int b = views.Count;
            if (a > b) {
                return;
            }
            for (int i = 0; i < a; i++) {
                Destroy(views[b - 1 - i].gameObject);
                views.RemoveAt(b - 1 - i);
            }
        } else if (setCount > currentLightnings && setCount <= 3) {
            currentLightnings = setCount;
            int countToAdd = setCount - 1 - views.Count;
            if (countToAdd <= 0) {
                return;
            }
            for (int i = 0; i < countToAdd; i++) {
                GameObject lS;
                lS = (GameObject)Instantiate(lightningView.gameObject);
                lS.transform.position = lightningView.transform.position;
                lS.transform.parent = transform;
                lS.transform.rotation = lightningView.transform.rotation;

                views.Add(lS.GetComponent<LightningNew>());
            }
        }
    }

    public override void ShootToTarget(Vector3 trgt) {
        if (!viewsCreate) {
            views = new List<LightningNew>();
            currentLightnings = (int)((float)countOfLightnings / (TeslaScript.instance.LightningCount + 1));
            if (countOfLightnings > 1) {
                for (int i = 1; i < currentLightnings; i++) {
                    GameObject lS;
                    lS = (GameObject)Instantiate(lightningView.gameObject);
                    lS.transform.position = lightningView.transform.position;
                    lS.transform.parent = transform;
                    lS.transform.rotation = lightningView.transform.rotation;

                    views.Add(lS.GetComponent<LightningNew>());
                }
            }
            viewsCreate = true;
        }
            target = trgt;

            lightningView.Refresh(target);

            for (int i = 0; i < views.Count; i++) {
                views[i].Refresh(target);
            }

            if (effectCreate) {
                effect.gameObject.transform.position = target + new Vector3(0, 5f, 0);
            }

        selfTransform.LookAt(target);
        scoll.center = new Vector3(0f, 0f, Vector3.Distance(target, selfTransform.position));
    }

    public override void DoDamage() {
        if (taker != null && taker.IsLive) {
            MakeChannelDamage(taker);
            if (taker.Life <= 0) {
                taker = null;
                if (TeslaScript.instance.LightningCount > 1) {
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.Caesar, 1);
                }
            }
        }
    }

    //Interfaces
    #region Interfaces methods
    public void MakeChannelDamage(IChannelDamageTaker taker) {
        if (!hitBoss) {
            taker.Life -= Damage * XTime.DeltaTime / TeslaScript.instance.LightningCount;
        }
        taker.TakeChannelDamage(this);
    }

    public void StopChannelDamage(IChannelDamageTaker taker, float channelTime) {
        if (taker.Life > 0 && (MonoBehaviour)taker != null && ((MonoBehaviour)taker).gameObject != null) {
            taker.StopTakeChannelDamage(this, channelTime);
        }
        this.taker = null;
    }
    #endregion

    private void OnTriggerStay(Collider col) {
        if (col.CompareTag("AiController") || col.CompareTag("AiDefense") || col.CompareTag("Boss") ||
        col.CompareTag("AiControllerWounded")) {
            if (destroySelf) {
                destroySelf = false;
                CancelInvoke("DestroyMiss");
            }
            if (effectCreate) {
                if (!effect.IsHitted) {
                    effect.ShowHit(true);
                }
            } else {
                effect = ((GameObject)Instantiate(WeaponChanger.CurrentSparks.gameObject)).GetComponent<LightningSparksControl>();
                effect.gameObject.transform.position = target + new Vector3(0, 5f, 0);
                effectCreate = true;
                effect.ShowHit(true);
            }
            if (taker == null) {
                MonoBehaviour mb = col.GetComponent<MonoBehaviour>();
                if (mb is IChannelDamageTaker) {
                    taker = (IChannelDamageTaker)mb;
                    if (mb is BossParent || mb is BossSpot) {
                        hitBoss = true;
                    } else {
                        hitBoss = false;
                    }
                    OnHit(col.gameObject);
                }
            }
            DoDamage();
            if(!isHitSendEvent) {
                isHitSendEvent = true;
                Level.instance.AddHit(true);
                StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 1);
            }
        }
        if (taker == null && col.CompareTag("Ground") && !destroySelf) {
            destroySelf = true;
            if (!effectCreate) {
                effect = ((GameObject)Instantiate(WeaponChanger.CurrentSparks.gameObject)).GetComponent<LightningSparksControl>();
                effect.gameObject.transform.position = target + new Vector3(0, 5f, 0);
                effectCreate = true;
                effect.ShowHit(false);
            } else if (effect.IsHitted) {
                effect.ShowHit(false);
            }
            Invoke("DestroyMiss", 0.5f);
        }
    }
    private void DestroyMiss() {
        Destroy(gameObject);
    }
    protected virtual void OnHit(GameObject go) {
        stTime = Time.time;
    }

    private void OnTriggerExit(Collider col) {
        if (col.CompareTag("AiController") || col.CompareTag("AiDefense") || col.CompareTag("Boss") ||
        col.CompareTag("AiControllerWounded")) {
            if(taker != null) {
                if (Time.timeScale > 0) {
                    StopChannelDamage(taker, (Time.time - stTime) / Time.timeScale);
                } else {
                    StopChannelDamage(taker, 1);
                }
            }
        }
    }
    private void OnDestroy() {
        if (taker != null) {
            if (taker.IsLive) {
                if (Time.timeScale > 0) {
                    StopChannelDamage(taker, (Time.time - stTime) / Time.timeScale);
                } else {
                    StopChannelDamage(taker, 1);
                }
            }
            if (!TeslaScript.instance.ShutDown) {
                SoundTW.CreateSound(audioClips[4], false, audioClips[4].length);
            }
        }
        TeslaScript.instance.LightningCount--;
        Debug.Log("OnDestroy + " + TeslaScript.instance.LightningCount);
        if (effectCreate) {
            effect.LeftToShow(0.1f);
        }

        if (!isHitSendEvent) {
            isHitSendEvent = true;
            Level.instance.AddHit(false);
            StarMain.SendTaskEvent(StarMain.StarTasks.Accuracy, 0);
        }

        if (SoundTW.Enable) {
            if (audioSource != null) {
                audioSource.PlayAndDestroy(audioClips[2], audioClips[2].length);
            }
            if (startFireSource != null) {
                startFireSource.Destroy();
            }
            SoundTW.CreateSound(audioClips[6], false, audioClips[6].length);
        }
    }

    public override void Updating() {
        if (TeslaScript.instance.LightningCount > 0) {
            TeslaScript.instance.energy -= energyCost * XTime.DeltaTime / TeslaScript.instance.LightningCount;
        }

        if (TeslaScript.instance.energy <= 0) {
            Destroy(gameObject);
        }

        SetCountOfLightnings(countOfLightnings - TeslaScript.instance.LightningCount + 1);
    }


    public override void setSettings(string name)
    {
        base.setSettings(name);
        energyCost = XMLTest.GetFloat(name, "EnergyCost");
    }

    public override bool Check(float energy)
    {
        float energyCostCheck = energyCost;
        if (energy > energyCostCheck * Time.deltaTime)
        {
            return true;
        }
        return false;
    }



}
