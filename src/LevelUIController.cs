/*
 * Runs the in-level HUD strip. Create loads the textures, caches localized strings and lays
 * everything out from the background plane: the pause button, a row of hot-special buttons that
 * grows leftwards from it, the skull kill counter and the life and energy bars. Each hot-special
 * slot stacks a button, a cooldown overlay, an icon and a highlight, all read from
 * SpecialsLogic.instance.hotsSpecials by slot index. While created, visible, not disabled and with
 * the specials menu closed, Update polls UpdateCoolDowns every frame to switch slots between
 * cooling down and ready. DestroyElements removes the planes and unloads the textures, and a later
 * Create loads them again.
 */
using UnityEngine;

public class LevelUIController : MenuParentNew, ITextureLoadable, ILocalized
{
	const bool SHOW_MISSIONS_SKULL = false;
	/// <summary>
	/// Language the cached strings were read in; DoLocalize compares it with
	/// Localization.GetLanguage to know when to read them again.
	/// </summary>
	Localization.Languages curLanguage = Localization.Languages.None;
	/// <summary>
	/// Set in Awake; the static DisableHeight reads the HUD through it.
	/// </summary>
	static public LevelUIController instanse;
	public BossHpBar bossHpBar;

	/// <summary>
	/// True from the end of Create until DestroyElements.
	/// </summary>
	public bool Show
	{
		get{ return create;}
 	}
	
	private Texture2D backgroundTex;
	private Texture2D lifeIconTex;
	private Texture2D energyIconTex;
	private Texture2D lifeTex;
	private Texture2D energyTex;
	private Texture2D lifeEnergyBackgroundTex;
	private Texture2D skullBackTex;
	private Texture2D skullTex;
	/// <summary>
	/// Index 0 is the left cap, 1 the stretched middle and 2 the right cap of the skull progress
	/// line.
	/// </summary>
	private Texture2D[] skullLineTex;	
	/// <summary>
	/// Index 0 is the normal pause image and 1 the second image handed to the button.
	/// </summary>
	private Texture2D[] pauseButtonTex;	
	/// <summary>
	/// Five images used only by slot 0: 0 idle, 1 cooldown overlay, 2 pressed, 3 ready, 4
	/// highlight.
	/// </summary>
	private Texture2D[] specialIconBackgroundLeftTex;
	/// <summary>
	/// The same five roles as the left set, used by slots 1 and up.
	/// </summary>
	private Texture2D[] specialIconBackgroundOtherTex;
	/// <summary>
	/// Rows follow the order of SpecialsLogic.instance.specials and are indexed by a hot special's
	/// Index. Column 0 is the not-ready icon, 1 the ready icon and 2 the one shown by the button's
	/// first callback.
	/// </summary>
	private Texture2D[,] specialIconsTex;
	
	private GUIPlaneController background;
	private GUIPlaneController skullLineLeft;
	private GUIPlaneController skullLineRight;
	private GUIPlaneController skullLineMid;
	private BarController lifeController;
	private BarController energyController;
	private Rect skullRect;
	private Rect pauseRect;
	
	public UIButtonPressAble[] specialButtons;
	private GUIPlaneController[] specialIcons;
	private GUIPlaneController[] specialCooldowns;
	private GUIPlaneController[] specialHighlights;
	
	public UIButtonPressAble skullBack;
	public UIButtonPressAble pauseButton;
	
	/// <summary>
	/// Screen rect of hot-special slot 0, or an empty Rect before Create has built the buttons.
	/// </summary>
	public Rect HotSpecialOneRect
	{
		get{return create ? specialButtons[0].GetCurrentRect : new Rect();}
	}
	
	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
	}

	/// <summary>
	/// Height of the HUD strip once created, otherwise 0.
	/// </summary>
	public static float DisableHeight
	{
		get
		{
			return instanse.create ? instanse.background.Height : 0f;
		}
	}
	
	/// <summary>
	/// Each is 2 on wide screens and 1 otherwise, and multiplies every size computed from texture
	/// pixels.
	/// </summary>
	float multiKoef = 1f, skullKoef = 1f, hotsKoef = 1f;

	private void Awake()
	{
		instanse = this;
	}
	
	/// <summary>
	/// Does nothing while create is set. LoadResources must come first because every size below is
	/// read from texture width and height, and DoLocalize must come first because the pause, life
	/// and energy labels use the cached strings.
	/// </summary>
	public override void Create ()
	{
		if(!create)
		{
			LoadResources();
			DoLocalize();

			multiKoef = TextureSelector.IsWideScreen ? 2f : 1f;
			skullKoef = TextureSelector.IsWideScreen ? 2 : 1;
			hotsKoef = TextureSelector.IsWideScreen ? 2 : 1;

			// Rects here are center-based: x is half the screen width for a plane as wide as the
			// screen. Example: a 64 px high texture with a Y scale of 1 on a wide screen gives a
			// height of 128 and a center y of 57.6.
			background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, backgroundTex.height * TextureSelector.ScaleTextureSize.y * 0.45f * multiKoef, Screen.width, backgroundTex.height * TextureSelector.ScaleTextureSize.y * multiKoef), backgroundTex);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;

			// Hands the strip height to the touch manager so it knows how tall the HUD area is.
			TouchManager.instanse.DisableTouchHeight = background.Height;
			
			// The center x is the background width minus a 2% margin minus half the button width.
			// Example: width 1000 and button width 40 give 1000 - (20 + 20) = 960. The center y
			// sits at 0.4 of the background height.
			pauseButton = UIButtonPressAble.Create(new Rect(background.Width - (background.Width * 0.02f + pauseButtonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * 0.5f * multiKoef), background.Height * 0.4f, pauseButtonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * multiKoef, pauseButtonTex[0].height * TextureSelector.ScaleTextureSize.y * multiKoef), pauseButtonTex[0], Pause, pauseButtonTex[1]);
			pauseButton.Transform3D.parent = transform;
			pauseButton.Z = background.Z - 1;
			// Doubles the clickable area around the small pause image.
			pauseButton.areaClick.ScaleArea = 2f;
			
			// Label strip under the pause button; its x and width are copied from the button, and
			// the text is anchored lower-center inside it.
			pauseRect = new Rect(pauseButton.GetCurrentRect.x, background.GetCurrentRect.y + background.Height * 0.4f, pauseButton.GetCurrentRect.width, background.GetCurrentRect.y + background.GetCurrentRect.height * 0.5f - (pauseButton.GetCurrentRect.y + pauseButton.GetCurrentRect.height * 0.5f));
			pauseText = Text3D.CreateText(pauseRect, pauseString, LocalFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? (int)(CurrentDeviceScreenFontSize * 1.4f) : CurrentDeviceScreenFontSize);
			pauseText.Transform3D.parent = background.Transform3D;
			pauseText.Anchor = TextAnchor.LowerCenter;
			
			// One button per hot-special slot. The four arrays are parallel and indexed by slot
			// number.
			specialButtons = new UIButtonPressAble[SpecialsLogic.instance.hotsSpecials.Length];
			specialIcons = new GUIPlaneController[specialButtons.Length];
			specialCooldowns = new GUIPlaneController[specialButtons.Length];
			specialHighlights = new GUIPlaneController[specialButtons.Length];
			
			float bigSpWidth = specialIconBackgroundLeftTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef;
			float bigSpHeight = specialIconBackgroundLeftTex[0].height * TextureSelector.ScaleTextureSize.y * hotsKoef;
			float spWidth = specialIconBackgroundOtherTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef;
			float spHeight = specialIconBackgroundOtherTex[0].height * TextureSelector.ScaleTextureSize.y * hotsKoef;
			// Start x of the row, reached by stepping left from the pause button's left edge past
			// the big slot and the smaller ones. Example: 4 slots give numPow = 2.5, so totalPix =
			// pauseLeft - bigSpWidth * 1.45 * ss - 2.5 * spWidth.
			float numPow = specialButtons.Length - 1.5f;
			float ss = TextureSelector.IsWideScreen ? 0.95f : 1f;
			float totalPix = pauseButton.GetCurrentRect.x - pauseButton.GetCurrentRect.width * 0.5f - bigSpWidth * 1.45f * ss - numPow * spWidth;

			for(int i = 0; i < specialButtons.Length; i ++)
			{
 				// Slot 0 is centered at totalPix + bigSpWidth / 2. Slot i ≥ 1 sits at totalPix +
 				// bigSpWidth * 1.45 * ss + spWidth * 0.9 * ss * (i - 1), so the smaller slots
 				// overlap a little.
 				specialButtons[i] = UIButtonPressAble.Create(new Rect(totalPix + (i == 0 ? bigSpWidth * 0.5f : bigSpWidth * 1.45f * ss + spWidth * 0.9f * ss * (i - 1)), background.ScreenPosition.y, i == 0 ? bigSpWidth : spWidth, i == 0 ? bigSpHeight : spHeight), i == 0 ? specialIconBackgroundLeftTex[0] : specialIconBackgroundOtherTex[0],
				                                             HotSpecialClick, i == 0 ? specialIconBackgroundLeftTex[2] : specialIconBackgroundOtherTex[2], 
				                                             (obj) => 
				{
					// First callback: a chosen slot shows icon variant 2.
					if(SpecialsLogic.instance.hotsSpecials[obj].Chosen) specialIcons[obj].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[obj].Index, 2];
				}, (obj) => 
				{ 
					// Second callback: a chosen slot goes back to variant 1 if its special is
					// fully charged (percentage exactly 1), otherwise to variant 0.
					if(SpecialsLogic.instance.hotsSpecials[obj].Chosen) specialIcons[obj].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[obj].Index, SpecialsLogic.instance.hotsSpecials[obj].SpecialItem.percentage == 1f? 1 : 0];
				});
				specialButtons[i].Transform3D.parent = transform;
				specialButtons[i].Z = background.Z - 10;
				// The slot number set here is the idx and obj that HotSpecialClick and both
				// callbacks use to index hotsSpecials and the parallel arrays.
				specialButtons[i].Index = i;
				specialButtons[i].NeedTouchIn = true;
								
				// Highlight is 1.4 times the button's size and starts hidden; UpdateCoolDowns
				// shows it when the slot becomes ready.
				specialHighlights[i] = GUIPlaneController.Create(new Rect(specialButtons[i].GetCurrentRect.x, specialButtons[i].GetCurrentRect.y, specialButtons[i].GetCurrentRect.width * 1.4f, specialButtons[i].GetCurrentRect.height * 1.4f), i == 0 ? specialIconBackgroundLeftTex[4] : specialIconBackgroundOtherTex[4]);
				specialHighlights[i].Transform3D.parent = transform;
				specialHighlights[i].Z = specialButtons[i].Z - 5;
				specialHighlights[i].Visible = false;
				specialHighlights[i].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
				
				// Cooldown overlay starts with the button's rect; its height and tiling are later
				// scaled by the charge fraction.
				specialCooldowns[i] = GUIPlaneController.Create(specialButtons[i].GetCurrentRect, i == 0 ? specialIconBackgroundLeftTex[1] : specialIconBackgroundOtherTex[1]);
				specialCooldowns[i].Transform3D.parent = transform;
				specialCooldowns[i].Z = specialButtons[i].Z - 1;
				
				
				// Null for an unchosen slot, which makes the icon zero-sized and hidden below.
				Texture2D tt = SpecialsLogic.instance.hotsSpecials[i].Chosen ? specialIconsTex[SpecialsLogic.instance.hotsSpecials[i].Index, 0] : null;
								
				// Slot 0's icon is centered on its button; the others are moved right by 5% of the
				// button width.
				specialIcons[i] = GUIPlaneController.Create(new Rect(i == 0 ? specialButtons[i].GetCurrentRect.x : specialButtons[i].GetCurrentRect.x + specialButtons[i].GetCurrentRect.width * 0.05f, specialButtons[i].ScreenPosition.y,
	                                                                    tt != null ? tt.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef : 0f,
	                                                                    tt != null ? tt.height * TextureSelector.ScaleTextureSize.y * hotsKoef : 0f), tt);
				
				specialIcons[i].Transform3D.parent = transform;
				// Z offsets from the button: cooldown -1, icon -2, highlight -5. These keep the
				// layers in a fixed order over the button.
				specialIcons[i].Z = specialCooldowns[i].Z - 1;
				if(!SpecialsLogic.instance.hotsSpecials[i].Chosen)specialIcons[i].Visible = false;
  			}
			// Screens narrower than 1000 px get a plain skull with the count beside it and no
			// progress line, so createBar is false. Wider screens get the skull background plus a
			// three-piece line, and createBar is true.
			if(Screen.width < 1000)
			{
				createBar = false;

				skullBack = UIButtonPressAble.Create(new Rect(specialButtons[0].GetCurrentRect.x - specialButtons[0].GetCurrentRect.width * 0.75f - skullTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * 0.5f * skullKoef, background.ScreenPosition.y, skullTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * skullKoef, skullTex.height * TextureSelector.ScaleTextureSize.y * skullKoef), skullTex, Skull, skullTex);
				skullBack.Transform3D.parent = transform;
				skullBack.Z = background.Z - 1;
				// The skull button starts disabled, and ActivateButtons keeps it that way.
				skullBack.Enabled = false;
				
				// The text rect is ten skull widths wide so the count has room beside the icon.
				skullRect = new Rect(skullBack.GetCurrentRect.x, skullBack.GetCurrentRect.y + skullBack.Height * 0.3f, skullBack.GetCurrentRect.width * 10f, skullBack.Height * 0.4f);
				skullText = Text3D.CreateText(skullRect, point.ToString(), LocalFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? (int)(CurrentDeviceScreenFontSize * 1.4f) : CurrentDeviceScreenFontSize);
				skullText.Transform3D.parent = background.Transform3D;
			}
			else
			{
				skullBack = UIButtonPressAble.Create(new Rect(specialButtons[0].GetCurrentRect.x - specialButtons[0].GetCurrentRect.width * 0.45f - skullBackTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * 0.5f * skullKoef, background.ScreenPosition.y, skullBackTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * skullKoef, skullBackTex.height * TextureSelector.ScaleTextureSize.y * skullKoef), skullBackTex, Skull, skullBackTex);
				skullBack.Transform3D.parent = transform;
				skullBack.Z = background.Z - 1;
				skullBack.Enabled = false;

				skullLineLeft = GUIPlaneController.Create(new Rect(skullBack.GetCurrentRect.x - skullBack.GetCurrentRect.width * 0.5f + skullLineTex[0].width * TextureSelector.ScaleTextureSize.x * 0.5f * TextureSelector.WidthPercent * skullKoef, skullBack.ScreenPosition.y + skullBack.Height * 0.5f - skullLineTex[0].height * TextureSelector.ScaleTextureSize.y * 0.5f * skullKoef, skullLineTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * skullKoef, skullLineTex[0].height * TextureSelector.ScaleTextureSize.y * skullKoef), skullLineTex[0]);
				skullLineLeft.Transform3D.parent = transform;
				skullLineLeft.Z = skullBack.Z - 1;

				skullLineRight = GUIPlaneController.Create(new Rect(skullBack.GetCurrentRect.x + skullBack.GetCurrentRect.width * 0.425f - skullLineTex[2].width * TextureSelector.ScaleTextureSize.x * 0.5f * TextureSelector.WidthPercent * skullKoef, skullLineLeft.ScreenPosition.y, skullLineTex[2].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * skullKoef, skullLineTex[2].height * TextureSelector.ScaleTextureSize.y * skullKoef), skullLineTex[2]);
				skullLineRight.Transform3D.parent = transform;
				skullLineRight.Z = skullLineLeft.Z;

				// Distance from the left cap's right edge to the right cap's center.
				// BarLevelProccess moves the right cap by this times the progress fraction, so a
				// fraction of 1 puts it back where it was created.
				progressRightBorder = skullLineRight.ScreenPosition.x - skullLineLeft.ScreenPosition.x - skullLineLeft.Width * 0.5f;

				// Centered between the left cap's right edge and the right cap's left edge; the
				// width runs from the left cap's right edge to the right cap's right edge.
				skullLineMid = GUIPlaneController.Create(new Rect((skullLineLeft.GetCurrentRect.x + skullLineLeft.GetCurrentRect.width * 0.5f + skullLineRight.GetCurrentRect.x - skullLineRight.GetCurrentRect.width * 0.5f) * 0.5f, skullLineLeft.ScreenPosition.y, skullLineRight.GetCurrentRect.x + skullLineRight.GetCurrentRect.width * 0.5f - skullLineLeft.GetCurrentRect.width * 0.5f - skullLineLeft.GetCurrentRect.x, skullLineTex[1].height * TextureSelector.ScaleTextureSize.y * skullKoef), skullLineTex[1]);
				
				skullLineMid.Transform3D.parent = transform;
				// Z halfway between the skull background and the line caps.
				skullLineMid.Z = (skullBack.Z + skullLineLeft.Z) * 0.5f;
								
				skullRect = new Rect(skullLineLeft.GetCurrentRect.x, skullLineLeft.GetCurrentRect.y - skullLineLeft.Height * 0.5f, skullLineRight.GetCurrentRect.x - skullLineLeft.GetCurrentRect.x, skullLineLeft.Height);
				// Unlike the narrow branch, skullRect is passed through
				// UICamera.TopLeftRectToCenterRect before the text is created.
				skullText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(skullRect), point.ToString(), LocalFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? (int)(CurrentDeviceScreenFontSize * 1.4f) : CurrentDeviceScreenFontSize);
				skullText.Transform3D.parent = background.Transform3D;

				createBar = true;
			}
		
			// Gives the message plane the HUD strip height.
			MessagePlaneMain.instanse.Init(background.Height);
			
			// Each bar gets half of the space left of the skull, minus a 4% margin. Example: skull
			// left edge 500 and background width 1000 give (500 - 40) / 2 = 230; life then starts
			// at x 10 and energy at 30 + 230 = 260.
			float wwwEnergyText = (skullBack.GetCurrentRect.x - skullBack.GetCurrentRect.width * 0.5f - background.GetCurrentRect.width * 0.04f) * 0.5f;
			
			lifeController = new BarController(lifeIconTex, lifeEnergyBackgroundTex, lifeTex, multiKoef, new Vector2(background.GetCurrentRect.width * 0.01f, background.GetCurrentRect.y - background.GetCurrentRect.height * 0.15f), wwwEnergyText, transform, background.Z - 10, LocalFont, TextureSelector.IsWideScreen ? (int)(CurrentDeviceScreenFontSize * 1.4f) : CurrentDeviceScreenFontSize, lifeString);
			BarHP(1000, 1000);
			
			energyController = new BarController(energyIconTex, lifeEnergyBackgroundTex, energyTex, multiKoef, new Vector2(background.GetCurrentRect.width * 0.03f + wwwEnergyText, background.GetCurrentRect.y - background.GetCurrentRect.height * 0.15f), wwwEnergyText, transform, background.Z - 10, LocalFont, TextureSelector.IsWideScreen ? (int)(CurrentDeviceScreenFontSize * 1.4f) : CurrentDeviceScreenFontSize, energyString);
			BarEnergy(1000, 1000);
			
			// These flags are set last. The guarded methods such as BarHP, LifeLow and
			// DisableButtons do nothing until create is true.
			create = true;
			disable = false;
			enabled = true;
		}
	}

	public void LifeLow()
	{
		if(create)lifeController.Low();
	}

	public void EnergyLow()
	{
		if(create)energyController.Low();
	}

	/// <summary>
	/// Only in normal, story-mode levels with the specials menu closed. The first press pauses,
	/// locks the HUD buttons and opens the missions menu. The next press closes it, unlocks the
	/// buttons and unpauses, and skullPressed tracks which of the two comes next.
	/// </summary>
	void Skull(int idx)
	{
		if(StatsLogic.GetLevelType == StatsLogic.LevelType.Normal && !SpecialsMenu3d.instanse.IsCreated && Level.instance.gameMode == Level.GameMode.Story)
		{
			if(!skullPressed)
			{
				GUIMain.SetPause();
				DisableButtons();
				skullBack.Enabled = false;
				skullPressed = true;

				MissionsMenuTW.instanse.Create(true, true);
			}
			else 
			{
				MissionsMenuTW.instanse.DestroyElements();
				ActivateButtons();
				GUIMain.SetUnPause();
				skullPressed = false;
			}
		}
	}

	/// <summary>
	/// On the specials menu screen a click picks this slot as the hotkey target; the button stays
	/// disabled and shows its pressed image until CancelHotkey. Elsewhere the click fires the
	/// special if the slot is chosen and the special is active.
	/// </summary>
	void HotSpecialClick(int idx)
	{
		if(GUIMain.CurrentScreen == GUIMain.Screens.SpecialsMenu)
		{
			if(SpecialsMenu3d.instanse.IsHotSpecialTutorialHotkey)
			{
				if(TipMenu.instance.IsOpen){TipMenu.instance.DestroyElements();}
				SpecialsMenu3d.instanse.HotKeySpecialTutorialClick();
			}
			SpecialsMenu3d.instanse.SetType(SpecialsMenu3d.Type.Hotkey, idx);
			specialButtons[idx].Enabled = false;
			specialButtons[idx].Tex2d = specialButtons[idx].PressedTex2d;
		}
		else if(SpecialsLogic.instance.hotsSpecials[idx].Chosen && SpecialsLogic.instance.hotsSpecials[idx].SpecialItem.activeSpecial)
		{
			SpecialsLogic.instance.hotsSpecials[idx].SpecialItem.UseSpecial();
		}
	}
	
	/// <summary>
	/// Re-enables every slot and restores its unpressed image after a hotkey choice.
	/// </summary>
	public void CancelHotkey()
	{
		for(int i = 0; i < SpecialsLogic.instance.hotsSpecials.Length; i ++)
		{
			specialButtons[i].Enabled = true;
			specialButtons[i].Tex2d = specialButtons[i].UnpressedTex2d;
		}
	}
	/// <summary>
	/// Rebuilds every slot from SpecialsLogic: icon variant and size, background image and cooldown
	/// overlay. SetVisible(true) calls it.
	/// </summary>
	public void UpdateHotSpecials()
	{
		for(int i = 0; i < SpecialsLogic.instance.hotsSpecials.Length; i ++)
		{
			if(SpecialsLogic.instance.hotsSpecials[i].Chosen)
			{
				if(SpecialsLogic.instance.hotsSpecials[i].SpecialItem.percentage == 1f)specialIcons[i].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[i].Index, 1];
				else specialIcons[i].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[i].Index, 0];
				specialIcons[i].Width = specialIcons[i].Tex2d.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef;
				specialIcons[i].Height = specialIcons[i].Tex2d.height * TextureSelector.ScaleTextureSize.y * hotsKoef;
				specialIcons[i].Visible = true;
			}
			else specialIcons[i].Visible = false;
			
			if(!SpecialsLogic.instance.hotsSpecials[i].Chosen)
			{
				// UnpressedTex2d is set with Tex2d so a later release or CancelHotkey goes back to
				// the same image.
				specialButtons[i].UnpressedTex2d = specialButtons[i].Tex2d = i == 0 ? specialIconBackgroundLeftTex[0] : specialIconBackgroundOtherTex[0];
				
				if(specialCooldowns[i].Visible)specialCooldowns[i].Visible = false;
			}
			else
			{
				// Charge fraction of the special, where 1 means ready.
				float ttk = SpecialsLogic.instance.hotsSpecials[i].SpecialItem.percentage;
				
				if(ttk == 1)
				{
					specialButtons[i].UnpressedTex2d = specialButtons[i].Tex2d = i == 0 ? specialIconBackgroundLeftTex[3] : specialIconBackgroundOtherTex[3];
					specialCooldowns[i].Visible = false;
				}
				else 
				{
					specialButtons[i].UnpressedTex2d = specialButtons[i].Tex2d = i == 0 ? specialIconBackgroundLeftTex[0] : specialIconBackgroundOtherTex[0];
					specialCooldowns[i].Visible = true;
				}

				// The overlay is ttk times the button height, and its center moves so one edge
				// stays on the button's edge at center + h/2. Example: h = 100 and ttk = 0.25 give
				// height 25 with the center 37.5 past the button center. Tile (1, ttk) crops the
				// texture to match.
				specialCooldowns[i].ScreenPosition = new Vector2(specialCooldowns[i].ScreenPosition.x, specialButtons[i].ScreenPosition.y + specialButtons[i].Height * 0.5f - ttk * specialButtons[i].Height * 0.5f);
				specialCooldowns[i].Height = ttk * specialButtons[i].Height;
				specialCooldowns[i].Tile = new Vector2(1, ttk);				
			}
		}
	}
	
	/// <summary>
	/// Runs every frame from Update. For a bought, chosen special, the button's Enabled flag is the
	/// ready state: a disabled button whose charge reaches exactly 1 turns ready (enabled, ready
	/// images, flashing highlight), and an enabled one whose charge drops below 1 goes back to
	/// cooling. Because ActivateButtons enables every slot, this is what disables the slots that
	/// are not ready again.
	/// </summary>
	public void UpdateCoolDowns()
	{
		for(int i = 0; i < specialCooldowns.Length; i ++)
		{
			if(!SpecialsLogic.instance.hotsSpecials[i].Chosen)
			{
				if(specialCooldowns[i].Visible)specialCooldowns[i].Visible = false;
				if(specialHighlights[i].Visible)specialHighlights[i].Visible = false;
				// Unchosen slots hide their overlays and stay disabled.
				if(specialButtons[i].Enabled)specialButtons[i].Enabled = false;
			}
			else if(!SpecialsLogic.instance.hotsSpecials[i].SpecialItem.bought)
			{
				// A special that has not been bought keeps its button disabled.
				specialButtons[i].Enabled = false;
			}
			else
			{
				float ttk = SpecialsLogic.instance.hotsSpecials[i].SpecialItem.percentage;
				
				if(!specialButtons[i].Enabled)
				{
					if(ttk == 1f)
					{
						specialButtons[i].Enabled = true;
						specialButtons[i].UnpressedTex2d = specialButtons[i].Tex2d = i == 0 ? specialIconBackgroundLeftTex[3] : specialIconBackgroundOtherTex[3];
						
						specialIcons[i].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[i].Index, 1];
                        specialIcons[i].Width = specialIcons[i].Tex2d.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef;
						specialIcons[i].Height = specialIcons[i].Tex2d.height * TextureSelector.ScaleTextureSize.y * hotsKoef;
						
						specialCooldowns[i].Visible = false;
						specialHighlights[i].Visible = true;
						// Two alpha animations on the highlight make it flash when the slot
						// becomes ready.
						UIAnimation.AlphaFromTo(specialHighlights[i], 1f, 0f, 1f, 1f);
						UIAnimation.AlphaFromTo(specialHighlights[i], 0f, 1f, 1f);
					}
					else specialCooldowns[i].Visible = true;
				}
				else if(ttk < 1f)
				{
					specialButtons[i].Enabled = false;
					specialButtons[i].UnpressedTex2d = specialButtons[i].Tex2d = i == 0 ? specialIconBackgroundLeftTex[0] : specialIconBackgroundOtherTex[0];
										
					specialIcons[i].Tex2d = specialIconsTex[SpecialsLogic.instance.hotsSpecials[i].Index, 0];
					specialIcons[i].Width = specialIcons[i].Tex2d.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * hotsKoef;
					specialIcons[i].Height = specialIcons[i].Tex2d.height * TextureSelector.ScaleTextureSize.y * hotsKoef;

					specialCooldowns[i].Visible = true;
					specialHighlights[i].Visible = false;
				}				
				else specialCooldowns[i].Visible = false;
				
                // The overlay is resized every frame, even when hidden, so it is right whenever it
                // shows again.
                specialCooldowns[i].ScreenPosition = new Vector2(specialCooldowns[i].ScreenPosition.x, specialButtons[i].ScreenPosition.y + specialButtons[i].Height * 0.5f - ttk * specialButtons[i].Height * 0.5f);
				specialCooldowns[i].Height = ttk * specialButtons[i].Height;
				specialCooldowns[i].Tile = new Vector2(1, ttk);
			}
		}
	}
	
	/// <summary>
	/// Linear search by name; returns the first match, or -1 if no special has that name.
	/// </summary>
	private int GetSpecialIndex(string spName)
	{
		for(int i = 0; i < SpecialsLogic.instance.specials.Length; i ++)
		{
			if(SpecialsLogic.instance.specials[i].specialName == spName)
			{
				return i;
			}
		}
		return -1;
	}
	
	void Update()
	{
		// Skips cooldown polling while the specials menu is open or the buttons are disabled.
		if(create && isVisible && !disable && !SpecialsMenu3d.instanse.IsCreated)
		{
			UpdateCoolDowns();
		}
	}
	
	/// <summary>
	/// Toggles the specials menu. When closing, it unpauses and restores the boss music. When
	/// opening, it pauses and opens the full menu if idx is 0, or the resign view for any other
	/// idx.
	/// </summary>
	public void Pause(int idx)
	{
		if(SpecialsMenu3d.instanse.IsCreated)
		{
			GUIMain.SetUnPause();
			SpecialsMenu3d.instanse.DestroyElements();
			CheckBossMusic();
		}
		else
		{
			GUIMain.SetPause();
			ActivateButtons();
			
			if(idx == 0)SpecialsMenu3d.instanse.Create();
			else SpecialsMenu3d.instanse.CreateResignActive();
		}
	}

	/// <summary>
	/// Restarts the boss fight track at volume 0.5, but only in boss fight levels.
	/// </summary>
	public static void CheckBossMusic()
	{
		if(StatsLogic.GetLevelType == StatsLogic.LevelType.BossFight)
		{
			MusicTW.PlayMusic("bossFight", 0.5f);
		}
	}

	public override void DestroyElements()
	{
		if(create)
		{
			// The line pieces exist only when createBar is true, so they are removed only in that
			// case.
			background.Remove();
			skullBack.Remove();
			pauseButton.Remove();
			
			if(createBar)
			{
				skullLineLeft.Remove();
		       	skullLineRight.Remove();
		        skullLineMid.Remove();
			}
			
			for(int i = 0; i < specialButtons.Length; i ++)
			{
				specialButtons[i].Remove();
				specialIcons[i].Remove();
				specialCooldowns[i].Remove();
				specialHighlights[i].Remove();
			}
			// Textures are unloaded after all planes are removed; the next Create loads them
			// again.
			UnLoadResources();
			create = false;
			enabled = false;
		}
	}

	/// <summary>
	/// Kill count shown in skullText.
	/// </summary>
	private int point;
	float progressRightBorder;
	
	public float progress;
	public float progressMax;
		
	public void BarHP(float val, float valmax)
	{
		if(create)
		{
			lifeController.BarValue(val, valmax);
		}
	}
	
	public void BarEnergy(float val, float valmax)
	{
		if(create)
		{
			energyController.BarValue(val, valmax);
		}
	}
	
	bool disable;
	bool createBar;
	bool skullPressed;
	Text3D pauseText, skullText;
	
	/// <summary>
	/// A valMax of zero or less becomes a fraction of 0, which avoids dividing by zero. Example:
	/// val 30, valMax 120 and progressRightBorder 200 put the right cap 50 px past the left cap's
	/// right edge, and the middle piece is then rebuilt to span the gap. The count always comes
	/// from Level.instance.killsCount.
	/// </summary>
	public void BarLevelProccess(float val, float valMax)
	{		
		if(valMax <= 0f)
		{
			valMax = 1f;
			val = 0;
		}
				
		if(createBar)
		{
			// Uses skullText and, when createBar is true, the line planes; Create builds both.
			skullLineRight.ScreenPosition = new Vector2(skullLineLeft.GetCurrentRect.x + skullLineLeft.GetCurrentRect.width * 0.5f + progressRightBorder * (val / valMax), skullLineLeft.ScreenPosition.y);
			skullLineMid.ScreenRect = new Rect((skullLineLeft.GetCurrentRect.x + skullLineLeft.GetCurrentRect.width * 0.5f + skullLineRight.GetCurrentRect.x - skullLineRight.GetCurrentRect.width * 0.5f) * 0.5f, skullLineLeft.ScreenPosition.y, skullLineRight.GetCurrentRect.x + skullLineRight.GetCurrentRect.width * 0.5f - skullLineLeft.GetCurrentRect.width * 0.5f - skullLineLeft.GetCurrentRect.x, skullLineRight.Height);
		}
		
		point = Level.instance.killsCount;
		skullText.Text = point.ToString();
	}
	
	public void DisableButtons()
	{
		if(create)
		{
			for(int i = 0; i < specialButtons.Length; i ++)
 				specialButtons[i].Enabled = false;

 			skullBack.Enabled = pauseButton.Enabled = false;
			// Setting disable stops Update from polling cooldowns.
			disable = true;
		}
	}
	
	/// <summary>
	/// Enables all special slots whether they are ready or not, and keeps the skull disabled.
	/// UpdateCoolDowns then disables the slots that are not ready.
	/// </summary>
	public void ActivateButtons()
	{
		if(create)
		{	
			for(int i = 0; i < specialButtons.Length; i ++)
				specialButtons[i].Enabled = true;

			pauseButton.Enabled = true;
			skullBack.Enabled = false;
			disable = false;
		}
	}
	
	bool isVisible;
	
	public void SetVisible(bool visible)
	{
		// An inactive GameObject gets no Update calls, so hiding the HUD also stops cooldown
		// polling.
		gameObject.SetActive(visible);
		if(visible)
		{
			ActivateButtons();
			UpdateHotSpecials();
		}
		else
		{
			DisableButtons();
		}
		isVisible = visible;
	}

	/// <summary>
	/// Story mode shows the localized "level" word with the number; any other mode shows the
	/// survival string.
	/// </summary>
	public void ShowLevelIntro(int num)
	{
		string resultText;
		if(Level.instance.gameMode == Level.GameMode.Story)resultText = Localization.GetCommonString("level") + " " + num.ToString();
		else resultText = survivalString;

		ShowTextAnimatied(resultText);
	}

	Text3D[] levelIntro;
	int fontSizeIntro = 80;

	const float delayIntroOutput = 0.1f;
	const float alphaTime = 0.7f;

	/// <summary>
	/// One Text3D per character, placed left to right from 1% of the screen width. A space adds one
	/// more width of the previous character. Characters fade in 0.1 s apart and fade out after
	/// animTime, and all are removed at twice animTime. Example: "Level 3" has 7 characters, so
	/// animTime is 0.7 + 0.7 = 1.4 and removal comes at 2.8.
	/// </summary>
	public void ShowTextAnimatied(string resultText)
	{
		char[] charArr = resultText.ToCharArray();
		
		levelIntro = new Text3D[charArr.Length];
		float animTime = levelIntro.Length * delayIntroOutput + alphaTime;
		
		for(int i = 0; i < levelIntro.Length; i ++)
		{		
			levelIntro[i] = Text3D.CreateText(new Rect(i > 0 ? levelIntro[i - 1].GetLengthWidth + levelIntro[i - 1].ScreenPosition.x + (charArr[i] == ' ' ? levelIntro[i - 1].GetLengthWidth : 0) : Screen.width * 0.01f, Screen.height, Screen.width * 0.4f, Screen.height * 0.2f), charArr[i].ToString(), fontSizeIntro);
			levelIntro[i].Transform3D.parent = transform;
			levelIntro[i].Z = 300f;
			levelIntro[i].Alignment = TextAlignment.Left;
			levelIntro[i].Anchor = TextAnchor.LowerLeft;
			levelIntro[i].Alpha = 0f;
			
			UIAnimation.AlphaFromTo(levelIntro[i], 1, 0, alphaTime, i * delayIntroOutput + animTime);
			UIAnimation.AlphaFromTo(levelIntro[i], 0, 1, alphaTime, i * delayIntroOutput);
		}

		UIAnimation.DoCall(this, () => {
			for(int i = 0; i < levelIntro.Length; i ++)levelIntro[i].Remove();
		}, animTime * 2);
	}

	//Resources
	public void LoadResources()
	{
		// Paths are built from TextureSelector.TextureFolder, so the resolution folder must be
		// chosen before this runs. Only loads when not already loaded.
		if(!IsResourcesLoaded)
		{			
			backgroundTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/barPixel", typeof(Texture2D));
			lifeIconTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/lifeIcon", typeof(Texture2D));
			energyIconTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/energyIcon", typeof(Texture2D));
			lifeTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/life", typeof(Texture2D));
			energyTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/energy", typeof(Texture2D));
			lifeEnergyBackgroundTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/lifeEnergyBack", typeof(Texture2D));
			skullBackTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/skullBackTex", typeof(Texture2D));
			skullLineTex = new Texture2D[3];
			skullLineTex[0] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/skullLine1", typeof(Texture2D));
			skullLineTex[1] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/skullLine2", typeof(Texture2D));
			skullLineTex[2] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/skullLine3", typeof(Texture2D));
			
			skullTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/skull", typeof(Texture2D));
			pauseButtonTex = new Texture2D[2];
			pauseButtonTex[0] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pause1", typeof(Texture2D));
			pauseButtonTex[1] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pause2", typeof(Texture2D));
			
			specialIconBackgroundOtherTex = new Texture2D[5];
			specialIconBackgroundOtherTex[0] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl1", typeof(Texture2D));
			specialIconBackgroundOtherTex[1] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2", typeof(Texture2D));
			specialIconBackgroundOtherTex[2] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl3", typeof(Texture2D));
			specialIconBackgroundOtherTex[3] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl4", typeof(Texture2D));
			specialIconBackgroundOtherTex[4] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl5", typeof(Texture2D));
			
			specialIconBackgroundLeftTex = new Texture2D[5];
			specialIconBackgroundLeftTex[0] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2_1", typeof(Texture2D));
			specialIconBackgroundLeftTex[1] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2_2", typeof(Texture2D));
			specialIconBackgroundLeftTex[2] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2_3", typeof(Texture2D));
			specialIconBackgroundLeftTex[3] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2_4", typeof(Texture2D));
			specialIconBackgroundLeftTex[4] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/pl2_5", typeof(Texture2D));
			
			// Rows follow SpecialsLogic.instance.specials. Column j loads the file named
			// specialName followed by j + 1.
			specialIconsTex = new Texture2D[SpecialsLogic.instance.specials.Length, 3];
			
			for(int i = 0; i < SpecialsLogic.instance.specials.Length; i ++)
			{
				for(int j = 0; j < 3; j ++)
				{
					specialIconsTex[i, j] = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/TeslaUIBar/specialIcons/" + SpecialsLogic.instance.specials[i].specialName + (j + 1), typeof(Texture2D));
				}
			}
			
			isResourceLoaded = true;
		}
	}

	/// <summary>
	/// Unloads with Resources.UnloadAsset and clears isResourceLoaded, so the next LoadResources
	/// loads every texture again.
	/// </summary>
	public void UnLoadResources()
	{	
		if(isResourceLoaded)
		{
			Resources.UnloadAsset(backgroundTex);
			Resources.UnloadAsset(lifeIconTex);
			Resources.UnloadAsset(energyIconTex);
			Resources.UnloadAsset(lifeTex);
			Resources.UnloadAsset(energyTex);
			Resources.UnloadAsset(lifeEnergyBackgroundTex);
			Resources.UnloadAsset(skullBackTex);
			Resources.UnloadAsset(skullTex);

			backgroundTex = lifeIconTex = energyIconTex = lifeTex = energyTex = skullBackTex = null;

			Resources.UnloadAsset(pauseButtonTex[0]);
			Resources.UnloadAsset(pauseButtonTex[1]);

			for(int i = 0; i < 3; i ++)
			{
				Resources.UnloadAsset(specialIconBackgroundLeftTex[i]);
				Resources.UnloadAsset(specialIconBackgroundOtherTex[i]);
				Resources.UnloadAsset(skullLineTex[i]);
				
			}
			
			for(int i = 0; i < SpecialsLogic.instance.specials.Length; i ++)
			{
				for(int j = 0; j < 3; j ++)
				{
					Resources.UnloadAsset(specialIconsTex[i, j]);
				}
			}
			
			specialIconsTex = null;

			pauseButtonTex = specialIconBackgroundLeftTex = specialIconBackgroundOtherTex = skullLineTex = null;
			
			isResourceLoaded = false;
		}
	}

	public bool IsResourcesLoaded
	{
		get{ return isResourceLoaded;}
	}

	//Localization!!!
	bool isLocalized = false;
	
	string lifeString, energyString, pauseString, survivalString;
	
	/// <summary>
	/// Reads the strings the first time and again after any language change. Labels that already
	/// exist are not rewritten here.
	/// </summary>
	public void DoLocalize()
	{
		if(!isLocalized || curLanguage != Localization.GetLanguage)
		{
			lifeString = Localization.GetString("UIControl", "life");
			energyString = Localization.GetString("UIControl", "energy");
			pauseString = Localization.GetString("UIControl", "pause");
			survivalString = Localization.GetString("MainMenu", "survival");

			curLanguage = Localization.GetLanguage;

			isLocalized = true;
		}
	}
	
	public bool IsLocalized
	{
		get{ return isLocalized;}
	}
	
	public Localization.Languages CurrentLanguage
	{
		get{ return curLanguage;}
	}
}
