/*
 * Builds an options screen with six on/off toggles, keeps their state in a bool array, and
 * persists each change through Prefs. Awake stores the component in the static instanse, and
 * ProfileLoad and the static getters go through it, so Awake must run before them. Create loads
 * textures and localized strings, then lays out a background, a header, six toggle buttons with
 * icons and text plates, and a back button. It also redraws every option that is already on. A
 * click goes through Click into SetView, which flips the flag, swaps textures, writes Prefs and
 * switches sound or music. Back fades out, tears everything down through DestroyElements, which
 * also unloads the textures, and opens the main menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
public class OptionsMenuTW : MenuParentNew, ITextureLoadable, ILocalized
{
    /// <summary>
    /// The numeric value of each member is the index used in options, buttons, icons and textPod.
    /// Its icons sit in iconsTex at 2*i (off) and 2*i+1 (on), so reordering members breaks every
    /// one of these lookups.
    /// </summary>
    public enum OptionsToggle
    {
        Sound,
        Tutorial,
        Music,
        Blood,
        Vibro,
        CameraRotate
    }
    
    /// <summary>
    /// Assigned in Awake. Every static member below dereferences it, so using them before Awake
    /// throws a NullReferenceException.
    /// </summary>
    public static OptionsMenuTW instanse = null;
	
	private Texture2D backgroundTex = null;
    private Texture2D topTex = null;
	
	private GUIPlaneController background = null;
    private GUIPlaneController top = null;
    private Text3D topText = null;
    private Text3D backText = null;
    private Text3D  bloodText = null;
    private Text3D vibroText = null;
    private Text3D tipsText = null;
    private Text3D musicText=null;
    private Text3D soundText = null;
    private Text3D cameraRotate = null;
	
	
    private Dictionary<string, PackedFrame> frames = null;
	
	/// <summary>
	/// Button faces used by SetView: 0 off, 1 pressed while off, 2 on, 3 pressed while on.
	/// </summary>
	private Texture2D[] optionsTex = null;
	/// <summary>
	/// Text plate backgrounds: 0 is the off plate and 1 is the on plate.
	/// </summary>
	private Texture2D[] textTex = null;
	private Texture2D[] iconsTex = null;
	private Texture2D[] backButtonTex = null;

	/// <summary>
	/// buttons, textPod and icons are parallel arrays of length options.Length, indexed by
	/// OptionsToggle value.
	/// </summary>
	private UIButtonPressAble[] buttons = null;
    private GUIPlaneController[] textPod = null;
    private GUIPlaneController [] icons = null;
	
	private UIButtonPressAble back;
	
	/// <summary>
	/// One flag per OptionsToggle member, so its length (6) sizes every parallel widget array built
	/// in Create.
	/// </summary>
	private bool[] options = new bool[6];
	
	
	private bool isLocalized=false;
	/// <summary>
	/// One-way flag: InitKeyboard sets it and nothing here clears it.
	/// </summary>
	private bool keyboardInit;
	private string soundStirng;
	private string musicString;
    private string bloodString;
    private string tipsString;
    private string vibroString;
    private string topNameString;
    private string backButtonString;
    private string cameraRotateString;
	/// <summary>
	/// Language the cached strings were loaded for; DoLocalize compares it with the current
	/// language to decide whether to reload.
	/// </summary>
	private Localization.Languages curLanguage = Localization.Languages.None;

    private void Awake()
    {
        instanse = this;
    }
	
	/// <summary>
	/// Copies stored settings into options on the static instance. Sound is read as a string
	/// compared with "1", the rest as ints compared with 1, and any other value counts as off. Only
	/// sound and music are applied right away through SoundTW and MusicTW; the other four only
	/// update the array. Widgets are not redrawn, so a menu that is already built keeps its old
	/// textures until it is created again.
	/// </summary>
	public static void ProfileLoad()
	{
        if (Prefs.GetString("optionsSFX") == "1")
        {
            SoundTW.Enable = true;
            instanse.options[0] = true;
        }
        else
        {
            SoundTW.Enable = false;
            instanse.options[0] = false;
        }

        if (Prefs.GetInt("optionsMusic") == 1)
        {
			instanse.options[2] = true;
            MusicTW.Enable = true;
		}
        else
        {
			instanse.options[2] = false;
			MusicTW.Enable = false;
		}

        if (Prefs.GetInt("optionsTutorial") == 1)
        {
            instanse.options[1] = true;
        }
        else
        {
            instanse.options[1] = false;
        }
			
			
		if( Prefs.GetInt("optionsBlood")==1)
			instanse.options[3] = true;
		else
			instanse.options[3] = false;
			
		if( Prefs.GetInt("optionsVibro")==1)
			instanse.options[4] = true;
		else
			instanse.options[4] = false;

        if (Prefs.GetInt("optionsCameraRotate") == 1)
        {
            instanse.options[5] = true;

        }
        else
        {
            instanse.options[5] = false;
        }
	}

    /// <summary>
    /// This and the next two getters read the cached flags at indices 5, 3 and 4, which are set by
    /// ProfileLoad or a click.
    /// </summary>
    public static bool IsCameraRotate
    {
        get
        {
            return instanse.options[5];
        }
    }
	
	public static bool IsAllowBlood
	{
		get
		{
			return instanse.options[3];
		}
	}
	
	public static bool IsVibroAllow
    {
		get
        {
            return instanse.options[4];
        }
    }

    /// <summary>
    /// Returns true whatever the options hold.
    /// </summary>
    public static bool IsMessageAllowed
    {
        get
        {
            return true;
        }
    }

	public static bool IsKeyboardInit
	{
		get
		{
			return instanse.keyboardInit;
		}
	}
	
	public static void InitKeyboard()
	{
		if(instanse.keyboardInit==false)
		{
			instanse.keyboardInit = true;
		}
	}
	
    /// <summary>
    /// With setPrefs true, flips options[i] and then both redraws and persists it, applying side
    /// effects such as muting. With false, it only redraws from the current flag; Create uses this
    /// for the initial view. Example: Sound on and clicked gives false, so button 0 shows
    /// optionsTex[0] and [1], plate textTex[0] and icon iconsTex[0]. It then writes optionsSFX 0,
    /// clears playing sounds and disables SoundTW.
    /// </summary>
    private void SetView(int i, bool setPrefs)
    {
        if (setPrefs)
        {
            options[i] = options[i] ? false : true;
        }

        // The index is cast to the enum, so the case that runs is picked by the numeric value of
        // i, not by position in the switch.
        switch ((OptionsToggle)i)
        {
            case OptionsToggle.Sound:

                if (options[i])
                {
                    buttons[0].UnpressedTex2d = optionsTex[2];
                    buttons[0].Tex2d = optionsTex[2];
                    buttons[0].PressedTex2d = optionsTex[3];
                    textPod[0].Tex2d = textTex[1];
                    // On icon is at 2*i+1; for Sound (i=0) that is iconsTex[1], for Music (i=2)
                    // iconsTex[5].
                    icons[0].Tex2d = iconsTex[2 * i + 1];
                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsSFX", 1);
                        SoundTW.Enable = true;
                    }
                }
                else
                {
                    buttons[0].UnpressedTex2d = optionsTex[0];
                    buttons[0].Tex2d = optionsTex[0];
                    buttons[0].PressedTex2d = optionsTex[1];
                    textPod[0].Tex2d = textTex[0];
                    icons[0].Tex2d = iconsTex[2 * i];
                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsSFX", 0);
                        // Sounds already playing are cleared before SoundTW is disabled.
                        SoundTW.ClearAllSounds();
                        SoundTW.Enable = false;
                    }
                }
                break;

            case OptionsToggle.Music:

                if (options[i])
                {
                    buttons[2].UnpressedTex2d = optionsTex[2];
                    buttons[2].Tex2d = optionsTex[2];
                    buttons[2].PressedTex2d = optionsTex[3];
                    textPod[2].Tex2d = textTex[1];
                    icons[2].Tex2d = iconsTex[2 * i + 1];
                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsMusic", 1);
                        MusicTW.Enable = true;
                    }
                }
                else
                {
                    buttons[2].UnpressedTex2d = optionsTex[0];
                    buttons[2].Tex2d = optionsTex[0];
                    buttons[2].PressedTex2d = optionsTex[1];
                    textPod[2].Tex2d = textTex[0];
                    icons[2].Tex2d = iconsTex[2 * i];
                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsMusic", 0);
                        MusicTW.Enable = false;
                        // Music is disabled and then every music track is removed.
                        MusicTW.RemoveAllMusic();
                    }
                }
                break;

            case OptionsToggle.Tutorial:

                if (options[i])
                {
                    buttons[1].UnpressedTex2d = optionsTex[2];
                    buttons[1].Tex2d = optionsTex[2];
                    buttons[1].PressedTex2d = optionsTex[3];
                    textPod[1].Tex2d = textTex[1];
                    icons[1].Tex2d = iconsTex[2 * i + 1];
                    // Enabling tips writes 0 to each listed tutorial key, and disabling writes 1
                    // to most of them. tutorialUseSpecialShow, tutorialUseSpecialHotkeyShow and
                    // tutorialShare are written only here, so turning tips off leaves them as they
                    // were.
                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsTutorial", 1);
                        Prefs.SetInt("tutorialBuyTurretShow", 0);
                        Prefs.SetInt("tutorialBuyUpgradeShow", 0);
                        Prefs.SetInt("tutorialUseSpecialShow", 0);
                        Prefs.SetInt("tutorialUseSpecialHotkeyShow", 0);
                        Prefs.SetInt("tutorialMissionShow", 0);
                        Prefs.SetInt("tutorialEnergyLifeRestoreShow", 0);
                        Prefs.SetInt("tutorialTeslarsShow", 0);

                        Prefs.SetInt("tutorialTesla", 0);
                        Prefs.SetInt("tutorialTurrets", 0);
                        Prefs.SetInt("tutorialFirstUnit", 0);
                        Prefs.SetInt("tutorialSpecialShock", 0);
                        Prefs.SetInt("tutorialGoToSkin", 0);
                        Prefs.SetInt("tutorialSkin", 0);
                        Prefs.SetInt("tutorialSpecialBuy", 0);

						Prefs.SetInt("tutorialShare", 0);
                    }
                }
                else
                {
                    buttons[1].UnpressedTex2d = optionsTex[0];
                    buttons[1].Tex2d = optionsTex[0];
                    buttons[1].PressedTex2d = optionsTex[1];
                    textPod[1].Tex2d = textTex[0];
                    icons[1].Tex2d = iconsTex[2 * i];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsTutorial", 0);
                        Prefs.SetInt("tutorialBuyTurretShow", 1);
                        Prefs.SetInt("tutorialBuyUpgradeShow", 1);

                        Prefs.SetInt("tutorialMissionShow", 1);
                        Prefs.SetInt("tutorialEnergyLifeRestoreShow", 1);
                        Prefs.SetInt("tutorialTeslarsShow", 1);

                        Prefs.SetInt("tutorialTesla", 1);
                        Prefs.SetInt("tutorialTurrets", 1);
                        Prefs.SetInt("tutorialFirstUnit", 1);
                        Prefs.SetInt("tutorialSpecialShock", 1);
                        Prefs.SetInt("tutorialGoToSkin", 1);
                        Prefs.SetInt("tutorialSkin", 1);
                        Prefs.SetInt("tutorialSpecialBuy", 1);
                    }
                }
                break;

            case OptionsToggle.Blood:

                if (options[i])
                {
                    buttons[3].UnpressedTex2d = optionsTex[2];
                    buttons[3].Tex2d = optionsTex[2];
                    buttons[3].PressedTex2d = optionsTex[3];
                    textPod[3].Tex2d = textTex[1];
                    icons[3].Tex2d = iconsTex[2 * i + 1];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsBlood", 1);
                    }
                }
                else
                {
                    buttons[3].UnpressedTex2d = optionsTex[0];
                    buttons[3].Tex2d = optionsTex[0];
                    buttons[3].PressedTex2d = optionsTex[1];
                    textPod[3].Tex2d = textTex[0];
                    icons[3].Tex2d = iconsTex[2 * i];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsBlood", 0);
                    }
                }

                break;

            case OptionsToggle.Vibro:

                if (options[i])
                {
                    buttons[4].UnpressedTex2d = optionsTex[2];
                    buttons[4].Tex2d = optionsTex[2];
                    buttons[4].PressedTex2d = optionsTex[3];
                    textPod[4].Tex2d = textTex[1];
                    icons[4].Tex2d = iconsTex[2 * i + 1];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsVibro", 1);
                    }
                }
                else
                {
                    buttons[4].UnpressedTex2d = optionsTex[0];
                    buttons[4].Tex2d = optionsTex[0];
                    buttons[4].PressedTex2d = optionsTex[1];
                    textPod[4].Tex2d = textTex[0];
                    icons[4].Tex2d = iconsTex[2 * i];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsVibro", 0);
                    }
                }

                break;
            case OptionsToggle.CameraRotate:

                if (options[i])
                {
                    buttons[5].UnpressedTex2d = optionsTex[2];
                    buttons[5].Tex2d = optionsTex[2];
                    buttons[5].PressedTex2d = optionsTex[3];
                    textPod[5].Tex2d = textTex[1];
                    icons[5].Tex2d = iconsTex[2 * i + 1];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsCameraRotate", 1);
                    }
                }
                else
                {
                    buttons[5].UnpressedTex2d = optionsTex[0];
                    buttons[5].Tex2d = optionsTex[0];
                    buttons[5].PressedTex2d = optionsTex[1];
                    textPod[5].Tex2d = textTex[0];
                    icons[5].Tex2d = iconsTex[2 * i];

                    if (setPrefs)
                    {
                        Prefs.SetInt("optionsCameraRotate", 0);
                    }
                }

                break;
            default:

                // Reached only when the index is outside the six OptionsToggle values.
                Debug.LogError("Defualt");
                break;
        }


    }

    /// <summary>
    /// Handler given to every toggle button in Create; i is the toggle index, and passing true
    /// makes SetView flip the option and persist it.
    /// </summary>
    private void Click(int i)
    {
        SetView(i, true);
    }

    /// <summary>
    /// The create flag makes repeated calls do nothing until DestroyElements clears it. Textures
    /// and strings must be loaded first, because every widget below reads them.
    /// </summary>
    public override void Create()
    {
        if (create == false)
        {
            LoadResources();
            DoLocalize();
			
			GUIMain.SetScreenSettings(GUIMain.Screens.OptionsMenu);
			
			
			MusicTW.StopAllMusicExcept("mainTheme");
			MusicTW.PlayMusic("mainTheme", 0.6f);
			
			// The background is 1.25 times the screen size and centered, so it overfills every
			// edge.
			background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, true);
			background.Transform3D.parent = transform;
			// Depth offsets: the header sits 1 below the background Z, the buttons are at
			// buttonDistanse, and icons are 1 below their button.
			background.Z = UICamera.distanseUI + backDistanse;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);

            float height = topTex.height;
            // Sizes are texture pixels times the global scale factor; the header's vertical center
            // is offset by half its scaled height plus a small fraction of the screen height.
            height *= TextureSelector.ScaleTextureSize.y;

            top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, height * 0.5f + 0.009114583f * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, height), topTex);
            top.Transform3D.parent = transform;
            top.Z = background.Z-1f;
			
			topText = Text3D.CreateText( top.GetCurrentRect, topNameString, TextureSelector.TopSize);
			topText.Transform3D.parent = top.Transform3D;
			
			
			// Two columns centered at screen center ± 0.55 of a button width, with rows at y0, y0
			// + 1.05h and y0 + 2.1h, where y0 is 448/1536 of the screen height. Left column: tips,
			// music, blood. Right column: sound, vibro, camera. Example: a 200-wide button gives
			// column centers at center ± 110, leaving a 20 pixel gap between them.
			buttons = new UIButtonPressAble[options.Length];
			
			float width = optionsTex[0].width * TextureSelector.ScaleTextureSize.x;
			float height2 = optionsTex[0].height * TextureSelector.ScaleTextureSize.y;
			
			buttons[0] = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f + width * 0.55f, Screen.height * 448f/1536f, width, height2), optionsTex[0], Click, optionsTex[1]);
			buttons[0].Transform3D.parent = transform;
			buttons[0].Z = UICamera.distanseUI + buttonDistanse;
			buttons[0].Index = 0;
            // A negative x scale mirrors the button horizontally; buttons 0, 2 and 3 are mirrored
            // this way.
            buttons[0].Transform3D.localScale = new Vector3(-buttons[0].Transform3D.localScale.x, buttons[0].Transform3D.localScale.y, buttons[0].Transform3D.localScale.z);
						
			// The other rows reuse buttons[0].ScreenPosition.y, so button 0 must exist before
			// them.
			buttons[1]= UIButtonPressAble.Create(new Rect(Screen.width * 0.5f - width * 0.55f, buttons[0].ScreenPosition.y, width, height2), optionsTex[0], Click, optionsTex[1]);
			buttons[1].Transform3D.parent = transform;
			buttons[1].Z = UICamera.distanseUI + buttonDistanse;
			buttons[1].Index = 1;
			
            buttons[2] = UIButtonPressAble.Create(new Rect(Screen.width*0.5f-width*0.55f, buttons[0].ScreenPosition.y + height2*1.05f, width, height2), optionsTex[0], Click, optionsTex[1]);
            buttons[2].Transform3D.parent = transform;
            buttons[2].Z = UICamera.distanseUI + buttonDistanse;
            buttons[2].Index = 2;
            buttons[2].Transform3D.localScale = new Vector3(-buttons[2].Transform3D.localScale.x, buttons[2].Transform3D.localScale.y, buttons[2].Transform3D.localScale.z);


            buttons[3] = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f - width * 0.55f, buttons[0].ScreenPosition.y + height2 * 2.1f, width, height2), optionsTex[0], Click, optionsTex[1]);
			buttons[3].Transform3D.parent = transform;
			buttons[3].Z = UICamera.distanseUI + buttonDistanse;
			buttons[3].Index = 3;
            buttons[3].Transform3D.localScale=new Vector3(-buttons[3].Transform3D.localScale.x,buttons[3].Transform3D.localScale.y, buttons[3].Transform3D.localScale.z);

            buttons[4] = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f + width * 0.55f, buttons[0].ScreenPosition.y + height2 * 1.05f, width, height2), optionsTex[0], Click, optionsTex[1]);
			buttons[4].Transform3D.parent = transform;
			buttons[4].Z = UICamera.distanseUI + buttonDistanse;
			buttons[4].Index = 4;
			
			buttons[5] = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f + width * 0.55f, buttons[0].ScreenPosition.y + height2 * 2.1f, width, height2), optionsTex[0], Click, optionsTex[1]);
			buttons[5].Transform3D.parent = transform;
			buttons[5].Z = UICamera.distanseUI + buttonDistanse;
			buttons[5].Index = 5;
			
			icons = new GUIPlaneController[options.Length];
			
			// Icons start with the off texture iconsTex[2*i], centered on their button and 1 unit
			// below its Z.
			for (int i = 0; i < options.Length; i++)
			{
				icons[i] =GUIPlaneController.Create(new Rect(buttons[i].ScreenPosition.x, buttons[i].ScreenPosition.y, iconsTex[2*i].width * TextureSelector.ScaleTextureSize.x, iconsTex[2*i].height * TextureSelector.ScaleTextureSize.y), iconsTex[2*i]);
				icons[i].Transform3D.parent = transform;
				icons[i].Z = buttons[i].Z - 1f;
			}
			
			// The back button is scaled by WidthPercent as well, and also by ScaleIPhone on wide
			// screens. Its left edge is 35/1024 of the screen width in, and its rect ends 17/768
			// of the screen height short of Screen.height.
			float width2 = backButtonTex[0].width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent;
			float height3 = backButtonTex[0].height*TextureSelector.ScaleTextureSize.y;
            if (TextureSelector.IsWideScreen)
            {
                width2 *= TextureSelector.ScaleIPhone.x;
                height3 *= TextureSelector.ScaleIPhone.y;
            }
			back = UIButtonPressAble.Create(new Rect(35f/1024f*Screen.width + width2*0.5f, Screen.height - 17f/768f*Screen.height - height3*0.5f, width2, height3), backButtonTex[0], Back, backButtonTex[1],true);
			back.Transform3D.parent = transform;
			back.Z = UICamera.distanseUI + buttonDistanse;
			
			
			// Each plate is placed beside its button on the outer side, 0.485 plate widths beyond
			// the button edge. Row 0 lines up with one button edge and rows 1 and 2 with the
			// opposite edge, each 0.525 plate heights in. Negative scales mirror each plate to
			// match its side and row. All buttons share one size and one Z, so using buttons[0] or
			// buttons[4] values in place of a plate's own button gives the same result.
			textPod = new GUIPlaneController[options.Length];
			
			float width3 = textTex[0].width * TextureSelector.ScaleTextureSize.x;
			float height4 = textTex[0].height * TextureSelector.ScaleTextureSize.y;
			
			textPod[0]=GUIPlaneController.Create(new Rect(buttons[0].ScreenPosition.x+buttons[0].Width*0.5f+width3*0.485f, buttons[0].ScreenPosition.y-buttons[0].Height*0.5f + height4*0.525f, width3, height4), textTex[0]);
			textPod[0].Transform3D.parent = transform;
			textPod[0].Z = buttons[0].Z;
			
            textPod[1] = GUIPlaneController.Create(new Rect(buttons[1].ScreenPosition.x - buttons[0].Width * 0.5f - width3 * 0.485f, buttons[1].ScreenPosition.y - buttons[1].Height * 0.5f + height4 * 0.525f, width3, height4), textTex[0]);
			textPod[1].Transform3D.parent = transform;
			textPod[1].Z = buttons[1].Z;
            textPod[1].Transform3D.localScale = new Vector3(-textPod[1].Transform3D.localScale.x, textPod[1].Transform3D.localScale.y, textPod[1].Transform3D.localScale.z);

            textPod[2] = GUIPlaneController.Create(new Rect(buttons[2].ScreenPosition.x - buttons[0].Width * 0.5f - width3 * 0.485f, buttons[2].ScreenPosition.y + buttons[2].Height * 0.5f - height4 * 0.525f, width3, height4), textTex[0]);
            textPod[2].Transform3D.parent = transform;
            textPod[2].Z = buttons[2].Z;
            textPod[2].Transform3D.localScale = new Vector3(-textPod[2].Transform3D.localScale.x, -textPod[2].Transform3D.localScale.y, textPod[2].Transform3D.localScale.z);

            textPod[3] = GUIPlaneController.Create(new Rect(buttons[3].ScreenPosition.x - buttons[3].Width * 0.5f - width3 * 0.485f, buttons[3].ScreenPosition.y + buttons[0].Height * 0.5f - height4 * 0.525f, width3, height4), textTex[0]);
            textPod[3].Transform3D.parent = transform;
            textPod[3].Z = buttons[3].Z;
            textPod[3].Transform3D.localScale = new Vector3(-textPod[3].Transform3D.localScale.x, -textPod[3].Transform3D.localScale.y, textPod[3].Transform3D.localScale.z);

			textPod[4] = GUIPlaneController.Create(new Rect(buttons[4].ScreenPosition.x+buttons[4].Width*0.5f+width3*0.485f, buttons[4].ScreenPosition.y + buttons[0].Height * 0.5f - height4 * 0.525f, width3, height4), textTex[0]);
			textPod[4].Transform3D.parent = transform;
			textPod[4].Z = buttons[4].Z;
            textPod[4].Transform3D.localScale = new Vector3((textPod[4].Transform3D.localScale.x), -textPod[4].Transform3D.localScale.y, textPod[4].Transform3D.localScale.z);
			
			textPod[5] = GUIPlaneController.Create(new Rect(buttons[5].ScreenPosition.x + buttons[5].Width * 0.5f + width3 * 0.485f, buttons[5].ScreenPosition.y + buttons[0].Height * 0.5f - height4 * 0.525f, width3, height4), textTex[0]);
			textPod[5].Transform3D.parent = transform;
			textPod[5].Z = buttons[4].Z;
            textPod[5].Transform3D.localScale = new Vector3((textPod[5].Transform3D.localScale.x), -textPod[5].Transform3D.localScale.y, textPod[5].Transform3D.localScale.z);
			
            // Widgets were built with off textures, which match SetView's off branch. Only enabled
            // options need redrawing, and passing false keeps Prefs untouched.
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i])
                {
                    SetView(i, false);
                    buttons[i].OnRelease(0);
                }
            }
			
			// Labels are built from the plate rects, so the plates must already be placed and
			// DoLocalize must already have filled the strings.
			soundText = Text3D.CreateText(textPod[0].GetCurrentRect, soundStirng);
            tipsText = Text3D.CreateText(textPod[1].GetCurrentRect, tipsString);
            musicText = Text3D.CreateText(textPod[2].GetCurrentRect, musicString);
            bloodText = Text3D.CreateText(textPod[3].GetCurrentRect, bloodString);
            vibroText = Text3D.CreateText(textPod[4].GetCurrentRect, vibroString);
            backText = Text3D.CreateText(back.GetCurrentRect, backButtonString,TextureSelector.ButtonFontSize);
            cameraRotate = Text3D.CreateText(textPod[5].GetCurrentRect, cameraRotateString);
			
			// Chained assignment parents all seven labels to the background; the header text stays
			// under the header plane.
			cameraRotate.Transform3D.parent = backText.Transform3D.parent = vibroText.Transform3D.parent = musicText.Transform3D.parent =
            bloodText.Transform3D.parent = tipsText.Transform3D.parent = soundText.Transform3D.parent = background.transform;
			
			create = true;
			enabled = true;
        }
    }
	
    void Combine(int idx)
    {
		
    }
	
    /// <summary>
    /// The back button is disabled first so it cannot fire again during the fade. Teardown and the
    /// main menu's Create run inside the callback given to BlackScreen.SwitchScreens, not at once.
    /// </summary>
    void Back(int idx)
    {
		back.Enabled = false;
		
		BlackScreen.SwitchScreens
		(
			0.5f, 
			()=>
			{
		        DestroyElements();
		        MainMenuTW.instanse.Create();
			},
			0.5f
		);
		DustControl.HideWithoutRenderer();
    }

    /// <summary>
    /// Guarded by create so a second call does nothing. One loop over buttons.Length also removes
    /// icons and plates, which relies on the three arrays being the same length. Clearing create
    /// lets Create rebuild, and the textures are unloaded last.
    /// </summary>
    public override void DestroyElements()
    {
        if (create)
        {
			background.Remove();
			
            top.Remove();
			
            back.Remove();

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].Remove();
				
                icons[i].Remove();
                textPod[i].Remove();
            }
			
            create = false;
            enabled = false;
            UnLoadResources();
        }
    }

    /// <summary>
    /// Example: rect (100, 200, 50, 20) with up and left true gives x = 100 - 5 - 25 = 70 and y =
    /// 200 - 4 - 10 = 186, with the size unchanged.
    /// </summary>
    private Rect GetTextPos(Rect rect, bool up, bool left)
    {
        return new Rect(rect.x - rect.width * 0.1f * (left ? 1 : -1) - rect.width * 0.5f, rect.y + rect.height * 0.2f * (!up ? 1 : -1) - rect.height * 0.5f, rect.width, rect.height);
    }

    /// <summary>
    /// Loads every texture this screen uses, once until UnLoadResources resets the flag. Paths go
    /// through TextureSelector.TextureFolder, so the loaded set depends on its current folder.
    /// </summary>
    public void LoadResources()
    {
        if (isResourceLoaded == false)
        {
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			
			backButtonTex = new Texture2D[2];
			backButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			backButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

            // Twelve icons in pairs, off at even and on at odd index, in OptionsToggle order, for
            // SetView's 2*i lookup.
            iconsTex = new Texture2D[12];
            //0
            iconsTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/4") as Texture2D;
            //sound on
            iconsTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/4a") as Texture2D;
            //1
            iconsTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/5") as Texture2D;
            //tutorial on
            iconsTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/5a") as Texture2D;
            //2
			
            iconsTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/3") as Texture2D;
            //music on
            iconsTex[5] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/3a") as Texture2D;
            //3
            iconsTex[6] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/2") as Texture2D;
            //blood on
            iconsTex[7] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/2a") as Texture2D;
            //4
            iconsTex[8] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/7") as Texture2D;
            //vibro on
            iconsTex[9] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/7a") as Texture2D;
            //camerarotate
            iconsTex[10] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/6") as Texture2D;
            iconsTex[11] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/6a") as Texture2D;


            textTex = new Texture2D[2];
            //text off
            textTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/plashka2") as Texture2D;
            //text on
            textTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/plashka") as Texture2D;

            optionsTex = new Texture2D[4];
            //off
            optionsTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/big_pl1") as Texture2D;
            //pressed
            optionsTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/big_pl2") as Texture2D;
            //on
            optionsTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/big_pl3") as Texture2D;
            //pressed
            optionsTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewOptionsMenu/big_pl4") as Texture2D;
            topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;
            

            isResourceLoaded = true;
        }
    }

    /// <summary>
    /// Releases every texture LoadResources loaded and nulls the arrays. After this, SetView or
    /// layout code would fail until LoadResources runs again, which Create does first.
    /// </summary>
    public void UnLoadResources()
    {
        if (isResourceLoaded == true)
        {
			Resources.UnloadAsset(backgroundTex);
			
			backgroundTex = null;
				
            Resources.UnloadAsset(topTex);
			topTex = null;
			
			Resources.UnloadAsset(backButtonTex[0]);
			Resources.UnloadAsset(backButtonTex[1]);
			backButtonTex = null;

            for (int i = 0; i < optionsTex.Length; i++)
            {
                Resources.UnloadAsset(optionsTex[i]);
            }
            optionsTex = null;

            for (int i = 0; i < textTex.Length; i++)
            {
                Resources.UnloadAsset(textTex[i]);
            }
            textTex = null;

            for (int i = 0; i < iconsTex.Length; i++)
            {
                Resources.UnloadAsset(iconsTex[i]);
            }
            iconsTex = null;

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
    /// Reloads the cached strings the first time and whenever the current language differs from the
    /// one last loaded. Labels that already exist are not updated; they get new text only when
    /// Create builds them again.
    /// </summary>
    public void DoLocalize()
	{
		if(isLocalized == false||curLanguage != Localization.GetLanguage)
		{
			soundStirng = Localization.GetString("OptionsMenu", "sound");
			musicString = Localization.GetString("OptionsMenu", "music");
            bloodString = Localization.GetString("OptionsMenu", "blood");
            cameraRotateString = Localization.GetString("OptionsMenu", "cameraRotate");
            tipsString = Localization.GetString("OptionsMenu", "tips");
            vibroString = Localization.GetString("OptionsMenu", "vibro");
            topNameString = Localization.GetString("OptionsMenu", "topName");
            backButtonString = Localization.GetCommonString("back");
			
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
	
	/// <summary>
	/// Language of the cached strings; it is None until DoLocalize first runs.
	/// </summary>
	public Localization.Languages CurrentLanguage
	{
		get
		{
			return curLanguage;
		}
	}
}
