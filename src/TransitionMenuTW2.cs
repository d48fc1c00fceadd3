/*
 * Shows the between-levels menu: the tesla's life and energy bars, its repair and refuel buttons,
 * up to two turret slots, and the navigation buttons. Create loads textures and localized strings,
 * picks a cost set by State, and lays out each element relative to the tesla rhomb.
 * DestroyElements removes the same elements, using the same state and showTurrets checks, then
 * unloads textures. Button callbacks either open a cost popup (repair, refuel) or fade to another
 * menu through BlackScreen.SwitchScreens, which destroys this one mid-fade. Update shows tutorial
 * tips one at a time, gated by Prefs flags. setSettings fills the cost fields that Create reads.
 */
using UnityEngine;

public class TransitionMenuTW2 : MenuParentNew, ITextureLoadable, ILocalized, setSettingsInterFace
{
	/// <summary>
	/// Frames per second handed to every AniViewButton this menu builds.
	/// </summary>
	private const int	fps	= 15;
	
	/// <summary>
	/// Assigned in Awake, so other scripts reach the most recently awakened menu through this
	/// static field.
	/// </summary>
	public static TransitionMenuTW2	instanse;	
	
	private Texture2D		backgroundTex;
	private Texture2D		teslaTex;
	private Texture2D		teslaRombTex;
	private Texture2D		turretRombTex;
	private Texture2D		lifeIconTex;
	private Texture2D		energyIconTex;
	private Texture2D		backBarTex;
	private Texture2D		energyBarTex;
	private Texture2D		lifeBarTex;
	private Texture2D		topTex;
	private Texture2D		energyRedTex;
	private Texture2D		turretBuyTex;
	/// <summary>
	/// Two-entry button texture pairs: index 0 is the normal look and index 1 is passed as the
	/// button's second texture.
	/// </summary>
	private Texture2D[]		buttonBackTex;
	private Texture2D[]		upgradeTeslaTex;
	private Texture2D[]		upgradeTurretTex;
	private Texture2D[]		setTurretTex;
	private Texture2D[]		planesTex;
	/// <summary>
	/// Indexed by a cannon's index value. LoadResources fills six entries, so a turret's view
	/// picture is looked up here by that number.
	/// </summary>
	private Texture2D[]		turretViewTex;
	private Texture2D[]		geksTex;
	private Texture2D		repairAniTex;
	private Texture2D		refuelAniTex;
	private Texture2D		skinAniTex;
	private Texture2D		turretSelectAniTex;
	
	/// <summary>
	/// Scene elements created in Create and removed in DestroyElements. The turret arrays stay
	/// unallocated when showTurrets is false.
	/// </summary>
	private GUIPlaneController	background;
	private GUIPlaneController	teslaRomb;
	private GUIPlaneController	teslaIcon;
	private GUIPlaneController	top;
	private GUIPlaneController[]	turretRomb;
	private GUIPlaneController[]	turretPlane;
	private GUIPlaneController[]	turretView;
	private GUIPlaneController[]	turretBuyIcon;
	
	private UIButtonPressAble	backButton;
	private UIButtonPressAble	shopButton;
	private UIButtonPressAble	nextButton;
	private UIButtonPressAble	upgradeButton;
	private UIButtonPressAble	skinButton;
	/// <summary>
	/// Public so outside code can reach the repair buttons, for example to pass them to
	/// ButtonCheck.
	/// </summary>
	public	UIButtonPressAble	repairButton;
	public	UIButtonPressAble	refuelButton;
	private UIButtonPressAble[]	turretSetButton;
	private	UIButtonPressAble[]	turretUpgrade;
	public	UIButtonPressAble[]	turretRepairButton;
	
	private TransitionBarController	teslaLifeBar;
	private TransitionBarController	teslaEnergyBar;
	private TransitionBarController[]	turretLifeBar;
	
	private AniViewButton	repairAniView;
	private AniViewButton	refuelAniView;
	private AniViewButton	skinAniView;
	private AniViewButton[]	turretRepairAniView;
	private AniViewButton[]	turretRamka;
	
	public	Font			numbersFontType;
	public	int				numbersFontSize;

	private	TeslaLife		teslaLife;
	private	TeslaEnergy		teslaEnergy;
	private	TurretLife[]	turretLife;
	
	/// <summary>
	/// Prices used when state is OutGame; setSettings reads them from the "transition" settings.
	/// </summary>
	private float	teslaLifeRepairCostScore;
	private float	teslaLifeRepairCostTeslars;
	private float	teslaEnergyRefuelCostScore;
	private float	teslaEnergyRefuelCostTeslars;
	private float	turretRepairCostScore;
	private float	turretRepairCostTeslars;
	
	/// <summary>
	/// Prices used when state is InGame, so restoring mid-level can cost differently from restoring
	/// between levels.
	/// </summary>
	private float	teslaLifeRepairCostScoreInGame;
	private float	teslaLifeRepairCostTeslarsInGame;
	private float	teslaEnergyRefuelCostScoreInGame;
	private float	teslaEnergyRefuelCostTeslarsInGame;
	private float	turretRepairCostScoreInGame;
	private float	turretRepairCostTeslarsInGame;
	
	/// <summary>
	/// Player level that turret slots need on NORMAL difficulty; below it Create sets showTurrets
	/// to false.
	/// </summary>
	private int	turretBuyLevelAccess;

	/// <summary>
	/// Every turret array is allocated only when this is true, and DestroyElements, DisableButtons
	/// and ActivateButtons check it before touching them.
	/// </summary>
	private bool	showTurrets = true;
	
	/// <summary>
	/// Starts at None so the first DoLocalize sees a language change even apart from isLocalized.
	/// </summary>
	private Localization.Languages	curLanguage = Localization.Languages.None;
	
	/// <summary>
	/// Pulse factor for the restore and skin buttons: a 100 by 60 button swells to 150 by 90 and
	/// back, each leg lasting buttonRepairsScaleTime seconds.
	/// </summary>
	private	float	buttonRepairsScale = 1.5f;
	private	float	buttonRepairsScaleTime = 0.25f;
	
	public CannonSlotScript[]	slots;
	
	/// <summary>
	/// Set by Create(State). OutGame adds the upgrade, skin, next, turret-upgrade and turret-buy
	/// elements; InGame omits them, and every later branch on state follows that split.
	/// </summary>
	public	State	state;
	
	//localizing
	private bool	isLocalized = false;
	
	//tutorial
	private bool	showTutorialBuyTurret = false;
	/// <summary>
	/// Tutorial request flags set in Create. Update serves them in a fixed priority order, one tip
	/// at a time, and clears each from the tip's onClose.
	/// </summary>
	private bool	showTutorialBuyUpgrade = false;
	private bool	showTeslars = false;
	private	bool	showEnergyLife = false;
	private bool	tutorialArrowShowLife = false;
	private bool	tutorialSkinCheck = false;
	
	private string	back;
	private string	next;
	private string	shop;
	private string	upgradeString;
	private string	firstTurret;
	private string	secondTurret;
	private	string	levelString;
	private string	tutorialTurretBuy;
	private string	tutorialUpgradeBuy;
	private	string	tutorialEnergyLifeRestore;
	private string	tutorialTeslars;
	private	string	tutorialGoToSkin;
	
	public string	lifeString;
	public string	energyString;
	public string	forString;
	public string	fullString;
	public string	scoreString;
	public string	teslarString;
	public string	repairTeslaString;
	public string	repairTurretString;
	public string	refuelString;
	
	private	Text3D	topText;
	
	private Text3D	backText;
	private Text3D	nextText;
	private Text3D	shopText;
	private Text3D	upgradeText;
	private Text3D[]	turretText;
	private Text3D[]	upgradeTurretText;
	
	public	AudioClip	startClip;
	
	/// <summary>
	/// These survive DestroyElements. On a repeated Create they tell whether
	/// Level.instance.levelTeslars grew since the previous showing, which triggers the counter
	/// animation.
	/// </summary>
	private float	prevTeslars;
	private bool	setTeslars;
	private bool	needAnimationTeslars;
	
	/// <summary>
	/// Registers the singleton before any Create call can come through instanse.
	/// </summary>
	void	Awake()
	{
		instanse = this;
	}
	
	/// <summary>
	/// The state is only replaced while the menu is not built. Calling this on a live menu does
	/// nothing, so a state change needs DestroyElements first.
	/// </summary>
	public void	Create(State newState)
	{
		if(!create)
		{
			state	= newState;
			Create();
		}
	}
	
	/// <summary>
	/// Guarded by create so a second call cannot duplicate elements. Every size below comes from a
	/// texture, so textures and strings load first.
	/// </summary>
	public	override	void Create()
	{
		if(!create)
		{
			LoadResources();
			DoLocalize();
			
			GUIMain.SetScreenSettings(GUIMain.Screens.TransitionMenu);
			
			// Only the out-of-game menu switches music: other tracks fade over 0.5 s, and the
			// transition track starts after a 0.5 s real-time delay so the two do not overlap.
			if(state == State.OutGame)
			{
				MusicTW.StopAllMusicExcept("transition", 0.5f);
				UIAnimation.DoRealDelayCall(this, delegate()
				{
					MusicTW.PlayMusic("transition", 0.6f);
				}, 0.5f);
			}
			
			// Turret slots are hidden only when both hold: the player is below
			// turretBuyLevelAccess and difficulty is NORMAL. On any other difficulty they always
			// show.
			if(Prefs.GetInt("playerLevel") < turretBuyLevelAccess && (Level.Difficulty)Prefs.GetInt("difficulty") == Level.Difficulty.NORMAL)
				showTurrets	= false;
			else
				showTurrets	= true;
			
			// The upgrade tip is queued only if it was never shown and the saved score already
			// covers at least one upgrade price.
			if(Prefs.GetInt("tutorialBuyUpgradeShow") == 0)//#TUTORIAL# Параметры
			{
				showTutorialBuyUpgrade = EnoughMoneyToBuyUpgrade();
			}
				
			// Life wins over energy: if life is below max, the tip's arrow points at repair; the
			// refuel arrow is used only when life is full but energy is not. If both are full, no
			// tip is queued.
			if(Prefs.GetInt("tutorialEnergyLifeRestoreShow") == 0)//#TUTORIAL# Параметры
			{
				if(TeslaScript.instance.life != TeslaScript.instance.lifeMax)
				{
					showEnergyLife	= true;
					tutorialArrowShowLife	= true;					
				}
				else if(TeslaScript.instance.energy != TeslaScript.instance.maxEnergy)
				{
					showEnergyLife	= true;
					tutorialArrowShowLife	= false;						
				}
			}
			
			if(Prefs.GetInt("tutorialTeslarsShow") == 0)//#TUTORIAL# Параметры
				showTeslars	= true;
			
			// The skin tip is tied to level number 10 and shown only once.
			if(Prefs.GetInt("tutorialGoToSkin") == 0 &&
				Level.instance.levelNumber == 10)
			{
				tutorialSkinCheck	= true;
			}
			
			// Both branches build the same four cost objects; they differ only in which price
			// fields go in. The turret entries bind to slots[0] and slots[1], so slots needs at
			// least two entries.
			if(state == State.OutGame)
			{
				teslaLife = new TeslaLife(teslaLifeRepairCostScore, teslaLifeRepairCostTeslars);
				teslaEnergy = new TeslaEnergy(teslaEnergyRefuelCostScore, teslaEnergyRefuelCostTeslars);
				
				turretLife	= new TurretLife[2];
				turretLife[0]	= new TurretLife(turretRepairCostScore, turretRepairCostTeslars, slots[0]);
				turretLife[1]	= new TurretLife(turretRepairCostScore, turretRepairCostTeslars, slots[1]);
			}
			else
			{
				teslaLife = new TeslaLife(teslaLifeRepairCostScoreInGame, teslaLifeRepairCostTeslarsInGame);
				teslaEnergy = new TeslaEnergy(teslaEnergyRefuelCostScoreInGame, teslaEnergyRefuelCostTeslarsInGame);
				
				turretLife	= new TurretLife[2];
				turretLife[0]	= new TurretLife(turretRepairCostScoreInGame, turretRepairCostTeslarsInGame, slots[0]);
				turretLife[1]	= new TurretLife(turretRepairCostScoreInGame, turretRepairCostTeslarsInGame, slots[1]);
			}
		
			// Descriptions come from DoLocalize, which ran above, so the popup shows text in the
			// current language.
			teslaLife.Description	= repairTeslaString;
			teslaEnergy.Description	= refuelString;
			turretLife[0].Description	= turretLife[1].Description	= repairTurretString;
			
			// Sized to 1.25 times the screen around its centre so the background overfills every
			// edge.
			background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, true);
			background.Transform3D.parent	= transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
						
			float	topHeight	= topTex.height * TextureSelector.ScaleTextureSize.y;
			
			// Placed a fixed fraction of screen height in from the y = 0 edge. It sits one Z unit
			// in front of the background so it draws over it.
			top	= GUIPlaneController.Create(new Rect(Screen.width * 0.5f, topHeight * 0.5f + 0.009114583f * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, topHeight), topTex);
			top.Transform3D.parent	= transform;
			top.Z	= background.Z - 1;
			
			// The level number counts across difficulties. For example, if difficulty casts to 1,
			// LevelsCount were 20 and levelNumber 3, the text reads "23 " plus the localized level
			// word.
			topText	= Text3D.CreateText(top.GetCurrentRect, 
				((byte)Level.instance.difficulty * StatsLogic.LevelsCount + Level.instance.levelNumber).ToString() + " " + levelString, TextureSelector.TopSize);
			topText.Transform3D.parent	= top.Transform3D;
			
			// Anchor for the whole layout: the buttons, the icon, the bars, the turret slots and
			// the money panel are placed from this rhomb's position and size.
			teslaRomb = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.48f,
			teslaRombTex.width * TextureSelector.ScaleTextureSize.x, teslaRombTex.height * TextureSelector.ScaleTextureSize.y), teslaRombTex);
			teslaRomb.Transform3D.parent	= transform;
			teslaRomb.Z = UICamera.distanseUI;
			
			// Repair sits 0.4 rhomb widths to the right of the centre and refuel 0.4 widths to the
			// left, at the same height.
			repairButton	= UIButtonPressAble.Create(new Rect(teslaRomb.ScreenPosition.x + teslaRomb.Width * 0.4f, teslaRomb.ScreenPosition.y, geksTex[0].width * TextureSelector.ScaleTextureSize.x, geksTex[0].height * TextureSelector.ScaleTextureSize.y), geksTex[0], TeslaRepair, geksTex[1]);
			repairButton.Transform3D.parent	= transform;
			repairButton.Z	= UICamera.distanseUI + buttonDistanse;
			repairButton.SetPlaySoundTouchDown(false);
			repairButton.areaClick.ScaleArea	= 2;
			// Six-frame ping-pong animation placed one Z unit in front of the button and parented
			// to its transform, so it follows the button's pulse and visibility.
			repairAniView	= new AniViewButton(repairButton.ScreenPosition, repairAniTex, 6, fps, repairButton.Z - 1, repairButton.Transform3D, AniViewButton.AniViewButtonType.PingPong);

			refuelButton	= UIButtonPressAble.Create(new Rect(teslaRomb.ScreenPosition.x - teslaRomb.Width * 0.4f, teslaRomb.ScreenPosition.y, geksTex[0].width * TextureSelector.ScaleTextureSize.x, geksTex[0].height * TextureSelector.ScaleTextureSize.y), geksTex[0], TeslaRefuel, geksTex[1]);
			refuelButton.Transform3D.parent	= transform;
			refuelButton.Z	= UICamera.distanseUI + buttonDistanse;
			refuelButton.SetPlaySoundTouchDown(false);
			refuelButton.areaClick.ScaleArea	= 2;
			// Unlike repair, the refuel animation uses SimpleAndStop.
			refuelAniView	= new AniViewButton(refuelButton.ScreenPosition, refuelAniTex, 6, fps, refuelButton.Z - 1, refuelButton.Transform3D, AniViewButton.AniViewButtonType.SimpleAndStop);
			
			// Computed outside the OutGame branch because the tesla bars below are positioned from
			// this rect even when there is no upgrade button.
			Rect	upgradeRect	= new Rect(teslaRomb.ScreenPosition.x, teslaRomb.ScreenPosition.y + teslaRomb.Height * 0.4f, upgradeTeslaTex[0].width * TextureSelector.ScaleTextureSize.x, upgradeTeslaTex[0].height * TextureSelector.ScaleTextureSize.y);			

			
			if(state == State.OutGame)
			{
				upgradeButton	= UIButtonPressAble.Create(upgradeRect, upgradeTeslaTex[0], TeslaUpgrade, upgradeTeslaTex[1]);
				upgradeButton.Transform3D.parent	= transform;
				upgradeButton.Z	= UICamera.distanseUI	+ buttonDistanse;
				upgradeText	= Text3D.CreateText(upgradeButton.GetCurrentRect, upgradeString, TextureSelector.ButtonFontSize);
				upgradeText.Transform3D.parent	= upgradeButton.Transform3D;
				
				float	height	= geksTex[0].height * TextureSelector.ScaleTextureSize.y;
				float	width	= geksTex[0].width * TextureSelector.ScaleTextureSize.x;

				// The skin button sits 0.2 rhomb widths left of centre, with its edge aligned to
				// the rhomb's edge on the y axis.
				skinButton	= UIButtonPressAble.Create(new Rect(teslaRomb.ScreenPosition.x - teslaRomb.Width * 0.2f, teslaRomb.ScreenPosition.y - teslaRomb.Height * 0.5f + height * 0.5f, width, height), geksTex[0], GoSkinMenu, geksTex[1]);
				skinButton.Transform3D.parent	= transform;
				skinButton.Z	= UICamera.distanseUI + buttonDistanse;
				skinButton.areaClick.ScaleArea	= 2;
				skinAniView	= new AniViewButton(skinButton.ScreenPosition, skinAniTex, 6, fps, skinButton.Z - 1, skinButton.Transform3D, AniViewButton.AniViewButtonType.Simple);
				
				float	skinButtonWidth	= skinButton.Width;
				float	skinButtonHeight	= skinButton.Height;
				
				// Two overlapping size animations form a pulse: one swells to 1.5 times and the
				// other shrinks back. The last argument staggers them, 0.25 for the swell and 0.5
				// for the shrink, so the swell runs first.
				UIAnimation.SizeFromTo(skinButton, 
				new Vector2(skinButtonWidth * buttonRepairsScale, skinButtonHeight * buttonRepairsScale), 
				new Vector2(skinButtonWidth, skinButtonHeight), 
				buttonRepairsScaleTime, buttonRepairsScaleTime * 2);
				
				UIAnimation.SizeFromTo(skinButton, 
				new Vector2(skinButtonWidth, skinButtonHeight), 
				new Vector2(skinButtonWidth * buttonRepairsScale, skinButtonHeight * buttonRepairsScale), 
				buttonRepairsScaleTime, buttonRepairsScaleTime);
			}

			// The tesla picture is drawn at 75% of its scaled size on wide screens and 87%
			// otherwise, slightly above the rhomb centre.
			teslaIcon = GUIPlaneController.Create(new Rect(teslaRomb.ScreenPosition.x, teslaRomb.ScreenPosition.y - teslaRomb.Height * 0.185f, 
				teslaTex.width * TextureSelector.ScaleTextureSize.x * (TextureSelector.IsWideScreen ? 0.75f : 0.87f), 
				teslaTex.height * TextureSelector.ScaleTextureSize.y * (TextureSelector.IsWideScreen ? 0.75f : 0.87f)), teslaTex);
			teslaIcon.Transform3D.parent		= transform;
			teslaIcon.Z	= teslaRomb.Z - 1;
			
			// Width also takes TextureSelector.WidthPercent, and wide screens multiply both axes
			// by ScaleIPhone. Back, shop and next all share this size.
			Vector2	buttonSize	= Vector2.zero;
			
			buttonSize.x	= buttonBackTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			buttonSize.y	= buttonBackTex[0].height * TextureSelector.ScaleTextureSize.y;
			
			if(TextureSelector.IsWideScreen)
			{
				buttonSize.x	*= TextureSelector.ScaleIPhone.x;
				buttonSize.y	*= TextureSelector.ScaleIPhone.y;
			}

			// Centre placed half a button in from fixed screen-fraction margins at the x = 0, y =
			// Screen.height corner.
			backButton				= UIButtonPressAble.Create(new Rect(0.034179688f * Screen.width + buttonSize.x * 0.5f, Screen.height - 0.022135416f * Screen.height - buttonSize.y * 0.5f, buttonSize.x, buttonSize.y), buttonBackTex[0], Back, buttonBackTex[1], true);
			backButton.Transform3D.parent	= transform;
			backButton.Z			= UICamera.distanseUI + buttonDistanse;
			backText				= Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
			backText.Transform3D.parent	= backButton.Transform3D;
			
			// Placed one button width further along x, so shop sits flush beside back.
			shopButton	= UIButtonPressAble.Create(new Rect(backButton.ScreenPosition.x + backButton.Width, backButton.ScreenPosition.y, buttonSize.x, buttonSize.y), buttonBackTex[0], Shop, buttonBackTex[1], true);
			shopButton.Transform3D.parent	= transform;
			shopButton.Z	= UICamera.distanseUI + buttonDistanse;
			shopText	= Text3D.CreateText(shopButton.GetCurrentRect, shop, TextureSelector.ButtonFontSize);
			shopText.Transform3D.parent	= shopButton.Transform3D;

			if(state == State.OutGame)
			{
				// Mirrors back's x position against Screen.width. Negating localScale.x flips the
				// arrow-style texture, and its child text inherits that transform.
				nextButton	= UIButtonPressAble.Create(new Rect(Screen.width - (0.034179688f * Screen.width + buttonSize.x * 0.5f), Screen.height - 0.022135416f * Screen.height - buttonSize.y * 0.5f, buttonSize.x, buttonSize.y), buttonBackTex[0], Next, buttonBackTex[1], true);
				nextButton.Transform3D.parent			= transform;
				nextButton.Z							= UICamera.distanseUI + buttonDistanse;
				nextButton.Transform3D.localScale	= new Vector3(-nextButton.Transform3D.localScale.x, nextButton.Transform3D.localScale.y, nextButton.Transform3D.localScale.z);
				nextButton.SetPlaySoundTouchDown(true);
				nextButton.SetPlaySoundTouchUp(true);
				nextText				= Text3D.CreateText(nextButton.GetCurrentRect, next, TextureSelector.ButtonFontSize);
				nextText.Transform3D.parent	= nextButton.Transform3D;
			}
			
			float	turretPlaneWidth	= planesTex[0].width * TextureSelector.ScaleTextureSize.x;
			float	turretPlaneHeight	= planesTex[0].height * TextureSelector.ScaleTextureSize.y;

			// The life bar sits 0.8 upgrade-rect heights from the upgrade rect's y, and the energy
			// bar 1.3 heights (1.4 on wide screens), so the two bars stack.
			teslaLifeBar	= new TransitionBarController(new Vector2(teslaRomb.ScreenPosition.x - teslaRomb.GetCurrentRect.width * 0.05f, upgradeRect.y - upgradeRect.height * (TextureSelector.IsWideScreen ? 0.8f : 0.8f)), 
				backBarTex.width * TextureSelector.ScaleTextureSize.x, backBarTex, lifeBarTex, energyRedTex, lifeIconTex, transform, UICamera.distanseUI + buttonDistanse);
			
			teslaEnergyBar	= new TransitionBarController(new Vector2(teslaRomb.ScreenPosition.x - teslaRomb.GetCurrentRect.width * 0.05f, upgradeRect.y - upgradeRect.height * (TextureSelector.IsWideScreen ? 1.4f : 1.3f)), 
				backBarTex.width * TextureSelector.ScaleTextureSize.x, backBarTex, energyBarTex, energyRedTex, energyIconTex, transform, UICamera.distanseUI + buttonDistanse);
			
			// Bars start from the tesla's live values; UpdateValues refreshes them later.
			teslaLifeBar.SetValues(TeslaScript.instance.life, TeslaScript.instance.lifeMax);
			teslaEnergyBar.SetValues(TeslaScript.instance.energy, TeslaScript.instance.maxEnergy);

            // The repair button and its animation exist in both cases but are shown and clickable
            // only while life is below max; only then does it pulse. Its swell starts 0.5 s in and
            // its shrink 0.75 s in, after the skin pulse.
            if (TeslaScript.instance.life < TeslaScript.instance.lifeMax)
            {
                repairAniView.Visible = repairButton.Visible = repairButton.Enabled = true;

                float repairButtonWidth = repairButton.Width;
                float repairButtonHeight = repairButton.Height;

                UIAnimation.SizeFromTo(repairButton,
                new Vector2(repairButtonWidth * buttonRepairsScale, repairButtonHeight * buttonRepairsScale),
                new Vector2(repairButtonWidth, repairButtonHeight),
                buttonRepairsScaleTime, buttonRepairsScaleTime * 3);

                UIAnimation.SizeFromTo(repairButton,
                new Vector2(repairButtonWidth, repairButtonHeight),
                new Vector2(repairButtonWidth * buttonRepairsScale, repairButtonHeight * buttonRepairsScale),
                buttonRepairsScaleTime, buttonRepairsScaleTime * 2);
            }
            else
                repairAniView.Visible = repairButton.Visible = repairButton.Enabled = false;

            // Same rule for refuel against energy. Its swell starts at 0 and its shrink after 0.25
            // s, making it the first of the three pulses.
            if (TeslaScript.instance.energy < TeslaScript.instance.maxEnergy)
            {
                refuelAniView.Visible = refuelButton.Visible = refuelButton.Enabled = true;

                float refuelButtonWidth = refuelButton.Width;
                float refuelButtonHeight = refuelButton.Height;

                UIAnimation.SizeFromTo(refuelButton,
                new Vector2(refuelButtonWidth * buttonRepairsScale, refuelButtonHeight * buttonRepairsScale),
                new Vector2(refuelButtonWidth, refuelButtonHeight),
                buttonRepairsScaleTime, buttonRepairsScaleTime);

                UIAnimation.SizeFromTo(refuelButton,
                new Vector2(refuelButtonWidth, refuelButtonHeight),
                new Vector2(refuelButtonWidth * buttonRepairsScale, refuelButtonHeight * buttonRepairsScale),
                buttonRepairsScaleTime, 0);
            }
            else
                refuelAniView.Visible = refuelButton.Visible = refuelButton.Enabled = false;
			
			if(showTurrets)
			{
				// Exactly two slots are built, matching the two TurretLife entries above.
				turretRomb		= new GUIPlaneController[2];
				turretUpgrade	= new UIButtonPressAble[turretRomb.Length];
				turretRepairButton		= new UIButtonPressAble[turretRomb.Length];
				turretRepairAniView	= new AniViewButton[turretRepairButton.Length];
				turretPlane	= new GUIPlaneController[turretRomb.Length];			
				turretSetButton	= new UIButtonPressAble[turretRomb.Length];
				turretRamka		= new AniViewButton[turretRomb.Length];
				turretView		= new GUIPlaneController[turretRomb.Length];
				
				turretLifeBar	= new TransitionBarController[turretRomb.Length];
				turretText		= new Text3D[turretRomb.Length];
				turretBuyIcon	= new GUIPlaneController[2];
				
				upgradeTurretText	= new Text3D[turretRomb.Length];
				
				for(int i = 0; i < turretRomb.Length; i++)
				{
					// Slot 0 goes at 22% of screen width, offset -0.45 tesla-rhomb heights; slot 1
					// goes at 78%, offset +0.45, so the pair sits diagonally around the tesla.
					turretRomb[i]	= GUIPlaneController.Create(new Rect(Screen.width * (i == 0 ? 0.22f : 0.78f), teslaRomb.ScreenPosition.y + teslaRomb.Height * (i == 0 ? -0.45f : 0.45f),
					turretRombTex.width * TextureSelector.ScaleTextureSize.x, turretRombTex.height * TextureSelector.ScaleTextureSize.y), turretRombTex);
					turretRomb[i].Transform3D.parent	= transform;
					// One Z unit closer than backDistanse alone, keeping the rhomb above the
					// background but behind the buttons.
					turretRomb[i].Z	= UICamera.distanseUI	+ backDistanse - 1;
					
					if(state == State.OutGame)
					{
						turretUpgrade[i]				= UIButtonPressAble.Create(
							new Rect(turretRomb[i].ScreenPosition.x, turretRomb[i].ScreenPosition.y + turretRomb[i].Height * 0.4f, 
								upgradeTurretTex[0].width * TextureSelector.ScaleTextureSize.x, upgradeTurretTex[0].height * TextureSelector.ScaleTextureSize.y), 
							upgradeTurretTex[0], TurretUpgrade, upgradeTurretTex[1]);
						turretUpgrade[i].Transform3D.parent = transform;
						turretUpgrade[i].Z			= UICamera.distanseUI + buttonDistanse;
						// Index makes the button callback receive the slot number as idx, which
						// TurretUpgrade, TurretBuy and TurretRepair use to pick the slot.
						turretUpgrade[i].Index		= i;
							
						upgradeTurretText[i]		= Text3D.CreateText(turretUpgrade[i].GetCurrentRect, upgradeString);
						upgradeTurretText[i].Transform3D.parent	= turretUpgrade[i].transform;
							
						// Four-frame selection frame around the slot, hidden at start; the two
						// delegates passed to the set button below switch it on and off.
						turretRamka[i]	= new AniViewButton(turretRomb[i].ScreenPosition, turretSelectAniTex, 4, fps, UICamera.distanseUI + buttonDistanse - 1, turretRomb[i].Transform3D, AniViewButton.AniViewButtonType.Show);
						turretRamka[i].Visible	= false;
							
						// The set button covers the rhomb centre and calls TurretBuy; its extra
						// delegates toggle turretRamka for the same slot index.
						turretSetButton[i]	= UIButtonPressAble.Create(
							new Rect(turretRomb[i].ScreenPosition.x, turretRomb[i].ScreenPosition.y, 
								setTurretTex[0].width * TextureSelector.ScaleTextureSize.x, setTurretTex[0].height * TextureSelector.ScaleTextureSize.y), 
								setTurretTex[0], TurretBuy, setTurretTex[1], delegate(int obj) {turretRamka[obj].Visible	= true;}, delegate(int obj) {turretRamka[obj].Visible	= false;});
						turretSetButton[i].Transform3D.parent	= transform;
						turretSetButton[i].Z				= UICamera.distanseUI + buttonDistanse;
						turretSetButton[i].Index		= i;
							
						// Drawn at 60% of the scaled texture size, one Z unit in front of the set
						// button, and hidden together with it once a turret is present.
						turretBuyIcon[i]	= GUIPlaneController.Create(new Rect(turretSetButton[i].GetCurrentRect.x, turretSetButton[i].GetCurrentRect.y, turretBuyTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * 0.6f, turretBuyTex.height * TextureSelector.ScaleTextureSize.y * 0.6f), turretBuyTex, true);
						turretBuyIcon[i].Transform3D.parent = transform;
						turretBuyIcon[i].Z	= turretSetButton[i].Z - 1;
					}
					
					// Repair button 0.37 rhomb widths left of the slot centre. Index, sound and
					// area setup match the tesla repair button.
					turretRepairButton[i]	= UIButtonPressAble.Create(new Rect(turretRomb[i].ScreenPosition.x - turretRomb[i].Width * 0.37f, turretRomb[i].ScreenPosition.y, geksTex[0].width * TextureSelector.ScaleTextureSize.x, geksTex[0].height * TextureSelector.ScaleTextureSize.y), geksTex[0], TurretRepair, geksTex[1]);
					turretRepairButton[i].Transform3D.parent	= transform;
					turretRepairButton[i].Z		= UICamera.distanseUI + buttonDistanse;
					turretRepairButton[i].Index		= i;
					turretRepairButton[i].SetPlaySoundTouchDown(false);
					turretRepairButton[i].areaClick.ScaleArea	= 2;
					
					turretRepairAniView[i]	= new AniViewButton(turretRepairButton[i].ScreenPosition, repairAniTex, 6, fps, turretRepairButton[i].Z - 1, turretRepairButton[i].Transform3D, AniViewButton.AniViewButtonType.PingPong);
					
					// The name plate is offset 0.58 widths and 0.42 heights outward, mirrored
					// between the two slots, and uses a per-slot texture.
					turretPlane[i]	= GUIPlaneController.Create(new Rect(turretRomb[i].ScreenPosition.x + turretRomb[i].Width * (i == 0 ? 0.58f : -0.58f), turretRomb[i].ScreenPosition.y + turretRomb[i].Height * (i == 0 ? -0.42f : 0.42f), turretPlaneWidth, turretPlaneHeight), planesTex[i]);
					turretPlane[i].Transform3D.parent	= transform;
					turretPlane[i].Z	= UICamera.distanseUI;
					
					// The label is nudged by 10% of the plate height for Russian and 3% for other
					// languages, using the language DoLocalize stored.
					turretText[i]	= Text3D.CreateText(new Rect(turretPlane[i].GetCurrentRect.x, 
						turretPlane[i].GetCurrentRect.y + turretPlane[i].GetCurrentRect.height * (CurrentLanguage == Localization.Languages.Russian ? 0.1f : 0.03f), 
						turretPlane[i].GetCurrentRect.width, turretPlane[i].GetCurrentRect.height), (i == 0 ? firstTurret : secondTurret), LocalFont, FontStyle.Italic, CurrentDeviceScreenFontSize);
					turretText[i].Transform3D.parent	= turretPlane[i].Transform3D;
					
					// An empty slot gets a null texture; otherwise the picture is chosen by the
					// cannon's index into turretViewTex. The view takes 60% of the rhomb, slightly
					// off centre.
					turretView[i]	= GUIPlaneController.Create(new Rect(turretRomb[i].ScreenPosition.x, turretRomb[i].ScreenPosition.y - turretRomb[i].Height * 0.1f, 
						turretRomb[i].Width * 0.6f, turretRomb[i].Height * 0.6f), (TurretsLogic.instance.slots[i].cannonScript == null ? null : turretViewTex[TurretsLogic.instance.slots[i].cannonScript.index]));
					turretView[i].Transform3D.parent	= transform;
					turretView[i].Z	= turretRomb[i].Z - 1;
	

					// Turret bars are 90% as wide as the tesla bars and take an icon height
					// instead of an icon texture.
					turretLifeBar[i] = new TransitionBarController(new Vector2(turretRomb[i].ScreenPosition.x, turretRomb[i].ScreenPosition.y + turretRomb[i].Height * 0.24f), 
						backBarTex.width * TextureSelector.ScaleTextureSize.x * 0.9f, backBarTex, lifeBarTex, energyRedTex, lifeIconTex.height * TextureSelector.ScaleTextureSize.y, transform, UICamera.distanseUI + buttonDistanse);

					// Empty slot: everything about an owned turret is hidden and disabled, leaving
					// only the buy button and icon (OutGame) as the way in.
					if(TurretsLogic.instance.slots[i].cannonScript == null)
					{
						turretRepairButton[i].Enabled	= false;
						turretRepairAniView[i].Visible	= turretRepairButton[i].Visible	= false;
						if(state == State.OutGame)
						{
							turretUpgrade[i].Enabled	= false;
							turretUpgrade[i].Visible	= false;
							upgradeTurretText[i].Visible	= false;
						}
						turretView[i].Visible	= false;
						turretLifeBar[i].SetVisible(false);

					}
					else
					{
						// Occupied slot: the buy button and its icon are hidden. The repair button
						// stays only while the turret is damaged.
						if(state == State.OutGame)
						{
							turretSetButton[i].Enabled	= false;
							turretSetButton[i].Visible	= turretBuyIcon[i].Visible	= false;
						}
						turretLifeBar[i].SetValues(TurretsLogic.instance.slots[i].cannonScript.life, TurretsLogic.instance.slots[i].cannonScript.lifeMax);
						
						if(TurretsLogic.instance.slots[i].cannonScript.life == TurretsLogic.instance.slots[i].cannonScript.lifeMax)
							turretRepairAniView[i].Visible	= turretRepairButton[i].Visible	= turretRepairButton[i].Enabled	= false;				
					}
				}
			}
			
			// The position matches the top of the first turret rhomb, computed from the tesla
			// rhomb so it does not depend on showTurrets.
			MoneyInfo.instance.Create(new Vector2(Screen.width * 0.1f, teslaRomb.ScreenPosition.y - teslaRomb.Height * 0.45f - turretRombTex.height * TextureSelector.ScaleTextureSize.y * 0.5f), buttonDistanse, false, true);
			
			// Only the out-of-game menu asks GUIMain to check time here; Shop asks again on each
			// press.
			if(state == State.OutGame)
				GUIMain.instance.CheckTime();
			
			// The first Create only records the teslar count. Later Creates animate when the count
			// grew: for example, prev 10 and now 15 sets the flag and stores 15 for the next
			// comparison.
			if(!setTeslars)
			{
				prevTeslars	= Level.instance.levelTeslars;
				setTeslars	= true;
				needAnimationTeslars = false;
			}
			else
			{
				if(Level.instance.levelTeslars > prevTeslars)
					needAnimationTeslars = true;
				else
					needAnimationTeslars = false;
				
				prevTeslars	= Level.instance.levelTeslars;
			}
				
			// The counter text is hidden and animated after one real second. The create check
			// skips the animation if the menu was torn down during that second.
			if(needAnimationTeslars)
			{
				MoneyInfo.instance.teslarsText.Visible	= false;
				UIAnimation.DoRealDelayCall(this, delegate()
				{
					if(create)
						MoneyInfo.instance.AnimateTeslars();
				}, 1);
			}
			
			// Set last, so Update, UpdateValues, ButtonCheck and DestroyElements see a fully built
			// menu.
			create = true;
			enabled	= true;
		}
	}
	
	/// <summary>
	/// Rebuilds nothing here: the fade hides the swap, and the skin menu is created after this menu
	/// is destroyed inside the fade callback.
	/// </summary>
	void	GoSkinMenu(int idx)
	{
		BlackScreen.SwitchScreens(0.5f, delegate()
		{			
			DestroyElements();
			SkinMenu.instance.Create();
		}, 0.5f);
	}
	
	/// <summary>
	/// Mirrors Create: it removes the same set of elements under the same state and showTurrets
	/// conditions, so both methods must change together.
	/// </summary>
	public	override	void DestroyElements()
	{
		if(create)
		{
			background.Remove();
			
			teslaRomb.Remove();
			
			if(state == State.OutGame)
			{
				upgradeButton.Remove();
				
				skinAniView.Remove();
				skinButton.Remove();
				nextButton.Remove();
			}
			
			repairAniView.Remove();
			repairButton.Remove();
			refuelAniView.Remove();
			refuelButton.Remove();
			
			backButton.Remove();
			shopButton.Remove();

			// The teslar animation is stopped before MoneyInfo's elements are destroyed, so it
			// does not run on removed elements.
			MoneyInfo.instance.StopAnimation();
			MoneyInfo.instance.DestroyElements();
			
			teslaIcon.Remove();
			top.Remove();
			
			teslaLifeBar.Remove();
			teslaEnergyBar.Remove();
			
			if(showTurrets)
				for(int i = 0; i < turretRomb.Length; i++)
				{
					turretRomb[i].Remove();
					
					if(state == State.OutGame)
					{
						turretSetButton[i].Remove();
						turretBuyIcon[i].Remove();
						turretRamka[i].Remove();
						turretUpgrade[i].Remove();
					}
					
					// TurretSell removes a bar and stores null in its place, so a slot may have no
					// bar left here.
					if(turretLifeBar[i] != null)
						turretLifeBar[i].Remove();
					
					turretRepairAniView[i].Remove();
					turretRepairButton[i].Remove();
					turretPlane[i].Remove();
					turretView[i].Remove();
				}
			
			// The flags are cleared before textures are unloaded, so Update and the delayed teslar
			// callback stop touching this menu.
			create = false;
			enabled = false;			

			UnLoadResources();					
		}
	}
	
	/// <summary>
	/// The if-else chain handles at most one tutorial request per frame. Each TipMenu branch also
	/// waits for !IsOpen, so a queued tip appears only after the current one closes and its onClose
	/// has cleared its flag and saved its Prefs key.
	/// </summary>
	void	Update()
	{
		if(create)
		{
			if(showTutorialBuyTurret)
			{
				// This tip uses a YesNoWindow instead of TipMenu. Buttons stay disabled until it
				// closes, and the flag is cleared at once so the window is created only once.
				DisableButtons();
				
				YesNoWindow.instance.Create(delegate(int obj) {ActivateButtons();
					Prefs.SetInt("tutorialBuyTurretShow", 1);}, tutorialTurretBuy);
				YesNoWindow.instance.NoText	= Localization.GetCommonString("ok");
				
				showTutorialBuyTurret	= false;
			}
			else if(showTutorialBuyUpgrade && state == State.OutGame && !TipMenu.instance.IsOpen)
			{
				// The Prefs key is read again because it can have been set after Create queued the
				// tip. When already set, the flag is simply dropped.
				if(Prefs.GetInt("tutorialBuyUpgradeShow") == 0)
				{				
					TipMenu.instance.Create(TextureSelector.IsWideScreen ? 4 : 3, new Vector2(Screen.width * 0.5f, Screen.height * 0.3f), tutorialUpgradeBuy);
					TipMenu.instance.CreateArrowFromTo(new Vector2(upgradeButton.ScreenPosition.x, upgradeButton.ScreenPosition.y + TipMenu.SizeArrow.y), new Vector2(upgradeButton.ScreenPosition.x, upgradeButton.ScreenPosition.y + TipMenu.SizeArrow.y * 0.5f), 0.5f);					
					TipMenu.instance.onClose	= delegate()
					{
						showTutorialBuyUpgrade	= false;
						Prefs.SetInt("tutorialBuyUpgradeShow", 1);
					};
				}
				else
					showTutorialBuyUpgrade	= false;
			}
			else if(showEnergyLife && !TipMenu.instance.IsOpen)
			{
				if(Prefs.GetInt("tutorialEnergyLifeRestoreShow") == 0)
				{
					TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, new Vector2(Screen.width * 0.5f, Screen.height * 0.75f), tutorialEnergyLifeRestore);
					TipMenu.instance.onClose	= delegate()
					{
						showEnergyLife	= false;
						Prefs.SetInt("tutorialEnergyLifeRestoreShow", 1);
					};
					// The arrow target was fixed in Create: repair when life was short, otherwise
					// refuel. Each arrow slides from two arrow widths away to one.
					if(tutorialArrowShowLife)
						TipMenu.instance.CreateArrowFromTo(new Vector2(repairButton.GetCurrentRect.x + TipMenu.SizeArrow.x * 2, repairButton.GetCurrentRect.y), new Vector2(repairButton.GetCurrentRect.x + TipMenu.SizeArrow.x, repairButton.GetCurrentRect.y), 0.5f);
					else
						TipMenu.instance.CreateArrowFromTo(new Vector2(refuelButton.GetCurrentRect.x - TipMenu.SizeArrow.x * 2, refuelButton.GetCurrentRect.y), new Vector2(refuelButton.GetCurrentRect.x - TipMenu.SizeArrow.x, refuelButton.GetCurrentRect.y), 0.5f);
				}
				else
					showEnergyLife	= false;
			}
			else if(showTeslars && !TipMenu.instance.IsOpen)
			{
				if(Prefs.GetInt("tutorialTeslarsShow") == 0)
				{
					// Points the arrow at the money panel built by MoneyInfo.instance.Create.
					TipMenu.instance.Create(TextureSelector.IsWideScreen ? 5 : 3, tutorialTeslars);
					TipMenu.instance.CreateArrowFromTo(new Vector2(MoneyInfo.instance.Position.x, MoneyInfo.instance.Position.y + TipMenu.SizeArrow.y * 2), new Vector2(MoneyInfo.instance.Position.x, MoneyInfo.instance.Position.y + TipMenu.SizeArrow.y), 0.5f);
					TipMenu.instance.onClose	= delegate()
					{
						showTeslars	= false;
						Prefs.SetInt("tutorialTeslarsShow", 1);
					};
				}
				else
					showTeslars	= false;
			}
			else if(tutorialSkinCheck && state == State.OutGame && !TipMenu.instance.IsOpen)
			{
				if(Prefs.GetInt("tutorialGoToSkin") == 0)
				{
					// Only reachable out of game, where skinButton exists.
					TipMenu.instance.Create(TextureSelector.IsWideScreen ? 5 : 2, new Vector2(Screen.width * 0.5f, Screen.height * 0.625f), tutorialGoToSkin);
					TipMenu.instance.CreateArrowFromTo(new Vector2(skinButton.GetCurrentRect.x - TipMenu.SizeArrow.x * 2, skinButton.GetCurrentRect.y), new Vector2(skinButton.GetCurrentRect.x - TipMenu.SizeArrow.x, skinButton.GetCurrentRect.y), 0.5f);
					TipMenu.instance.onClose	= delegate()
					{
						tutorialSkinCheck	= false;
						Prefs.SetInt("tutorialGoToSkin", 1);
					};
				}
				else
					tutorialSkinCheck	= false;
			}
		}
	}
	
	/// <summary>
	/// Only turns buttons on, never off, and only for things still below max. Repair buttons for
	/// empty slots stay disabled.
	/// </summary>
	public void CheckRestoreButtons()
	{
		if(TeslaScript.instance.life < TeslaScript.instance.lifeMax)
		{
			repairButton.Enabled	= true;
		}
		if(TeslaScript.instance.energy < TeslaScript.instance.maxEnergy)
		{
			refuelButton.Enabled	= true;
		}
		for(int i = 0; i < TurretsLogic.instance.slots.Length; i++)
		{
			if(TurretsLogic.instance.slots[i].cannonScript != null)
	        {
	            if(TurretsLogic.instance.slots[i].cannonScript.life < TurretsLogic.instance.slots[i].cannonScript.lifeMax)
	                turretRepairButton[i].Enabled	= true;
			}
		}
	}
	/// <summary>
	/// Ignored while a YesNoWindow is open. Otherwise it disables the menu and opens the cost popup
	/// with the tesla life object, ActivateButtons and DestroyElements as callbacks; declining
	/// re-enables restore buttons through CheckRestoreButtons.
	/// </summary>
	private	void	TeslaRepair(int idx)
	{
		if(!YesNoWindow.instance.IsOpen)
		{
			DisableButtons();
			
			PopoutTeslarScoreTW.instanse.Create(ActivateButtons, DestroyElements, teslaLife, true);
			YesNoWindow.instance.No	+= delegate(int obj) {
				CheckRestoreButtons();
			};			
		}
	}
	/// <summary>
	/// Same flow as TeslaRepair, with the energy cost object.
	/// </summary>
	private	void	TeslaRefuel(int idx)
	{
		if(!YesNoWindow.instance.IsOpen)
		{
			DisableButtons();
			
			PopoutTeslarScoreTW.instanse.Create(ActivateButtons, DestroyElements, teslaEnergy, true);
			YesNoWindow.instance.No	+= delegate(int obj) {
				CheckRestoreButtons();
			};
		}
	}
	/// <summary>
	/// Disabled first so a second tap during the 0.5 s fade cannot start another transition.
	/// </summary>
	private	void	TeslaUpgrade(int idx)
	{
		upgradeButton.Enabled = false;
		
		BlackScreen.SwitchScreens(0.5f, delegate()
		{			
			DestroyElements();
			UpgradeMenuTW.instanse.Create();
		}, 0.5f);
	}
	/// <summary>
	/// Out of game, it returns to level select and shows dust. In game, it restores the level's UI
	/// and reopens the specials menu.
	/// </summary>
	private	void	Back(int idx)
	{
		backButton.Enabled	= false;
		if(state == State.OutGame)
		{
			BlackScreen.SwitchScreens(0.5f, delegate()
			{			
				DestroyElements();
				LevelSelectTW.instanse.Create();
				DustControl.Show();
			}, 0.5f);
		}
		else
		{
			BlackScreen.SwitchScreens(0.5f, delegate()
			{			
				DestroyElements();				
				LevelUIController.instanse.SetVisible(true);
				SpecialsMenu3d.instanse.Create();
			}, 0.5f);
		}
	}
	/// <summary>
	/// CheckTime runs before reading InternetConnection so the check uses fresh status. Without a
	/// connection a one-button message appears, and buttons come back when it closes.
	/// </summary>
	private	void	Shop(int idx)
	{
		GUIMain.instance.CheckTime();
		
		if(GUIMain.instance.InternetConnection)
		{		
			shopButton.Enabled	= false;
			DisableButtons();
			BlackScreen.SwitchScreens(0.5f, delegate()
			{
				DestroyElements();
				TeslaShopTW.instanse.Create();
			}, 0.5f);
		}
		else
		{
			DisableButtons();
			YesNoWindow.instance.Create(delegate (int obj)
			{
				ActivateButtons();
			}, Localization.GetString("PopoutMenu", "noInternetConnection"));
		}		
	}
	/// <summary>
	/// Switches to the missions menu at once, with no fade.
	/// </summary>
	private	void	Next(int idx)
	{
		DestroyElements();
		MissionsMenuTW.instanse.Create();
	}
	
	/// <summary>
	/// Plays the start clip for its full length, fades all music over 1 s and loads the level. No
	/// method here calls it.
	/// </summary>
	public	void	StartGame()
	{
		SoundTW.CreateSound(startClip, false, startClip.length);
		
		MusicTW.StopAllMusic(1);
		Level.instance.Load();
	}
	
	/// <summary>
	/// Hands the turret upgrade menu the TurretsLogic slot at the pressed index, after this menu is
	/// destroyed inside the fade.
	/// </summary>
	private	void	TurretUpgrade(int idx)
	{
		DisableButtons();
		
		BlackScreen.SwitchScreens(0.5f, delegate()
		{			
			DestroyElements();
			TurretUpgradeMenuTW.instance.Create(TurretsLogic.instance.slots[idx]);
		}, 0.5f);
	}

	private	void	TurretRepair(int idx)
	{
		if(!YesNoWindow.instance.IsOpen)
		{
			DisableButtons();
			
			PopoutTeslarScoreTW.instanse.Create(ActivateButtons, DestroyElements, turretLife[idx], true);
			YesNoWindow.instance.No	+= delegate(int obj) {
				CheckRestoreButtons();
			};			
		}
	}
	
	/// <summary>
	/// After confirmation, the slot goes back to the empty-slot layout: owned-turret controls are
	/// hidden, the set button is re-enabled and the bar is removed and nulled. Either answer
	/// re-enables the buttons.
	/// </summary>
	private	void	TurretSell(int idx)
	{
		DisableButtons();
		
		YesNoWindow.instance.Create(delegate(int obj)
		{
			TurretsLogic.instance.slots[idx].Sell();
			
			turretUpgrade[idx].Enabled	= false;
			turretUpgrade[idx].Visible	= false;
			turretRepairButton[idx].Enabled		= false;
			turretRepairButton[idx].Visible		= false;

			turretView[idx].Visible		= false;
			turretSetButton[idx].Enabled	= true;
			turretSetButton[idx].Visible	= true;
			
			turretLifeBar[idx].Remove();
			turretLifeBar[idx]	= null;
			
			ActivateButtons();
		}, 
		delegate(int obj)
		{
			ActivateButtons();
		}, "Sell Turret ?");
		
	}
	
	/// <summary>
	/// Disables only the pressed slot's buy button, then opens the turret menu for that slot index
	/// after the fade.
	/// </summary>
	private	void	TurretBuy(int idx)
	{
		turretSetButton[idx].Enabled	= false;
		
		BlackScreen.SwitchScreens(0.5f, delegate()
		{			
			DestroyElements();
			TurretMenuTW.instanse.Create(idx);
		}, 0.5f);
	}
	
	/// <summary>
	/// Refreshes bars from live values. Turret bars are read only while visible, which skips empty
	/// slots, whose bars Create hid.
	/// </summary>
	public	void	UpdateValues()
	{
		if(create)
		{
			teslaLifeBar.SetValues(TeslaScript.instance.life, TeslaScript.instance.lifeMax);
			teslaEnergyBar.SetValues(TeslaScript.instance.energy, TeslaScript.instance.maxEnergy);
			
			for(int i = 0; i < turretRomb.Length; i++)
				if(turretLifeBar[i].visible)
					turretLifeBar[i].SetValues(TurretsLogic.instance.slots[i].cannonScript.life, TurretsLogic.instance.slots[i].cannonScript.lifeMax);
		}
	}
	
	/// <summary>
	/// Reads every price from the settings section named by the caller, normally SettingsName.
	/// Missing values are whatever XMLTest returns.
	/// </summary>
	public	void	setSettings(string name)
	{
		teslaLifeRepairCostScore	= XMLTest.GetFloat(name, "TeslaLifeRepairCostScore");
		teslaLifeRepairCostTeslars	= XMLTest.GetFloat(name, "TeslaLifeRepairCostTeslars");
		teslaEnergyRefuelCostScore	= XMLTest.GetFloat(name, "TeslaEnergyRefuelCostScore");
		teslaEnergyRefuelCostTeslars	= XMLTest.GetFloat(name, "TeslaEnergyRefuelCostTeslars");
		turretRepairCostScore	= XMLTest.GetFloat(name, "TurretRepairCostScore");
		turretRepairCostTeslars	= XMLTest.GetFloat(name, "TurretRepairCostTeslars");
		
		teslaLifeRepairCostScoreInGame	= XMLTest.GetFloat(name, "TeslaLifeRepairCostScoreInGame");
		teslaLifeRepairCostTeslarsInGame	= XMLTest.GetFloat(name, "TeslaLifeRepairCostTeslarsInGame");
		teslaEnergyRefuelCostScoreInGame	= XMLTest.GetFloat(name, "TeslaEnergyRefuelCostScoreInGame");
		teslaEnergyRefuelCostTeslarsInGame	= XMLTest.GetFloat(name, "TeslaEnergyRefuelCostTeslarsInGame");
		turretRepairCostScoreInGame	= XMLTest.GetFloat(name, "TurretRepairCostScoreInGame");
		turretRepairCostTeslarsInGame	= XMLTest.GetFloat(name, "TurretRepairCostTeslarsInGame");
		
		turretBuyLevelAccess	= XMLTest.GetInt(name, "TurretBuyLevelAllow");
	}
	
	/// <summary>
	/// Section name under which setSettings finds this menu's values.
	/// </summary>
	public string SettingsName
	{
		get {return "transition";}
	}

	/// <summary>
	/// Out of game, every button is disabled. In game, only the ones built in that state are
	/// touched, since upgrade, next and skin do not exist then.
	/// </summary>
	private void DisableButtons()
	{
		if(state == State.OutGame)
		{
			upgradeButton.Enabled	= refuelButton.Enabled = repairButton.Enabled = nextButton.Enabled = shopButton.Enabled	= backButton.Enabled	= skinButton.Enabled	= false;
			
			if(showTurrets)
				for(int i = 0; i < turretRepairButton.Length; i++)
				{
					turretUpgrade[i].Enabled	= turretSetButton[i].Enabled = turretRepairButton[i].Enabled	= false;
				}
		}
		else
		{
			backButton.Enabled	= false;
			
			refuelButton.Enabled = repairButton.Enabled	= shopButton.Enabled = false;
			
			if(showTurrets)
				for(int i = 0; i < turretRepairButton.Length; i++)
				{
					turretRepairButton[i].Enabled	= false;
				}			
		}
	}
	
	/// <summary>
	/// Compares the saved playerScore against each active, then each passive, upgrade price and
	/// stops at the first affordable one. With score 500 and prices 800 then 450 it returns true on
	/// the second. Empty lists return false.
	/// </summary>
	private bool EnoughMoneyToBuyUpgrade()
	{
		float	money	= Prefs.GetFloat("playerScore");
		
		for(int i = 0; i < UpgradeMenuTW.instanse.activeGrades.Length; i++)
		{
			if(UpgradeMenuTW.instanse.activeGrades[i].ScorePrice <= money)
				return true;
		}
		
		for(int i = 0; i < UpgradeMenuTW.instanse.passiveGrades.Length; i++)
		{
			if(UpgradeMenuTW.instanse.passiveGrades[i].ScorePrice <= money)
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Public pulse-and-settle for a button. It is disabled, swells immediately, then after
	/// buttonRepairsScaleTime shrinks to zero and hides when buy is true, or returns to size and
	/// re-enables otherwise. It does nothing when the menu is not built.
	/// </summary>
	public	void	ButtonCheck(UIButtonPressAble butScale, bool buy)
	{
		if(create)
		{
			float	width	= butScale.Width;
			float	height	= butScale.Height;
			
			butScale.Enabled	= false;
			UIAnimation.SizeFromTo(butScale, 
			new Vector2(width * buttonRepairsScale, height * buttonRepairsScale), 
			buy ? Vector2.zero : new Vector2(width, height), 
			buttonRepairsScaleTime, buttonRepairsScaleTime, 
			UIAnimation.GUIType.Normal,
			delegate()
			{
			}, 
			delegate()
			{
				// Runs when the shrink ends, so the button stays unclickable for the whole
				// animation.
				if(buy)
					butScale.Enabled = butScale.Visible = false;
				else
					butScale.Enabled	= true;
			});
			
			UIAnimation.SizeFromTo(butScale, 
			new Vector2(width, height),
			new Vector2(width * buttonRepairsScale, height * buttonRepairsScale), 
			buttonRepairsScaleTime, 0);
		}
	}
	
	/// <summary>
	/// Restores buttons by slot occupancy: empty slots get only the buy button and owned slots get
	/// upgrade and repair. Tesla repair and refuel are not touched here; CheckRestoreButtons
	/// handles them.
	/// </summary>
	private	void	ActivateButtons()
	{
		if(state == State.OutGame)
		{
			upgradeButton.Enabled	= nextButton.Enabled = shopButton.Enabled	= backButton.Enabled	
				= skinButton.Enabled	= true;
			
			if(showTurrets)
			for(int i = 0; i < TurretsLogic.instance.slots.Length; i++)
			{			
				if(TurretsLogic.instance.slots[i].cannonScript == null)
				{
					turretUpgrade[i].Enabled	= turretRepairButton[i].Enabled = false;
					turretSetButton[i].Enabled	= true;
				}
				else
				{
					turretUpgrade[i].Enabled	= turretRepairButton[i].Enabled = true;
					turretSetButton[i].Enabled	= false;
				}
			}
		}
		else
		{
			backButton.Enabled	= shopButton.Enabled	= true;
			
			if(showTurrets)
			for(int i = 0; i < TurretsLogic.instance.slots.Length; i++)
			{			
				if(TurretsLogic.instance.slots[i].cannonScript == null)
				{
					turretRepairButton[i].Enabled = false;
				}
				else
				{	
					turretRepairButton[i].Enabled	= true;
				}
			}
		}
	}
	
	//Resource Loading
	public void LoadResources()
	{
		// Guarded so repeated Create calls do not reload. Every path is built from the current
		// TextureSelector.TextureFolder.
		if(!isResourceLoaded)
		{
			backgroundTex	= Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			
			teslaTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/tesla") as Texture2D;
			teslaRombTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/teslaBG") as Texture2D;
			turretRombTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretBG") as Texture2D;
			buttonBackTex	= new Texture2D[2];
			buttonBackTex[0]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			buttonBackTex[1]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
			upgradeTeslaTex	= new Texture2D[2];
			upgradeTeslaTex[0]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/teslaUpgradeBut") as Texture2D;
			upgradeTeslaTex[1]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/teslaUpgradeButPressed") as Texture2D;
			upgradeTurretTex	= new Texture2D[2];
			upgradeTurretTex[0]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretUpgradeBut") as Texture2D;
			upgradeTurretTex[1]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretUpgradeButPressed") as Texture2D;
			setTurretTex	= new Texture2D[2];
			setTurretTex[0]		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretSetBut") as Texture2D;
			setTurretTex[1]		 = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretSetButPressed") as Texture2D;
			planesTex		= new Texture2D[2];
			planesTex[0]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/plane1") as Texture2D;
			planesTex[1]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/plane2") as Texture2D;
			// The six view pictures are stored at fixed positions matching the cannon index used
			// in Create, so the order of these lines does not matter but the indices do.
			turretViewTex		= new Texture2D[6];
			turretViewTex[1]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretFreeze") as Texture2D;
			turretViewTex[2]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretFlame") as Texture2D;
			turretViewTex[4]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretLaser") as Texture2D;
			turretViewTex[5]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretImpulse") as Texture2D;
            turretViewTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretGun") as Texture2D;
			turretViewTex[3]	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretRocket") as Texture2D;
			
			lifeIconTex			= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/lifeIcon") as Texture2D;
			energyIconTex		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/energyIcon") as Texture2D;

			lifeBarTex		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/lifeBar") as Texture2D;
			energyBarTex		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/energyBar") as Texture2D;
			backBarTex		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/backBar") as Texture2D;
			
			topTex		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;

			energyRedTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/energy_Red") as Texture2D;
			turretBuyTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/punktir") as Texture2D;
			
			geksTex			= new Texture2D[2];
			geksTex[0]		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/geks") as Texture2D;
			geksTex[1]		= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/geksPressed") as Texture2D;
			
			skinAniTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/skin") as Texture2D;
			repairAniTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/repair") as Texture2D;
			refuelAniTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/refuel") as Texture2D;
			turretSelectAniTex	= Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/turretSelect") as Texture2D;
			
			isResourceLoaded	= true;
		}
	}
	/// <summary>
	/// References are cleared and the flag reset so the next LoadResources loads everything again,
	/// not just the released assets.
	/// </summary>
	public void UnLoadResources()
	{
		if(isResourceLoaded)
		{
			Resources.UnloadAsset(backgroundTex);
			Resources.UnloadAsset(teslaRombTex);
			Resources.UnloadAsset(turretRombTex);
			Resources.UnloadAsset(buttonBackTex[0]);
			Resources.UnloadAsset(buttonBackTex[1]);
			Resources.UnloadAsset(upgradeTeslaTex[0]);
			Resources.UnloadAsset(upgradeTeslaTex[1]);
			Resources.UnloadAsset(upgradeTurretTex[0]);
			Resources.UnloadAsset(upgradeTurretTex[1]);
			Resources.UnloadAsset(setTurretTex[0]);
			Resources.UnloadAsset(setTurretTex[1]);
			Resources.UnloadAsset(planesTex[0]);
			Resources.UnloadAsset(planesTex[1]);
			Resources.UnloadAsset(lifeIconTex);
			Resources.UnloadAsset(energyIconTex);
			Resources.UnloadAsset(lifeBarTex);
			Resources.UnloadAsset(energyBarTex);
			Resources.UnloadAsset(backBarTex);
			Resources.UnloadAsset(topTex);
			Resources.UnloadAsset(geksTex[0]);
			Resources.UnloadAsset(geksTex[1]);
			
			for(int i = 0; i < turretViewTex.Length; i++)
			{
				Resources.UnloadAsset(turretViewTex[i]);
			}
			
			topTex	= null;
			backgroundTex = teslaRombTex = lifeBarTex = energyBarTex = lifeIconTex = energyIconTex = backBarTex	= turretRombTex = null;
			turretViewTex	= null;
			geksTex = buttonBackTex = upgradeTeslaTex = upgradeTurretTex = setTurretTex = planesTex = null;
			
			UnityEngine.Debug.Log("Unload Tranistions");					

			isResourceLoaded	= false;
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
	/// Chosen through Create(State) and held in state for every later branch.
	/// </summary>
	public enum State
	{
		InGame,
		OutGame,
	}
	
	//Localize
	public	void	DoLocalize()
	{
		if(!isLocalized || curLanguage != Localization.GetLanguage)
			{
			shop	= Localization.GetString("TransitionMenu", "shop");
			firstTurret = Localization.GetString("TransitionMenu", "firstTurret");
			secondTurret = Localization.GetString("TransitionMenu", "secondTurret");
			fullString = Localization.GetString("TransitionMenu", "full");
			lifeString = Localization.GetString("TransitionMenu", "life");
			energyString = Localization.GetString("TransitionMenu", "energy");
			forString = Localization.GetString("TransitionMenu", "for");
			scoreString = Localization.GetString("TransitionMenu", "score");
			repairTeslaString = Localization.GetString("TransitionMenu", "repairTesla");
			repairTurretString = Localization.GetString("TransitionMenu", "repairTurret");
			refuelString	= Localization.GetString("TransitionMenu", "refuelTesla");
			
			tutorialTurretBuy	= Localization.GetString("TransitionMenu", "tutorialTurretBuy");
			tutorialUpgradeBuy	= Localization.GetString("TransitionMenu", "tutorialUpgradeBuy");
			tutorialTeslars	= Localization.GetString("TransitionMenu", "tutorialTeslars");
			tutorialEnergyLifeRestore	= Localization.GetString("TransitionMenu", "tutorialEnergyLifeRestore");
			tutorialGoToSkin	= Localization.GetString("TransitionMenu", "tutorialSkin");
			
			
			back	= Localization.GetCommonString("back");
			teslarString = Localization.GetCommonString("teslars");
			upgradeString	= Localization.GetCommonString("upgrade");
			next	= Localization.GetCommonString("next");
			levelString	= Localization.GetCommonString("level");
			
			// The language is stored last, after all strings for it are loaded.
			curLanguage = Localization.GetLanguage;
				isLocalized	= true;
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
	/// Returns the language the strings were last loaded for; Create uses it to place turret
	/// labels.
	/// </summary>
	public Localization.Languages CurrentLanguage
	{
		get
		{
			return curLanguage;
		}
	}
	
}
