/*
 * Builds and drives a help menu that switches between a full-screen help overlay with four text
 * blocks and a unit gallery showing one unit's picture, name and description at a time. Create
 * loads textures, then localizes strings, then builds the planes, buttons and texts, and opens on
 * the overlay. LoadResources must come first because DoLocalize sizes its string arrays from the
 * unit texture array. Next closes the overlay or steps through the parallel unitsTex, unitsName
 * and unitsInfo arrays by a shared index. Back fades to the main menu after DestroyElements tears
 * everything down, and the create flag keeps Create and DestroyElements from running twice.
 */
using UnityEngine;

public class HelpMenuTW : MenuParentNew , ITextureLoadable , ILocalized
{
	/// <summary>
	/// Set in Awake to the most recently awakened component, so other code can reach the menu
	/// through it.
	/// </summary>
	public static    HelpMenuTW    instance;
	
	/// <summary>
	/// Per-device help text areas, one per help string; the values are fractions of the screen,
	/// since Create multiplies them by Screen.width and Screen.height.
	/// </summary>
	public    Rect[] helpRectsIpad   = new Rect[4];
	public    Rect[] helpRectsIphone4     = new Rect[4];
	public    Rect[] helpRectsIphone5     = new Rect[4];
	
	private    Texture2D    backgroundTex;
	private    Texture2D    kolcoTex;
	private    Texture2D    plashkaTex;
	private    Texture2D[ ]   unitsTex;
	private    Texture2D[ ]   buttonTex;
	private    Texture2D    topTex;
	private    Texture2D    helpScreenTex;
	
	/// <summary>
	/// Multiplier applied to the description font size to get the unit name font size.
	/// </summary>
	public    float headFontSizeScale;
	
	private UIButtonPressAble backButton;
	private UIButtonPressAble nextButton;
	private GUIPlaneController  background;
	private GUIPlaneController plashka;
	private GUIPlaneController kolco;
	private GUIPlaneController unit;
	private GUIPlaneController top;
	private GUIPlaneController helpScreen;
	
	/// <summary>
	/// Current position in the parallel unit texture, name and description arrays.
	/// </summary>
	private int index;
	
	/// <summary>
	/// True while the help overlay is visible; Next reads it to decide whether to only close the
	/// overlay.
	/// </summary>
	private bool helpScreenShow = false;
	
	/// <summary>
	/// Together with curLanguage, lets DoLocalize skip reloading strings unless the language has
	/// changed.
	/// </summary>
	private bool isLocalized = false;
	private Localization.Languages curLanguage = Localization.Languages.None;
	
	private string backString;
	private string nextString;
	private string topName;
	private string[ ]   unitsInfo;
	private string[ ]   unitsName;
	private string[ ]   helpStrings;
	
	private Text3D topText;
	private Text3D backText;
	private Text3D nextText;
	private Text3D nameText;
	private Text3D infoText;
	private Text3D[ ]  helpText;
	
	public int fontSizeEnglishHelp;
	public int fontSizeWideScreenEnglishHelpI4;
	public int fontSizeWideScreenEnglishHelpI5;
	public int fontSizeRussianHelp;
	public int fontSizeWideScreenRussianHelpI4;
	public int fontSizeWideScreenRussianHelpI5;
	
	public Font wideScreenDescriptionFont;
	public Font descriptionFont;
	
	public Font wideScreenDescriptionFontRussian;
	public Font descriptionFontRussian;

	/// <summary>
	/// Picks the help font size by device class and language. Widescreen screens wider than 1024
	/// pixels use the I5 value, other widescreens use the I4 value, and non-widescreen screens use
	/// the plain value. Example: widescreen, English, width 1136 gives
	/// fontSizeWideScreenEnglishHelpI5.
	/// </summary>
	public int FontSizeHelp
	{
		get {return TextureSelector.IsWideScreen ? (Localization.GetLanguage == Localization.Languages.Russian ? Screen.width > 1024 ? fontSizeWideScreenRussianHelpI5 : fontSizeWideScreenRussianHelpI4 : Screen.width > 1024 ? fontSizeWideScreenEnglishHelpI5 : fontSizeWideScreenEnglishHelpI4 ) : (Localization.Languages.Russian == Localization.GetLanguage ? fontSizeRussianHelp : fontSizeEnglishHelp ) ;}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// idx must be a valid index into the chosen array, and Create asks for 0 to 3. The array is
	/// chosen by the same widescreen and 1024-pixel rule as FontSizeHelp.
	/// </summary>
	public Rect GetHelpRect(int idx)
	{
		return TextureSelector.IsWideScreen ? (Screen.width > 1024 ? helpRectsIphone5[idx] : helpRectsIphone4[idx]) : helpRectsIpad[idx];
	}

	public override void Create()
	{
		// Guard so that a second call while the menu exists builds nothing.
		if (!(create))
		{
			// Must run before DoLocalize, which reads unitsTex.Length to size the name and
			// description arrays.
			LoadResources();
			DoLocalize();
			DustControl.Hide();
			index = 0;
			GUIMain.SetScreenSettings(GUIMain.Screens.HelpMenu);
			// The background is 1.25 times the screen in each dimension and centred, so it covers
			// the screen edges.
			this.background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, true);
            this.background.Transform3D.parent = this.transform;
            this.background.Z = UICamera.distanseUI + backDistanse;
            this.background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
			
			float topheight = this.topTex.height * TextureSelector.ScaleTextureSize.y;
			this.top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, topheight * 0.5f + 0.009114583f * Screen.height, this.topTex.width * TextureSelector.ScaleTextureSize.x, topheight), this.topTex);
			this.top.Transform3D.parent = this.transform;
			// The overlay, panel and ring all sit one Z step from the background, and the unit
			// picture one step from the ring, which gives a fixed layering.
			this.top.Z = this.background.Z - 1;
			
			helpScreen = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), helpScreenTex, true);
			this.helpScreen.Transform3D.parent = this.transform;
			this.helpScreen.Z = this.background.Z - 1;       
           
			this.plashka = GUIPlaneController.Create(new Rect(Screen.width * 0.75f, Screen.height * 0.5f, this.plashkaTex.width * TextureSelector.ScaleTextureSize.x, this.plashkaTex.height * TextureSelector.ScaleTextureSize.y), this.plashkaTex);
            this.plashka.Transform3D.parent = this.transform;                        
            this.plashka.Z = this.background.Z - 1;
			
			this.kolco = GUIPlaneController.Create(new Rect(Screen.width * 0.25f, Screen.height * 0.65f, this.kolcoTex.width * TextureSelector.ScaleTextureSize.x, this.kolcoTex.height * TextureSelector.ScaleTextureSize.y), this.kolcoTex);
            this.kolco.Transform3D.parent = this.transform;
            this.kolco.Z = this.background.Z - 1;
			
			// Shares the ring's horizontal centre so the unit picture lines up over it, and starts
			// on the first unit texture.
			this.unit = GUIPlaneController.Create(new Rect(this.kolco.ScreenPosition.x, Screen.height * 0.45f, this.unitsTex[0].width * TextureSelector.ScaleTextureSize.x, this.unitsTex[0].height * TextureSelector.ScaleTextureSize.y), unitsTex[0]);
            this.unit.Transform3D.parent = this.transform;
            this.unit.Z = this.kolco.Z - 1;
			
			// Button size comes from the normal button texture, scaled by the texture scale and
			// WidthPercent, with an extra ScaleIPhone factor on widescreen.
			var sx = this.buttonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			var sy = this.buttonTex[0].height * TextureSelector.ScaleTextureSize.y;
			
			if (TextureSelector.IsWideScreen)
			{
				sx*= TextureSelector.ScaleIPhone.x;
				sy*= TextureSelector.ScaleIPhone.y;
			}
			
			// Each button is inset 0.6 of its own size from the screen edges, with Back on the
			// left and Next on the right; buttonTex[1] is passed as the second texture.
			this.backButton = UIButtonPressAble.Create(new Rect(sx * 0.6f, Screen.height - sy * 0.6f, sx, sy), this.buttonTex[0], this.Back, buttonTex[1], true);
            this.backButton.Transform3D.parent = this.transform;
            this.backButton.Z = UICamera.distanseUI + buttonDistanse;			
			
			this.nextButton = UIButtonPressAble.Create(new Rect(Screen.width - sx * 0.6f, Screen.height - sy * 0.6f, sx, sy), this.buttonTex[0], this.Next, buttonTex[1], true);
            this.nextButton.Transform3D.parent = this.transform;
            this.nextButton.Z = UICamera.distanseUI + buttonDistanse;
			this.nextButton.SetPlaySoundTouchUp(false);

	        // Label texts are parented to the transforms of their planes and buttons, so they
	        // follow them.
	        this.topText = Text3D.CreateText(this.top.GetCurrentRect, this.topName, TextureSelector.TopSize);
			this.topText.Transform3D.parent = this.top.Transform3D;
			this.backText = Text3D.CreateText(this.backButton.GetCurrentRect, this.backString, TextureSelector.ButtonFontSize);
			this.backText.Transform3D.parent = this.backButton.Transform3D;
			this.nextText = Text3D.CreateText(this.nextButton.GetCurrentRect, this.nextString, TextureSelector.ButtonFontSize);
			this.nextText.Transform3D.parent = this.nextButton.Transform3D;
			
			// The description fills 90 percent of the panel width, starting 45 percent of the
			// width left of the panel centre and offset a quarter of the panel height from it,
			// anchored upper left.
			this.infoText = Text3D.CreateText(new Rect(this.plashka.GetCurrentRect.x - this.plashka.GetCurrentRect.width * 0.45f, this.plashka.GetCurrentRect.y - this.plashka.GetCurrentRect.height * 0.25f, this.plashka.GetCurrentRect.width * 0.9f, this.plashka.GetCurrentRect.height * 0.9f), string.Empty, this.LocalFont, TextureSelector.CurrentFontStyle , this.CurrentDeviceScreenFontSize);
			this.infoText.Transform3D.parent = this.plashka.Transform3D;
			this.infoText.Anchor = TextAnchor.UpperLeft;
			this.infoText.Alignment = TextAlignment.Left;
			
			// The name line is offset 35 percent of the panel height from the panel centre, on the
			// same side as the description offset, and its font is scaled by headFontSizeScale.
			this.nameText = Text3D.CreateText(new Rect(this.plashka.GetCurrentRect.x, this.plashka.GetCurrentRect.y - this.plashka.GetCurrentRect.height * 0.35f, this.plashka.GetCurrentRect.width * 0.9f, this.plashka.GetCurrentRect.height * 0.1f), string.Empty, LocalFont, TextureSelector.CurrentFontStyle , (int)(CurrentDeviceScreenFontSize * headFontSizeScale));
			this.nameText.Transform3D.parent = this.plashka.Transform3D;			
			
			// Fills the panel with the entry at index 0, which was set just above.
			this.infoText.SetTextToRect(this.unitsInfo[index], this.infoText.ScreenRect );
			this.nameText.Text = this.unitsName[index];
			
			
			// Four texts, matching the four helpStrings from DoLocalize and the four rects indexed
			// through GetHelpRect.
			this.helpText = new Text3D[4];
			
			for (int i = 0; i < helpText.Length; i++)
			{
				var r = this.GetHelpRect(i);
				// The font is chosen by widescreen and language, like FontSizeHelp, and each text
				// is parented to the background transform.
				this.helpText[i] = Text3D.CreateText(new Rect(Screen.width * r.x, Screen.height * r.y, Screen.width * r.width, Screen.height * r.height), this.helpStrings[i], TextureSelector.IsWideScreen ? (Localization.GetLanguage == Localization.Languages.Russian ? wideScreenDescriptionFontRussian : wideScreenDescriptionFont) : (Localization.GetLanguage == Localization.Languages.Russian ? descriptionFontRussian : descriptionFont), FontStyle.Italic, this.FontSizeHelp);
				this.helpText[i].Transform3D.parent = this.background.Transform3D;
				this.helpText[i].Alignment = TextAlignment.Left;
				this.helpText[i].Anchor = TextAnchor.UpperLeft;
			}
			
			// The menu always opens on the help overlay, with the unit gallery hidden.
			this.ShowHelpScreen(true);
			
			this.create = true;
			this.enabled = true;
		}
	}
	/// <summary>
	/// Shows either the overlay with its four help texts or the gallery elements, so only one of
	/// the two is visible at a time; the buttons stay visible either way.
	/// </summary>
	private void ShowHelpScreen(bool show)
	{
		this.helpScreen.Visible = show;
		this.helpScreenShow = show;
		
		for (int i = 0 ; i  < this.helpText.Length; i++)
		{
			this.helpText[i].Visible = show;
		}
		
		this.topText.Visible = this.top.Visible = this.unit.Visible = this.plashka.Visible = this.kolco.Visible = this.infoText.Visible = this.nameText.Visible = !show;
		
	}
	
	public override void DestroyElements()
	{
		// Guarded by create, so calling it when nothing is built does nothing.
		if (this.create)
		{
			this.buttonTex = null;
			this.unitsTex = null;
			this.backgroundTex = null;
			this.kolcoTex = null;
			this.plashkaTex = null;
			
			// Removes each plane and button built in Create.
			this.kolco.Remove();
			this.plashka.Remove();
			this.background.Remove();
			this.unit.Remove();
			this.backButton.Remove();
			this.nextButton.Remove();
			this.top.Remove();
			this.helpScreen.Remove();
			
			this.UnLoadResources();
			
			// Clearing create lets a later Create rebuild the menu.
			this.create = false;
			this.enabled = false;
		}
	}
	
	private void Back(int idx)
	{
		// Disabled at once so further taps cannot start a second transition while the fade runs.
		this.backButton.Enabled = false;
		
		// Inside the transition callback, this menu is torn down before the main menu is created.
		BlackScreen.SwitchScreens(0.5f, () =>
		                          {
										this.DestroyElements();
										MainMenuTW.instanse.Create();
										
									},0.5f);		
		
	}
	
	private void Next(int idx)
	{
		
		// Create hides the dust effect, and each Next press shows it again.
		DustControl.Show();
		
		// While the overlay is up, Next only closes it and shows the gallery at the current index.
		if (this.helpScreenShow)
		{
			this.ShowHelpScreen(false);
			return;
		}
		
		// Reached on the last unit (index 20 of 21): index is set to 0 and the overlay is shown,
		// then the modulo below makes index 1, so the gallery behind the overlay holds entry 1.
		// Otherwise, e.g. at index 3, index simply becomes 4.
		if (index + 1 >= this.unitsTex.Length)
		{
			index = 0;
			this.ShowHelpScreen(true);
		}
		
		index = (index + 1) % this.unitsTex.Length;
		
		// Texture, description and name are all read at the same index, so the three arrays must
		// stay in the same order.
		this.unit.Tex2d = this.unitsTex[index];
		this.infoText.SetTextToRect(this.unitsInfo[index], this.infoText.ScreenRect);
		this.nameText.Text = this.unitsName[index];
		
	}
		
	#region implemented abstract members of ITextureLoadable
	public void LoadResources ()
	{
		// Guarded by isResourceLoaded so that textures are not loaded again.
		if (!this.isResourceLoaded)
		{
			// Background and overlay paths come from TextureSelector.FoneLoad, and the other paths
			// are built from TextureSelector.TextureFolder, so the device texture set decides
			// which files load.
			this.backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
            this.plashkaTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/plashka") as Texture2D;
            Debug.Log("plashka = " + plashkaTex);
			this.kolcoTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/kolco") as Texture2D;
			// 21 unit pictures; this order defines the index order that the unitsInfo and
			// unitsName entries in DoLocalize must follow.
			this.unitsTex = new Texture2D[21];
			this.unitsTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickVandal") as Texture2D;
			this.unitsTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/rocketStick") as Texture2D;
			this.unitsTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickBlaster") as Texture2D;
			this.unitsTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickBochka") as Texture2D;
			this.unitsTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickExo") as Texture2D;
			this.unitsTex[5] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickGraviBike") as Texture2D;
			this.unitsTex[6] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickGrenade") as Texture2D;
			this.unitsTex[7] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickInvis") as Texture2D;
			this.unitsTex[8] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickJedai") as Texture2D;
			this.unitsTex[9] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickKam") as Texture2D;
			this.unitsTex[10] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickMiniGun") as Texture2D;
			this.unitsTex[11] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickMissiler") as Texture2D;
			this.unitsTex[12] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickRifle") as Texture2D;
			this.unitsTex[13] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickRobot") as Texture2D;
			this.unitsTex[14] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickTankHighTech") as Texture2D;
			this.unitsTex[15] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickTankVulcan") as Texture2D;
			this.unitsTex[16] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickVert") as Texture2D;
			this.unitsTex[17] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickWorker") as Texture2D;
			this.unitsTex[18] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickRocketLauncher") as Texture2D;
			this.unitsTex[19] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickDroid") as Texture2D;
			this.unitsTex[20] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewHelpMenu/stickSiege") as Texture2D;
			// Index 0 is the normal button face, and index 1 is passed as the second texture to
			// each button in Create.
			this.buttonTex = new Texture2D[2];
			this.buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			this.buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
			this.topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;
			this.helpScreenTex = Resources.Load(TextureSelector.FoneLoad("helpMenu", "Fones")) as Texture2D;			
		}
	}

	public void UnLoadResources ()
	{
		// Only unloads when isResourceLoaded is set, then drops the references.
		if (this.isResourceLoaded)
		{
			Resources.UnloadAsset(this.backgroundTex);
			Resources.UnloadAsset(this.plashkaTex);
			Resources.UnloadAsset(this.kolcoTex);
			Resources.UnloadAsset(this.topTex);
			Resources.UnloadAsset(this.buttonTex[0]);
			Resources.UnloadAsset(this.buttonTex[1]);
			for (int i = 0;i  < this.unitsTex.Length; i++)
			{
				Resources.UnloadAsset(this.unitsTex[i]);
			}
			
			this.backgroundTex = this.plashkaTex = this.kolcoTex = this.topTex = null;
			this.unitsTex = this.buttonTex = null;
		}
	
	}

	public bool IsResourcesLoaded
	{
		get { return this.isResourceLoaded;}
	}
	#endregion
	#region implemented abstract members of ILocalized
	public void DoLocalize ()
	{
		// Reloads strings on the first call, or whenever the global language differs from the one
		// last loaded.
		if (!this.isLocalized || this.curLanguage != Localization.GetLanguage)
		{
			this.topName = Localization.GetString("HelpMenu","topName");
			this.backString = Localization.GetCommonString("back");
			this.nextString = Localization.GetCommonString("next");
			
			// Sized from unitsTex, so LoadResources must already have run; the entries follow the
			// unit texture order.
			this.unitsInfo = new string[this.unitsTex.Length];
			this.unitsInfo[0] = Localization.GetString("HelpMenu","stickVandalHelp");
			this.unitsInfo[1] = Localization.GetString("HelpMenu","rocketStickHelp");
			this.unitsInfo[2] = Localization.GetString("HelpMenu","stickBlasterHelp");
			this.unitsInfo[3] = Localization.GetString("HelpMenu","stickBochkaHelp");
			this.unitsInfo[4] = Localization.GetString("HelpMenu","stickExoHelp");
			this.unitsInfo[5] = Localization.GetString("HelpMenu","stickGraviBikeHelp");
			this.unitsInfo[6] = Localization.GetString("HelpMenu","stickGrenadeHelp");
			this.unitsInfo[7] = Localization.GetString("HelpMenu","stickInvisHelp");
			this.unitsInfo[8] = Localization.GetString("HelpMenu","stickJedaiHelp");
			this.unitsInfo[9] = Localization.GetString("HelpMenu","stickKamHelp");
			this.unitsInfo[10] = Localization.GetString("HelpMenu","stickMiniGunHelp");
			this.unitsInfo[11] = Localization.GetString("HelpMenu","stickMissileHelp");
			this.unitsInfo[12] = Localization.GetString("HelpMenu","stickRifleHelp");
			this.unitsInfo[13] = Localization.GetString("HelpMenu","stickRobotHelp");
			this.unitsInfo[14] = Localization.GetString("HelpMenu","stickTankHighTechHelp");
			this.unitsInfo[15] = Localization.GetString("HelpMenu","stickTankVulcanHelp");
			this.unitsInfo[16] = Localization.GetString("HelpMenu","stickVertHelp");
			this.unitsInfo[17] = Localization.GetString("HelpMenu","stickWorkerHelp");
			this.unitsInfo[18] = Localization.GetString("HelpMenu","stickRocketLauncherHelp");
			this.unitsInfo[19] = Localization.GetString("HelpMenu","stickDroidHelp");
			this.unitsInfo[20] = Localization.GetString("HelpMenu","stickSiegeHelp");
				
			this.unitsName = new string[this.unitsTex.Length];
			this.unitsName[0] = Localization.GetString("Units","stickVandal");
			this.unitsName[1] = Localization.GetString("Units","rocketStick");
			this.unitsName[2] = Localization.GetString("Units","stickBlaster");
			this.unitsName[3] = Localization.GetString("Units","stickBochka");
			this.unitsName[4] = Localization.GetString("Units","stickExo");
			this.unitsName[5] = Localization.GetString("Units","stickGraviBike");
			this.unitsName[6] = Localization.GetString("Units","stickGrenade");
			this.unitsName[7] = Localization.GetString("Units","stickInvis");
			this.unitsName[8] = Localization.GetString("Units","stickJedai");
			this.unitsName[9] = Localization.GetString("Units","stickKam");
			this.unitsName[10] = Localization.GetString("Units","stickMiniGun");
			this.unitsName[11] = Localization.GetString("Units","stickMissile");
			this.unitsName[12] = Localization.GetString("Units","stickRifle");
			this.unitsName[13] = Localization.GetString("Units","stickRobot");
			this.unitsName[14] = Localization.GetString("Units","stickTankHighTech");
			this.unitsName[15] = Localization.GetString("Units","stickTankVulcan");
			this.unitsName[16] = Localization.GetString("Units","stickVert");
			this.unitsName[17] = Localization.GetString("Units","stickWorker");
			this.unitsName[18] = Localization.GetString("Units","stickRocketLauncher");
			this.unitsName[19] = Localization.GetString("Units","stickDroid");
			this.unitsName[20] = Localization.GetString("Units","stickSiege");
					
			
			// Keys run from helpString0 to helpString3, one per help text created in Create.
			this.helpStrings  = new string[4];
			
			for (int i = 0; i < this.helpStrings.Length; i++ )
			{
				this.helpStrings[i] = Localization.GetString("HelpMenu", "helpString" + i);
			}

			
			// Recording the language stops further reloads until the language changes again.
			this.curLanguage = Localization.GetLanguage;
			this.isLocalized = true;
		}
	}

	public bool IsLocalized
	{
		get { return this.isLocalized;}
	}

	public Localization.Languages CurrentLanguage
	{
		get { return this.curLanguage;}
	}
	#endregion
}
