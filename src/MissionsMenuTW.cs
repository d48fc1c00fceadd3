/*
 * Builds and tears down the mission screen: a background, a title bar, back and next buttons, and
 * three rows showing the task text, the attack task and the defense task. The Create overloads set
 * inGame and onlyMissions before the parameterless Create reads them, and DestroyElements resets
 * both, so each showing must set them again. Create loads textures and localized strings first,
 * then builds every controller under this transform; DestroyElements removes them and unloads the
 * textures. Back and Next destroy the screen and hand control to the transition menu or, in game,
 * back to the level UI.
 */
using UnityEngine;

public class MissionsMenuTW : MenuParentNew, ITextureLoadable, ILocalized 
{
	/// <summary>
	/// Set in Awake; other code reaches the menu through it.
	/// </summary>
	public static MissionsMenuTW instanse;

	#region variables

	#region textures

	Texture2D backgroundTex;
    GUIPlaneController background;

    private GUIPlaneController top;

	Texture2D[] buttonTex;
	UIButtonPressAble backButton;
	UIButtonPressAble nextButton;
    private Texture2D[] winTex;
    private Texture2D missionTex;
    private Texture2D topTex;
    private Texture2D failedTex;

    #endregion

	GUIPlaneController[] missionsPlane;
    GUIPlaneController[] icons;
	

    string[] missions;

    /// <summary>
    /// DoLocalize reloads strings while this is false or when the language has changed.
    /// </summary>
    private bool isLocalized;

    private string topName;
    private string back;
    private string next;
    private string tutorialMission;

    /// <summary>
    /// None until the first DoLocalize, so the first call always loads the strings.
    /// </summary>
    private Localization.Languages curLanguage = Localization.Languages.None;

	#endregion

	#region Localization methods
	Text3D topText;
	Text3D backText;
	Text3D nextText;

    Text3D[] missionsText;

	#endregion

    /// <summary>
    /// inGame hides the next button and turns on failure marks; onlyMissions shows the rows over a
    /// translucent overlay without title, back button, screen settings or slide-in. DestroyElements
    /// resets both.
    /// </summary>
    private bool inGame = false;
    private bool onlyMissions = false;

    public bool InGame
    {
        get { return inGame; }
    }
	#region main methods

    /// <summary>
    /// Scaled size of the mission row texture, set by InitPlashkaSize.
    /// </summary>
    public static Vector2 planeSize;

    /// <summary>
    /// Loads the row texture only to read its size, scales it by TextureSelector's factors with the
    /// width also multiplied by WidthPercent, then unloads it.
    /// </summary>
    public static void InitPlashkaSize()
    {
        Texture2D tex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/plashka") as Texture2D;
        planeSize = new Vector2(tex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, tex.height * TextureSelector.ScaleTextureSize.y);
        Resources.UnloadAsset(tex);
    }

	void Awake()
	{
		instanse = this;
	}

    public void Create(bool gameRunning, bool onlyTasks)
    {
        inGame = gameRunning;
        onlyMissions = onlyTasks;
        Create();
    }

    public void Create(bool gameRunning)
    {
        inGame = gameRunning;
        Create();
    }

    /// <summary>
    /// Outside a game, a boss-fight level skips this screen and starts the game directly unless
    /// only the missions are requested. The create flag makes repeat calls do nothing until
    /// DestroyElements runs.
    /// </summary>
    public override void Create()
    {
        if (!inGame && !onlyMissions && StatsLogic.GetLevelType == StatsLogic.LevelType.BossFight)
        {
            TransitionMenuTW2.instanse.StartGame();
            return;
        }
        Debug.Log("Miission create");
        if (!create)
        {
            // Textures and strings must be ready before any controller below reads them.
            LoadResources();
            DoLocalize();

            if (!onlyMissions)
            {
                GUIMain.SetScreenSettings(GUIMain.Screens.MissionMenu);
            }

            // Only outside a game is the music switched to the transition track, which starts half
            // a second later.
            if (!inGame)
            {
                MusicTW.StopAllMusicExcept("transition", 0.5f);
                UIAnimation.DoCall(this, () => { MusicTW.PlayMusic("transition", 0.6f); }, 0.5f);
            }

            {
                //BackGround
                background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f
                    ),
                    backgroundTex, true);
                // The background is 1.25 times the screen in each direction around the screen
                // centre, so its edges lie beyond the screen.
                background.Transform3D.parent = transform;
                background.Z = UICamera.distanseUI + backDistanse;
                background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
            }
            //Top
            {
                float height = topTex.height;
                float mH = height * TextureSelector.ScaleTextureSize.y;
                // Title height is the scaled texture height; its centre is half that height plus
                // 7/768 of the screen height from the screen's y origin.
                top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, mH * 0.5f + 7.0f / 768 * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, mH), topTex);
                top.Transform3D.parent = transform;
				top.Z = background.Z - 1;

                topText = Text3D.CreateText(top.GetCurrentRect, topName, TextureSelector.TopSize);
                topText.Transform3D.parent = top.Transform3D;
            }
            //Some buttons

            float width = (((float)buttonTex[0].width) * TextureSelector.ScaleTextureSize.x) * TextureSelector.WidthPercent;
            // Both buttons use the first button texture's scaled size, further multiplied by
            // ScaleIPhone on wide screens.
            float height2 = (((float)buttonTex[0].height) * TextureSelector.ScaleTextureSize.y);

            if (TextureSelector.IsWideScreen)
            {
                width = width * TextureSelector.ScaleIPhone.x;
                height2 = height2 * TextureSelector.ScaleIPhone.y;
            }
            //Back button
			{
                // The back button's edge sits 17/768 of the screen height in from the
                // Screen.height side; the next button below mirrors its x across the screen width.
                backButton = UIButtonPressAble.Create(new Rect(0.034179688f * Screen.width + width * 0.5f,
                                                                Screen.height - 17.0f / 768 * Screen.height - height2 * 0.5f, 
                                                                width,
                                                                height2), 
                                                                buttonTex[0], Back, buttonTex[1], true);
                backButton.Transform3D.parent = transform;
                backButton.Z = UICamera.distanseUI + buttonDistanse;
                backText = Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
                backText.Transform3D.parent = backButton.Transform3D;


                if (onlyMissions)
                {
                    // Overlay mode: the background becomes an empty texture drawn with the
                    // standard material at 70% alpha, and the title, the back button and its text
                    // are hidden, with the button disabled.
                    background.Tex2d = new Texture2D(0,0);
                    background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
                    background.Alpha = 0.7f;

                    top.Visible = backText.Visible = backButton.Visible = backButton.Enabled = topText.Visible = false;
                }
			}
			//Next button
			{
                nextButton = UIButtonPressAble.Create(new Rect(Screen.width - (0.034179688f * Screen.width + width * 0.5f),
                                                                Screen.height - 17.0f / 768 * Screen.height - height2 * 0.5f,
                                                                width,
                                                                height2),
                                                                buttonTex[0], Next, buttonTex[1], true);
                nextButton.Transform3D.parent = transform;
                nextButton.Z = UICamera.distanseUI + buttonDistanse;
                // Negating the X scale flips the button horizontally so the same texture faces the
                // other way.
                nextButton.Transform3D.localScale = new Vector3(-nextButton.Transform3D.localScale.x, nextButton.Transform3D.localScale.y, nextButton.Transform3D.localScale.z);
                nextText = Text3D.CreateText(nextButton.GetCurrentRect, next, TextureSelector.ButtonFontSize);
                nextText.Transform3D.parent = nextButton.Transform3D;
                nextButton.SetPlaySoundTouchUp(false);
                if (inGame)
                {
                    // In game only back is offered; next is hidden and disabled.
                    nextText.Visible = nextButton.Visible = nextButton.Enabled = false;
                }
			}



            //Missions
            {
                // Exactly three rows: index 0 is the task text, 1 the attack task and 2 the
                // defense task, matching the winTex order set in LoadResources.
                missionsPlane = new GUIPlaneController[3];
                missionsText = new Text3D[3];
                missions = StarMain.GetTasks();

				Rect missionRect = new Rect(0, 0, missionTex.width, missionTex.height);
                icons = new GUIPlaneController[missionsPlane.Length];
                for (int i = 0; i < missionsPlane.Length; i++)
                {
                    // Row 1 sits at 48% of the screen height (52% in overlay mode), with rows 0
                    // and 2 one row height either side, since (1 - i) is 1, 0 and -1.
                    missionsPlane[i] = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * (onlyMissions ? 0.52f : 0.48f) - (1 - i) * missionRect.height * TextureSelector.ScaleTextureSize.y, missionRect.width * TextureSelector.ScaleTextureSize.x, missionRect.height * TextureSelector.ScaleTextureSize.y), missionTex);
                    missionsPlane[i].Transform3D.parent = transform;
                    missionsPlane[i].Z = UICamera.distanseUI + backDistanse - 1;

                    // The icon sits 40% of the row width left of centre; every icon takes
                    // winTex[0]'s size but its own row's texture.
                    icons[i] = GUIPlaneController.Create(new Rect(missionsPlane[i].ScreenPosition.x - missionsPlane[i].Width * 0.4f,
                                                                missionsPlane[i].ScreenPosition.y,
                                                                winTex[0].width * TextureSelector.ScaleTextureSize.x,
                                                                winTex[0].height * TextureSelector.ScaleTextureSize.y),
                                                                winTex[i]);
                    icons[i].Transform3D.parent = missionsPlane[i].Transform3D;
                    icons[i].Z = missionsPlane[i].Z - 1;

                    if (i == 1)//attack
                    {
                        // The attack task builds its own info object 30% left of the row centre;
                        // it is parented to the row transform so it follows the row's slide.
                        GameObject answerCoin = StarMain.instance.attackTask.GetMissionInfo(new Vector2(missionsPlane[i].GetCurrentRect.x - missionsPlane[i].GetCurrentRect.width * 0.3f,
                                                                                                        missionsPlane[i].GetCurrentRect.y + Screen.height * 0.01f),
                                                                                                        missionsPlane[i].Z - 1);
                        answerCoin.transform.parent = missionsPlane[i].Transform3D;
                        // A failed task gets the failure texture over its icon, but only while in
                        // game.
                        if (inGame && StarMain.instance.attackTask.Completed == StarTask.Stage.Failed)
                        {
                            GUIPlaneController failedPlane = GUIPlaneController.Create(icons[i].GetCurrentRect, failedTex, true);
                            failedPlane.Transform3D.parent = icons[i].Transform3D;
                            failedPlane.Z = icons[i].Z - 1;
                        }
                    }
                    else if (i == 0)//missions
                    {
                        // FindMissionPos narrows the text to the row's left 70%, offset by 1% of
                        // the screen height.
                        missionsText[i] = Text3D.CreateText(FindMissionPos(new Rect(missionsPlane[i].GetCurrentRect.x,
                                                                                    missionsPlane[i].GetCurrentRect.y + Screen.height * 0.01f, 
                                                                                    missionsPlane[i].GetCurrentRect.width,
                                                                                    missionsPlane[i].GetCurrentRect.height)),
                                                                                    missions[i],
                                                                                    LocalFont,
                                                                                    TextureSelector.CurrentFontStyle,
                                                                                    CurrentDeviceScreenFontSize);
                        missionsText[i].Transform3D.parent = missionsPlane[i].Transform3D;
						missionsText[i].Anchor = TextAnchor.MiddleLeft;
                    }
                    else if(i == 2)//defense
                    {
                        GameObject answerHorde = StarMain.instance.defenseTask.GetMissionInfo(new Vector2(missionsPlane[i].GetCurrentRect.x - missionsPlane[i].GetCurrentRect.width * 0.3f,
                                                                                                        missionsPlane[i].GetCurrentRect.y + Screen.height * 0.01f),
                                                                                                        missionsPlane[i].Z - 1);
                        answerHorde.transform.parent = missionsPlane[i].Transform3D;
                        if (inGame && StarMain.instance.defenseTask.Completed == StarTask.Stage.Failed)
                        {
                            GUIPlaneController failedPlane = GUIPlaneController.Create(icons[i].GetCurrentRect, failedTex, true);
                            failedPlane.Transform3D.parent = icons[i].Transform3D;
                            failedPlane.Z = icons[i].Z - 1;
                        }
                    }
                    if (!onlyMissions)
                    {
                        // Each row slides in from two widths left of its place over 1 s, starting
                        // i * 0.5 s after the first, with a sound at the same delay.
                        UIAnimation.ScreenPositionFromTo(missionsPlane[i],
                                                    new Vector2(missionsPlane[i].ScreenPosition.x - missionsPlane[i].Width * 2, missionsPlane[i].ScreenPosition.y),
                                                    missionsPlane[i].ScreenPosition, 1, i * 0.5f, UIAnimation.GUIType.Normal);
                        UIAnimation.DoCall(this, () =>
                        {
                            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
                        }, i * 0.5f);
                    }
                }
            }

            // The tip shows only while the pref is 0; both buttons stay disabled until the tip
            // closes, and closing sets the pref to 1 so it is not shown again.
            if (Prefs.GetInt("tutorialMissionShow") == 0)
            {
                backButton.Enabled = nextButton.Enabled = false;
                TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, tutorialMission);
                TipMenu.instance.onClose += () =>
                    {
                        backButton.Enabled = nextButton.Enabled = true;
                        Prefs.SetInt("tutorialMissionShow", 1);
                    };
            }
            // Marks the screen as built; Create and DestroyElements both check this flag.
            create = true;
            enabled = true;
        }
    }
    /// <summary>
    /// Does nothing unless built. Removes the controllers, clears the flags so the next Create must
    /// set inGame and onlyMissions again, then unloads the textures.
    /// </summary>
    public override void DestroyElements()
    {
        if (create)
        {
            background.Remove();

            backButton.Remove();
            nextButton.Remove();
            top.Remove();
            for (int i = 0; i < missionsPlane.Length; ++i)
            {
                missionsPlane[i].Remove();
                icons[i].Remove();
            }

            create = false;
            enabled = false;
            inGame = false;
            onlyMissions = false;
            UnLoadResources();
        }
    }

    /// <summary>
    /// Disables the button before leaving. Outside a game it returns to the transition menu at
    /// once; in game it tears down during a black screen switch, then shows the level UI and the
    /// specials menu.
    /// </summary>
    void Back(int idx)
    {
        backButton.Enabled = false;
        if (!inGame)
        {
            DestroyElements();
            TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
        }
        else
        {
            BlackScreen.SwitchScreens(0.5f, () =>
            {
                DestroyElements();
                LevelUIController.instanse.SetVisible(true);
                SpecialsMenu3d.instanse.Create();
            }, 0.5f);            
        }
    }

    /// <summary>
    /// Tears the screen down and starts the game through the transition menu.
    /// </summary>
    void Next(int idx)
    {
        nextButton.Enabled = false;        
        DestroyElements();
        TransitionMenuTW2.instanse.StartGame();
        nextButton.SetPlaySoundTouchUp(false);
    }

    /// <summary>
    /// Example: a rect with x 500 and width 400 gives x 380 and width 280; y and height are
    /// unchanged.
    /// </summary>
    Rect FindMissionPos(Rect rect)
    {
        return new Rect(rect.x - rect.width * 0.3f, rect.y, rect.width * 0.7f, rect.height);
    }

	#endregion



	#region ILocalized members

	/// <summary>
	/// Guarded by isResourceLoaded, so repeat calls keep the loaded textures. The winTex index
	/// follows the rows: 0 task, 1 attack, 2 defense.
	/// </summary>
	public void LoadResources()
	{
		if (!isResourceLoaded)
		{
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones"))  as Texture2D;

			buttonTex = new Texture2D[2];
			buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

            missionTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/plashka") as Texture2D;

            winTex = new Texture2D[3];
            winTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/cub_icon") as Texture2D;
            winTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/def_icone") as Texture2D;
            winTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/sword_icone") as Texture2D; 
            failedTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/x") as Texture2D;
            topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;

            isResourceLoaded = true;
		}
	}
    /// <summary>
    /// Clears isResourceLoaded so the next LoadResources reloads everything; the texture fields are
    /// nulled and must not be used until then.
    /// </summary>
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(backgroundTex);
            Resources.UnloadAsset(buttonTex[0]);
            Resources.UnloadAsset(buttonTex[1]);
            Resources.UnloadAsset(missionTex);
            Resources.UnloadAsset(topTex);
			topTex = null;
            backgroundTex = missionTex = null;
            buttonTex = winTex = null;
            isResourceLoaded = false;
        }
    }
    
    public bool IsResourcesLoaded
    {
        get
        {
            return isResourceLoaded;
        }
    }
	/// <summary>
	/// Re-reads strings only when not yet localized or when the language has changed since the last
	/// load, and records the language used.
	/// </summary>
	public void DoLocalize()
	{
		if (!isLocalized || curLanguage != Localization.GetLanguage)
		{
			topName = Localization.GetString("MissionMenu", "topName");
			back = Localization.GetCommonString("back");
			next = Localization.GetCommonString("next");
            tutorialMission = Localization.GetString("MissionMenu", "tutorialMission");
            curLanguage = Localization.GetLanguage;
			isLocalized = true;
		}
	}
    public bool IsLocalized
    {
        get
        {
            return isLocalized;
        }
    }             
	#endregion


    public Localization.Languages CurrentLanguage
    {
        get 
        { 
            return curLanguage;
        }
    }
}
