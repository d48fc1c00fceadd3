/*
 * Shows the victory screen after a boss fight: a full-screen background picked by boss index fades
 * in, a victory banner slides in, and then, unless this is a replay, a stats panel reveals its
 * stars, score and teslars rows one after another with sounds and pauses. Create(idx, replay) must
 * store the boss index before Create() runs, because LoadResources builds the background texture
 * path from it. Clicks on the background do nothing until the reveal sets victoryLoaded. A click
 * then leads through a black-screen transition to the next menu, or, after the last boss on HARD,
 * to a final comic page whose own click returns to the main menu. Stats textures are loaded on
 * creation and released in DestroyElements, while the final comic textures are loaded and released
 * separately.
 */
using UnityEngine;

public class VictoryMenu : MenuParentNew, ITextureLoadable, ILocalized {
    /// <summary>
    /// Assigned in Awake so other menus can reach this screen without holding a reference; if
    /// several instances wake, the last one wins.
    /// </summary>
    public static VictoryMenu instance;

    //resources
    private Texture2D backgroundTex;
    private Texture2D victoryTex;
    private Texture2D planeBackTex;
    private Texture2D roundTex;
    private Texture2D scoreTex;
    private Texture2D teslarTex;
    private Texture2D starsTex;
    /// <summary>
    /// Filled only by LoadFinal and cleared by UnLoadFinal, so these two stay null until the final
    /// comic page is shown.
    /// </summary>
    private Texture2D finalComicsTex;
    private Texture2D comicsBackTex;

    private bool isLocalized = false;
    private Localization.Languages curLanguage = Localization.Languages.None;
    /// <summary>
    /// Localized comic text, fetched by DoLocalize before SwitchToFinal builds finalComicsText from
    /// it.
    /// </summary>
    private string finalComics;

    /// <summary>
    /// Panel and row timings in seconds. The scale factors give the start size of a pop-in, so a
    /// 400-wide panel starts at 600 and shrinks back to 400, and a row icon starts at twice its
    /// size. speedRotate is in degrees per second.
    /// </summary>
    float aniTimePlane = 0.6f;
    float aniTimeItems = 0.3f;
    float scaleKoef = 1.5f;
    float scaleItems = 2f;
    float timeDelay = 1f;
    float speedRotate = 30f;

    private UIButtonPressAble background;
    private GUIPlaneController victory;

    private GUIPlaneController planeBack;

    private GUIPlaneController score;
    private GUIPlaneController teslar;
    private GUIPlaneController stars;
    private GUIPlaneController comicsBack;

    /// <summary>
    /// Three spinning decorations placed behind the row icons: index 0 for stars, 1 for score, 2
    /// for teslars.
    /// </summary>
    private GUIPlaneController[] rounds;

    private Text3D starsText;
    private Text3D scoreText;
    private Text3D teslarsText;

    private Text3D finalComicsText;
    //data
    private bool victoryLoaded = false;

    private bool isReplay = false;
    private bool finalLoad = false;

    /// <summary>
    /// Boss index: picks the background texture, multiplies the shown rewards, and is compared with
    /// the last boss index in Click.
    /// </summary>
    private int loadedBack = 0;

    private AudioSourceTW musicSource;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Entry point for callers: the index and replay flag have to be set before Create() loads
    /// textures and decides whether a stats panel is built.
    /// </summary>
    public void Create(int idx, bool replay) {
        loadedBack = idx;
        isReplay = replay;
        Create();
    }

    public override void Create() {
        // The create flag makes repeated calls harmless until DestroyElements clears it.
        if (!create) {
            LoadResources();

            // The background also acts as the full-screen button, so every click on the screen
            // reaches Click.
            background = UIButtonPressAble.Create(new Rect(Screen.width * .5f, Screen.height * .5f, Screen.width, Screen.height), backgroundTex, Click, backgroundTex, true);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + backDistanse;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

            // The fade, the banner slide and CreateInfo run strictly in sequence, so the stats
            // panel starts only after the banner arrives, about 1.5 s after Create.
            UIAnimation.AlphaFromTo(background, 0f, 1f, 1f, () => { }, () => {
                // The banner moves right by exactly its own width; since its x starts at -wid*0.5
                // and the full-screen background uses half the screen as x, it ends with its left
                // edge at the screen edge.
                UIAnimation.ScreenPositionTo(victory, new Vector2(victory.GetCurrentRect.x + victory.GetCurrentRect.width, victory.GetCurrentRect.y), 0.5f, 0f, UIAnimation.GUIType.Damper,()=> { }, CreateInfo );
                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
            });

            float wid = victoryTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float hei = victoryTex.height * TextureSelector.ScaleTextureSize.y;
            victory = GUIPlaneController.Create(new Rect(-wid * .5f, hei*0.5f+hei*0.35f, wid, hei), victoryTex, true);
            victory.Transform3D.parent = transform;
            // Each layer takes a Z one step below the element it sits on, and later elements
            // follow the same offsets.
            victory.Z = background.Z - 1;

            // Both flags start cleared, so clicks stay ignored until the reveal finishes or
            // CreateInfo marks a replay as loaded.
            victoryLoaded = false;
            finalLoad = false;
            // Music is started only when music is enabled; DestroyElements checks the same flag
            // before stopping musicSource.
            if (MusicTW.Enable) {
                MusicTW.StopAllMusic(0f);
                musicSource = MusicTW.PlayMusic("menuWin", 0f);
                musicSource.SetToOn(3, 0.6f);
            }
            create = true;
            enabled = true;
        }
    }

    void CreateInfo() {

        // Runs once the banner has arrived; the background switches material for the rest of its
        // life.
        background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
        // A replay skips the whole stats panel and accepts clicks at once, shown by the else
        // branch setting victoryLoaded.
        if (!isReplay) {
            planeBack = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, planeBackTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, planeBackTex.height * TextureSelector.ScaleTextureSize.y), planeBackTex, true);
            planeBack.Transform3D.parent = transform;
            planeBack.Z = background.Z - 1;
            // Only on OpenGL do the panel parts get the standard material and the alpha fades
            // below; other devices show them with scaling alone.
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                planeBack.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            // The three row icons share one x, 36% of the panel width left of its center, and sit
            // at -35%, -2.5% and +31.5% of its height.
            stars = GUIPlaneController.Create(new Rect(planeBack.GetCurrentRect.x - planeBack.GetCurrentRect.width * 0.36f, planeBack.GetCurrentRect.y - planeBack.GetCurrentRect.height * 0.35f, starsTex.width * TextureSelector.ScaleTextureSize.x *TextureSelector.WidthPercent, starsTex.height * TextureSelector.ScaleTextureSize.y), starsTex, true);
            stars.Transform3D.parent = transform;
            stars.Z = planeBack.Z - 2;
            stars.Visible = false;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                stars.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            score = GUIPlaneController.Create(new Rect(planeBack.GetCurrentRect.x - planeBack.GetCurrentRect.width * 0.36f, planeBack.GetCurrentRect.y - planeBack.GetCurrentRect.height * 0.025f, scoreTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, scoreTex.height * TextureSelector.ScaleTextureSize.y), scoreTex, true);
            score.Transform3D.parent = transform;
            score.Z = planeBack.Z - 2;
            score.Visible = false;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                score.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            teslar = GUIPlaneController.Create(new Rect(planeBack.GetCurrentRect.x - planeBack.GetCurrentRect.width * 0.36f, planeBack.GetCurrentRect.y + planeBack.GetCurrentRect.height * 0.315f, teslarTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, teslarTex.height * TextureSelector.ScaleTextureSize.y), teslarTex, true);
            teslar.Transform3D.parent = transform;
            teslar.Z = planeBack.Z - 2;
            teslar.Visible = false;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                teslar.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            // The stars row shows the saved total star count from Prefs, not a bonus for this
            // fight.
            starsText = Text3D.CreateText(new Rect(planeBack.GetCurrentRect.x + planeBack.GetCurrentRect.width * 0.075f, planeBack.GetCurrentRect.y - planeBack.GetCurrentRect.height * 0.325f, planeBack.GetCurrentRect.width * 0.7f, planeBack.GetCurrentRect.height * 0.3f), Prefs.GetInt("playerStarsCount").ToString(), LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            starsText.Transform3D.parent = planeBack.Transform3D;
            starsText.Visible = false;
            // Reward is the bonus times (boss index + 1) times (difficulty value + 1); with
            // BonusScore 100, loadedBack 2 and a difficulty that casts to 1, the text reads
            // 100*3*2 = 600.
            scoreText = Text3D.CreateText(new Rect(planeBack.GetCurrentRect.x + planeBack.GetCurrentRect.width * 0.075f, planeBack.GetCurrentRect.y, planeBack.GetCurrentRect.width * 0.7f, planeBack.GetCurrentRect.height * 0.3f), (StatsLogic.BonusScore * (loadedBack + 1) * ((int)Level.instance.difficulty + 1)).ToString(), LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            scoreText.Transform3D.parent = planeBack.Transform3D;
            scoreText.Visible = false;
            // Teslars use the same formula with BonusTeslars.
            teslarsText = Text3D.CreateText(new Rect(planeBack.GetCurrentRect.x + planeBack.GetCurrentRect.width * 0.075f, planeBack.GetCurrentRect.y + planeBack.GetCurrentRect.height * 0.325f, planeBack.GetCurrentRect.width * 0.7f, planeBack.GetCurrentRect.height * 0.3f), (StatsLogic.BonusTeslars * (loadedBack + 1) * ((int)Level.instance.difficulty + 1)).ToString(), LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            teslarsText.Transform3D.parent = planeBack.Transform3D;
            teslarsText.Visible = false;


            float wid = roundTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float hei = roundTex.height * TextureSelector.ScaleTextureSize.y;

            // Each spinner takes the position of its row icon with a small vertical nudge of 1-2%
            // of the panel height.
            rounds = new GUIPlaneController[3];
            rounds[0] = GUIPlaneController.Create(new Rect(stars.GetCurrentRect.x, stars.GetCurrentRect.y + planeBack.Height * 0.02f, wid, hei), roundTex, true);
            rounds[0].Transform3D.parent = transform;
            rounds[0].Z = planeBack.Z - 1;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                rounds[0].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            rounds[1] = GUIPlaneController.Create(new Rect(score.GetCurrentRect.x, score.GetCurrentRect.y + planeBack.Height * 0.01f, wid, hei), roundTex, true);
            rounds[1].Transform3D.parent = transform;
            rounds[1].Z = planeBack.Z - 1;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                rounds[1].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            rounds[2] = GUIPlaneController.Create(new Rect(teslar.GetCurrentRect.x, teslar.GetCurrentRect.y - planeBack.Height * 0.01f, wid, hei), roundTex, true);
            rounds[2].Transform3D.parent = transform;
            rounds[2].Z = planeBack.Z - 1;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                rounds[2].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            // Turning this on makes Update spin the spinners right away, while they are still
            // hidden.
            createRound = true;

            for (int i = 0; i < rounds.Length; i++) {
                rounds[i].Visible = false;
            }


            // Reveal chain: the panel shrinks in, then each row's icon pops in, its text fades in
            // with clip 1 at the start and clip 2 at the end, and DoCall waits timeDelay before
            // the next row. Only the width animations carry the completion callbacks; each height
            // animation runs alongside with the same duration.
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                UIAnimation.AlphaFromTo(planeBack, 0, 1, aniTimePlane);
            }
            UIAnimation.WidthFromTo(planeBack, planeBack.GetCurrentRect.width * scaleKoef, planeBack.GetCurrentRect.width, aniTimePlane, 0f, UIAnimation.GUIType.Damper, () => { }, () => {
                stars.Visible = true;
                rounds[0].Visible = true;
                if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                    UIAnimation.AlphaFromTo(stars, 0, 1, aniTimeItems);
                    UIAnimation.AlphaFromTo(rounds[0], 0, 1, aniTimeItems);
                }
                UIAnimation.WidthFromTo(stars, stars.GetCurrentRect.width * scaleItems, stars.GetCurrentRect.width, aniTimeItems, 0f, UIAnimation.GUIType.Damper, () => { }, () => {
                    starsText.Visible = true;
                    SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                    UIAnimation.AlphaFromTo(starsText, 0, 1, aniTimeItems, () => { }, () => {
                        SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
                        UIAnimation.DoCall(this, () => {
                            score.Visible = true;
                            rounds[1].Visible = true;
                            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                                UIAnimation.AlphaFromTo(score, 0, 1, aniTimeItems);
                                UIAnimation.AlphaFromTo(rounds[1], 0, 1, aniTimeItems);
                            }
                            UIAnimation.WidthFromTo(score, score.GetCurrentRect.width * scaleItems, score.GetCurrentRect.width, aniTimeItems, 0f, UIAnimation.GUIType.Damper, () => { }, () => {
                                scoreText.Visible = true;
                                SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                                UIAnimation.AlphaFromTo(scoreText, 0, 1, aniTimeItems, () => { }, () => {
                                    SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
                                    UIAnimation.DoCall(this,()=> {
                                        teslar.Visible = true;
                                        rounds[2].Visible = true;
                                        if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.OpenGL) {
                                            UIAnimation.AlphaFromTo(teslar, 0, 1, aniTimeItems);
                                            UIAnimation.AlphaFromTo(rounds[2], 0, 1, aniTimeItems);
                                        }
                                        UIAnimation.WidthFromTo(teslar, teslar.GetCurrentRect.width * scaleItems, teslar.GetCurrentRect.width, aniTimeItems, 0f, UIAnimation.GUIType.Damper, () => { }, () => {
                                            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                                            teslarsText.Visible = true;
                                            UIAnimation.AlphaFromTo(teslarsText, 0, 1, aniTimeItems, () => { }, () => {
                                                // The last step of the chain; with the default
                                                // timings this is 0.6 + 0.6 + 1 + 0.6 + 1 + 0.6 =
                                                // 4.4 s after CreateInfo begins, and only then are
                                                // clicks accepted.
                                                victoryLoaded = true;
                                                SoundTW.CreateSound(audioClips[2], false, audioClips[2].length);
                                            });
                                        });
                                        // Started right after its width animation, so both axes
                                        // shrink together.
                                        UIAnimation.HeightFromTo(teslar, teslar.GetCurrentRect.height * scaleItems, teslar.GetCurrentRect.height, aniTimeItems, UIAnimation.GUIType.Damper);
                                        
                                    },timeDelay);
                                });
                            });
                            UIAnimation.HeightFromTo(score, score.GetCurrentRect.height * scaleItems, score.GetCurrentRect.height, aniTimeItems, UIAnimation.GUIType.Damper);
                        }, timeDelay);
                    });
                });
                UIAnimation.HeightFromTo(stars, stars.GetCurrentRect.height * scaleItems, stars.GetCurrentRect.height, aniTimeItems, UIAnimation.GUIType.Damper);
            });
            // Height half of the panel pop-in, matching the width animation above.
            UIAnimation.HeightFromTo(planeBack, planeBack.GetCurrentRect.height * scaleKoef, planeBack.GetCurrentRect.height, aniTimePlane, UIAnimation.GUIType.Damper);

        } else {
            victoryLoaded = true;
        }
    }

    /// <summary>
    /// True only while the spinners exist and are shown; cleared by DestroyElements and
    /// SwitchToFinal so Update stops touching them.
    /// </summary>
    private bool createRound = false;
    void Update() {
        if (create && createRound) {
            for (int i = 0; i < rounds.Length; i++) {
                // Spins around the screen axis; at 30 degrees per second a full turn takes 12 s.
                rounds[i].transform.Rotate(0f, 0f, Time.deltaTime * speedRotate);
            }
        }
    }

    /// <summary>
    /// The index passed by the button is not used; the current flags decide what a click does.
    /// </summary>
    void Click(int idx) {
        if (victoryLoaded) {
            // Disabled before the transition so further clicks cannot start a second switch.
            background.Enabled = false;
            BlackScreen.SwitchScreens(.5f, () => {
                // Progress is restored before any branch, so every route out of this screen sees
                // it.
                StatsLogic.instance.RestoreProgressLevel();
                // Last boss on HARD: for example, with 5 bosses loadedBack 4 qualifies. The
                // elements are kept and reused for the comic page instead of destroyed.
                if (loadedBack == AllEnemies.instance.bosses.Length - 1 && Level.instance.difficulty == Level.Difficulty.HARD) {
                    SwitchToFinal();
                } else {
                    DestroyElements();
                    // The last boss on other difficulties goes to the win comic; otherwise the
                    // level's replay flag chooses between the transition menu and level selection.
                    if(loadedBack == AllEnemies.instance.bosses.Length - 1) {
                        WinComicsTW.instance.Create();
                    } else
                    if (!Level.instance.ReplayLevel) {
                        TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
                    } else {
                        LevelSelectTW.instanse.Create();
                    }
                }
            }, 0.5f);
        } else if (finalLoad) {
            background.Enabled = false;
            BlackScreen.SwitchScreens(.5f, () => {
                UnLoadFinal();
                comicsBack.Remove();
                DestroyElements();
                MainMenuTW.instanse.Create();
            }, 0.5f);
        }
    }

    /// <summary>
    /// Tears down only when something was created. The stats elements exist only outside replay, so
    /// their removal follows the same isReplay check that created them.
    /// </summary>
    public override void DestroyElements() {
        if (create) {
            background.Remove();
            victory.Remove();
            if(!isReplay) {
                planeBack.Remove();
                stars.Remove();
                score.Remove();
                teslar.Remove();
                for (int i = 0; i < rounds.Length; i++) {
                    rounds[i].Remove();
                }
            }
            if (MusicTW.Enable) {
                MusicTW.StopMusic(musicSource.name);
            }
            UnLoadResources();

            // Cancels calls this menu queued through UIAnimation, so pending reveal steps do not
            // run after their elements are removed.
            UIAnimation.StopAllCalls(this);
            createRound = false;
            create = false;
        }
    }

    /// <summary>
    /// Turns the victory screen into the final comic page in place. Swapping the flags sends the
    /// next click to the main-menu branch, and the background is re-enabled because Click disabled
    /// it.
    /// </summary>
    private void SwitchToFinal() {
        victoryLoaded = false;
        finalLoad = true;
        LoadFinal();
        DoLocalize();

        background.Enabled = true;
        background.Tex2d = finalComicsTex;
        float wid = comicsBackTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
        float hei = comicsBackTex.height * TextureSelector.ScaleTextureSize.y;
        // On wide screens the comic panel grows by 1.4, so a 500x300 panel becomes 700x420.
        if(TextureSelector.IsWideScreen) {
            wid *= 1.4f;
            hei *= 1.4f;
        }

        comicsBack = GUIPlaneController.Create(new Rect(Screen.width*0.5f, Screen.height-hei*.55f, wid, hei), comicsBackTex, true);
        comicsBack.Transform3D.parent = transform;
        comicsBack.Z = background.Z - 1;

        // The stats panel is hidden, not removed, so DestroyElements can still remove it later;
        // the spinners stop rotating.
        if(!isReplay) {
            teslar.Visible = score.Visible = stars.Visible = planeBack.Visible = teslarsText.Visible = scoreText.Visible = starsText.Visible = false;
            for (int i = 0; i < rounds.Length; i++) {
                rounds[i].Visible = false;
            }
            createRound = false;
        }

        // The text box covers 90% of the panel and starts 45% left of and above its center,
        // leaving a 5% margin on each side.
        finalComicsText = Text3D.CreateText(new Rect(comicsBack.GetCurrentRect.x - comicsBack.GetCurrentRect.width * 0.45f, comicsBack.GetCurrentRect.y - comicsBack.GetCurrentRect.height * 0.45f, comicsBack.GetCurrentRect.width * 0.9f, comicsBack.GetCurrentRect.height * 0.9f), finalComics , LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
        finalComicsText.Transform3D.parent = comicsBack.Transform3D;
        finalComicsText.Z = comicsBack.Z-1;
        finalComicsText.Alignment = TextAlignment.Left;
        finalComicsText.Anchor = TextAnchor.UpperLeft;
    }

    /// <summary>
    /// The background path depends on loadedBack, so it must be set before this runs. The guard
    /// flag keeps a second call from loading again until UnLoadResources clears it.
    /// </summary>
    public void LoadResources() {
        if (!isResourceLoaded) {
            // Background file name is the boss index appended to "victory_", so each boss has its
            // own background.
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("victory_" + loadedBack, "NewStatsMenu")) as Texture2D;
            Debug.Log(" back =  " + backgroundTex + "  loaded back "+ loadedBack);
            Debug.Log(TextureSelector.FoneLoad("victory_" + loadedBack, "NewStatsMenu"));
            victoryTex  = Resources.Load(TextureSelector.FoneLoad("victoryTxt", "NewStatsMenu")) as Texture2D;
            planeBackTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/pl_victory") as Texture2D;
            roundTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/pl_victory_krutilki") as Texture2D;
            starsTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/pl_victory_stars") as Texture2D;
            teslarTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/pl_victory_t") as Texture2D;
            scoreTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/pl_victory_s") as Texture2D;
            isResourceLoaded = true;
        }
    }

    /// <summary>
    /// Loads the two comic page textures separately from LoadResources; it has no loaded flag, so
    /// each call loads again.
    /// </summary>
    void LoadFinal() {
        finalComicsTex = Resources.Load(TextureSelector.FoneLoad("finalComics", "WinComics")) as Texture2D;
        comicsBackTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Comics/comics_panel") as Texture2D;
    }

    /// <summary>
    /// Releases the comic textures and nulls the fields; called from Click before DestroyElements.
    /// </summary>
    void UnLoadFinal() {
        Resources.UnloadAsset(finalComicsTex);
        Resources.UnloadAsset(comicsBackTex);
        finalComicsTex = comicsBackTex = null;
    }

    /// <summary>
    /// Releases the seven stats textures and clears the flag so the next Create loads them again,
    /// possibly with a different boss background.
    /// </summary>
    public void UnLoadResources() {
        if (isResourceLoaded) {
            Resources.UnloadAsset(backgroundTex);
            Resources.UnloadAsset(victoryTex);
            Resources.UnloadAsset(scoreTex);
            Resources.UnloadAsset(starsTex);
            Resources.UnloadAsset(teslarTex);
            Resources.UnloadAsset(roundTex);
            Resources.UnloadAsset(planeBackTex);

            // Fields are nulled so no released texture stays referenced here.
            victoryTex = scoreTex = starsTex = teslarTex = roundTex = planeBackTex = backgroundTex = null;

            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded {
        get {
            return isResourceLoaded;
        }
    }


    /// <summary>
    /// Fetches the comic text again only the first time or after the language changed since the
    /// last fetch; SwitchToFinal calls it just before creating the comic text.
    /// </summary>
    public void DoLocalize() {
        if (!isLocalized || curLanguage != Localization.GetLanguage) {
            finalComics = Localization.GetString("WinComics", "finalComics");

            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
    }

    public bool IsLocalized {
        get {
            return isLocalized;
        }
    }

    public Localization.Languages CurrentLanguage {
        get {
            return curLanguage;
        }
    }
}
