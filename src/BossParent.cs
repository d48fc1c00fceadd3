/*
 * Shared base for boss enemies. It links the boss's hit spots and the health bar, and it reduces
 * life here only for channel and laser damage, once per hit window. It switches to rage once life
 * falls to a set fraction, and it spawns short bursts of harassing units. Story moments (intro,
 * rage, boss death, player death) run the same sequence: a dark full-screen button fades in, the
 * game pauses and the animated boss text plays. Click closes the scene. During the fight a speech
 * cloud beside the health bar shows a random line, and timed Invoke calls close it and later allow
 * the next one.
 */
using UnityEngine;
using System;

public class BossParent : AiControll
{
    public enum BossAppearance
    {
        JustSpawn,
        Normal
    }

    /// <summary>
    /// Load links each spot back to this boss, and SetSpots switches them on or off.
    /// </summary>
    public BossSpot[] spots;
    public AiControll[] harassUnits;
    /// <summary>
    /// Fraction of lifeMax at or below which CheckRage enters rage. It is read from settings.
    /// </summary>
    public float ragePercent;
    protected bool rageMode;
    /// <summary>
    /// CheckRage sets this once and RageSwitchStart clears it, so the rage change is applied a
    /// single time.
    /// </summary>
    protected bool needRageSwitch;
    public AimingForBossSpots bossAim;
    [HideInInspector]
    public int harassAvgCount = 5;
    [HideInInspector]
    public float harassAvgTime = 2.0f;
    public Texture2D iconTex, cloudTex;
    BossHpBar hpBar;
    /// <summary>
    /// Life lost per second of channel or laser damage, scaled by XTime.DeltaTime on each counted
    /// hit.
    /// </summary>
    public float damageTakeFromLightningAndLaser = 500;

    protected BossAppearance bossAppearance = BossAppearance.Normal;

    public ParticleSystem ragePS;

    protected int countOfCycles;
    #region localization
    protected bool needIntro = false;
    protected bool isMiniIntro = false;

    public string introTxt;
    public string rageTxt;
    public string deathTxt;
    public string miniIntroTxt;
    public string[] answers;
    public string[] teslaDeadTxt;

    protected Rect answerRect;
    /// <summary>
    /// -1 means no cloud is open.
    /// </summary>
    protected int answerId = -1;

    protected float wordTimeShow = 3.0f;
    /// <summary>
    /// Cleared when a cloud opens and set again by AllowWord, which spaces out the boss's lines.
    /// </summary>
    protected bool canShowWord = true;
    #endregion

    protected UIButtonMy back;
    protected BossIntroTextAnimated aniText;

    protected GUIPlaneController cloud;
    protected bool isCloud = false;
    /// <summary>
    /// Lets continuous damage count at most once between AfterSearch calls, and also records spot
    /// hits.
    /// </summary>
    protected bool hitInThisFrame = false;


    public bool IsHitThisFrame
    {
        get
        {
            return hitInThisFrame;
        }
    }
    /// <summary>
    /// Clearing the flag here opens the next window in which channel and laser damage can count.
    /// </summary>
    protected override void AfterSearch()
    {
        base.AfterSearch();
        hitInThisFrame = false;
    }

    public virtual void Hitted()
    {
        DestroyAim();
    }
    #region SpawnRages

    /// <summary>
    /// Выбираем как будет спавниться босс:
    /// выполнится ли интро, полная загрузка или с анимацией но без интро в виде мини анимации
    /// а так же сколько он живет циклов
    /// </summary>
    public void SetBossAppearance(BossAppearance ba, int cycles, bool intro)
    {
        bossAppearance = ba;
        // Normal bosses, and their spots, are tagged Boss and get the mini intro text. JustSpawn
        // bosses stay untagged and use the full intro text.
        if (bossAppearance == BossAppearance.Normal)
        {
            tag = "Boss";

            needIntro = intro;
            isMiniIntro = true;

            for (int i = 0; i < spots.Length; i++)
            {
                spots[i].tag = "Boss";
            }
        }
        else
        {
            tag = "Untagged";
            countOfCycles = cycles;

            for (int i = 0; i < spots.Length; i++)
            {
                spots[i].tag = "Untagged";
            }
            needIntro = intro;
            isMiniIntro = false;

            // In JustSpawn mode Load does not turn the bar on. It is turned on here only to obtain
            // hpBar and this boss's icon for the intro, then turned off again.
            if (needIntro)
            {
                hpBar = LevelUIController.instanse.bossHpBar.TurnOn(unitName);
                iconTex = hpBar.iconTex[unitName];
                hpBar.TurnOff();
            }
        }
    }
    #endregion

    #region IntroAppear
    /// <summary>
    /// делаем появляшки , интро - полная анимация- высвечивается текст 
    /// </summary>
    protected virtual void BeginIntro()
    {
        // needIntro is cleared at the end so the intro plays once. The same overlay sequence is
        // reused for rage, death and player death.
        if (needIntro)
        {
            // Player control and level buttons are disabled first, so nothing reacts while the
            // overlay fades in.
            TeslaScript.instance.enabled = false;
            LevelUIController.instanse.DisableButtons();

            // The full-screen button darkens the scene and routes every tap to Click.
            back = UIButtonMy.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
                Screen.width, Screen.height), CommonResources.instance.BlackGUI, Click, true);
            back.Z = UICamera.distanseUI * 0.02f;

            back.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            back.Alpha = 0.0f;

            // Each update step raises alpha by 0.05. The end callback then pauses the game, fixes
            // alpha at 0.5 however many steps ran, closes any open speech cloud and hides the bar
            // behind the text.
            UIAnimation.RealUpdate(this, delegate
            {
                back.Alpha += 0.05f;
            }, delegate
            {
                GUIMain.SetPause();
                back.Alpha = 0.5f;
                CloseWord();
                hpBar.SetVisible(false);
                aniText = new BossIntroTextAnimated(iconTex, isMiniIntro ? miniIntroTxt : introTxt, 0.1f,
                        LevelUIController.instanse.transform, UICamera.distanseUI * 0.02f - 1);
                // When the words finish, Click(0) runs as if the player tapped; since the text is
                // then complete, this closes the scene.
                aniText.StartShow(delegate {
                    Click(0);
                });

                isMiniIntro = false;
            }, 0.05f, 0.5f);

            needIntro = false;
        }
    }
    #endregion
    #region rage
    /// <summary>
    /// делаем появляшку РАЖ - такое же как и для интро
    /// </summary>
    protected virtual void StartRage()
    {
        TeslaScript.instance.enabled = false;
        LevelUIController.instanse.DisableButtons();

        back = UIButtonMy.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
            Screen.width, Screen.height), CommonResources.instance.BlackGUI, Click, true);
        back.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
        back.Z = UICamera.distanseUI * 0.02f;

        back.Alpha = 0.0f;

        UIAnimation.RealUpdate(this, delegate
        {
            back.Alpha += 0.05f;
        }, delegate
        {
            GUIMain.SetPause();
            back.Alpha = 0.5f;
            CloseWord();
            // The cloud was just closed, so its pending timed close is cancelled.
            CancelInvoke("CloseWord");
            hpBar.SetVisible(false);

            aniText = new BossIntroTextAnimated(iconTex, rageTxt, 0.1f,
                        LevelUIController.instanse.transform, UICamera.distanseUI * 0.02f - 1);
            aniText.StartShow(delegate
            {
                Click(0);
            });
        }, 0.05f, 0.5f);

    }
    #endregion
    #region TeslaDie
    /// <summary>
    /// если тесла умерла -то босс радуется , или пишет что-то что порадует 
    /// </summary>
    protected virtual void StartTeslaDead()
    {
        LevelUIController.instanse.SetVisible(true);

        TeslaScript.instance.enabled = false;
        LevelUIController.instanse.DisableButtons();

        back = UIButtonMy.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
            Screen.width, Screen.height), CommonResources.instance.BlackGUI, Click, true);

        back.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
        back.Z = UICamera.distanseUI * 0.02f;
        back.Alpha = 0.0f;
        back.Index = 1;

        UIAnimation.RealUpdate(this, delegate
        {
            back.Alpha += 0.05f;
        }, delegate
        {
            GUIMain.SetPause();
            back.Alpha = 0.5f;
            CloseWord();
            CancelInvoke("CloseWord");
            hpBar.SetVisible(false);

            // Picks one of the loaded player-death lines. Integer Random.Range excludes the upper
            // bound, so the index is valid whenever at least one line exists.
            aniText = new BossIntroTextAnimated(iconTex, teslaDeadTxt[UnityEngine.Random.Range(0, teslaDeadTxt.Length)], 0.1f,
                        LevelUIController.instanse.transform, UICamera.distanseUI * 0.02f - 1);
            aniText.StartShow(delegate
            {
                // Click(1) reloads Tesla's stats and hides the level UI instead of re-enabling
                // Tesla.
                Click(1);
            });
        }, 0.05f, 0.5f);

    }
    #endregion
    #region ShowWordInHp
    /// <summary>
    /// показывание и закрывание слов которые босс говорит во время боя
    /// </summary>
    protected virtual void ShowWord()
    {
        // No cloud opens while one is already shown or while a cutscene text exists.
        if (!isCloud && aniText == null)
        {
            // Sized against the 2048x1536 layout used for the intro icon.
            float wordWidth = cloudTex.width / 2048f * Screen.width * TextureSelector.WidthPercent;
            float wordHeight = cloudTex.height / 1536f * Screen.height;

            // The cloud's position comes from the bar's rect and its depth from the bar's Z.
            Rect hpPos = hpBar.GetPosition;
            cloud = GUIPlaneController.Create(
                new Rect(hpPos.x + hpPos.width * 0.5f - wordWidth * 0.6f,
                         hpPos.y - hpPos.height * 0.5f - wordHeight * 0.5f,
                         wordWidth,
                         wordHeight), cloudTex, true);
            cloud.Transform3D.parent = LevelUIController.instanse.transform;
            cloud.Z = hpBar.GetZ - 1;
            answerRect = new Rect(cloud.GetCurrentRect.x - cloud.GetCurrentRect.width * 0.4f,
                    cloud.GetCurrentRect.y - cloud.GetCurrentRect.height * 0.35f,
                    cloud.GetCurrentRect.width * 0.78f,
                    cloud.GetCurrentRect.height * 0.9f);

            answerId = UnityEngine.Random.Range(0, answers.Length);
            Text3D text = Text3D.CreateText(answerRect, answers[answerId], 64);
            text.Transform3D.parent = cloud.Transform3D;
            text.MainColor = Color.black;
            text.Anchor = TextAnchor.UpperLeft;
            text.Alignment = TextAlignment.Left;
            text.Z = cloud.Z - 1;
            isCloud = true;


            canShowWord = false;
            Invoke("CloseWord", wordTimeShow);
        }
    }
    #endregion
    #region CloseWordInHp
    /// <summary>
    /// закрывание фразы по таймингу которое прошло после появления 
    /// </summary>
    protected void CloseWord()
    {
        // Does nothing without a cloud, so AllowWord is scheduled only when a cloud was actually
        // closed.
        if (isCloud)
        {
            // Removing the cloud also removes the text parented under it.
            cloud.Remove();
            answerId = -1;
            isCloud = false;
            Invoke("AllowWord", wordTimeShow * 3.0f);
        }
    }
    protected void AllowWord()
    {
        canShowWord = true;
    }
    #endregion

    protected virtual void DestroyBoss()
    {
        ClearBossUI();
        // Calls the base Death, not this class's override, so the death cutscene does not start
        // again.
        base.Death();
    }
    #region IntroEndClick
    /// <summary>
    /// создание всего клика для закрывания интро 
    /// </summary>
    void Click(int idx)
    {
        // Called by overlay taps and by the text's end callback. With no text open it does
        // nothing.
        if (aniText != null)
        {
            // The first tap finishes the text at once, and the next tap closes the scene.
            if (!aniText.Complete)
            {
                aniText.ShowComplete();
            }
            else
            {
                GUIMain.SetUnPause();
                LevelUIController.instanse.ActivateButtons();
                // On devices rated Bad the overlay is removed at once. Elsewhere
                // UIAnimation.AlphaTo fades it to alpha 0 and removes it in the end callback.
                if ((TextureSelector.CustomDeviceType)TextureSelector.CurrentDeviceType == TextureSelector.CustomDeviceType.Bad)
                {
                    back.Remove();
                }
                else
                {
                    UIAnimation.AlphaTo(back, 0.0f, 0.1f, 0.0f, delegate
                    {
                    }, delegate
                    {
                        back.Remove();
                    });
                }
                aniText.Remove();
                aniText = null;
                // idx 0 returns control to the player, and idx 1 is the player-death path.
                if (idx == 0)
                {
                    TeslaScript.instance.enabled = true;
                }
                else if (idx == 1)
                {
                    TeslaScript.instance.LoadStats();
                    LevelUIController.instanse.SetVisible(false);
                }
                // After the death scene the boss is destroyed and each active AI controller found
                // gets BossDeathReaction. Otherwise a Normal boss shows its bar again.
                if (state == States.Dead)
                {
                    DestroyBoss();
                    GameObject[] bossRes = SceneTag.FindActiveAiController();
                    for (int i = 0; i < bossRes.Length; i++)
                    {
                        AiControll ai = bossRes[i].GetComponent<AiControll>();
                        ai.BossDeathReaction();
                    }
                }
                else if(bossAppearance == BossAppearance.Normal)
                {
                    hpBar.SetVisible(true);
                }
            }
        }
    }
    #endregion

    #region boss_icon
    public virtual void EnterScreen()
    {
    }
    #endregion

    public override void Load()
    {
        // Order matters: the bar must be on before SetVal and DifficultyChanger write to it, and
        // spots must know this boss before they take hits.
        life = lifeMax;
        if (ragdoll != null)
            ragdoll.SetActive(false);

        if(bossAppearance == BossAppearance.Normal)
        {
            hpBar = LevelUIController.instanse.bossHpBar.TurnOn(unitName);
            iconTex = hpBar.iconTex[unitName];
            hpBar.SetVal(life, lifeMax);
        }
        
        foreach (BossSpot spt in spots)
            spt.SetBoss(this);
        // Boss damage is a settings fraction of Tesla's lifeMax. For example, 0.1 with lifeMax 500
        // gives 50.
        damage = XMLTest.GetFloat(SettingsName, "Damage") * TeslaScript.instance.lifeMax;
        MusicTW.PlayMusic("bossFight", 0.5f);
        LightController.SetIntensity(0.3f, 2.0f);
        if (ragePS != null)
            ragePS.Stop();

        // JustSpawn bosses skip the difficulty scaling here.
        if(bossAppearance == BossAppearance.Normal)
        {
            DifficultyChanger();
        }
        EnterScreen();
    }

    public override void DifficultyChanger()
    {
        // Scales lifeMax and life once by the difficulty index + 1. Index 2 turns 1000 into 3000
        // and refills life, and difficultyChange blocks a second scaling.
        if (!difficultyChange)
        {
            life = lifeMax *= ((byte)Level.instance.difficulty + 1);
            hpBar.SetVal(life, lifeMax);
            difficultyChange = true;
        }
    }

    public override void TargetTesla()
    {
        tesla = TeslaScript.instance;
        // Keeps the boss's own x and y and takes only Tesla's z, so the path search moves it along
        // z.
        target = new Vector3(selfTransform.position.x,
                             selfTransform.position.y,
                             TeslaScript.instance.transform.position.z);
        aiScript.Find(target);
    }

    /// <summary>
    /// true activates every spot and false deactivates every one.
    /// </summary>
    public void SetSpots(bool act)
    {
        foreach (BossSpot spt in spots)
            if (act) spt.Activate(); else spt.Deactivate();
    }

    /// <summary>
    /// Left empty, which replaces the base re-search step for bosses.
    /// </summary>
    protected override void BeginReSearch()
    {
    }

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);

        harassAvgCount = XMLTest.GetInt(settingsName, "HarassUnits");

        ragePercent = XMLTest.GetFloat(settingsName, "RagePercent");

        damageTakeFromLightningAndLaser = XMLTest.GetFloat(settingsName, "DamageTake");

        #region getXMLtext

        introTxt = Localization.GetString("bosses", settingsName + "Intro");
        miniIntroTxt = Localization.GetString("bosses", settingsName + "MiniIntro");
        rageTxt = Localization.GetString("bosses", settingsName + "Rage");
        deathTxt = Localization.GetString("bosses", settingsName + "Death");

        // The count is stored as localized text. int.Parse throws FormatException if it is not an
        // integer, and the keys run from bossWin0 to bossWin(n-1).
        teslaDeadTxt = new string[int.Parse(Localization.GetString("bosses", "bossWinCount"))];
        for (int i = 0; i < teslaDeadTxt.Length; i++)
        {
            teslaDeadTxt[i] = Localization.GetString("bosses", "bossWin" + i.ToString());
        }
        // Same scheme for the speech-cloud lines, with keys answer0 to answer(n-1).
        answers = new string[int.Parse(Localization.GetString("bosses", "bossAnswersCount"))];
        for (int i = 0; i < answers.Length; i++)
        {
            answers[i] = Localization.GetString("bosses", "answer" + i.ToString());
        }
        #endregion
    }

    #region spotsArea
    protected float xPercent = 0.4f;
    protected float zPercent = 0.7f;
    /// <summary>
    /// метод для перемещения босса на новый рандомный участок 
    /// </summary>
    protected virtual Vector3 FindNewTarget()
    {
        // x lands within ±40% of xDif around the border centre: x 0 with xDif 10 gives -4..4. z
        // takes one of two lines at ±70% of zDif, because integer Random.Range(0, 2) returns 0 or
        // 1.
        float x = Level.instance.PlayingBorderLevel.x + Level.instance.PlayingBorderLevel.xDif * UnityEngine.Random.Range(-xPercent, xPercent);
        float z = Level.instance.PlayingBorderLevel.z + Level.instance.PlayingBorderLevel.zDif * (UnityEngine.Random.Range(0, 2) == 0 ? -zPercent : zPercent);
        return new Vector3(x, TeslaScript.instance.transform.position.y, z);
    }
    #endregion

    #region aim
    /// <summary>
    /// метод для создания шкалы следующего активного босс спота
    /// </summary>
    public virtual void CreateAim(BossSpot spot)
    {
        // Parenting the aim to the spot keeps it on the spot as the boss moves.
        bossAim.transform.position = spot.transform.position;
        bossAim.transform.parent = spot.transform;
        bossAim.StartWork();
    }
    public virtual void CreateAim(Transform transAim)
    {
        bossAim.transform.position = transAim.position;
        bossAim.transform.parent = transAim;
        bossAim.StartWork();
    }
    /// <summary>
    /// метод для разрушения шкалы , если босс перемещается 
    /// </summary>
    public virtual void DestroyAim()
    {
        // The aim is reparented back to the boss so it is not left on a spot.
        bossAim.transform.parent = transform;
        bossAim.StopWork();
    }
    #endregion

    public override void TeslaDieReaction()
    {
        base.TeslaDieReaction();
        DestroyAim();
        // Pending UI calls owned by the boss are stopped before the player-death scene is queued.
        // Only Normal bosses show that scene, after 3 seconds.
        UIAnimation.StopAllCalls(this);
        if (bossAppearance == BossAppearance.Normal)
        {
            UIAnimation.DoCall(this, StartTeslaDead, 3f);
        }
    }
    #region harassMethods
    public virtual void AfterJumpSpawn()
    {
        // Spawns at once and then every harassAvgTime/harassAvgCount seconds until the spawning is
        // cancelled at harassAvgTime. The defaults 2.0 and 5 give a 0.4 s interval.
        InvokeRepeating("SpawnHarass", 0, harassAvgTime / harassAvgCount);
        UIAnimation.DoCall(this, delegate
        {
            CancelInvoke("SpawnHarass");
        }, harassAvgTime);
    }

    protected virtual void SpawnHarass()
    {
        int id = UnityEngine.Random.Range(0, harassUnits.Length);
        AiControll ai = ((GameObject)Instantiate(harassUnits[id].gameObject)).GetComponent<AiControll>();
        // x is random across the play border, and height comes from the unit's HeightSpawn. z is
        // the border edge on the boss's side of Tesla: zMin if the boss's z is lower than Tesla's,
        // otherwise zMax.
        ai.transform.position = new Vector3(UnityEngine.Random.Range(Level.instance.PlayingBorderLevel.xMin, Level.instance.PlayingBorderLevel.xMax),
                                            ai.HeightSpawn,
                                            selfTransform.position.z < TeslaScript.instance.transform.position.z ?
                                            Level.instance.PlayingBorderLevel.zMin : Level.instance.PlayingBorderLevel.zMax);
    }
    #endregion

    public void TakeSpotHit(bool hitActivated)
    {
        // Marking the window as hit makes channel and laser damage skip their reduction until
        // AfterSearch clears the flag.
        hitInThisFrame = true;
        // Only activated spots advance the aim.
        if (hitActivated)
            bossAim.HitSpot();
        if (CheckDeath())
            Explosion();
    }
    #region checkRage/Death
    /// <summary>
    /// проверка на раженутость или смерть босса 
    /// </summary>
    public override bool CheckDeath()
    {
        // Every damage path passes through here, so rage detection, the bar refresh and the speech
        // cloud follow each hit before the base death check.
        CheckRage();
        hpBar.SetVal(life, lifeMax);
        if (canShowWord)
        {
            ShowWord();
        }
        return base.CheckDeath();
    }

    public virtual void CheckRage()
    {
        // With ragePercent 0.3 and lifeMax 3000, rage triggers at life 900 or less, and rageMode
        // stops it from triggering again.
        if (!rageMode)
            if (life <= ragePercent * lifeMax)
            {
                needRageSwitch = true;
                rageMode = true;
            }
    }
    #endregion

    protected void RageSwitchStart()
    {
        // The request is cleared first so the multipliers in RageSwitch are applied once.
        needRageSwitch = false;
        RageSwitch();
        StartRage();
        if (ragePS != null)
            ragePS.Play();
    }


    public virtual void RageSwitch()
    {
        // Each factor multiplies the current value, so repeated calls would compound.
        damage *= XMLTest.GetFloat(SettingsName, "RageDamageKoef");
        CurrentSpeed *= XMLTest.GetFloat(SettingsName, "RageSpeedKoef");
        AniSpeed *= XMLTest.GetFloat(SettingsName, "RageAniSpeedKoef");
        LightController.SetColor(Color.red);
    }

    /// <summary>
    /// Direct hits, and the other empty handlers below, do not change the boss's life.
    /// </summary>
    public override void TakeDamage(IDamageDealer dealer)
    {

    }
    public override void TakeChannelDamage(IChannelDamageDealer dealer)
    {
        // Life drops by damageTakeFromLightningAndLaser times the frame time, at most once per
        // window: 500 with DeltaTime 0.02 removes 10. Channel and laser share the flag, so both
        // arriving in one window count once.
        if (!hitInThisFrame)
        {
            Life -= damageTakeFromLightningAndLaser * XTime.DeltaTime;
            hitInThisFrame = true;
        }
        // Death is still checked on every call, which also refreshes the bar.
        if (CheckDeath())
            Explosion();
    }
    public override void TakeIgnite(IIgniteDealer dealer)
    {
    }
    public override void TakeLaser(ILaserDealer dealer)
    {
        if (!hitInThisFrame)
        {
            Life -= damageTakeFromLightningAndLaser * XTime.DeltaTime;
            hitInThisFrame = true;
        }
        if (CheckDeath())
            Explosion();
    }
    public override void TakeSplashDamage(ISplashDealer dealer)
    {
    }
    public override void TakeToxicDamage(IToxicDealer dealer)
    {
    }
    public override void Froze(float time)
    {
    }
    public override void TakeForce(IForceDealer dealer)
    {
    }
    public override void TakeImpulse(ITurretImpulseDealer dealer)
    {
    }
    public override void TakeTurretGunDamage(ITurretGunDamageDealer dealer)
    {
    }


    protected override void Explosion()
    {
        base.Explosion();
    }

    /// <summary>
    /// Starts the death scene instead of removing the boss. Click calls DestroyBoss once that scene
    /// closes with state Dead.
    /// </summary>
    public override void Death()
    {
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.BossKiller, unitName);
        MusicTW.StopMusic("bossFight");
        hpBar.SetVisible(false);
        CloseWord();
        StartDeath();
    }

    public override void OnDestroyCall()
    {
        // UI cleanup is skipped when Tesla reports ShutDown.
        if (!TeslaScript.instance.ShutDown)
        {
            ClearBossUI();
        }
    }

    /// <summary>
    /// месси которые обязательно должны скрыться после смерти босса, включая убирание худа для полоски ХП 
    /// </summary>
    protected void ClearBossUI()
    {
        // hpBar can still be null if it was never obtained.
        if (hpBar != null) hpBar.TurnOff();
        CloseWord();
    }


    /// <summary>
    /// реализация анимации когда босс помер с реализацией показывания слов прощания с миром 
    /// </summary>
    private void StartDeath()
    {
        // Same overlay sequence as the intro, using the death line. Click(0) ends it and, with
        // state Dead, destroys the boss.
        TeslaScript.instance.enabled = false;
        LevelUIController.instanse.DisableButtons();

        back = UIButtonMy.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
            Screen.width, Screen.height), CommonResources.instance.BlackGUI, Click, true);

        back.Z = UICamera.distanseUI * 0.02f;
        back.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
        back.Alpha = 0.0f;

        UIAnimation.RealUpdate(this, delegate
        {
            back.Alpha += 0.05f;
        }, delegate
        {
            GUIMain.SetPause();
            back.Alpha = 0.5f;
            CloseWord();
            CancelInvoke("CloseWord");
            hpBar.SetVisible(false);

            aniText = new BossIntroTextAnimated(iconTex, deathTxt, 0.1f,
                        LevelUIController.instanse.transform, UICamera.distanseUI * 0.02f - 1);
            aniText.StartShow(delegate
            {
                Click(0);
            });
        }, 0.05f, 0.5f);
    }
}
