/*
 * A pause-time specials menu built from 3D UI planes. Create loads textures and localized strings,
 * builds one framed button per special (with a picture, an upgrade icon, a cooldown overlay, a
 * name and a countdown), adds restart, main menu, repair and missions buttons, and may start a
 * tutorial tip. Narrow screens get a fixed two-row grid. Wide screens get one row that scrolls
 * sideways: a SwipeDetector drags it, and Update eases it toward a base position plus an offset.
 * Update also redraws cooldowns each frame, SetType switches taps between firing a special and
 * binding it to a hotkey slot, and DestroyElements undoes everything Create built.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialsMenu3d : MenuParentNew, ITextureLoadable, ILocalized
{
	/// <summary>
	/// Slot being assigned while in Hotkey mode; SetType resets it to -1 whenever the mode goes
	/// back to UseSpecial.
	/// </summary>
	int hotKeyIdx = -1;

	public enum Type
	{
		/// <summary>
		/// UseSpecial makes a tap fire the special (or offer a cooldown reset); Hotkey makes a tap
		/// bind the special to slot hotKeyIdx.
		/// </summary>
		UseSpecial,
		Hotkey
	}

	/// <summary>
	/// Filled in LoadResources: 0 is the normal frame, 1 the pressed frame, 2 the disabled frame
	/// and 3 the lock picture placed on the cooldown plane of unbought specials.
	/// </summary>
	Texture2D[] specialFrameTex;
	Texture2D[] buttonsTex;
	/// <summary>
	/// Both this array and iconsTex get 13 slots in LoadResources and are indexed by the special's
	/// position in SpecialsLogic.instance.specials.
	/// </summary>
	Texture2D[] specialsTex;
	Texture2D[] iconsTex;
	Texture2D backgroundTex;
	Texture2D cooldownTex;

	UIButtonPressAble[] specialButtons;
	/// <summary>
	/// Cooldown planes are parented to the menu, not to their button, so the swipe code and Update
	/// copy the button's x into them by hand.
	/// </summary>
	GUIPlaneController[] cooldowns;
	GUIPlaneController[] icons;
	GUIPlaneController[] specialViews;
	UIPlaneAcceleratable background;
	UIButtonPressAble restart;
	UIButtonPressAble mainMenu;
	UIButtonPressAble repairTesla;
	UIButtonPressAble missionsBut;
	UIButtonPressAble cancelHotKey;

	Text3D repairText;
	Text3D mainMenuText;
	Text3D restartText;
	Text3D missionsText;
	Text3D[] specialsText;
	Text3D[] specialsCooldownText;

	/// <summary>
	/// Font size for the countdown text in the narrow layout; the wide layout creates that text
	/// with the default size.
	/// </summary>
	public int specialCooldownTextSize;	

	/// <summary>
	/// Set in Awake; the back action registered after firing a special reopens the menu through it.
	/// </summary>
	public static SpecialsMenu3d instanse;

	Type typeMenu = Type.UseSpecial;

	bool isLocalized = false;
	Localization.Languages curLanguage = Localization.Languages.None;

	string mainMenuString;
	string restartString;
	string repairString;
	public string scoreString;
	public string teslarsString;
	public string resetCooldownString;
	public string warningString;
	public string secondsString;
	public string leftString;
	public string missionsString;
	public string tutorialSpecialBuy;

	/// <summary>
	/// toSwipe is the offset added to every button's base position in backDict, and Update eases
	/// the buttons toward that target; currentSwipe is the drag accumulated since the last release.
	/// </summary>
	Vector2 toSwipe = Vector2.zero;
	Vector2 currentSwipe = Vector2.zero;

	/// <summary>
	/// Fraction of screen width a drag may travel before the special buttons are disabled, e.g.
	/// 0.02 × 1920 = 38.4 px, so a drag does not end as a tap.
	/// </summary>
	float koefMove = 0.02f;
	float noBoughtSpecialsTransparency = 0.4f;

	SwipeDetector swipe;
	/// <summary>
	/// Wide layout only: each special button's unswiped screen position, recorded in Create.
	/// </summary>
	Dictionary<UIButtonPressAble, Vector2> backDict;

	/// <summary>
	/// Last button's x at creation; OnSwipping treats an offset below its negative as past the
	/// right end of the row.
	/// </summary>
	float lastSpecialPositionXWidthScreen;

	public bool IsCreated { get { return create; } }

	/// <summary>
	/// DestroyElements stops the pause music unless a repair or missions transition cleared this
	/// flag, and then sets it back to true.
	/// </summary>
	bool stopMusic = true;

	/// <summary>
	/// Set by CreateResignActive and cleared in DestroyElements; makes Create call SetScreen
	/// instead of SetScreenSettings and skip the ready pulse on specials.
	/// </summary>
	bool resignActivePause = false;

	/// <summary>
	/// Ready specials pulse their button between normal size and 1.1×, using 0.25 s for the size
	/// calls.
	/// </summary>
	float scaleReady = 1.1f;
	float scaleTime = 0.25f;

	/// <summary>
	/// Tutorial step that points at a hotkey slot in the level UI; HotKeySpecialTutorialClick
	/// clears it and moves on to the special step below.
	/// </summary>
	bool hotSpecialTutorialHotkey = false;
	public bool IsHotSpecialTutorialHotkey { get { return hotSpecialTutorialHotkey; } }

	/// <summary>
	/// While set, SetType keeps cancelHotKey disabled, and the next Hotkey-mode selection ends the
	/// step and closes the tip.
	/// </summary>
	bool hotSpecialTutorialSpecial = false;
	public bool IsHotSpecialTutorialSpecial { get { return hotSpecialTutorialSpecial; } }

	void Awake()
	{
		instanse = this;
	}

	/// <summary>
	/// Needs Create to have run, since it touches cancelHotKey. That full-screen button calls
	/// CancelHotKey on press, so a tap anywhere outside a special leaves Hotkey mode.
	/// </summary>
	public void SetType(Type newType, int hotKeyIdx)
	{
		typeMenu = newType;
		if(typeMenu == Type.Hotkey)
		{
			this.hotKeyIdx = hotKeyIdx;
			if(!IsHotSpecialTutorialSpecial)
				cancelHotKey.Enabled = true;
		}
		else
		{
			this.hotKeyIdx = -1;
			cancelHotKey.Enabled = false;
		}
	}

	/// <summary>
	/// Tears down what Create built and returns to the game screen. The loop runs over the specials
	/// count, which matches the per-special arrays allocated in Create.
	/// </summary>
	public override void DestroyElements()
	{
		create = false;
		enabled = false;

		background.Remove();

		restart.Remove();

		mainMenu.Remove();

		repairTesla.Remove();

		missionsBut.Remove();

		cancelHotKey.Remove();
		// The swipe detector is kept and reused by the next Create; disabling it stops drags
		// reaching the removed buttons.
		if (TextureSelector.IsWideScreen)
			swipe.Enable = false;

		int i = 0;

		for (; i < SpecialsLogic.instance.specials.Length; i++)
		{
			specialButtons[i].Remove();

			specialViews[i].Remove();

			icons[i].Remove();

			cooldowns[i].Remove();
		}

		// Persists hotkey assignments made while the menu was open.
		SpecialsLogic.HotsSave();

		GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);
		if(stopMusic)
			MusicTW.StopMusic("pause", 0f); 
		else
			stopMusic = true;
		// Textures are released only after every element using them has been removed.
		UnLoadResources();
		resignActivePause = false;
		TurretsLogic.UITurretVisible(true);
	}

	/// <summary>
	/// The idx argument is ignored; SpecialSelect passes 0 and the full-screen cancel button passes
	/// its own index.
	/// </summary>
	void CancelHotKey(int idx)
	{
		LevelUIController.instanse.CancelHotkey();
		SetType(Type.UseSpecial, -1);
		Debug.Log("cancel hotkey");
	}

	/// <summary>
	/// The flag must be set before Create because Create reads it while picking the screen call and
	/// the pulse animation.
	/// </summary>
	public void CreateResignActive()
	{
		resignActivePause = true;
		Create();
	}

	/// <summary>
	/// Building is guarded by create, so a second call while open only reruns the tip and tutorial
	/// section at the end.
	/// </summary>
	public override void Create()
	{
		if (!create)
		{
			LoadResources();
			DoLocalize();
			
			if (!resignActivePause)
				GUIMain.SetScreenSettings(GUIMain.Screens.SpecialsMenu);
			else
				GUIMain.SetScreen(GUIMain.Screens.SpecialsMenu);
			
			stopMusic = true;
			MusicTW.StopAllMusicExcept("pause", 0f); 
			MusicTW.PlayMusic("pause", 0.6f); 
			
			// Background is centred and sized to 125% of the screen on both axes, so it overfills
			// every edge.
			background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
				Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, this, true);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
			
			// Textureless full-screen button, hidden and disabled here; SetType(Hotkey) enables
			// it.
			cancelHotKey = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, 
			                                         Screen.width, Screen.height),
			                                        null, new System.Action<int>(CancelHotKey), null, true);
			cancelHotKey.Transform3D.parent = transform;
			cancelHotKey.Z = UICamera.distanseUI + buttonDistanse + 10f;
			cancelHotKey.Enabled = cancelHotKey.Visible = false;
			
			// All per-special arrays share the specials count, so one index addresses a special's
			// button, view, icon, cooldown and texts.
			specialButtons = new UIButtonPressAble[SpecialsLogic.instance.specials.Length];
			specialViews = new GUIPlaneController[specialButtons.Length];
			icons = new GUIPlaneController[specialButtons.Length];
			cooldowns = new GUIPlaneController[specialButtons.Length];
			
			specialsCooldownText = new Text3D[specialButtons.Length];
			specialsText = new Text3D[specialButtons.Length];
			
			float height = specialFrameTex[0].height * TextureSelector.ScaleTextureSize.y;
			float width = specialFrameTex[0].width * TextureSelector.ScaleTextureSize.x;
			
			int y_ = 0;
			int x_ = 0;
			
			// Height difference between frame and special picture; 35% of it raises the picture
			// and icon inside the frame.
			float offsetCircleBut = (specialFrameTex[0].height - specialsTex[0].height) * TextureSelector.ScaleTextureSize.y;

			if (!TextureSelector.IsWideScreen)
			{
				for(int i = 0; i < SpecialsLogic.instance.specials.Length; i++)
				{
					// Seven columns with eight equal gaps, e.g. screen 1024 and frame width 128:
					// (1024 − 896) / 8 = 16 px per gap.
					float hOffset = (Screen.width - width * 7f) / 8f;
					
					// Specials 0–5 fill the top row and 6 onward the second row with column i − 6.
					// The top row gets an extra half-width in x: with width 128 and gap 16,
					// special 0 sits at 64 + 64 + 16 = 144 and special 6 at 64 + 0 + 16 = 80.
					if (i > 5)
					{
						x_ = i - 6;
						y_ = 1;
					}
					else
						x_ = i;
					
					specialButtons[i] = UIButtonPressAble.Create(
						new Rect(width * 0.5f + width * 0.5f * (1 - y_) + hOffset * (x_ + 1F) + x_ * width,
						         Screen.height * 0.13F + height * 0.5f + height * 1.2f * y_, 
								specialFrameTex[0].width * TextureSelector.ScaleTextureSize.x, 
								specialFrameTex[0].height * TextureSelector.ScaleTextureSize.y), 
						specialFrameTex[0], new System.Action<int>(SpecialSelect), specialFrameTex[1]);
					specialButtons[i].Transform3D.parent = transform;
					specialButtons[i].Z = UICamera.distanseUI + buttonDistanse;
					// SpecialSelect receives this Index, so it must equal the special's array
					// position.
					specialButtons[i].Index = i;
					specialButtons[i].SetPlaySoundTouchDown(false);

					specialViews[i] = GUIPlaneController.Create(new Rect(specialButtons[i].ScreenPosition.x, 
					                                    specialButtons[i].ScreenPosition.y - offsetCircleBut * 0.35f, 
					                                                   specialsTex[i].width * TextureSelector.ScaleTextureSize.x, 
					                                                   specialsTex[i].height * TextureSelector.ScaleTextureSize.y), specialsTex[i]);
					specialViews[i].Transform3D.parent = specialButtons[i].Transform3D;
					specialViews[i].Z = specialButtons[i].Z - 1f;
					
					icons[i] = GUIPlaneController.Create(new Rect(specialButtons[i].ScreenPosition.x, 
					                                              specialButtons[i].ScreenPosition.y + specialButtons[i].Height * 0.5f - offsetCircleBut * 0.35f,
					                                              iconsTex[i].width * TextureSelector.ScaleTextureSize.x, 
					                                              iconsTex[i].height * TextureSelector.ScaleTextureSize.y), iconsTex[i]);
					icons[i].Transform3D.parent = specialButtons[i].Transform3D;
					icons[i].Z = specialButtons[i].Z - 1f;
					icons[i].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
					
					// Starts with the same rect as the special picture; Update resizes it each
					// frame from the cooldown state.
					cooldowns[i] = GUIPlaneController.Create(new Rect(specialViews[i].ScreenPosition.x, specialViews[i].ScreenPosition.y, 
						specialViews[i].Width, specialViews[i].Height), cooldownTex);
					cooldowns[i].Transform3D.parent = transform;
					cooldowns[i].Z = specialViews[i].Z - 1f;
					
					specialsText[i] = Text3D.CreateText(new Rect(specialButtons[i].GetCurrentRect.x, 
						                                             specialButtons[i].GetCurrentRect.y - specialButtons[i].GetCurrentRect.height * 0.55f, 
						                                             specialButtons[i].GetCurrentRect.width, 
						                                             specialButtons[i].Height * 0.10f),
						SpecialsLogic.instance.specials[i].viewName, CurrentDeviceScreenFontSize);
					specialsText[i].Transform3D.parent = specialButtons[i].Transform3D;
					
					specialsCooldownText[i] = Text3D.CreateText(new Rect(specialViews[i].GetCurrentRect.x, 
						                                                     specialViews[i].GetCurrentRect.y + specialViews[i].GetCurrentRect.height * 0.5f,
						                                                     specialViews[i].GetCurrentRect.width, specialViews[i].Height), string.Empty, specialCooldownTextSize);
					specialsCooldownText[i].Transform3D.parent = specialButtons[i].Transform3D;
					specialsCooldownText[i].Anchor = TextAnchor.UpperCenter;

					// Unbought specials get the disabled frame, a faint icon, the lock picture on
					// the cooldown plane, a faded name and no countdown.
					if (!SpecialsLogic.instance.specials[i].bought)
					{
						specialButtons[i].Tex2d = specialFrameTex[2];
						icons[i].Alpha = 0.1f;
						cooldowns[i].Tex2d = specialFrameTex[3];
						specialsText[i].MainColor = new Color(1f,1f,1f,noBoughtSpecialsTransparency);
						specialsCooldownText[i].Visible = false;
					}

					// Ready specials get two SizeFromTo calls between normal and scaleReady size,
					// both using scaleTime; skipped when opened by a resign-active pause.
					if (!resignActivePause && SpecialsLogic.instance.specials[i].activeSpecial)
					{
						float width_ = specialButtons[i].Width;
						float height_ = specialButtons[i].Height;
						specialButtons[i].SizeFromTo(new Vector2(width_ * scaleReady, height_ * scaleReady), new Vector2(width_, height_), scaleTime, scaleTime);
						specialButtons[i].SizeFromTo(new Vector2(width_, height_), new Vector2(width_ * scaleReady, height_ * scaleReady), scaleTime, 0f);

					}
				}
				// Sets each special button's enabled state from purchase and the buy tutorial
				// preference.
				CheckTutorialSpecialBut();
			}
			else
			{
				backDict = new Dictionary<UIButtonPressAble, Vector2>();


				// Wide screens double every special element's size.
				float koefSizeWidth = 2f;
				
				width *= koefSizeWidth;
				height = height * koefSizeWidth;
				offsetCircleBut = offsetCircleBut * koefSizeWidth;
				
				// Number of whole doubled frames that fit across the screen (integer division).
				// For example, 2048 / 300 = 6 gives gaps of (2048 − 1800) / 7 ≈ 35.4 px. Buttons
				// past that count continue off-screen to the right and are reached by swiping.
				int burgerPites = Screen.width / (int)width;
				
				for(int i = 0; i < SpecialsLogic.instance.specials.Length; i++)
				{
					x_ = i;
					
					// y_ is still 0 here, so every special sits in one row at 20% of screen
					// height.
					float hOffset = (Screen.width - burgerPites * width) / (burgerPites + 1);
					
					specialButtons[i] = UIButtonPressAble.Create(
						new Rect(
							width * 0.5f + hOffset * (x_ + 1F) + x_ * width,
							Screen.height * 0.2f + height * 0.5f + height * 1.2f * y_, 
							specialFrameTex[0].width * TextureSelector.ScaleTextureSize.x * koefSizeWidth, 
							specialFrameTex[0].height * TextureSelector.ScaleTextureSize.y * koefSizeWidth), 
						specialFrameTex[0], new System.Action<int>(SpecialSelect), specialFrameTex[1]);
					specialButtons[i].Transform3D.parent = transform;
					specialButtons[i].Z = UICamera.distanseUI + buttonDistanse;
					specialButtons[i].Index = i;
					specialButtons[i].SetPlaySoundTouchDown(false);
					
					// Base position recorded before any swipe offset; Update, OnRelease and the
					// centring below all measure from it.
					backDict[specialButtons[i]] = specialButtons[i].ScreenPosition;
					
					specialViews[i] = GUIPlaneController.Create(new Rect(specialButtons[i].ScreenPosition.x, specialButtons[i].ScreenPosition.y - offsetCircleBut * 0.35f,
						specialsTex[i].width * TextureSelector.ScaleTextureSize.x * koefSizeWidth, 
						specialsTex[i].height * TextureSelector.ScaleTextureSize.y * koefSizeWidth), specialsTex[i]);
					specialViews[i].Transform3D.parent = specialButtons[i].Transform3D;
					specialViews[i].Z = specialButtons[i].Z - 1f;
					
					icons[i] = GUIPlaneController.Create(new Rect(specialButtons[i].ScreenPosition.x, 
					                                              specialButtons[i].ScreenPosition.y + specialButtons[i].Height * 0.5f - offsetCircleBut * 0.35f,
						iconsTex[i].width * TextureSelector.ScaleTextureSize.x * koefSizeWidth, 
						iconsTex[i].height * TextureSelector.ScaleTextureSize.y * koefSizeWidth), iconsTex[i]);
					icons[i].Transform3D.parent = specialButtons[i].Transform3D;
					icons[i].Z = specialButtons[i].Z - 1f;
					icons[i].Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
					
					cooldowns[i] = GUIPlaneController.Create(new Rect(specialViews[i].ScreenPosition.x, specialViews[i].ScreenPosition.y, 
						specialViews[i].Width, specialViews[i].Height), cooldownTex);
					cooldowns[i].Transform3D.parent = transform;
					cooldowns[i].Z = specialViews[i].Z - 1f;
					
					specialsText[i] = Text3D.CreateText(new Rect(specialButtons[i].GetCurrentRect.x, 
					                                             specialButtons[i].GetCurrentRect.y - specialButtons[i].GetCurrentRect.height * 0.55f, 
					                                             specialButtons[i].GetCurrentRect.width, 
					                                             specialButtons[i].Height * 0.10f),
					                                    SpecialsLogic.instance.specials[i].viewName, CurrentDeviceScreenFontSize);
					specialsText[i].Transform3D.parent = specialButtons[i].Transform3D;
					
					specialsCooldownText[i] = Text3D.CreateText(new Rect(specialViews[i].GetCurrentRect.x, 
					                                                     specialViews[i].GetCurrentRect.y + specialViews[i].GetCurrentRect.height * 0.5f,
					                                                     specialViews[i].GetCurrentRect.width, specialViews[i].Height), string.Empty);
					specialsCooldownText[i].Transform3D.parent = specialButtons[i].Transform3D;
					specialsCooldownText[i].Anchor = TextAnchor.UpperCenter;
					
					if (!SpecialsLogic.instance.specials[i].bought)
					{
						specialButtons[i].Tex2d = specialFrameTex[2];
						icons[i].Alpha = 0.1f;
						cooldowns[i].Tex2d = specialFrameTex[3];
						specialsText[i].MainColor = new Color(1f,1f,1f,noBoughtSpecialsTransparency);
						specialsCooldownText[i].Visible = false;
					}

					if (!resignActivePause && SpecialsLogic.instance.specials[i].activeSpecial)
					{
						float width_ = specialButtons[i].Width;
						float height_ = specialButtons[i].Height;
						specialButtons[i].SizeFromTo(new Vector2(width_ * scaleReady, height_ * scaleReady), new Vector2(width_, height_), scaleTime, scaleTime);
						specialButtons[i].SizeFromTo(new Vector2(width_, height_), new Vector2(width_ * scaleReady, height_ * scaleReady), scaleTime, 0f);
					}
				}
				CheckTutorialSpecialBut();
				
				// Taken right after layout, before the centring offset is applied.
				lastSpecialPositionXWidthScreen = specialButtons[specialButtons.Length - 1].GetCurrentRect.x;
				
				// Created only once, so OnSwipping and OnRelease stay registered exactly once
				// across reopenings. Its area is a full-width strip covering the row.
				if (swipe == null)
				{
					swipe = new SwipeDetector(new Rect(0, specialButtons[0].ScreenPosition.y - specialButtons[0].Height * 0.5f, Screen.width, specialButtons[0].Height));
					swipe.OnSwipe += OnSwipping;
					swipe.OnRelease += OnRelease;
					// OnRelease treats a final movement shorter than 5 as a tap and snaps to the
					// nearest button instead of flinging.
					swipe.SwipeLenght = 5f;
				}
				
				swipe.Enable = true;
				currentSwipe = Vector2.zero;
				toSwipe = Vector2.zero;
				
				// Centres the first bought special, clamped by NormalizeSpecials, and moves every
				// button at once instead of waiting for Update's easing. For example, screen 2048
				// with base x 400 gives toSwipe 624. If nothing is bought, the offset stays zero.
				for (int x = 0; x < SpecialsLogic.instance.specials.Length; x++)
				{
					if (SpecialsLogic.instance.specials[x].bought)
					{
						int specNum = NormalizeSpecials(x);
						toSwipe = new Vector2(Screen.width * 0.5f - backDict[specialButtons[specNum]].x, 0f);
						foreach (UIButtonPressAble key in backDict.Keys)
							key.ScreenPosition = backDict[key] + toSwipe;
						break;
					}
				}
			}
			
			
			// Bottom buttons share one size: the texture scaled by ScaleTextureSize and
			// WidthPercent, plus ScaleIPhone on wide screens.
			float widthButton = buttonsTex[0].width * 
				TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float heightButton = buttonsTex[0].height * TextureSelector.ScaleTextureSize.y;
			
			if (TextureSelector.IsWideScreen)
			{
				widthButton *= TextureSelector.ScaleIPhone.x;
				heightButton *= TextureSelector.ScaleIPhone.y;
			}
			
			// Restart sits at the bottom left, inset by fixed screen fractions; main menu, repair
			// and missions are each placed one button width to the right of the previous one.
			restart = UIButtonPressAble.Create(new Rect(Screen.width * 0.034179688f + 
				widthButton * 0.5f,
				Screen.height - Screen.height * 0.022135416f - heightButton * 0.5f, 
				widthButton, 
				heightButton), 
			                                   buttonsTex[0], new System.Action<int>((obj) =>
			                                   {
				// Disabled at once so repeated taps during the fade cannot queue another restart;
				// the fade callback closes the menu, unpauses and restarts the level.
				restart.Enabled = false;
				BlackScreen.SwitchScreens(1f, new System.Action(() =>
				                                                {
					DestroyElements();
					GUIMain.SetUnPause();
					Level.instance.Restart();	
				}), 1f
				                          );
			}), buttonsTex[1], new System.Action<int>((obj) => { }), new System.Action<int>((obj) => { }), true);
			restart.Transform3D.parent = transform;
			restart.Z = UICamera.distanseUI + buttonDistanse;
			
			restart.NeedTouchIn = true;
			restartText = Text3D.CreateText(restart.GetCurrentRect, restartString, TextureSelector.ButtonFontSize);
			restartText.Transform3D.parent = restart.Transform3D;
			
			// In Survival, restart is hidden and given zero width, so main menu, placed at
			// restart's x plus its width, takes its spot.
			if ((byte)Level.instance.gameMode == (byte)Level.GameMode.Survival)
			{
				restartText.Visible = restart.Enabled = restart.Visible = false;
				restart.Width = 0f;
			}
				
			mainMenu = UIButtonPressAble.Create(new Rect(
								restart.ScreenPosition.x +  restart.Width,
								restart.ScreenPosition.y, 
				widthButton, 
								heightButton), 
			                                    buttonsTex[0], new System.Action<int>((obj) =>
			                                                                          {
				// Buttons stay disabled while the confirmation is open. "Yes" fades out, closes
				// the menu, stops and clears the level, opens the main menu and, in Survival,
				// saves progress; "No" re-enables the buttons.
				DisableButtons();
				YesNoWindow.instance.Create(new System.Action<int>((obj2) =>
				                                                   {
					BlackScreen.SwitchScreens(0.5f, new System.Action(()=>
					                                                  {
						DestroyElements();
						GUIMain.SetUnPause();
						TeslaScript.instance.enabled = false;
						Level.ClearLevel();
						UIAnimation.StopAllCalls(Level.instance);
						Level.instance.enabled = false;
						MainMenuTW.instanse.Create();
						
						if (Level.instance.gameMode == Level.GameMode.Survival)
							StatsLogic.SaveSurvivalProgress();
					}), 0.5f);
				}), new System.Action<int>((obj2) =>
				                           {
					ActivateButtons();
				}), warningString);
			}), buttonsTex[1], new System.Action<int>((obj) => { }), new System.Action<int>((obj) => { }), true);
			mainMenu.Transform3D.parent = transform;
			mainMenu.Z = UICamera.distanseUI + buttonDistanse;
			mainMenu.NeedTouchIn = true;
			mainMenuText = Text3D.CreateText(mainMenu.GetCurrentRect, mainMenuString, TextureSelector.ButtonFontSize);
			mainMenuText.Transform3D.parent = mainMenu.Transform3D;
			
			repairTesla = UIButtonPressAble.Create(new Rect(mainMenu.ScreenPosition.x + mainMenu.Width,
								restart.ScreenPosition.y, widthButton, heightButton), 
								buttonsTex[0], 
								new System.Action<int>((obj) =>
			                                       				{
					// Clearing stopMusic keeps the pause music playing through DestroyElements
					// into the transition menu; the level UI and turret UI are hidden for it.
					repairTesla.Enabled = false;
					BlackScreen.SwitchScreens(0.5f, new System.Action(()=>
					                                                  {
						stopMusic = false;
						DestroyElements();
						TurretsLogic.UITurretVisible(false);
						LevelUIController.instanse.SetVisible(false);
						TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.InGame);
					}), 0.5f);
				}), buttonsTex[1], true);
			
			repairTesla.Transform3D.parent = transform;
			repairTesla.Z = UICamera.distanseUI + buttonDistanse;
			repairTesla.NeedTouchIn = true;
			repairText = Text3D.CreateText(repairTesla.GetCurrentRect, repairString, TextureSelector.ButtonFontSize);
			repairText.Transform3D.parent = repairTesla.Transform3D;
			
			missionsBut = UIButtonPressAble.Create(new Rect(repairTesla.ScreenPosition.x + repairTesla.Width,
				restart.ScreenPosition.y, widthButton, heightButton), 
			                                       buttonsTex[0], 
			                                       new System.Action<int>((obj) =>
			                                                              {
				// Same flow as repair: the music keeps playing, the level UI is hidden and the
				// missions menu opens instead.
				missionsBut.Enabled = false;
				BlackScreen.SwitchScreens(0.5f, new System.Action(()=>
				                                                  {
					stopMusic = false;
					DestroyElements();
					TurretsLogic.UITurretVisible(false);
					LevelUIController.instanse.SetVisible(false);
					MissionsMenuTW.instanse.Create(true);
				}), 0.5f);
			}), buttonsTex[1], true);
			
			missionsBut.Transform3D.parent = transform;
			missionsBut.Z = UICamera.distanseUI + buttonDistanse;
			missionsBut.NeedTouchIn = true;
			missionsText = Text3D.CreateText(missionsBut.GetCurrentRect, missionsString, TextureSelector.ButtonFontSize);
			missionsText.Transform3D.parent = missionsBut.Transform3D;

			// Missions shows only when both the level type and the game mode cast to 0.
			if ((byte)StatsLogic.GetLevelType == 0 && (byte)Level.instance.gameMode == 0)
				missionsText.Visible = missionsBut.Visible = missionsBut.Enabled = true;
			else
				missionsText.Visible = missionsBut.Visible = missionsBut.Enabled = false;
			
			// Set only after every element exists; ActivateButtons, DisableButtons and Update
			// check this flag before touching elements.
			create = true;
			enabled = true;

			TurretsLogic.UITurretVisible(false);
		}
		
		// Runs on every Create call, even when already built, so a stale tip is closed before a
		// tutorial tip may open.
		if (TipMenu.instance.IsOpen)
			TipMenu.instance.DestroyElements();

		// Special-use tutorial: everything is disabled except the first special, and an arrow
		// points at it. This method does not record the preference.
		if (Prefs.GetInt("tutorialUseSpecialShow") == 0)
		{
			if (Level.instance.showTutorial)
			{
				DisableButtons();
				
				TipMenu.instance.Create(TextureSelector.IsWideScreen? 5 : 2, 
				                        new Vector2(Screen.width * (TextureSelector.IsWideScreen ? 0.6f : 0.6f), Screen.height * 0.5f), 
				                        Localization.GetString("SpecialTutorial", "inSpecialsMenu"));
				TipMenu.instance.TurnOffEnable(false);
				TipMenu.instance.HideTipOff(true);
				specialButtons[0].Enabled = true;
				TipMenu.instance.CreateArrowFromTo(new Vector2(specialButtons[0].GetCurrentRect.x + TipMenu.SizeArrow.x * 2f,
				                                               specialButtons[0].GetCurrentRect.y), 
				                                   new Vector2(specialButtons[0].GetCurrentRect.x + TipMenu.SizeArrow.x, 
				                                               specialButtons[0].GetCurrentRect.y), 0.5f);
			}
		}
		else if (Prefs.GetInt("tutorialUseSpecialHotkeyShow") == 0)
		{
			DisableButtons();
			hotSpecialTutorialHotkey = true;
			TipMenu.instance.Create(TextureSelector.IsWideScreen? 5 : 2, 
			                        Localization.GetString("SpecialTutorial", "inSpecialsMenu2"));
			TipMenu.instance.onClose = () =>
			{
			};
			TipMenu.instance.TurnOffEnable(false);
			TipMenu.instance.HideTipOff(true);
			TipMenu.instance.CreateArrowFromTo(new Vector2(LevelUIController.instanse.HotSpecialOneRect.x, LevelUIController.instanse.HotSpecialOneRect.y + TipMenu.SizeArrow.y * 2f),
			                                   new Vector2(LevelUIController.instanse.HotSpecialOneRect.x, LevelUIController.instanse.HotSpecialOneRect.y + TipMenu.SizeArrow.y), 0.5f);

			LevelUIController.instanse.specialButtons[0].Enabled = true;
		}
	}

	/// <summary>
	/// Moves the tutorial from the hotkey step to the special step: it enables the first special,
	/// points at it, and on close re-enables all buttons and stores the preference so the hotkey
	/// tutorial is not shown again.
	/// </summary>
	public void HotKeySpecialTutorialClick()
	{
		hotSpecialTutorialHotkey = false;
		hotSpecialTutorialSpecial = true;
		specialButtons[0].Enabled = true;
		TipMenu.instance.Create(TextureSelector.IsWideScreen? 5 : 2, 
		                        new Vector2(Screen.width * (TextureSelector.IsWideScreen ? 0.6f : 0.6f), Screen.height * 0.5f), 
		                        Localization.GetString("SpecialTutorial", "inSpecialsMenu2"));
		TipMenu.instance.HideTipOff(true);
		TipMenu.instance.TurnOffEnable(false);
		TipMenu.instance.onClose = () =>
		{
			ActivateButtons();
			Prefs.SetInt("tutorialUseSpecialHotkeyShow", 1);
		};
		TipMenu.instance.CreateArrowFromTo(new Vector2(specialButtons[0].GetCurrentRect.x + TipMenu.SizeArrow.x * 2f,
		                                                  specialButtons[0].GetCurrentRect.y), 
		                                      new Vector2(specialButtons[0].GetCurrentRect.x + TipMenu.SizeArrow.x, 
		                                                  specialButtons[0].GetCurrentRect.y), 0.5f);
	}

	/// <summary>
	/// The x of pointPosition is used as this frame's drag delta. Past either end of the row
	/// (offset above 0, or below minus the last button's x), the delta is cut to 10% to give a
	/// rubber-band feel.
	/// </summary>
	void OnSwipping(Vector2 pointPosition)
	{
		Debug.Log("to swipe  = " + toSwipe + " current = " + currentSwipe + " lastSpecialPositionXWidthScreen = " + lastSpecialPositionXWidthScreen);
		if(toSwipe.x + currentSwipe.x > 0f)
			pointPosition *= 0.1f;
		else if (toSwipe.x + currentSwipe.x < -lastSpecialPositionXWidthScreen)
			pointPosition *= 0.1f;

		for (int i = 0; i < specialButtons.Length; i++)
		{
			// The buttons move directly during a drag; Update's easing is paused while the
			// detector reports a swipe in progress.
			specialButtons[i].ScreenPosition += new Vector2(pointPosition.x, 0f);
			cooldowns[i].ScreenPosition = new Vector2(specialButtons[i].ScreenPosition.x, cooldowns[i].ScreenPosition.y);
		}
		currentSwipe += new Vector2(pointPosition.x, 0f);

		// Buttons disabled here come back through CheckTutorialSpecialBut in OnRelease.
		if (Mathf.Abs(currentSwipe.x) > Screen.width * koefMove)
			foreach (UIButtonPressAble but in specialButtons)
				but.Enabled = false;
	}

	/// <summary>
	/// Picks the button now closest to screen centre. A tap-length release snaps to it. A fling
	/// moves last.x / 100 positions, capped at 2 and against the drag direction: with nearest 5,
	/// last.x = 150 gives (int)3.5 = 3, and last.x = −350 gives 5 + 2 = 7. The result is clamped
	/// and centred through toSwipe.
	/// </summary>
	void OnRelease(Vector2 last)
	{
		currentSwipe = Vector2.zero;

		int maxPos = -1;
		float dist = 100000f;

		for (int i = 0; i < specialButtons.Length; i++)
		{
			float curDist = Mathf.Abs(specialButtons[i].ScreenPosition.x - Screen.width * 0.5f);
			if (curDist < dist)
			{
				dist = curDist;
				maxPos = i;
			}
		}

		if (maxPos >= 0)
		{
			if (Mathf.Abs(last.x) < swipe.SwipeLenght)
			{
				maxPos = NormalizeSpecials(maxPos);
				toSwipe = new Vector2(Screen.width * 0.5f - 
				                      backDict[specialButtons[maxPos]].x, 0f); 
			}
			else
			{
				int pos = (int)(maxPos - 
				                (Mathf.Abs(last.x / 100) >= 2 ? 
				 2 * Mathf.Sign(last.x) : last.x / 100));

				// Clamps to a valid index first; NormalizeSpecials then keeps it off the two ends.
				pos = pos < 0 ? 0 : pos >= specialButtons.Length ? specialButtons.Length - 1 : pos;
				pos = NormalizeSpecials(pos);
				toSwipe = new Vector2(Screen.width * 0.5f - 
				                      backDict[specialButtons[pos]].x, 0f); 
			}
		}

		// Re-enables the buttons disabled during the drag.
		CheckTutorialSpecialBut();
	}

	/// <summary>
	/// While the buy tutorial preference is 0, every special is enabled so an unbought one can be
	/// tapped to show the buy tip; afterwards only bought specials are enabled.
	/// </summary>
	void CheckTutorialSpecialBut()
	{
		bool purchased = false;
		if (Prefs.GetInt("tutorialSpecialBuy") == 0)
			purchased = true;
		
		for(int i = 0; i < specialButtons.Length; i++)
		{
			Debug.Log("I = " + i);
			Debug.Log("sp I = " + specialButtons[i]);

			
			if(purchased)
				specialButtons[i].Enabled = true;
			else
				specialButtons[i].Enabled = SpecialsLogic.instance.specials[i].bought;
		}
	}

	/// <summary>
	/// Clamps to [1, Length − 2] so the centred button has a neighbour on each side, e.g. with 13
	/// specials 0 becomes 1 and 12 becomes 11.
	/// </summary>
	int NormalizeSpecials(int idx)
	{
		if (idx < 1)
			return 1;
		
		if (idx > specialButtons.Length - 2)
			return specialButtons.Length - 2;

		return idx;
	}
	
	/// <summary>
	/// Menu elements are touched only while created, but the level UI is re-enabled in every case.
	/// </summary>
	public void ActivateButtons()
	{
		if (create)
		{
			CheckTutorialSpecialBut();
			
			if (TextureSelector.IsWideScreen)
				swipe.Enable = true;
			
			missionsBut.Enabled = repairTesla.Enabled = mainMenu.Enabled = restart.Enabled = true;
		}
		
		LevelUIController.instanse.ActivateButtons();
	}
	
	/// <summary>
	/// Mirror of ActivateButtons: menu elements only while created, the level UI in every case.
	/// </summary>
	public void DisableButtons()
	{
		if (create)
		{
			for(int i = 0; i < specialButtons.Length; i++)
				specialButtons[i].Enabled = false;
			
			if (TextureSelector.IsWideScreen)
				swipe.Enable = false;
			
			missionsBut.Enabled = repairTesla.Enabled = mainMenu.Enabled = restart.Enabled = false;
		}

		LevelUIController.instanse.DisableButtons();
	}

	/// <summary>
	/// UseSpecial mode handles three cases: a bought, ready special unpauses, closes the menu,
	/// fires it and registers a back action that re-pauses and reopens the menu; a bought special
	/// on cooldown opens a reset popout; an unbought special may show the buy tip.
	/// </summary>
	void SpecialSelect(int idx)
	{		
		switch (typeMenu)
		{
		case Type.UseSpecial:
		{
			if (SpecialsLogic.instance.specials[idx].bought)
			{
				if (SpecialsLogic.instance.specials[idx].activeSpecial)
				{
					GUIMain.SetUnPause();
					
					// The menu is destroyed before UseSpecial runs, so the special starts with the
					// game screen already restored.
					DestroyElements();
					SpecialsLogic.instance.specials[idx].UseSpecial();
					SpecialTouchManager.instance.SetBackAction(()=>
					                                           {
						GUIMain.SetPause();
						instanse.Create();
					});
					
					LevelUIController.CheckBossMusic();
				}
				else
				{
					DisableButtons();
					// Popout callbacks: the first re-enables buttons, the second closes the menu
					// and hides the level UI, and the last rebuilds the menu and shows the level
					// UI again.
					SpecialCooldownReset reset = new SpecialCooldownReset(SpecialsLogic.instance.specials[idx]);
					reset.Description = resetCooldownString;
					PopoutTeslarScoreTW.instanse.Create(ActivateButtons, 
						() =>
						{
							DestroyElements();
							LevelUIController.instanse.SetVisible(false);
						}, 
						reset, true, () =>
						{
							Create();
							LevelUIController.instanse.SetVisible(true);
						});
				}
			}
			else
			{
				if (Prefs.GetInt("tutorialSpecialBuy") == 0)
				{
					TipMenu.instance.Create(TextureSelector.IsWideScreen? 3 : 2, tutorialSpecialBuy);
				}

				// Queued through UIAnimation.MakeCallEachFrame to set the tapped unbought button
				// back to the disabled frame texture.
				UIAnimation.MakeCallEachFrame(this, new System.Action[]
				                              {
					()=>
					{
						specialButtons[idx].Tex2d = specialFrameTex[2];
					}
				});
			}
		}
			break;
		// Binds the special to the pending slot only if it is bought. Hotkey mode is then left in
		// every case, and the frame textures are refreshed: normal for enabled and bought
		// specials, disabled otherwise.
		case Type.Hotkey:
			if (SpecialsLogic.instance.specials[idx].bought)
			{
				SpecialsLogic.HotKeySpecial(idx, hotKeyIdx);
				LevelUIController.instanse.UpdateHotSpecials();
			}
			
			CancelHotKey(0);

			CheckTutorialSpecialBut();

			if(hotSpecialTutorialSpecial)
			{
				hotSpecialTutorialSpecial = false;
				TipMenu.instance.DestroyElements();
			}

			for (int i = 0; i < specialButtons.Length; i++)
			{
				if (specialButtons[i].Enabled && SpecialsLogic.instance.specials[i].bought)
				{
					specialButtons[i].Tex2d = specialFrameTex[0];
				}
				else
				{
					specialButtons[i].Tex2d = specialFrameTex[2];
				}
			}			
			SetType(Type.UseSpecial, -1);
			break;
		}

		Debug.Log("Idx = " + idx);
	}
	
	/// <summary>
	/// On wide screens, when not dragging, each button moves a SpeedSwiping × deltaTime fraction of
	/// the remaining distance toward base + toSwipe each frame, so it slows as it arrives.
	/// </summary>
	void Update()
	{
		if (create)
		{
			if (TextureSelector.IsWideScreen && !swipe.IsSwiping && swipe.Enable)
			{
				for (int i = 0; i < specialButtons.Length; i++)
				{
					specialButtons[i].ScreenPosition = Vector2.Lerp(specialButtons[i].ScreenPosition, backDict[specialButtons[i]] + toSwipe, SwipeDetector.SpeedSwiping * ThreadAnimationMain.LastDeltaTime);
					cooldowns[i].ScreenPosition = new Vector2(specialButtons[i].ScreenPosition.x, cooldowns[i].ScreenPosition.y);
				}
			}
			
			// For each bought special, the overlay height is Left × picture height (e.g. 0.5 × 100
			// = 50 px), with vertical tiling Left. Its y is shifted by percentage × half the
			// picture height. Text shows the rounded seconds and the "left" string while Left > 0.
			for (int i = 0; i < SpecialsLogic.instance.specials.Length; i++)
			{
				if (SpecialsLogic.instance.specials[i].bought)
				{
					cooldowns[i].ScreenRect = new Rect(cooldowns[i].ScreenPosition.x, specialViews[i].ScreenPosition.y + 
					                                   SpecialsLogic.instance.specials[i].percentage * specialViews[i].Height * 0.5f, 
					                                                   cooldowns[i].Width, SpecialsLogic.instance.specials[i].Left * specialViews[i].Height);
					cooldowns[i].Tile = new Vector2(1, SpecialsLogic.instance.specials[i].Left);
					
					if (SpecialsLogic.instance.specials[i].Left > 0)
						specialsCooldownText[i].Text = System.Math.Round(SpecialsLogic.instance.specials[i].TimeLeft, 0)+ " " + 
							secondsString + "\r\n" + leftString;
					else
						specialsCooldownText[i].Text = string.Empty;
				}
			}		
		}
	}

	/// <summary>
	/// Guarded by isResourceLoaded so repeated Create calls load once. Paths depend on
	/// TextureSelector's folder, and the per-special textures are looked up by each special's
	/// specialName.
	/// </summary>
	public void LoadResources()
	{
		if (!isResourceLoaded)
		{
			backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones"), typeof(Texture2D)) as Texture2D;
			
			cooldownTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/cool") as Texture2D;
			
			buttonsTex = new Texture2D[2];
			
			buttonsTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			buttonsTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
			
			specialsTex = new Texture2D[13];
			
			specialFrameTex = new Texture2D[4];
			specialFrameTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/specialBack") as Texture2D;
			specialFrameTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/specialBackPressed") as Texture2D;
			specialFrameTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/specialBackDisable") as Texture2D;
			specialFrameTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/lockSpecial") as Texture2D;
			
			iconsTex = new Texture2D[13];
			for (int i = 0; i < SpecialsLogic.instance.specials.Length; i++)
			{
				specialsTex[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
				                                "/NewSpecialsMenu/SpecialsView/" + SpecialsLogic.instance.specials[i].specialName) as Texture2D;
				iconsTex[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + 
				                             "/NewSpecialsMenu/icons/iconUpgrade" + SpecialsLogic.instance.specials[i].specialName + "2") as Texture2D;
			}
			isResourceLoaded = true;
			
		}
	}

	/// <summary>
	/// Releases the button, frame, picture and icon textures, then nulls the arrays so the next
	/// LoadResources allocates them again.
	/// </summary>
	public  void UnLoadResources()
	{
		if (isResourceLoaded)
		{
			Resources.UnloadAsset(buttonsTex[0]);
			Resources.UnloadAsset(buttonsTex[1]);
			
			for (int i = 0; i < specialFrameTex.Length; i++)
				Resources.UnloadAsset(specialFrameTex[i]);
			for (int i = 0; i < specialsTex.Length; i++)
			{
				Resources.UnloadAsset(specialsTex[i]);
				Resources.UnloadAsset(iconsTex[i]);
			}

			buttonsTex = specialFrameTex = specialsTex = iconsTex = null;

			isResourceLoaded = false;
		}
	}

	public bool IsResourcesLoaded 
	{
		get{ return isResourceLoaded;}
	}

	/// <summary>
	/// Reloads strings only on first use or after a language change, and also relocalizes
	/// SpecialsLogic. Create calls it before building, so button labels use current strings.
	/// </summary>
	public void DoLocalize()
	{
		if (!isLocalized || curLanguage != Localization.GetLanguage)
		{
			mainMenuString = Localization.GetString("SpecialMenu", "mainMenu");
			restartString = Localization.GetString("SpecialMenu", "restart");
			repairString = Localization.GetString("SpecialMenu", "repair");
			missionsString = Localization.GetString("SpecialMenu", "mission");
			resetCooldownString = Localization.GetString("SpecialMenu", "resetCooldown");
			warningString = Localization.GetString("SpecialMenu", "warning");
			
			scoreString = Localization.GetCommonString("score");
			teslarsString = Localization.GetCommonString("teslars");
			secondsString = Localization.GetCommonString("seconds");
			leftString = Localization.GetString("SpecialMenu", "left");
			tutorialSpecialBuy = Localization.GetString("SpecialMenu", "tutorialSpecialBuy");
			
			SpecialsLogic.DoLocalize();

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
