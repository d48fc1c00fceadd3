/*
 * Builds, animates and tears down the game's main menu screen, and on the first scene start it
 * also runs the game-wide startup sequence. Start initializes the shared subsystems, decides from
 * the saved profile count whether the player must be asked for a name, and then calls Create.
 * Create loads the textures, caches the localized strings and lays out the glass panels, buttons
 * and info texts, then starts slide-in animations whose end callbacks set the glassLoad, leftLoad
 * and rightLoad flags. Until those flags are set, Update keeps the buttons pinned to the moving
 * panels. Every button handler disables input and calls Close, and Close's end callback then
 * switches to another screen.
 */
using UnityEngine;
using System.Collections.Generic;
using IFacebook;
using System;

/// <summary>
/// Main menu screen; instanse exposes the live object as a static so other code can reach it, and
/// the create flag guards Create and DestroyElements so that each runs only once per show/hide
/// cycle.
/// </summary>
public class MainMenuTW : MenuParentNew,ITextureLoadable, ILocalized
{
	/// <summary>
	/// Shared textures set by LoadResources; several button textures alias one asset (helpTex is
	/// optionsTex, profileTex is achieveTex, swTex is leaderTex).
	/// </summary>
	Texture2D glassBackTex;
    Texture2D frameTopTex;
    Texture2D frameBotTex;
    Texture2D backTex;
    Texture2D glassLeftTex;
    Texture2D transparent;
    Texture2D newTex;
    Texture2D playTex;
    Texture2D survivalTex;
    Texture2D optionsTex;
    Texture2D achieveTex;
    Texture2D leaderTex;
    Texture2D helpTex;
    Texture2D profileTex;
    Texture2D swTex;
    Texture2D fbTex;
    Texture2D fbTexPressed;
    /// <summary>
    /// Full-screen background plane, created 25% larger than the screen on both axes.
    /// </summary>
    UIPlaneAcceleratable background;
    UIButtonPressAble newButton;
    UIButtonPressAble playButton;
    UIButtonPressAble survivalButton;
    UIButtonPressAble optionsButton;
    UIButtonPressAble achieveButton;
    UIButtonPressAble leaderButton;
    UIButtonPressAble helpButton;
    UIButtonPressAble profileButton;
    UIButtonPressAble swButton;
    UIButtonPressAble facebookButton;
    /// <summary>
    /// glass is the central panel; glassLeft and glassRight are the side panels that carry the
    /// small buttons; frameLeft and frameRight are transparent anchors for the player info texts.
    /// </summary>
    GUIPlaneController glass;
    GUIPlaneController frameTop;
    GUIPlaneController frameBot;
    GUIPlaneController frameLeft;
    GUIPlaneController frameRight;
    GUIPlaneController glassLeft;
    GUIPlaneController glassRight;
	/// <summary>
	/// Button labels; each one is parented to its button's transform so that it moves with the
	/// button.
	/// </summary>
	Text3D newText;
	Text3D playText;
	Text3D survivalText;
	Text3D optionsText;
	Text3D helpText;
	Text3D swText;
	Text3D profileText;
	Text3D achieveText;
    Text3D leaderText;
    Text3D nameText;
    Text3D scoreText;
    Text3D levelText;
    Text3D teslarsText;
    Text3D rankText;
    Text3D pointsText;
    /// <summary>
    /// Text plane that holds the player name being typed in the rename window; it is reparented
    /// between frameTop and the window background.
    /// </summary>
    Text3D tempTextPlane;
    public Font FontRusInfo;
    public Font FontEngInfo;
    /// <summary>
    /// IMGUI style for the desktop name TextField; its text color stays fully transparent until the
    /// menu animations finish.
    /// </summary>
    GUIStyle style;
    /// <summary>
    /// Set when the glass slide-in ends (glassLoad) and when the side panels finish (leftLoad,
    /// rightLoad); while any of them is false, Update recomputes the positions of the dependent
    /// buttons each frame.
    /// </summary>
    bool glassLoad=false;
    bool leftLoad = false;
    bool rightLoad = false;
    /// <summary>
    /// Assigned in Awake, so other scripts can read it only after this object has awakened.
    /// </summary>
    public static MainMenuTW instanse;
    /// <summary>
    /// aniTime is the base duration for the menu animations and latency is the base delay; the
    /// other timings are fractions or multiples of these two.
    /// </summary>
    public float aniTime=1;
    public float latency=0.1f;
    string playerName;
    string levelNumberInfo;
    string playerPoints;
    /// <summary>
    /// Touch keyboard opened for the rename prompt on mobile platforms; it is set to null once the
    /// user finishes or cancels.
    /// </summary>
    TouchScreenKeyboard keyboard;
    /// <summary>
    /// Screen rect of the name input area inside the rename window; it is shared by tempTextPlane
    /// and the desktop TextField.
    /// </summary>
    Rect textInputRect;
    /// <summary>
    /// renameProfile is true while the rename window is open and drives the input handling in
    /// Update and OnGUI; needToRename is set in Start and consumed once in AnimationsEnd.
    /// </summary>
    bool renameProfile = false;
    bool needToRename = false;
    /// <summary>
    /// Language of the strings cached last time; DoLocalize compares it with the current language
    /// to decide whether to reload.
    /// </summary>
    Localization.Languages curLanguage = Localization.Languages.None;
    /// <summary>
    /// Glass rect captured before any widescreen resize; the button sizes divide by it to follow
    /// the glass's later scaling.
    /// </summary>
    Rect glassRect;
    bool isLocalized=false;
    /// <summary>
    /// Stored stars total; only used to pick the rank name.
    /// </summary>
    int starsCount=0;
    string playButtonString;
    string newButtonString;
    string survivalString;
    string optionsString;
    string helpString;
    string achievementsString;
    string profileString;
    string leaderString;
    string levelString;
    string nameString;
    string moneyPrefixString;
    string teslarPrefixString;
    string pointsString;
    string rankString;
    string warningString;
    /// <summary>
    /// Ten localized rank names, indexed by rankIndex.
    /// </summary>
    string[] ranksString;
    int rankIndex = 0;
    /// <summary>
    /// Row height fraction (perH) and vertical offset fraction (perDifH) used by ButtonTextPos.
    /// </summary>
    float perH = 0.2f;
    float perDifH = 0.2f;
    /// <summary>
    /// Factor that makes the glass height equal to Screen.height / 0.77 on widescreen layouts; it
    /// is also applied to the side panels and corner buttons.
    /// </summary>
    float scaleIphone;
    /// <summary>
    /// Set by CheatOn after the sw button has been held for five seconds; while it is true, the SW
    /// handler does nothing.
    /// </summary>
    bool cheatSW = false;
    /// <summary>
    /// Label font size: 90 on widescreen and 70 otherwise; the play label adds 30 to it.
    /// </summary>
    int fontSizeMenuItem;
    /// <summary>
    /// Runs before Start, so instanse is set before any Start method reads it.
    /// </summary>
    void Awake()
    {
        instanse = this;
    }
    // Use this for initialization
    void Start()
    {
        // The startup order below matters: localization is selected before TextureSelector and the
        // menus initialize, and profile keys exist before Prefs is read further down.
        SurvivalMenuTW.Init();
       
        Debug.Log("data path = " + Application.dataPath);
        Debug.Log("persisten path = " + Application.persistentDataPath);
        Debug.Log("data path = " + Application.dataPath + "/../../Documents/");

        XcodeInterAction.NullBadges();
        Encryptor.CreateKeysIfNeed();
		

		UICamera.Load();




        // Caps the frame rate and locks auto-rotation to the two landscape orientations.
        Application.targetFrameRate=60;
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Debug.Log(Application.systemLanguage.ToString());
        // Russian system language selects Russian; every other language falls back to English.
        Localization.SetLanguage(Application.systemLanguage == SystemLanguage.Russian ? Localization.Languages.Russian : Localization.Languages.English);




        TextureSelector.Initiate();
 
        EffectsCheck.Init();
        Debug.Log("Effects complete");
        Settings.instance.Initiate();
        Debug.Log("Initiate complete");
        Profile.instance.CreateProfileKeys();
        Debug.Log("Profile complete");
        CameraRotate.CheckCameraType();
        Level.instance.Init();
        SpecialsLogic.HotsCreate();
        LevelUIController.instanse.Create();
        LevelUIController.instanse.SetVisible(false);

        // The material switcher is skipped only in the macOS editor.
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            MaterialSwitcher.Init();
        }
       
        SkinMenu.instance.Init();
        SkinMenu.SetCurrentSkin();
        AchievmentMain.instanse.Init();
        FlurryTW2.Init();
        MissionsMenuTW.InitPlashkaSize();
        CommonResources.instance.LoadResources();
        // No saved profile yet (first launch): slot 0 is created and filled with defaults, and the
        // player will be asked for a name.
        if (Prefs.Count == 0)
        {
            Profile pro = Profile.instance;
            // The new profile becomes the current one at index 0 (Count before the increment), and
            // Count becomes 1.
            Prefs.Num = Prefs.Count;
            Prefs.Count++;
            

            // Seeds the name with a default value; the rename prompt later shows this text in its
            // input field.
            Prefs.SetString("playerName", "playerName");


            // Copies the default profile values starting at index 3; entries 0 to 2 of defPrefs
            // are not written here.
            for (int i = 3; i < pro.defPrefs.Length; i++)
            {
                Prefs.SetString(pro.defPrefs[i].key, pro.defPrefs[i].val);
            }


            // Acted on in AnimationsEnd, once the menu has finished animating in.
            needToRename = true;
            Debug.Log("PP = " + Prefs.GetInt("playerPoints"));

            MusicTW.Enable = true;
            SoundTW.Enable = true;

     

            Create();
            BlackScreen.TurnScreen(1f, 0f, 0.5f, () => { });     
        }
        else
        {
            // A single profile with an empty name also triggers the name prompt.
            if (Prefs.Count == 1 && Prefs.GetString("playerName").Length == 0)
            {
                needToRename = true;
            }
            // Loads the current profile before Create reads its values from Prefs.
            ProfileLogic.SelectProfile();
            Create();
            BlackScreen.TurnScreen(1f, 0f, 0.5f, () => { });
        }
    }
    /// <summary>
    /// Ends the analytics session when the menu object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        FlurryTW2.EndSession();
    }
    /// <summary>
    /// Builds the whole screen. It must run after LoadResources and DoLocalize, which it calls
    /// first, because every size below comes from texture dimensions and every label comes from the
    /// cached strings.
    /// </summary>
    public override void Create()
    {
        // The create flag stops a second call from duplicating the elements; DestroyElements
        // clears it again.
        if (!create)
        {

            LoadResources();
            DoLocalize();
            MusicTW.StopAllMusicExcept("mainTheme",0f);
           
            // The social SDK is initialized only on iOS and Android; elsewhere the facebook button
            // never becomes visible.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                TW2FaceBook.Init();
            }
            DustControl.Hide();
            DustControl.ShowQuick();
            DustControl.Show();
            Debug.Log("PP = " + Prefs.GetInt("playerPoints"));


            // Each element is parented to this transform and gets a Z offset from
            // UICamera.distanseUI that sets its draw depth relative to the other layers.
            GUIMain.SetScreenSettings(GUIMain.Screens.MainMenu);
            background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backTex, this);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + backDistanse;
            background.ForcePosition = true;
            background.Width = Screen.width * 1.25f;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
            // Example: with Screen.height 640 and a scaled glass texture 700 px high, scaleIphone
            // = 640 / (700 * 0.77) ≈ 1.187, so paper = 700 * 1.187 ≈ 831, which is 640 / 0.77
            // whatever the texture height.
            scaleIphone = (float)Screen.height / ((float)glassBackTex.height * TextureSelector.ScaleTextureSize.y*0.77f);
            float paper = (float)glassBackTex.height * TextureSelector.ScaleTextureSize.y * scaleIphone;
            // The glass is first sized from its texture; on widescreen it is then resized to paper
            // height, 27% of paper down from the top.
            glass = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.45f - 0.065104164f * Screen.height, (float)glassBackTex.width * TextureSelector.ScaleTextureSize.x, (float)glassBackTex.height * TextureSelector.ScaleTextureSize.y), glassBackTex);
            // Captured before the widescreen resize, so glass.Width / glassRect.width is the
            // widescreen growth factor applied to the button sizes.
            glassRect = glass.ScreenRect;
            glass.Transform3D.parent = transform;
            glass.Z = UICamera.distanseUI + frameDistanse+1;
            if (TextureSelector.IsWideScreen)
            {
                glass.ScreenRect = new Rect(Screen.width * 0.5f, 0.27f * paper, glass.Width * scaleIphone, paper);
            }
            // Slides the glass down from one screen height above its place; its end callback sets
            // glassLoad, which stops Update from re-pinning the central buttons.
            UIAnimation.ScreenPositionFromTo(glass, new Vector2(glass.ScreenPosition.x, glass.ScreenPosition.y - Screen.height), glass.ScreenPosition, aniTime, latency,UIAnimation.GUIType.Normal, () =>{}, () =>{ glassLoad = true;});

            // Reset after the animation has started, because the flags must be false during the
            // slide-in; the glass's own end callback sets glassLoad true later.
            rightLoad = leftLoad = glassLoad = false;
            // Bottom frame spans the screen width and sits flush with the bottom edge; on
            // widescreen its center moves down to the screen's bottom edge.
            frameBot = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height - 0.5f * (float)frameBotTex.height * TextureSelector.ScaleTextureSize.y, Screen.width, (float)frameBotTex.height * TextureSelector.ScaleTextureSize.y), frameBotTex);
            frameBot.Transform3D.parent = transform;
            frameBot.ForcePosition = true;
            frameBot.Z = UICamera.distanseUI + frameDistanse + 2;
            frameBot.Width = Screen.width;
            if (TextureSelector.IsWideScreen)
            {
                frameBot.ScreenPosition = new Vector2(Screen.width * 0.5f, Screen.height);
            }
            // Top frame spans the screen width at the top edge and is drawn at its own depth
            // instead of frameDistanse; on widescreen its center moves to 10% of its height.
            frameTop = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, 0.5f * (float)frameTopTex.height * TextureSelector.ScaleTextureSize.y, Screen.width, (float)frameTopTex.height * TextureSelector.ScaleTextureSize.y), frameTopTex);
            frameTop.Transform3D.parent = transform;
            frameTop.Z = UICamera.distanseUI-60;
            frameTop.ForcePosition = true;
            frameTop.Width = Screen.width;
            if (TextureSelector.IsWideScreen)
            {
                frameTop.ScreenPosition = new Vector2(Screen.width*0.5f,frameTop.Height*0.1f);
            }
            // Button size = texture size * texture scale * (glass.Width / glassRect.width).
            // Example: if the widescreen resize grew the glass from 800 to 1000 wide, a 300 px
            // texture gives 375. The transparent texture is the unpressed look and newTex the
            // pressed one; the two empty delegates are not used.
            newButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, glass.ScreenPosition.y - glass.Height * 0.2f, (float)newTex.width * TextureSelector.ScaleTextureSize.x / glassRect.width * glass.Width, (float)newTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, New, newTex, delegate(int idx) { }, delegate(int idx) { });
            newButton.Transform3D.parent = transform;
            newButton.Z = UICamera.distanseUI + buttonDistanse-1;
            // Chosen once here and reused for every menu label below.
            fontSizeMenuItem = (int)(TextureSelector.IsWideScreen ? 90 : 70);
            newText = Text3D.CreateText(newButton.GetCurrentRect, newButtonString, fontSizeMenuItem);
            newText.Transform3D.parent = newButton.Transform3D;
            // This starting position is replaced each frame by Update until the glass has landed.
            playButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, glass.ScreenPosition.y + Screen.height-glass.Height*-0.15f, (float)playTex.width * TextureSelector.ScaleTextureSize.x / glassRect.width * glass.Width, (float)playTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, Play, playTex, delegate(int idx) { }, delegate(int idx) { });
            playButton.Transform3D.parent = transform;
            playButton.Z = UICamera.distanseUI + buttonDistanse-1;
            playText = Text3D.CreateText(playButton.GetCurrentRect, playButtonString, fontSizeMenuItem + 30);
            playText.Transform3D.parent = playButton.Transform3D;

            // The left side panel is centered half its width from the left screen edge, at the
            // play button's height; the right panel mirrors it against the right edge.
            glassLeft = GUIPlaneController.Create(new Rect((float)glassLeftTex.width * TextureSelector.ScaleTextureSize.x * 0.5f, playButton.ScreenPosition.y, (float)glassLeftTex.width * TextureSelector.ScaleTextureSize.x, (float)glassLeftTex.height * TextureSelector.ScaleTextureSize.y), glassLeftTex);
            glassLeft.Transform3D.parent = transform;
            glassLeft.Z = UICamera.distanseUI + frameDistanse;
            glassRight = GUIPlaneController.Create(new Rect(Screen.width - ((float)glassLeftTex.width * TextureSelector.ScaleTextureSize.x) * 0.5f, playButton.ScreenPosition.y, (float)glassLeftTex.width * TextureSelector.ScaleTextureSize.x, (float)glassLeftTex.height * TextureSelector.ScaleTextureSize.y), glassLeftTex);
            glassRight.Transform3D.parent = transform;
            glassRight.Z = UICamera.distanseUI + frameDistanse;
            // Negative x scale mirrors the left-panel texture for the right side.
            glassRight.Transform3D.localScale = new Vector3(-glassRight.Transform3D.localScale.x, glassRight.Transform3D.localScale.y, glassRight.Transform3D.localScale.z);

            // On widescreen the side panels are placed 1.2 widths from the center, scaled by
            // scaleIphone and TextureSelector.WidthPercent.
            if (TextureSelector.IsWideScreen)
            {
                float dif = 1.2f;
                glassLeft.ForcePosition = glassRight.ForcePosition = true;
                glassLeft.ScreenRect = new Rect(Screen.width * 0.5f - glassLeft.Width*dif* TextureSelector.WidthPercent, playButton.ScreenPosition.y, glassLeft.Width * scaleIphone * TextureSelector.WidthPercent, glassLeft.Height * scaleIphone);
                glassRight.ScreenRect = new Rect(Screen.width * 0.5f + glassRight.Width * dif * TextureSelector.WidthPercent, playButton.ScreenPosition.y, glassRight.Width * scaleIphone * TextureSelector.WidthPercent, glassRight.Height * scaleIphone);

                glassRight.Transform3D.localScale = new Vector3(-glassRight.Transform3D.localScale.x, glassRight.Transform3D.localScale.y, glassRight.Transform3D.localScale.z);
            }
            // Survival sits at a fixed fraction of the screen height until Update moves it
            // relative to the glass.
            survivalButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, 0.7239583f * Screen.height, (float)survivalTex.width * TextureSelector.ScaleTextureSize.x / glassRect.width * glass.Width, (float)survivalTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, Survival, survivalTex, delegate(int idx) { }, delegate(int idx) { });
            survivalButton.Transform3D.parent = transform;
            survivalButton.Z = UICamera.distanseUI + buttonDistanse-1;
            survivalText = Text3D.CreateText(survivalButton.GetCurrentRect, survivalString, fontSizeMenuItem);
            survivalText.Transform3D.parent = survivalButton.Transform3D;
            // Corner buttons on the side panels: help and profile on the right, options and
            // achievements on the left, ±0.195 panel heights above and below the panel center;
            // help and profile are mirrored by a negative x scale.
            helpButton = UIButtonPressAble.Create(new Rect(glassRight.ScreenPosition.x - glassRight.Width * 0.5f + glassLeft.Width * 0.675f, glassRight.ScreenPosition.y + glassLeft.Height * -0.195f, (float)helpTex.width * TextureSelector.ScaleTextureSize.x, (float)helpTex.height * TextureSelector.ScaleTextureSize.y), transparent, HelpFunc, helpTex, delegate(int idx) { }, delegate(int idx) { });
            helpButton.Transform3D.parent = transform;
            helpButton.Z = UICamera.distanseUI + buttonDistanse-2;
            helpButton.Transform3D.localScale = new Vector3(helpButton.Transform3D.localScale.x * -1, helpButton.Transform3D.localScale.y, helpButton.Transform3D.localScale.z);
            optionsButton = UIButtonPressAble.Create(new Rect(glassLeft.ScreenPosition.x + glassLeft.Width * 0.5f - glassLeft.Width * 0.675f, glassLeft.ScreenPosition.y + glassLeft.Height * -0.195f, (float)optionsTex.width * TextureSelector.ScaleTextureSize.x, (float)optionsTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, Options, optionsTex, delegate(int idx) { }, delegate(int idx) { });
            optionsButton.Transform3D.parent = transform;
            optionsButton.Z = UICamera.distanseUI + buttonDistanse-2;
            achieveButton = UIButtonPressAble.Create(new Rect(glassLeft.ScreenPosition.x + glassLeft.Width * 0.5f - glassLeft.Width * 0.675f, glassLeft.ScreenPosition.y + glassLeft.Height * 0.195f, (float)achieveTex.width * TextureSelector.ScaleTextureSize.x, (float)achieveTex.height * TextureSelector.ScaleTextureSize.y), transparent, Achieve, achieveTex, delegate(int idx) { }, delegate(int idx) { });
            achieveButton.Transform3D.parent = transform;
            achieveButton.Z = UICamera.distanseUI + buttonDistanse-2;
            profileButton = UIButtonPressAble.Create(new Rect(glassRight.ScreenPosition.x - glassRight.Width * 0.5f + glassLeft.Width * 0.675f, glassRight.ScreenPosition.y + glassLeft.Height * 0.195f, (float)profileTex.width * TextureSelector.ScaleTextureSize.x, (float)profileTex.height * TextureSelector.ScaleTextureSize.y), transparent, ProfileButton, profileTex, delegate(int idx) { }, delegate(int idx) { });
            profileButton.Transform3D.parent = transform;
            profileButton.Z = UICamera.distanseUI + buttonDistanse-2;
            profileButton.Transform3D.localScale = new Vector3(-profileButton.Transform3D.localScale.x, profileButton.Transform3D.localScale.y, profileButton.Transform3D.localScale.z);
            // Cleared on each Create, so the long-press has to be repeated every time the menu is
            // shown.
            cheatSW = false;

            // The two extra delegates form a long-press timer: the first schedules CheatOn five
            // seconds later and the second cancels it, so cheatSW becomes true only if the first
            // fires and the second does not within five seconds.
            swButton = UIButtonPressAble.Create(new Rect(glass.ScreenPosition.x+glass.Width*0.2975f, 0.78776044f * Screen.height, (float)swTex.width * TextureSelector.ScaleTextureSize.x / glassRect.width * glass.Width, (float)swTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, SW, swTex,
                                delegate(int idx)
                                                                   {
                        Invoke("CheatOn",5f);
                    }, delegate(int idx)
                                                                   {
                        CancelInvoke("CheatOn");
                    });
            swButton.Transform3D.parent = transform;
            swButton.Z = UICamera.distanseUI + buttonDistanse-4;
            swButton.Transform3D.localScale = new Vector3(swButton.Transform3D.localScale.x*-1, swButton.Transform3D.localScale.y, swButton.Transform3D.localScale.z);
            swText = Text3D.CreateText(swButton.GetCurrentRect, "Brightline \nGames", fontSizeMenuItem);
            swText.Transform3D.parent = swButton.Transform3D;
            // Leaderboard button, mirrored against the sw button at -0.2975 glass widths from the
            // glass center.
            leaderButton = UIButtonPressAble.Create(new Rect(glass.ScreenPosition.x - glass.Width * 0.2975f, 0.78776044f * Screen.height, (float)leaderTex.width * TextureSelector.ScaleTextureSize.x / glassRect.width * glass.Width, (float)leaderTex.height * TextureSelector.ScaleTextureSize.y / glassRect.height * glass.Height), transparent, Leader, leaderTex, delegate(int idx) { }, delegate(int idx) { });
            leaderButton.Transform3D.parent = transform;
            leaderButton.Z = UICamera.distanseUI + buttonDistanse-4;
            leaderText = Text3D.CreateText(leaderButton.GetCurrentRect, leaderString, fontSizeMenuItem);
            leaderText.Transform3D.parent = leaderButton.Transform3D;


            // Transparent anchors for the info texts, 0.325 glass widths either side of the
            // center; the base size 450 x 150 is halved when the X1024 texture set is active and
            // then scaled with the glass.
            frameLeft = GUIPlaneController.Create(new Rect(glass.ScreenPosition.x + glass.Width * -0.325f, Screen.height*420f/1536f, 450 * TextureSelector.ScaleTextureSize.x * (TextureSelector.TextureSize == TextureSelector.Size.X1024 ? 0.5f : 1f) / glassRect.width * glass.Width, TextureSelector.ScaleTextureSize.y * 150f / glassRect.height * glass.Height * (TextureSelector.TextureSize == TextureSelector.Size.X1024 ? 0.5f : 1f)), transparent);
            frameLeft.Transform3D.parent = transform;
            frameLeft.Z = UICamera.distanseUI + buttonDistanse;
            frameRight = GUIPlaneController.Create(new Rect(glass.ScreenPosition.x + glass.Width * 0.325f, Screen.height * 420f / 1536f, 450 * TextureSelector.ScaleTextureSize.x * (TextureSelector.TextureSize == TextureSelector.Size.X1024 ? 0.5f : 1f) / glassRect.width * glass.Width, TextureSelector.ScaleTextureSize.y * 150f / glassRect.height * glass.Height * (TextureSelector.TextureSize == TextureSelector.Size.X1024 ? 0.5f : 1f)), transparent);
            frameRight.Transform3D.parent = transform;
            frameRight.Z = UICamera.distanseUI + buttonDistanse;

            // The side panels slide in from one panel width outside their place, starting only
            // after the glass animation has finished (delay aniTime plus two latencies); the right
            // panel's end callback runs AnimationsEnd.
            UIAnimation.ScreenPositionFromTo(glassLeft, new Vector2(glassLeft.ScreenPosition.x - glassLeft.Width, glassLeft.ScreenPosition.y), glassLeft.ScreenPosition, aniTime * 0.6f, latency * 2 + aniTime, UIAnimation.GUIType.Normal);
            UIAnimation.ScreenPositionFromTo(glassRight, new Vector2(glassRight.ScreenPosition.x + glassRight.Width, glassRight.ScreenPosition.y), glassRight.ScreenPosition, aniTime * 0.6f, latency * 2 + aniTime,UIAnimation.GUIType.Normal,()=>{},AnimationsEnd);



            // Facebook button size; its width also follows TextureSelector.WidthPercent.
            float fbWeight = (float)fbTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, fbHeight = (float)fbTex.height * TextureSelector.ScaleTextureSize.y;
            // Anchored to the bottom-right corner with a 20-unit scaled margin; on non-widescreen
            // layouts the vertical margin is four times larger. A press toggles the social login
            // state.
            facebookButton = UIButtonPressAble.Create(new Rect(Screen.width - fbWeight * 0.5f - 20 * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, Screen.height - fbHeight * 0.5f - 20 * TextureSelector.ScaleTextureSize.y * (TextureSelector.IsWideScreen?1:4), fbWeight, fbHeight), fbTex, delegate(int obj)
                                {
                                   
                                    TW2FaceBook.Switch();
                                }, fbTexPressed, true);
            facebookButton.transform.parent = transform;
            facebookButton.Z = UICamera.distanseUI + buttonDistanse;
            // Kept hidden until AnimationsEnd shows it on mobile.
            facebookButton.Visible = false;
            facebookButton.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);


            // Input stays off during the intro animations; AnimationsEnd turns it back on.
            DisabledButtons();
            Debug.Log("PP = " + Prefs.GetInt("playerPoints"));
            playerName = Prefs.GetString("playerName");
            // Values are read from Prefs after ProfileLogic.SelectProfile has loaded the current
            // profile in Start.
            playerPoints = GUIMain.GetFormatValue(Prefs.GetInt("playerPoints"));
            // Counts levels across difficulties. Example: playerLevel 3, difficulty 1 and
            // LevelsCount 20 show "23".
            levelNumberInfo = (Prefs.GetInt("playerLevel") + Prefs.GetInt("difficulty")*StatsLogic.LevelsCount).ToString();
            starsCount = Prefs.GetInt("playerStarsCount");//раньше опыт был, оставлено только для подсчета рангов
            // One rank per 9 * LevelsCount stars. Example: with LevelsCount 20 the step is 180, so
            // 400 stars give rank index 2. ranksString has ten entries, so the index has to stay
            // between 0 and 9.
            rankIndex = starsCount / (9 * StatsLogic.LevelsCount);
            

            // On widescreen the corner buttons are resized to scaleIphone and width percent;
            // profile and help get their x scale negated again here.
            if (TextureSelector.IsWideScreen)
            {
                optionsButton.ForcePosition = helpButton.ForcePosition = profileButton.ForcePosition = achieveButton.ForcePosition = true;
                optionsButton.Width = (float)optionsTex.width * TextureSelector.ScaleTextureSize.x * scaleIphone * TextureSelector.WidthPercent;
                optionsButton.Height = (float)optionsTex.height * TextureSelector.ScaleTextureSize.y * scaleIphone;
                achieveButton.Width = (float)achieveTex.width * TextureSelector.ScaleTextureSize.x * scaleIphone * TextureSelector.WidthPercent;
                achieveButton.Height = (float)achieveTex.height * TextureSelector.ScaleTextureSize.y * scaleIphone;
                helpButton.Width = (float)helpTex.width * TextureSelector.ScaleTextureSize.x * scaleIphone * TextureSelector.WidthPercent;
                helpButton.Height = (float)helpTex.height * TextureSelector.ScaleTextureSize.y * scaleIphone;
                profileButton.Width = (float)profileTex.width * TextureSelector.ScaleTextureSize.x * scaleIphone * TextureSelector.WidthPercent;
                profileButton.Height = (float)profileTex.height * TextureSelector.ScaleTextureSize.y * scaleIphone;
                profileButton.Transform3D.localScale = new Vector3(-profileButton.Transform3D.localScale.x, profileButton.Transform3D.localScale.y, profileButton.Transform3D.localScale.z);
                helpButton.Transform3D.localScale = new Vector3(helpButton.Transform3D.localScale.x * -1, helpButton.Transform3D.localScale.y, helpButton.Transform3D.localScale.z);
            }


            // Each corner label goes to a different quadrant of its button: left/right picks the
            // horizontal inset and up/down the row, both chosen to match the button's position on
            // its panel.
            optionsText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(ButtonTextPos(optionsButton.GetCurrentRect, true, true)), optionsString, fontSizeMenuItem);
            optionsText.Transform3D.parent = optionsButton.Transform3D;
            profileText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(ButtonTextPos(profileButton.GetCurrentRect, false, false)), profileString, fontSizeMenuItem);
            profileText.Transform3D.parent = profileButton.Transform3D;
            helpText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(ButtonTextPos(helpButton.GetCurrentRect, false, true)), helpString, fontSizeMenuItem);
            helpText.Transform3D.parent = helpButton.Transform3D;
            achieveText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(ButtonTextPos(achieveButton.GetCurrentRect, true, false)), achievementsString, fontSizeMenuItem);
            achieveText.Transform3D.parent = achieveButton.Transform3D;
            // frameLeft's rect is turned into top-left form so that GetInfoRect can step down in
            // thirds from its top edge.
            Rect dfc = UICamera.CenterRectToTopLeftRect(frameLeft.GetCurrentRect);
            // Name, rank and level fill the three rows of the left frame; each lower row is
            // shifted 5% of the frame width further left, and all three are right-aligned.
            nameText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(dfc, 0, 0,true)), nameString + ": " + playerName, LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            nameText.Transform3D.parent = frameLeft.Transform3D;

            rankText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(dfc, -1, 1, true)), rankString + ": " + ranksString[rankIndex], LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            rankText.Transform3D.parent = frameLeft.Transform3D;

            levelText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(dfc, -2, 2, true)), levelString + ": " + levelNumberInfo, LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            levelText.Transform3D.parent = frameLeft.Transform3D;
            nameText.mesh.anchor = rankText.mesh.anchor = levelText.mesh.anchor = TextAnchor.MiddleRight;
            // Teslars, score and points fill the right frame the same way, shifting right on each
            // row and left-aligned, so both columns lean away from the center.
            Rect gfc = UICamera.CenterRectToTopLeftRect(frameRight.GetCurrentRect);
            teslarsText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(gfc, 0, 0, false)), teslarPrefixString + GUIMain.GetFormatValue(Level.instance.levelTeslars), LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            teslarsText.Transform3D.parent = frameRight.Transform3D;

            scoreText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(gfc, 1, 1, false)), moneyPrefixString + GUIMain.GetFormatValue(Level.instance.levelScore), LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            scoreText.Transform3D.parent = frameRight.Transform3D;


           pointsText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetInfoRect(gfc, 2, 2, false)), pointsString + ": " + playerPoints, LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            pointsText.Transform3D.parent = frameRight.Transform3D;

            pointsText.mesh.anchor = scoreText.mesh.anchor = teslarsText.mesh.anchor = TextAnchor.MiddleLeft;
            // Starts empty and hidden; it borrows the profile menu's font and size so that the
            // typed name looks the same as it does there.
            tempTextPlane = Text3D.CreateText(new Rect(), "", ProfileMenuTW.instanse.LocalFont, FontStyle.Italic, ProfileMenuTW.instanse.CurrentDeviceScreenFontSize);

            tempTextPlane.Z = UICamera.distanseUI - 90;
            tempTextPlane.Transform3D.parent = frameTop.Transform3D;
            tempTextPlane.Anchor = TextAnchor.MiddleLeft;
            tempTextPlane.Visible = false;

                   

            // fontSize -1 leaves the size to the font; the transparent text color keeps the IMGUI
            // text invisible behind tempTextPlane until AnimationsEnd makes it white.
            style = new GUIStyle();
            style.font = TextureSelector.CurrentFont;
            style.fontStyle = TextureSelector.CurrentFontStyle;
            style.fontSize = -1;
            style.normal.textColor = new Color(0, 0, 0, 0);
            style.alignment = TextAnchor.MiddleCenter;

			
			
            // enabled lets Update and OnGUI run; DestroyElements turns both it and create off
            // again.
            create = true;
            enabled = true;
            // Plays the first assigned audio clip; the extra half second is passed along with its
            // length.
            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length + 0.5f);
        }
    }
    /// <summary>
    /// Invoked by name from the sw button's long-press timer.
    /// </summary>
    void CheatOn()
    {
        cheatSW = true;
    }

    /// <summary>
    /// Runs when the right side panel finishes sliding in, the last of the intro animations; it
    /// turns input on and, if needed, opens the name prompt.
    /// </summary>
    void AnimationsEnd()
    {
        ActivateButtons();
        
        // Mobile only: the facebook button fades in while shrinking from twice its size to its
        // normal size.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            facebookButton.Visible = true;
            UIAnimation.AlphaFromTo(facebookButton, 0, 1, aniTime);

            UIAnimation.WidthFromTo(facebookButton, facebookButton.GetCurrentRect.width * 2, facebookButton.GetCurrentRect.width, aniTime, UIAnimation.GUIType.Normal);
            UIAnimation.HeightFromTo(facebookButton, facebookButton.GetCurrentRect.height * 2, facebookButton.GetCurrentRect.height, aniTime, UIAnimation.GUIType.Normal);
        }




        // Stops Update from re-pinning the corner buttons to the panels; glassLoad was already set
        // by the glass animation.
        leftLoad=rightLoad=true;
        style.normal.textColor = Color.white;

        MusicTW.PlayMusic("mainTheme", 0.6f);
        // First-launch name prompt: all menu buttons are disabled again and renameProfile hands
        // input to Update on mobile and to OnGUI on desktop.
        if (needToRename)
        {
            // Prefills the input with the stored name, which is "playerName" on a fresh profile.
            tempTextPlane.Text = Prefs.GetString("playerName");
            tempTextPlane.Visible = true;
            UIAnimation.AlphaFromTo(tempTextPlane, 0, 1f, YesNoWindow.instance.AniTime);
            renameProfile = true;
            needToRename = false;
            DisabledButtons();
			
			// The callback given to Create fades out tempTextPlane and then returns it to
			// frameTop, saves the trimmed name to Prefs and to the name label, reloads the
			// profile, ends rename mode and restores the buttons.
			YesNoWindow.instance.Create(delegate(int obj) {

				
                                // Moved under the window background so that it travels with the
                                // window while it fades out.
                                tempTextPlane.Transform3D.parent = YesNoWindow.instance.background.Transform3D;
                        UIAnimation.AlphaFromTo(tempTextPlane, 1, 0f, YesNoWindow.instance.AniTime*0.5f, ()=> {}, ()=>{
                                tempTextPlane.Visible = false;
                                tempTextPlane.transform.parent = null;
                                tempTextPlane.transform.localScale = Vector3.one;
                                tempTextPlane.Transform3D.parent = frameTop.Transform3D;
                        });



                                // The saved name is trimmed; OnGUI keeps the confirm button
                                // disabled while the trimmed text is empty.
                                Prefs.SetString("playerName", tempTextPlane.Text.Trim());
                                playerName = tempTextPlane.Text.Trim();
					            nameText.Text = playerName;
					            ProfileLogic.SelectProfile();
					            renameProfile = false;
								ActivateButtons();
							    if (keyboard != null)
								{
									keyboard.active = false;
								}   
								// Stops the particle effect shown on the profile menu's text
								// input.
								ProfileMenuTW.instanse.textInputPS.Stop();         },
									Localization.GetString("ProfileMenu", "yourName"), new Vector2(Screen.width*0.5f, Screen.height*0.25f));
			
			// The window's no button is relabelled ok and serves as the confirm button; Update
			// triggers it with NoButton(0).
			YesNoWindow.instance.NoText = Localization.GetCommonString("ok");
			
			var rect = YesNoWindow.instance.BackgroundRect;
            // The info label takes 30% of the window width at the left edge, vertically centered
            // in the area above the button row.
            YesNoWindow.instance.infoRect = new Rect(rect.x - rect.width * (TextureSelector.IsWideScreen ? 0.0f : 0.0f), rect.y - rect.height * 0.5f + (rect.height - YesNoWindow.instance.noButton.Height * 1.2f) * 0.5f, rect.width * 0.3f, rect.height - YesNoWindow.instance.noButton.Height * 1.2f);
			// The input area starts 5% of the info width after the label's left edge and spans 60%
			// of the window width.
			textInputRect = new Rect(YesNoWindow.instance.infoRect.x + YesNoWindow.instance.infoRect.width * 0.05f, YesNoWindow.instance.infoRect.y, rect.width * 0.6f, YesNoWindow.instance.infoRect.height);
            tempTextPlane.SetTextToRect("", textInputRect);
			
			// The window's prompt text is right-aligned in infoRect and uses the same font as the
			// typed name.
			YesNoWindow.instance.infoTextPlane.SetTextToRect(YesNoWindow.instance.infoTextPlane.Text, YesNoWindow.instance.infoRect);
			YesNoWindow.instance.infoTextPlane.Anchor = TextAnchor.MiddleRight;
			YesNoWindow.instance.infoTextPlane.SetFont(tempTextPlane.mesh.font, tempTextPlane.mesh.fontStyle, tempTextPlane.mesh.fontSize);
			
			// The touch keyboard is opened only on iOS, Android and Windows Phone; desktop input
			// goes through OnGUI.
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
			{
                // If the keyboard has been initialized before it opens at once; otherwise it opens
                // after the window's own animation time and then marks the keyboard as
                // initialized.
                if (OptionsMenuTW.IsKeyboardInit)
                {
                    keyboard = TouchScreenKeyboard.Open("");
                    // Closing the window also hides the keyboard.
                    YesNoWindow.instance.No += delegate(int obj)
                    {
                        if (keyboard != null)
                        {
                            keyboard.active = false;
                        }
                    };
                }
                else
                {
                    UIAnimation.DoRealDelayCall(this, () =>
                                                          {
                                                              keyboard = TouchScreenKeyboard.Open("");
                                                              YesNoWindow.instance.No += delegate(int obj)
                                                              {
                                                                  if (keyboard != null)
                                                                  {
                                                                      keyboard.active = false;
                                                                  }
                                                              };
                                                              OptionsMenuTW.InitKeyboard();
                                                          }, YesNoWindow.instance.AniTime);
                }
				
			}
        }
    }

    /// <summary>
    /// Slides the panels out, with the glass moving up one screen height, and runs endFunc when the
    /// glass animation ends; each caller puts its screen switch in endFunc.
    /// </summary>
    void Close(System.Action endFunc)
    {
        DisabledButtons();
        // Clearing the flags makes Update pin the buttons to the panels again, so they leave
        // together.
        glassLoad = leftLoad = rightLoad = false;
        UIAnimation.ScreenPositionTo(glassLeft, new Vector2(glassLeft.ScreenPosition.x - glassLeft.Width, glassLeft.ScreenPosition.y), aniTime * 0.25f,UIAnimation.GUIType.Slowing);
        UIAnimation.ScreenPositionTo(glassRight, new Vector2(glassRight.ScreenPosition.x + glassRight.Width, glassRight.ScreenPosition.y), aniTime * 0.25f, UIAnimation.GUIType.Slowing); 
        // The glass leaves later than the side panels (its delay is a tenth of aniTime plus
        // latency), and its end callback is the only one that reports completion.
        UIAnimation.ScreenPositionTo(glass, new Vector2(glass.ScreenPosition.x, glass.ScreenPosition.y - Screen.height), aniTime * 0.25f, aniTime * 0.1f + latency, UIAnimation.GUIType.Slowing, () => { }, endFunc);
        DustControl.ShowQuick();
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length + 0.5f);
    }
    /// <summary>
    /// Removes every plane and button created in Create, then unloads the textures; guarded by
    /// create so that a second call does nothing.
    /// </summary>
    public override void DestroyElements()
    {
        if (create)
        {
            // Hides the IMGUI text again in case OnGUI draws before the next Create.
            style.normal.textColor = new Color(0, 0, 0, 0);
            background.Remove();
            frameBot.Remove();
            frameTop.Remove();
            glass.Remove();
            newButton.Remove();
            playButton.Remove();
            survivalButton.Remove();

            helpButton.Remove();
            optionsButton.Remove();
            profileButton.Remove();
            achieveButton.Remove();
            swButton.Remove();
            leaderButton.Remove();

            frameLeft.Remove();
            frameRight.Remove();
            glassLeft.Remove();
            glassRight.Remove();
            facebookButton.Remove();

            // enabled off stops Update and OnGUI from touching the removed elements.
            create = false;
            enabled = false;
            // Textures are unloaded only after every element using them has been removed.
            UnLoadResources();
        }
    }


    /// <summary>
    /// Starts a new story game and goes to the comics screen; if the profile has already started
    /// playing, it asks for confirmation first.
    /// </summary>
    void New(int idx)
    {
        // beginPlay above zero means progress exists, so the warning text is shown; the first
        // callback starts the new game and the second only re-enables the buttons.
        if (Prefs.GetInt("beginPlay") > 0)
        {
            DisabledButtons();
            YesNoWindow.instance.Create(delegate(int obj)
            {
                ProfileMenuTW.NewGame();
                DustControl.Hide();
                Close(() =>
                      {
                          BlackScreen.SwitchScreens(0.5f, () =>
                                                              {
                              DestroyElements();
                              ComicsScreen.instanse.Create();
                          }, 0.5f);
                      });
            }, delegate(int obj)
            {
                ActivateButtons();

            }, warningString);
        }
        else
        {
            // Without existing progress the same new-game sequence runs with no prompt.
            ProfileMenuTW.NewGame();
            DustControl.Hide();
            Close(() =>
            {
                BlackScreen.SwitchScreens(0.5f, () =>
                {
                    DestroyElements();
                    ComicsScreen.instanse.Create();
                }, 0.5f);
            });
        }
    }
    /// <summary>
    /// Continues the story: no progress goes to New, the first level on the first difficulty loads
    /// directly, and anything else opens level select.
    /// </summary>
    void Play(int idx)
    {
        // New(0) shows no prompt here, since beginPlay is 0.
        if (Prefs.GetInt("beginPlay") == 0)
        {
            New(0);
            return;
        }
        DisabledButtons();
        Level.instance.gameMode = Level.GameMode.Story;
        // Level 1 on difficulty 0 skips level select: it loads the enemies, prepares level 1 and
        // opens the transition menu.
        if (Prefs.GetInt("playerLevel") == 1 && Prefs.GetInt("difficulty") == 0)
        {
            DustControl.Hide();
            Close(() =>
            {
                AllEnemies.instance.LoadingScreen(this, () =>
                {
                    StatsLogic.SetSettingsForLevel(1);
                    StatsLogic.instance.RestoreProgressLevel();
                    BlackScreen.SwitchScreens(0.5f, () =>
                    {
                        DestroyElements();
						TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
                    }, 0.5f);
                });
            });
        }
        else
        {
            // Any other progress opens the level select screen.
            Close(() =>
                  {
                      BlackScreen.SwitchScreens(0.5f, () =>
                                                          {
                          DestroyElements();
                          LevelSelectTW.instanse.Create();
                      }, 0.5f);
                  });
        }
    }

    /// <summary>
    /// Starts survival mode after the close animation. No BlackScreen switch or DestroyElements
    /// runs here; the loading screen is asked for survival content, and its callback only logs.
    /// </summary>
    void Survival(int idx)
    {
        DustControl.Hide();
        Close(() =>
              {
                  // The game mode is set inside the callback, so it changes only after the menu
                  // has finished closing.
                  Level.instance.gameMode = Level.GameMode.Survival;
                  StatsLogic.instance.RestoreProgressLevel();
                  AllEnemies.instance.LoadingScreen(this, () =>
                  {
                      Debug.Log("Survival");
                  }, AllEnemies.NeedToLoadType.Survival);
              });
    }

    /// <summary>
    /// Help, Options and ProfileButton share one pattern: disable input, close, fade the black
    /// screen, destroy this menu and create the target screen.
    /// </summary>
    void HelpFunc(int idx)
    {
        DisabledButtons();
        Close(() =>
              {
                  BlackScreen.SwitchScreens(0.5f, () =>
                  {
                      DestroyElements();
                      HelpMenuTW.instance.Create();
                  }, 0.5f);
              });
    }

    void Options(int idx)
    {
        DisabledButtons();
        Close(() =>
              {
                  BlackScreen.SwitchScreens(0.5f, () =>
                  {
                      DestroyElements();
                      OptionsMenuTW.instanse.Create();
                  }, 0.5f);
              });
    }
    /// <summary>
    /// Opens the platform achievements UI on top of the menu without closing it.
    /// </summary>
    void Achieve(int idx)
    {
        AchievmentMain.ShowAchievementsUI();
    }

    void ProfileButton(int idx)
    {
        DisabledButtons();

        Close(() =>
              {
                  BlackScreen.SwitchScreens(0.5f, () =>
                  {
                      DestroyElements();
                      ProfileMenuTW.instanse.Create();
                  }, 0.5f);
              });
    }

    /// <summary>
    /// Does nothing if the long-press cheat was armed or when running in the Windows or macOS
    /// editor; otherwise it opens an external web page.
    /// </summary>
    void SW(int idx)
    {
        if (cheatSW || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
        }
        else
        {
            Application.OpenURL("http://www.brightlinegames.example");
        }
    }

    /// <summary>
    /// Opens the platform leaderboard on top of the menu without closing it.
    /// </summary>
    void Leader(int idx)
    {
        AchievmentMain.ShowLeaderBoard();
    }

    /// <summary>
    /// Turns off input on every button; the textures are also reset to unpressed so that no button
    /// keeps its pressed look while input is off. The facebook button's texture is not reset here.
    /// </summary>
    void DisabledButtons()
    {
        playButton.Enabled = newButton.Enabled = optionsButton.Enabled = swButton.Enabled = survivalButton.Enabled =
            achieveButton.Enabled = leaderButton.Enabled = profileButton.Enabled = helpButton.Enabled = facebookButton.Enabled = false;
        playButton.Tex2d = playButton.UnpressedTex2d;
        newButton.Tex2d = newButton.UnpressedTex2d;
        survivalButton.Tex2d = survivalButton.UnpressedTex2d;
        optionsButton.Tex2d = optionsButton.UnpressedTex2d;
        helpButton.Tex2d = helpButton.UnpressedTex2d;
        achieveButton.Tex2d = achieveButton.UnpressedTex2d;
        profileButton.Tex2d = profileButton.UnpressedTex2d;
        leaderButton.Tex2d = leaderButton.UnpressedTex2d;
        swButton.Tex2d = swButton.UnpressedTex2d;
    }

    /// <summary>
    /// Re-enables input on all ten buttons, the facebook button included.
    /// </summary>
    void ActivateButtons()
    {
        playButton.Enabled = newButton.Enabled = optionsButton.Enabled = swButton.Enabled = survivalButton.Enabled =
            achieveButton.Enabled = leaderButton.Enabled = profileButton.Enabled = helpButton.Enabled = facebookButton.Enabled = true;
    }

    /// <summary>
    /// Keeps the buttons attached to their animated panels and handles the touch-keyboard name
    /// input while the rename prompt is open.
    /// </summary>
    void Update()
    {
        if (create)
        {
            // While the glass is moving, the central buttons and info anchors follow its position.
            // Example: the play button is 0.15 glass heights below the glass center, and survival
            // is 0.35 below it.
            if (!glassLoad)
            {
                newButton.ScreenPosition = new Vector2(glass.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * 0.055f);
                playButton.ScreenPosition = new Vector2(glass.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * -0.15f);
                survivalButton.ScreenPosition = new Vector2(glass.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * -0.35f);
                swButton.ScreenPosition = new Vector2(swButton.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * -0.419f);
                leaderButton.ScreenPosition = new Vector2(leaderButton.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * -0.419f);
                frameLeft.ScreenPosition = new Vector2(frameLeft.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * 0.135f);
                frameRight.ScreenPosition = new Vector2(frameRight.ScreenPosition.x, glass.ScreenPosition.y - glass.Height * 0.135f);
            }
            // While the left panel moves, options is pinned to its inner edge (0.48 of the button
            // width inside), and achievements takes the same x.
            if (!leftLoad)
            {
                optionsButton.ScreenPosition = new Vector2(glassLeft.ScreenPosition.x + glassLeft.Width *0.5f - optionsButton.Width * 0.48f, optionsButton.ScreenPosition.y);
                achieveButton.ScreenPosition = new Vector2(optionsButton.ScreenPosition.x, achieveButton.ScreenPosition.y);
            }
            // The help and profile buttons track the right panel's inner edge in the same way.
            if (!rightLoad)
            {
                helpButton.ScreenPosition = new Vector2(glassRight.ScreenPosition.x - glassRight.Width * 0.5f + helpButton.Width * 0.48f, helpButton.ScreenPosition.y);
                profileButton.ScreenPosition = new Vector2(helpButton.ScreenPosition.x, profileButton.ScreenPosition.y);
            }





            // Mobile input path; desktop input is handled by OnGUI.
            if (renameProfile)
            {
				if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
				{
					if ( keyboard != null) {
						Debug.Log(keyboard.text);
						if (keyboard.active) {
							// A keyboard text longer than maxPlayerName is reset to the last
							// accepted text, so the name can never grow past the limit.
							if ( keyboard.text.Length > ProfileMenuTW.instanse.maxPlayerName ) {
								keyboard.text = tempTextPlane.Text;
							} else {
								// Otherwise the text is filtered through
								// FormatOnlyLetterAndNumbers, which also receives the previous
								// text.
								tempTextPlane.Text = ProfileMenuTW.FormatOnlyLetterAndNumbers(keyboard.text,tempTextPlane.Text);
							}
						}
						// Done and canceled both submit through the ok button; an empty trimmed
						// name becomes "player" first, since OnGUI would keep the button disabled
						// for empty text.
						if ( keyboard.done) {
							keyboard = null;
								if (tempTextPlane.Text.Trim().Length > 0)
						{
							YesNoWindow.instance.NoButton(0);
						}
						else if (renameProfile)
						{
							tempTextPlane.Text = "player";
							YesNoWindow.instance.NoButton(0);
						}
						else
						{
							YesNoWindow.instance.NoButton(0);
						}
						} else if (keyboard.wasCanceled)
						{
							// Cancel behaves the same as done: the keyboard reference is dropped
							// and the name is submitted.
							keyboard = null;
							if (tempTextPlane.Text.Trim().Length > 0)
						{
							YesNoWindow.instance.NoButton(0);
						}
						else if (renameProfile)
						{
							tempTextPlane.Text = "player";
							YesNoWindow.instance.NoButton(0);
						}
						else
						{
							YesNoWindow.instance.NoButton(0);
						}
						}
						
					}
				}
            }
        }
    }
	
	/// <summary>
	/// Runs only while the rename prompt is open: it provides the desktop text field and enables
	/// the ok button only for a non-blank name.
	/// </summary>
	void OnGUI() {
		if (create  && renameProfile) {
			
			
			// The desktop TextField uses the style whose text was made visible in AnimationsEnd;
			// it is named and refocused on each call so that typing always goes to it.
			if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor ||  Application.platform == RuntimePlatform.OSXPlayer ) {	
               
                GUI.SetNextControlName("input");
			// Text longer than maxPlayerName is cut to that length before it is shown. Example:
			// with a limit of 12, a 15-character name keeps its first 12.
			tempTextPlane.Text = GUI.TextField(textInputRect, tempTextPlane.Text.Length > ProfileMenuTW.instanse.maxPlayerName ? tempTextPlane.Text.Remove(ProfileMenuTW.instanse.maxPlayerName) : tempTextPlane.Text, style);
                GUI.FocusControl("input");
			}
			
			// A blank or whitespace-only name disables ok and dims it to half alpha; any other
			// character re-enables it. The checks on Enabled make this happen only on a change.
			if (tempTextPlane.Text.Trim().Length > 0)
				
			{
				if (!YesNoWindow.instance.noButton.Enabled)
				{
					YesNoWindow.instance.noButton.Enabled = true;
					YesNoWindow.instance.noButton.Alpha = YesNoWindow.instance.noText.Alpha = 1;
				}
			}
			else
			{
			if (YesNoWindow.instance.noButton.Enabled)
				{
					YesNoWindow.instance.noButton.Enabled = false;
					YesNoWindow.instance.noButton.Alpha = YesNoWindow.instance.noText.Alpha = 0.5f;
				}
			}
		}
	}

    /// <summary>
    /// Returns a label rect inside a button rect, 0.8695 of the button width wide and perH (0.2) of
    /// its height high.
    /// </summary>
    Rect ButtonTextPos(Rect butRect, bool left, bool up)
    {
        // Example: a rect at x 500, y 300, width 200, height 100 with left and up gives x 500 -
        // 100 + 26 = 426 and y 300 + 20 - 20 = 300; without left x is 401, without up y is 280.
        return new Rect(butRect.x + butRect.width * -0.5f + (left ? butRect.width * 0.13f : 1), butRect.y + (up ? perDifH * butRect.height - butRect.height * perH : -(perDifH * butRect.height)), butRect.width * 0.8695f, butRect.height * perH);
    }
    /// <summary>
    /// Places row yDif of a rect split into thirds, shifted 5% of the width per xDif step; width
    /// and height come from the source rect.
    /// </summary>
    Rect GetInfoRect(Rect rect, int xDif, int yDif)
    {
        return new Rect(rect.x + xDif * rect.width * 0.05f, rect.y + yDif * rect.height * (0.33f), rect.width, rect.height * 0.33f);
    }
    /// <summary>
    /// Same as the three-argument version, plus a half-width shift: right for the left column and
    /// left for the right column. Example: rect (100, 50, 300, 90), xDif -1, yDif 1, left gives x
    /// 100 - 15 + 150 = 235, y 79.7, height 29.7.
    /// </summary>
    Rect GetInfoRect(Rect rect, int xDif, int yDif, bool left)
    {
        return new Rect(rect.x + xDif * rect.width * 0.05f + (left?rect.width*0.5f:rect.width*-0.5f), rect.y + yDif * rect.height * (0.33f), rect.width, rect.height * 0.33f);
    }

	
	 #region ITextureLoadable implementation

	 /// <summary>
	 /// Loads each texture from the folder for the current texture size; the isResourceLoaded check
	 /// keeps a second call from reloading them.
	 /// </summary>
	 public void LoadResources()
	 {
         if (!isResourceLoaded)
         {
             glassBackTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuCenter", typeof(Texture2D));
             frameTopTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuTop", typeof(Texture2D));
             frameBotTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuBottom", typeof(Texture2D));
             backTex = (Texture2D)Resources.Load(TextureSelector.FoneLoad("fon", "Fones"), typeof(Texture2D));
             glassLeftTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuSide", typeof(Texture2D));

             newTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuNew", typeof(Texture2D));
             playTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuPlay", typeof(Texture2D));
             survivalTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuSurvival", typeof(Texture2D));
             optionsTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuOptionsHelp", typeof(Texture2D));
             // Aliases share one asset, so there is one load per texture file.
             helpTex = optionsTex;
             achieveTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuAchieveProfile", typeof(Texture2D));
             profileTex = achieveTex;
             leaderTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMainMenu/mainMenuLeaderBoardSW", typeof(Texture2D));
             swTex = leaderTex;
             transparent = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/transparent", typeof(Texture2D));
             fbTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/face1", typeof(Texture2D));
             fbTexPressed = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/face2", typeof(Texture2D));
             isResourceLoaded = true;
         }
	 }
	
	 /// <summary>
	 /// Each asset is unloaded once through the field that loaded it, and then every field, aliases
	 /// included, is nulled so that no reference remains.
	 /// </summary>
	 public void UnLoadResources()
	 {
         if (isResourceLoaded)
         {
             Resources.UnloadAsset(glassBackTex);
             Resources.UnloadAsset(frameTopTex);
             Resources.UnloadAsset(frameBotTex);
             Resources.UnloadAsset(backTex);
             Resources.UnloadAsset(glassLeftTex);
             Resources.UnloadAsset(newTex);
             Resources.UnloadAsset(playTex);
             Resources.UnloadAsset(survivalTex);
             Resources.UnloadAsset(optionsTex);
             Resources.UnloadAsset(achieveTex);
             Resources.UnloadAsset(leaderTex);
             Resources.UnloadAsset(fbTex);
             Resources.UnloadAsset(transparent);
             Resources.UnloadAsset(fbTexPressed);
             // Create must call LoadResources again before it uses any of these textures.
             transparent = swTex = leaderTex = profileTex = achieveTex = helpTex = optionsTex = survivalTex = playTex = newTex = fbTex = fbTexPressed =  glassLeftTex = backTex = frameBotTex = frameTopTex = glassBackTex = null;
             isResourceLoaded = false;
         }
	 }
	
	 public bool IsResourcesLoaded {
		 get {
			return isResourceLoaded;
		 }
	 }
	
	 /// <summary>
	 /// Caches every label the menu uses; the strings are reloaded only on the first call or after
	 /// the language has changed.
	 /// </summary>
	 public  void DoLocalize()
	 {
        // Create calls this on each show, so a language change takes effect the next time the menu
        // is built.
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            playButtonString = Localization.GetString("MainMenu", "playButton");
            newButtonString = Localization.GetString("MainMenu", "newButton");
            survivalString = Localization.GetString("MainMenu", "survival");
            helpString = Localization.GetString("MainMenu", "help");
            optionsString = Localization.GetString("MainMenu", "options");
            profileString = Localization.GetString("MainMenu", "profiles");
            achievementsString = Localization.GetString("MainMenu", "achievements");
            leaderString = Localization.GetString("MainMenu", "leader");
            warningString = Localization.GetString("MainMenu", "warning");
            levelString = Localization.GetCommonString("level");
            nameString = Localization.GetCommonString("name");
            pointsString = Localization.GetCommonString("points");
            rankString = Localization.GetString("Rank", "rank");
            moneyPrefixString = Localization.GetCommonString("moneyPrefix");
            teslarPrefixString = Localization.GetCommonString("teslarPrefix");
            
            // Rank names are read with the keys rank1 to rank10, stored at indices 0 to 9.
            ranksString = new string[10];
            for (int i = 0; i < ranksString.Length; i++)
            {
                ranksString[i] = Localization.GetString("Rank", "rank" + (i + 1).ToString());
            }

            // Recording the language lets the next call skip the reload if nothing has changed.
            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
	 }
	
	 /// <summary>
	 /// True after the first DoLocalize call.
	 /// </summary>
	 public bool IsLocalized {
		 get {
			return isLocalized;
		 }
	 }
	 
	 /// <summary>
	 /// Language the cached strings belong to; it is None until the first DoLocalize call.
	 /// </summary>
	 public Localization.Languages CurrentLanguage {
		 get {
			 return curLanguage;
		 }
	 }
	#endregion

}
