using UnityEngine;
#if UNITY_WP8
#endif
using System.Collections.Generic;

public class LevelSelectTW : MenuParentNew, ITextureLoadable, ILocalized
{
    public static LevelSelectTW instanse;
    public Font LevelNumbersFontType;
    public int levelNumbersFontSize; 
    private Texture2D backgroundTex;
    private Texture2D backgroundAdvancedTex;
    private Texture2D backgroundHardTex;

    private UIPlaneAcceleratable background;
    private UIPlaneAcceleratable backgroundAdvanced;
    private UIPlaneAcceleratable backgroundHard;

    private GUIPlaneController top;
    private GUIPlaneController[] bossPlanes;

    private GUIPlaneController[] indicators;
    private GUIPlaneController leftArrow;
    private GUIPlaneController rightArrow;

    public Texture2D[] levelTex;
    public Texture2D[] backButtonTex;
    public Texture2D[] levelAdvancedHardTex;
    public Texture2D[] indicatorArrowLeftTex;
    public Texture2D[] indicatorTex;
    public Texture2D[] bossTex;
    public Texture2D[] fbTex;    

    private Texture2D lockTex;
    private Texture2D starsTex;
    private Texture2D topTex;
    private Texture2D lockAdvancedHardTex;
    public Texture2D testFBIcon;

    public Material shaderMat;

    private UIButtonPressAble[] levelButtons;
    private GUIPlaneController[] starsPlane;
    private GUIPlaneController[] locks;
    private Text3D[] levelNumbersText;
    private UIButtonPressAble backButton;

    //SWIPING VARS
    private SwipeDetector swipe;
    private Vector2 swipeTo = Vector2.zero;
    private Vector2 currentSwipe = Vector2.zero;
    private Dictionary<IUITransform, Vector2> startPositions;    
    //SWIPING VARS
    
    private Level.Difficulty accessDificulty = Level.Difficulty.NORMAL;
    private int levelCounts;
    private int levelAccess;

    private GUIPlaneController currentPos;

    private List<UIButtonPressAble> toEnableButtons;   

    private bool swipeDisable = false;

    //LOCALIZE
    private bool isLocalized = false;
    private Localization.Languages curLanguage = Localization.Languages.None;
    private string topName;
    private string back;
    private Text3D topText;
    private Text3D backText;

    private float koefMove = 0.02f;

    private void Awake()
    {
        instanse = this;
    }

    private void Update()
    {
        if (create)
        {
            if (!swipe.IsSwiping && swipe.Enable)
            {
                foreach (IUITransform item in startPositions.Keys)
	            {
                    item.ScreenPosition = Vector2.Lerp(item.ScreenPosition, startPositions[item] + swipeTo, SwipeDetector.SpeedSwiping * Time.deltaTime);                    
	            }
                
                currentSwipe = Vector2.Lerp(currentSwipe, Vector2.zero, SwipeDetector.SpeedSwiping * Time.deltaTime);                
            }

            if (swipe.Enable)
            {
                BackChange(currentPos.ScreenPosition.x);
            }
        }
    }

    private void BackChange(float vl)
    {
        if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
        {
            if (vl < -Screen.width * (2 * levelCounts / 20 - 1))
            {
                backgroundHard.Alpha = ((accessDificulty == Level.Difficulty.ADVANCED)?2:1) * Mathf.Abs(vl + Screen.width * (2 * levelCounts / 20 - 1)) / Screen.width;
                backgroundAdvanced.Alpha = 1 - ((accessDificulty == Level.Difficulty.ADVANCED) ? 2 : 1) * Mathf.Abs(vl + Screen.width * (2 * levelCounts / 20 - 1)) / Screen.width;
                background.Alpha = 0;
            }
            else if (vl < -Screen.width * (levelCounts / 20 - 1))
            {
                if (accessDificulty > Level.Difficulty.NORMAL)
                {
                    backgroundHard.Alpha = 0;
                }

                backgroundAdvanced.Alpha = ((accessDificulty == Level.Difficulty.NORMAL)?2:1) * Mathf.Abs(vl + Screen.width * (levelCounts / 20 - 1)) / Screen.width;
                background.Alpha = 1 - ((accessDificulty == Level.Difficulty.NORMAL) ? 2 : 1) * Mathf.Abs(vl + Screen.width * (levelCounts / 20 - 1)) / Screen.width;
            }
            else
            {
                backgroundAdvanced.Alpha = 0;
                if (accessDificulty > Level.Difficulty.NORMAL)
                {
                    backgroundHard.Alpha = 0;
                }

                background.Alpha = 1;
            }
        }
        else
        {
            if (vl + 1f < -Screen.width * (2 * levelCounts / 20 - 1))
            {
                background.Tex2d = backgroundHardTex;
            }
            else if (vl + 1f < -Screen.width * (levelCounts / 20 - 1))
            {
                background.Tex2d = backgroundAdvancedTex;
            }
            else
            {
                background.Tex2d = backgroundTex;
            }
        }
    }
    
    private void CheckVisible(float swipeTo)
    {
        int c = -(int)swipeTo / Screen.width;

        for (int i = 0; i < levelButtons.Length; i++)
        {
            if (i >= (c - 1) * 20 && i < (c + 2) * 20)
            {
                levelButtons[i].Visible = true;
                starsPlane[i].Visible = true;
                levelNumbersText[i].Visible = true;

                if (i >= (int)accessDificulty * levelCounts + levelAccess)
                {
                    locks[i - (int)accessDificulty * levelCounts - levelAccess].Visible = true;
                }
            }
            else
            {
                levelButtons[i].Visible = false;
                starsPlane[i].Visible = false;
                levelNumbersText[i].Visible = false;

                if (i >= (int)accessDificulty * levelCounts + levelAccess)
                {
                    locks[i - (int)accessDificulty * levelCounts - levelAccess].Visible = false;
                }                
            }
        }
    }    

    public override void Create()
    {        
        if (!create)
        {            
            LoadResources();
            DoLocalize();

            GUIMain.SetScreenSettings(GUIMain.Screens.LevelSelectMenu);

            MusicTW.StopAllMusicExcept("mainTheme");
            MusicTW.PlayMusic("mainTheme", 0.6f);
                        
            accessDificulty = (Level.Difficulty)Prefs.GetInt("difficulty");

            
            background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, this, true);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + backDistanse;

            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
            {
                background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            currentPos = GUIPlaneController.Create(new Rect(0, 0, 0, 0), (Texture2D)null);
            currentPos.Transform3D.parent = transform;
            currentPos.Z = background.Z;

            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
            {               
                backgroundAdvanced = UIPlaneAcceleratable.Create(background.GetCurrentRect, backgroundAdvancedTex, this, true);
                backgroundAdvanced.Transform3D.parent = transform;
                backgroundAdvanced.Z = background.Z + 1f;

                backgroundAdvanced.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
                if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
                {
                    backgroundAdvanced.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

                    backgroundAdvanced.Alpha = 0;
                }
                else
                {
                    backgroundAdvanced.Visible = false;
                }

                if (accessDificulty > Level.Difficulty.NORMAL)
                {
                    backgroundHard = UIPlaneAcceleratable.Create(background.GetCurrentRect, backgroundHardTex, this, true);
                    backgroundHard.Transform3D.parent = transform;
                    backgroundHard.Z = backgroundAdvanced.Z + 1f;

                    backgroundHard.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
                    if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
                    {
                        backgroundHard.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

                        backgroundHard.Alpha = 0;
                    }
                    else
                    {
                        backgroundHard.Visible = false;
                    }
                }
            }            

            float topHeight = (topTex.height * TextureSelector.ScaleTextureSize.y);
            top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, topHeight * 0.5f + 0.009114583f * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, topHeight), topTex);
            top.Transform3D.parent = transform;
            top.Z = background.Z - 1f;
            
            topText = Text3D.CreateText(top.GetCurrentRect, topName, TextureSelector.TopSize);
            topText.Transform3D.parent = top.Transform3D;

            levelCounts = StatsLogic.LevelsCount;            
            levelButtons = new UIButtonPressAble[levelCounts * ((int)accessDificulty + 1)];
            starsPlane = new GUIPlaneController[levelCounts * ((int)accessDificulty + 1)];
            levelNumbersText = new Text3D[levelButtons.Length];
            levelAccess = Prefs.GetInt("playerLevel");
            locks = new GUIPlaneController[levelCounts - levelAccess];            

            float width = levelTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float height = levelTex[0].height * TextureSelector.ScaleTextureSize.y;
                        
            float fullWidth = 840f * (TextureSelector.WidthPercent + 1) * 0.5f / 1024f * Screen.width;
            float fullHeight = 0.7682292f * Screen.height;
            
            float deltaWidth = (fullWidth - width * 5)/4.0f;
            float deltaHeight = (fullHeight - height * 4) / 3.0f;

            float offsetX = (Screen.width - fullWidth) * 0.5f;
            float offsetY = (Screen.height - fullHeight) * 0.4f;

            for (int k = 0; k < (int)accessDificulty + 1; k++)
			{  
			    for (int i = 0; i < levelCounts; i++)
			    {
                    int stars = 0;
                    if (StarMain.CheckLevel(i + 1, (Level.Difficulty)k))
                    {
                        stars = StarMain.GetStars(i + 1, (Level.Difficulty)k);
                    }

                    int numberStarsIndex = levelCounts * k + i;
                    if (i < levelAccess || k < (int)accessDificulty)
                    {
                        levelButtons[numberStarsIndex] = UIButtonPressAble.Create(new Rect(offsetX + width * 0.5f + (float)(i % 5) * (width + deltaWidth) + Screen.width * ((k*levelCounts+i)/20), offsetY + height * 0.5f + ((float)(i / 5) * (height + deltaHeight)) - ((float)(i / 20) * (4 * (height + deltaHeight))), width, height), ((k == 0) ? levelTex[3] : levelAdvancedHardTex[3]), new System.Action<int>(Select), ((k == 0) ? levelTex[4] : levelAdvancedHardTex[4]), delegate(int obj) { }, delegate(int obj) { }, true);

                        levelButtons[numberStarsIndex].Transform3D.parent = transform;
                        levelButtons[numberStarsIndex].Z = UICamera.distanseUI + buttonDistanse;
                        levelButtons[numberStarsIndex].Index = numberStarsIndex;
                        levelButtons[numberStarsIndex].SetPlaySoundTouchDown(false);

                        if ((int)(i/5)%2 == 1)
                            levelButtons[numberStarsIndex].Transform3D.localScale = new Vector3(-levelButtons[numberStarsIndex].Transform3D.localScale.x, levelButtons[numberStarsIndex].Transform3D.localScale.y, levelButtons[numberStarsIndex].Transform3D.localScale.z);

                        levelNumbersText[numberStarsIndex] = Text3D.CreateText(levelButtons[numberStarsIndex].GetCurrentRect, ((numberStarsIndex+1) < 10) ? "0" + (numberStarsIndex + 1) : (numberStarsIndex + 1).ToString(), LevelNumbersFontType, FontStyle.Normal, levelNumbersFontSize);
                        levelNumbersText[numberStarsIndex].Transform3D.parent = levelButtons[numberStarsIndex].transform;
                    }
                    else
                    {
                        levelButtons[numberStarsIndex] = UIButtonPressAble.Create(new Rect(offsetX + width * 0.5f + (float)(i % 5) * (width + deltaWidth) + Screen.width * ((k*levelCounts+i)/20), offsetY + height * 0.5f + ((float)(i / 5) * (height + deltaHeight)) - ((float)(i / 20) * (4 * (height + deltaHeight))), width, height), ((k == 0) ? levelTex[2] : levelAdvancedHardTex[0]), new System.Action<int>(Select), ((k == 0) ? levelTex[1] : levelAdvancedHardTex[1]), delegate(int obj) { }, delegate(int obj) { }, true);

                        levelButtons[numberStarsIndex].Transform3D.parent = transform;
                        levelButtons[numberStarsIndex].Z = UICamera.distanseUI + buttonDistanse;
                        levelButtons[numberStarsIndex].Index = numberStarsIndex;
                        levelButtons[numberStarsIndex].SetPlaySoundTouchDown(false);
                        levelButtons[numberStarsIndex].Enabled = false;

                        if ((int)(i / 5) % 2 == 1)
                            levelButtons[numberStarsIndex].Transform3D.localScale = new Vector3(-levelButtons[numberStarsIndex].Transform3D.localScale.x, levelButtons[numberStarsIndex].Transform3D.localScale.y, levelButtons[numberStarsIndex].Transform3D.localScale.z);

                        levelNumbersText[numberStarsIndex] = Text3D.CreateText(levelButtons[numberStarsIndex].GetCurrentRect, ((numberStarsIndex + 1) < 10) ? "0" + (numberStarsIndex + 1) : (numberStarsIndex + 1).ToString(), LevelNumbersFontType, FontStyle.Normal, levelNumbersFontSize);
                        levelNumbersText[numberStarsIndex].Transform3D.parent = levelButtons[numberStarsIndex].transform;
                        levelNumbersText[numberStarsIndex].MainColor = new Color(0, 0, 0, 0.2f);

                        locks[i - levelAccess] = GUIPlaneController.Create(new Rect(levelButtons[k*levelCounts+i].ScreenPosition.x - levelButtons[k*levelCounts+i].Width * 0.3f * (((int)(i/5)%2 == 1) ? -1 : 1), levelButtons[k*levelCounts+i].ScreenPosition.y + levelButtons[k*levelCounts+i].Height * 0.3f, lockTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, lockTex.height * TextureSelector.ScaleTextureSize.y), ((k == 0) ? lockTex : lockAdvancedHardTex), true);
                        locks[i - levelAccess].Transform3D.parent = transform;
                        locks[i - levelAccess].Z = levelButtons[i].Z - 1f;
                    }

                    starsPlane[k * levelCounts + i] = GUIPlaneController.Create(new Rect(levelButtons[k * levelCounts + i].ScreenPosition.x, levelButtons[k * levelCounts + i].ScreenPosition.y - levelButtons[k * levelCounts + i].Height * 0.28f, starsTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, starsTex.height * 0.265f * TextureSelector.ScaleTextureSize.y), starsTex, true);
                    starsPlane[k * levelCounts + i].Transform3D.parent = transform;
                    starsPlane[k*levelCounts + i].Z = levelButtons[k*levelCounts + i].Z - 1f;
                    starsPlane[k * levelCounts + i].Tile = new Vector2(1, 0.25f);
                    starsPlane[k * levelCounts + i].OffSet = new Vector2(0, 0.75f - stars * 0.265f);
			    }
            }
            int currLevelIdx = levelAccess - 1 + levelCounts * (int)accessDificulty;            
            bool endPlay = false;
            if (Prefs.GetInt("endPlay") == 1)
            {
                endPlay = true;
            }
            levelButtons[currLevelIdx].UnpressedTex2d = levelButtons[currLevelIdx].Tex2d = (accessDificulty == 0) ? levelTex[(endPlay == true) ? 3 : 0] : levelAdvancedHardTex[(endPlay == true) ? 3 : 0];
            levelButtons[currLevelIdx].PressedTex2d = (accessDificulty == 0) ? levelTex[(endPlay == true) ? 4 : 1] : levelAdvancedHardTex[(endPlay == true) ? 4 : 1];

            float wBack = (backButtonTex[0].width * TextureSelector.ScaleTextureSize.x) * TextureSelector.WidthPercent;
            float hBack = backButtonTex[0].height * TextureSelector.ScaleTextureSize.y;
            if (TextureSelector.IsWideScreen)
            {
                wBack *= TextureSelector.ScaleIPhone.x;
                hBack *= TextureSelector.ScaleIPhone.y;
            }

            backButton = UIButtonPressAble.Create(new Rect(0.034179688f * Screen.width + wBack * 0.5f, Screen.height - 0.022135416f * Screen.height - hBack * 0.5f, wBack, hBack), backButtonTex[0], new System.Action<int>(Back), backButtonTex[1], delegate(int obj) { }, delegate(int obj) { }, true);
            backButton.Transform3D.parent = transform;
            backButton.Z = UICamera.distanseUI + buttonDistanse;            
            backButton.Transform3D.localScale = new Vector3(-backButton.Transform3D.localScale.x, backButton.Transform3D.localScale.y, backButton.Transform3D.localScale.z);

            backText = Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
            backText.Transform3D.parent = backButton.Transform3D;
            
            int inds = levelCounts * ((int)accessDificulty + 1);
            indicators = new GUIPlaneController[inds/20 + ((inds%20 == 0) ? 0 : 1)];
            float wInd = indicatorTex[0].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x;
            float hInd = indicatorTex[0].height * TextureSelector.ScaleTextureSize.y;

            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i] = GUIPlaneController.Create(new Rect(Screen.width*0.5f + wInd * (i - indicators.Length / 2) * 0.7f + (indicators.Length%2 == 0 ? 0 : wInd * 0.5f), backButton.GetCurrentRect.y + (i%2 == 0 ? hInd*0.35f : 0), wInd, hInd), indicatorTex[0], true);
                indicators[i].Transform3D.parent = transform;
                indicators[i].Z = backButton.Z;
            }

            float wArrow = indicatorArrowLeftTex[0].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x;
            float hArrow = indicatorArrowLeftTex[0].height * TextureSelector.ScaleTextureSize.y;
            leftArrow = GUIPlaneController.Create(new Rect(indicators[0].GetCurrentRect.x - wInd * 0.5f - wArrow*0.3f,indicators[0].GetCurrentRect.y,wArrow, hArrow), indicatorArrowLeftTex[0], true);
            leftArrow.Transform3D.parent = transform;
            leftArrow.Z = backButton.Z;

            rightArrow = GUIPlaneController.Create(new Rect(indicators[indicators.Length - 1].GetCurrentRect.x + wInd * 0.5f + wArrow * 0.3f, indicators[indicators.Length - 1].GetCurrentRect.y, wArrow, hArrow), indicatorArrowLeftTex[0], true);
            rightArrow.Transform3D.parent = transform;
            rightArrow.Z = backButton.Z;
            rightArrow.Transform3D.localScale = new Vector3(-rightArrow.Transform3D.localScale.x, rightArrow.Transform3D.localScale.y, rightArrow.Transform3D.localScale.z);

            bossPlanes = new GUIPlaneController[3 * ((int)accessDificulty + 1)];
            Debug.Log("boss planes length = " + bossPlanes.Length);

            for (int i = 0; i < (int)accessDificulty + 1; i++)
            {
                for (int k = 0; k < bossTex.Length; k++)
                {
                    int idx = StatsLogic.BossSpawnLevel[k % 3] - 1 + i * levelCounts;
                    Debug.Log("idx = " + idx);
                    
                    Vector2 bossPos = new Vector2(levelButtons[idx].GetCurrentRect.x, levelButtons[idx].GetCurrentRect.y);
                    int idxBossTex = k % 3;

                    bossPlanes[k] = GUIPlaneController.Create(
                        new Rect(bossPos.x, bossPos.y, 
                            bossTex[idxBossTex].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, 
                            bossTex[idxBossTex].height * TextureSelector.ScaleTextureSize.y), bossTex[idxBossTex], true);

                    bossPlanes[k].Transform3D.parent = levelButtons[idx].Transform3D;
                    bossPlanes[k].Z = levelNumbersText[idx].Z - 1f;
                }                
            }
            
            startPositions = new Dictionary<IUITransform, Vector2>();
            for (int i = 0; i < levelButtons.Length; i++)
            {
                startPositions.Add(levelButtons[i], levelButtons[i].ScreenPosition);
                startPositions.Add(starsPlane[i], starsPlane[i].ScreenPosition);                            
            }

            for (int i = 0; i < locks.Length; i++)
            {
                startPositions.Add(locks[i], locks[i].ScreenPosition);
            }

            startPositions.Add(currentPos, currentPos.ScreenPosition);

            Debug.Log("Create");

            if (swipe == null)
            {
                swipe = new SwipeDetector(new Rect(0, 0, Screen.width, backButton.ScreenPosition.y - backButton.Height*0.5f));
                swipe.OnSwipe += OnSwiping;
                swipe.OnRelease += OnRelease;
                swipe.SwipeLenght = 5;
            }

            int levelPage = ((levelAccess % 20 == 0) ? -1 : 0) + levelAccess / 20 + ((int)accessDificulty * levelCounts) / 20;
            swipeTo = Vector2.zero;
            swipeTo += new Vector2(-levelPage * Screen.width, 0);
            foreach (IUITransform item in startPositions.Keys)
            {
                item.ScreenPosition = startPositions[item] + swipeTo;
            }
            currentSwipe = Vector2.zero;

            BackChange(currentPos.ScreenPosition.x);
            CheckVisible(swipeTo.x);

            CheckIndicator(swipeTo.x);            

            CreateIconsForFB();

            swipe.Enable = true;

            create = true;
            enabled = true;
        }
    }    

    private void Back(int idx)
    {
        backButton.Enabled = false;
        
        BlackScreen.SwitchScreens(0.5f, () => { DestroyElements(); MainMenuTW.instanse.Create(); }, 0.5f);
    }

    private void CreateIconsForFB()
    {
        #if !UNITY_EDITOR
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            if (FB.IsLoggedIn)
            {
                float wIcon = fbTex[0].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x;
                float hIcon = fbTex[0].height * TextureSelector.ScaleTextureSize.y;

                for (int i = 0; i < TW2FaceBook.friends.Count; i++)
                {
                    int s = TW2FaceBook.friends[i].Score;
                    if (s > 0)
                    {
                        int level = s - 1;
                        if (level < levelButtons.Length)
                        {
                            int gg = levelButtons[level].Transform3D.childCount - 1;
                            if (gg < 5)
                            {
                                Rect levelRect = levelButtons[level].GetCurrentRect;

                                GUIPlaneController GPC = GUIPlaneController.Create(new Rect(
                                    levelRect.x - levelRect.width * 0.45f + wIcon * 0.5f + gg * wIcon*0.5f,
                                    levelRect.y + levelRect.height * 0.45f - hIcon * 0.5f,
                                    wIcon,
                                    hIcon), TW2FaceBook.friends[i].Icon, true);
                                GPC.Mat = shaderMat;
                                GPC.Mat.SetTexture("_MaskTex", fbTex[0]);
                                GPC.Transform3D.parent = levelButtons[level].transform;
                                GPC.Z = levelButtons[level].Z - 3 * (gg + 1);

                                GUIPlaneController GPCFBRamka = GUIPlaneController.Create(GPC.GetCurrentRect, fbTex[1], true);
                                GPCFBRamka.Transform3D.parent = GPC.Transform3D;
                                GPCFBRamka.Z = GPC.Z - 1f;

                                GUIPlaneController GPCFBTeny = GUIPlaneController.Create(new Rect(
                                    GPC.GetCurrentRect.x, 
                                    GPC.GetCurrentRect.y, 
                                    fbTex[2].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x, 
                                    fbTex[2].height * TextureSelector.ScaleTextureSize.y), fbTex[2], true);
                                GPCFBTeny.Transform3D.parent = GPC.Transform3D;
                                GPCFBTeny.Z = GPC.Z + 1f;
                            }
                        }
                    }
                }
            }
        }
        #endif
    }
    
    public override void DestroyElements()
    {
        if (create)
        {            
            background.Remove();

            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.Tablet)
            {
                backgroundAdvanced.Remove();
                if (accessDificulty > Level.Difficulty.NORMAL)
                {
                    backgroundHard.Remove();
                }
            }

            currentPos.Remove();

            top.Remove();
            backButton.Remove();
            for (int i = 0; i < levelButtons.Length; i++)
            {
                levelButtons[i].Remove();
                starsPlane[i].Remove();
            }
            for (int i = 0; i < indicators.Length; i++)
            {
                indicators[i].Remove();
            }
            leftArrow.Remove();
            rightArrow.Remove();
            for (int i = 0; i < locks.Length; i++)
            {
                locks[i].Remove();
            }

            swipe.Enable = false;

            create = false;
            enabled = false;

            UnLoadResources();
        }
    }

    private void Select(int idx)
    {
        if (Mathf.Abs(currentSwipe.x) <= Screen.width * koefMove)
        {
            for (int i = 0; i < levelButtons.Length; i++)
            {
                levelButtons[i].Enabled = false;
            }
            swipe.Enable = false;

            AllEnemies.instance.LoadingScreen(this, () =>
            {   
                levelButtons[idx].Enabled = false;
                                
                StatsLogic.SetSettingsForLevel(idx % levelCounts + 1);
                Level.instance.difficulty = (Level.Difficulty)(idx / levelCounts);
                StatsLogic.instance.RestoreProgressLevel();
                StarMain.instance.GenerateNewTasks();

                BlackScreen.SwitchScreens(0.5f, () => { DestroyElements(); TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame); }, 0.5f);
            });
            DustControl.Hide();
        }                            
    }

    private void OnSwiping(Vector2 dir)
    {   
        if (currentSwipe.x > 0 && swipeTo.x >= 0 || currentSwipe.x < 0 && swipeTo.x <= -Screen.width * (levelButtons.Length / 20 - 1))
        {
            dir = new Vector2(0.5f * dir.x * (1 - Mathf.Abs(currentSwipe.x / Screen.width)), 0);
        }
        for (int i = 0; i < levelButtons.Length; i++)
        {
            levelButtons[i].ScreenPosition = new Vector2(levelButtons[i].ScreenPosition.x + dir.x, levelButtons[i].ScreenPosition.y);
            starsPlane[i].ScreenPosition = new Vector2(starsPlane[i].ScreenPosition.x + dir.x, starsPlane[i].ScreenPosition.y);           
        }
        currentPos.ScreenPosition = new Vector2(currentPos.ScreenPosition.x + dir.x, currentPos.ScreenPosition.y);

        for (int i = 0; i < locks.Length; i++)
        {
            locks[i].ScreenPosition = new Vector2(locks[i].ScreenPosition.x + dir.x, locks[i].ScreenPosition.y);
        }

        currentSwipe += dir;

        if (Mathf.Abs(currentSwipe.x) >= Screen.width * koefMove && !swipeDisable)
        {
            toEnableButtons = new List<UIButtonPressAble>();
            foreach (var button in levelButtons)
            {
                if (button.Enabled)
                {
                    if (button.Pressed)
                    {
                        button.Tex2d = button.UnpressedTex2d;
                    }

                    toEnableButtons.Add(button);
                    button.Enabled = false;
                }
            }
            swipeDisable = true;
        }
    }

    private void OnRelease(Vector2 last)
    {
        swipeDisable = false;
        if (toEnableButtons != null)
        {
            foreach (var button in toEnableButtons)
            {
                button.Enabled = true;
            }
            toEnableButtons.Clear();
        }

        if (Mathf.Abs(last.x) > swipe.SwipeLenght)
        {
            if (CheckSwipe(Mathf.Sign(last.x)))
            {
                swipeTo = swipeTo + new Vector2(Mathf.Sign(currentSwipe.x) * Screen.width, 0);
            }
        }
        else if(Mathf.Abs(currentSwipe.x) > Screen.width * 0.5f) 
        {
            if (CheckSwipe(Mathf.Sign(currentSwipe.x)))
            {
                swipeTo = swipeTo + new Vector2(Mathf.Sign(currentSwipe.x) * Screen.width, 0);
            }
        }

        CheckVisible(swipeTo.x);
        CheckIndicator(swipeTo.x);
    }

    private bool CheckSwipe(float dir)
    {
        if (Mathf.Sign(dir) == Mathf.Sign(currentSwipe.x) && dir > 0 && swipeTo.x < 0)
        {
            return true;
        }
        else if (Mathf.Sign(dir) == Mathf.Sign(currentSwipe.x) && dir < 0 && swipeTo.x > -Screen.width * (levelButtons.Length / 20 - 1))
        {
            return true;
        }
        return false;
    }

    private void CheckIndicator(float swipeTo)
    {
        int c = -(int)swipeTo / Screen.width;
        Debug.Log(" tp = " + c);
        Debug.Log("indicators = " + indicators);
        Debug.Log("indicators lentgth = " + indicators.Length);
        for (int i = 0; i < indicators.Length; i++)
        {
            indicators[i].Tex2d = indicatorTex[0];
        }
        indicators[c].Tex2d = indicatorTex[1];
        leftArrow.Tex2d = ((c == 0)?indicatorArrowLeftTex[0]:indicatorArrowLeftTex[1]);
        rightArrow.Tex2d = ((c == indicators.Length - 1) ? indicatorArrowLeftTex[0] : indicatorArrowLeftTex[1]);
    }
   
    public void LoadResources()
    {
        if (!isResourceLoaded)
        {
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
            backgroundAdvancedTex = Resources.Load(TextureSelector.FoneLoad("fonAdvanced", "Fones")) as Texture2D;
            backgroundHardTex = Resources.Load(TextureSelector.FoneLoad("fonHard", "Fones")) as Texture2D;

            levelTex = new Texture2D[5];
            levelTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level") as Texture2D;
            levelTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_on") as Texture2D;
            levelTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_lock") as Texture2D;
            levelTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_good") as Texture2D;
            levelTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_good_on") as Texture2D;
            starsTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/star_all") as Texture2D;
            Debug.Log("W = " + starsTex.width + "  H = " + starsTex.height);
            lockTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/zamok") as Texture2D;

            topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;

            backButtonTex = new Texture2D[2];
            backButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
            backButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
            isResourceLoaded = true;

            levelAdvancedHardTex = new Texture2D[5];
            levelAdvancedHardTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level2") as Texture2D;
            levelAdvancedHardTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_on2") as Texture2D;
            levelAdvancedHardTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_lock2") as Texture2D;
            levelAdvancedHardTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_good_2") as Texture2D;
            levelAdvancedHardTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/plashka_level_good_on_2") as Texture2D;
            lockAdvancedHardTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/zamok2") as Texture2D;

            bossTex = new Texture2D[3];
            bossTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/bossCyclop") as Texture2D;
            bossTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/bossCopter") as Texture2D;
            bossTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/bossCyborg") as Texture2D;

            indicatorArrowLeftTex = new Texture2D[2];
            indicatorArrowLeftTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/strelka") as Texture2D;
            indicatorArrowLeftTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/strelka2") as Texture2D;

            indicatorTex = new Texture2D[2];
            indicatorTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/romb1") as Texture2D;
            indicatorTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/romb2") as Texture2D;

            fbTex = new Texture2D[3];
            fbTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/fb_mask") as Texture2D;
            fbTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/fb_ramka") as Texture2D;
            fbTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewLevelSelectMenu/fb_ten") as Texture2D;
        }
    }
    
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(backgroundTex);
            for (int i = 0; i < levelTex.Length; i++)
            {
                Resources.UnloadAsset(levelTex[i]);
            }
            Resources.UnloadAsset(starsTex);
            Resources.UnloadAsset(lockTex);
            Resources.UnloadAsset(backButtonTex[0]);
            Resources.UnloadAsset(backButtonTex[1]);
            backgroundTex = null;
            levelTex = null;
            starsTex = null;
            lockTex = null;
            backButtonTex = null;
            Resources.UnloadAsset(topTex);
            topTex = null;
            for (int i = 0; i < indicatorTex.Length; i++)
            {
                Resources.UnloadAsset(indicatorTex[i]);
            }
            for (int i = 0; i < indicatorArrowLeftTex.Length; i++)
            {
                Resources.UnloadAsset(indicatorArrowLeftTex[i]);
            }
            for (int i = 0; i < bossTex.Length; i++)
            {
                Resources.UnloadAsset(bossTex[i]);
            }
            indicatorArrowLeftTex = indicatorTex = bossTex = null;
            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
    
    public void DoLocalize()
    {
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            back = Localization.GetCommonString("back");       
            topName = Localization.GetString("LevelSelectMenu", "topName");            

            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
    }

    public bool IsLocalized
    {
        get { return isLocalized; }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }
    }
}
