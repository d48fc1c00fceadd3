/*
 * Builds and runs a scrolling turret-selection screen. Create loads textures and localized
 * strings, then lays out the background, header, back button, money panel and page indicators,
 * plus one turret button with an overlaid buy button per cannon. Swipe callbacks drag the turret
 * buttons sideways, OnRelease decides whether to step swipeTo by half a screen, and Update eases
 * the buttons toward their start positions plus swipeTo whenever no drag is active. Turret and buy
 * buttons fade to the upgrade menu for the slot index given to Create(int), and Back fades to the
 * transition menu. DestroyElements removes the created elements and unloads the textures, so
 * Create can rebuild the screen later.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TurretMenuTW : MenuParentNew, ITextureLoadable, ILocalized {

	public static TurretMenuTW instanse;
	/// <summary>
	/// Share of Screen.width a drag must pass before pressed buttons are released and disabled; Buy
	/// also ignores presses beyond it. At 1024 px wide this is about 20 px.
	/// </summary>
	private float koefMove = 0.02f;
	// бэкграунд, сверху, кнопка возвр
	private Texture2D backgroundTex, topTex, moneyTex, controlTex;
	private UIPlaneAcceleratable background;
	private GUIPlaneController top, moneyInfo;
	private Rect scoreRect, sRect, tRect, teslarRect;
	public Font fontFinanceInfoType;
	public int fontFinanceInfoSize;

	// названия оружия
	public int turretNameFontSize;
	public int turretNameFontSizeWideScreen;
	public int turretNameFontSizeRussian;
	public int turretNameFontSizeRussianWideScreen;
	
	// текстуры иконочек и кнопок покупки
	private UnityEngine.Texture2D[] backButtonTex;
	private UnityEngine.Texture2D[] turretTextures;
	private Texture2D[] buyButtonTex;
	// кнопки на экране
	private UIButtonPressAble backButton;
	private UIButtonPressAble[] buyButton;
	private UIButtonPressAble[] turretBut;
	// индикаторы прокрутки и стрелки под кнопкой возвр
	private UnityEngine.Texture2D[] indicatorArrowLeftTex;
	private UnityEngine.Texture2D[] indicatorTex;
	private GUIPlaneController[] indicators;
	private GUIPlaneController leftArrow, rightArrow;
	// свайп управление индикаторами и стрелками
	private SwipeDetector swipe;
	/// <summary>
	/// swipeTo is the resting page offset, 0 or a negative multiple of half the screen width;
	/// currentSwipe is the offset built up by the drag in progress and is zeroed on release.
	/// </summary>
	private Vector2 swipeTo, currentSwipe;
	/// <summary>
	/// True while no drag is in progress; Update only eases buttons toward swipeTo while this is
	/// set, so it never fights a finger-driven drag.
	/// </summary>
	private bool swipeNewValueSet = true;
	// стартовые позиции кнопок, для справедливого сдвига
	private Dictionary<IUITransform, Vector2> startPositions;
	// сохраняем индекс выбранной турели
	private int turretIdx;

	// локализация и все тексты турели
	private bool isLocalized;
	/// <summary>
	/// Starts at None so the first DoLocalize call always loads the strings.
	/// </summary>
	private Localization.Languages curLanguage = Localization.Languages.None;
	private string back, topName, buy;
	private Text3D topText, backText, scoreText, teslarsText;
	private Text3D[] buyText;
	private Text3D[] turretNameText;

	/// <summary>
	/// Publishes this component through the static field, which the rest of the menu code reaches
	/// it by.
	/// </summary>
	void Awake(){
		instanse = this;
	}
	/// <summary>
	/// Stores the slot index before building, because Buy later passes
	/// TurretsLogic.instance.slots[turretIdx] to the upgrade menu.
	/// </summary>
	public void Create(int idx){
		turretIdx = idx;
		Create ();
	}

	/// <summary>
	/// Builds everything only when create is false, so a repeated call does nothing until
	/// DestroyElements has run. Textures and strings must be loaded first because the layout sizes
	/// come from texture dimensions.
	/// </summary>
	public override void Create() {
		if(!create) {
            LoadResources();
			DoLocalize();

            // Cannon display names are refreshed on every build, so a language change shows up the
            // next time the screen opens.
            for(int i = 0; i < TurretsLogic.instance.cannons.Length; ++i){
				TurretsLogic.instance.cannons[i].viewName = Localization.GetString("TurretMenu", TurretsLogic.instance.cannons[i].turretName);

			}
			
			GUIMain.SetScreenSettings(GUIMain.Screens.TurretMenu);
			
			// The background is 1.25 times the screen in each direction and centred, so it
			// overhangs every edge.
			background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, this, true);
			background.Transform3D.parent = this.transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);

			// ---------------- создание топа --------------------
			float h = topTex.height * TextureSelector.ScaleTextureSize.y;
			// The header is centred horizontally, and its centre sits half its height plus a small
			// screen-height margin below the top.
			top = GUIPlaneController.Create (new Rect (Screen.width * 0.5f, h * 0.5f + 0.009114583f * Screen.height, 
			                                           topTex.width * TextureSelector.ScaleTextureSize.x, 
			                                           h), topTex);
			top.Transform3D.parent = this.transform;
			// One less than the background's Z, keeping the header on its own layer apart from the
			// background.
			top.Z = background.Z - 1;
			topText = Text3D.CreateText (top.GetCurrentRect, topName, TextureSelector.TopSize);
			topText.Transform3D.parent = top.Transform3D;

			// ----------------- создание кнопки возвр --------------
			float w = backButtonTex [0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			h = backButtonTex [0].height * TextureSelector.ScaleTextureSize.y;

			// On wide screens the back button gets the extra iPhone scale on top of the usual
			// texture scaling.
			if(TextureSelector.IsWideScreen) {
				w *= TextureSelector.ScaleIPhone.x;
				h *= TextureSelector.ScaleIPhone.y;
			}

			// The centre is placed so the button's left edge sits a small margin in from the left
			// and its bottom edge a small margin above the bottom of the screen.
			backButton = UIButtonPressAble.Create (new Rect (0.034179688f * Screen.width + w * 0.5f, 
			                                                  Screen.height - 0.022135416f * Screen.height - h * 0.5f,
			                                                  w, 
			                                                  h), 
				                                    backButtonTex [0], Back, backButtonTex [1],true);
			backButton.Transform3D.parent = this.transform;
			backButton.Z = UICamera.distanseUI + buttonDistanse;
			backText = Text3D.CreateText (backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
			backText.Transform3D.parent = backButton.Transform3D;


			turretBut = new UIButtonPressAble[TurretsLogic.instance.cannons.Length];
			buyButton = new UIButtonPressAble[TurretsLogic.instance.cannons.Length];
			turretNameText = new Text3D[turretBut.Length];
			buyText = new Text3D[turretBut.Length];
			startPositions = new Dictionary<IUITransform, Vector2>();

			// -------------- создание турелей, кнопок, и
			w = turretTextures[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			// bWidth is the gap between turret columns. Two button widths are taken from the
			// screen width and the rest is split by 2.75, so about three gaps fit inside the
			// visible part.
			float bWidth = (Screen.width - w * 2) / 2.75f;
			h =  turretTextures[0].height * TextureSelector.ScaleTextureSize.y;
			for(int i = 0; i < TurretsLogic.instance.cannons.Length; ++i) {
				// Buttons fill columns of two: i/2 picks the column and i%2 the row, at 300 or 560
				// out of a 768-high design. For example, i = 3 lands in column 1, lower row.
				turretBut[i] = UIButtonPressAble.Create(new Rect(bWidth + w * 0.5f + ((i)/2)*(w + bWidth), 
				                                                      (300 + (i %2)*260)/768f*Screen.height,
				                                                     w, h), 
				                                                		turretTextures[i], Buy, turretTextures[i], true);
				turretBut[i].Transform3D.parent = this.transform;
				turretBut[i].Z = UICamera.distanseUI + buttonDistanse;
				// Index is passed back to Buy, which uses it to pick the cannon; the buy button
				// below gets the same index.
				turretBut[i].Index = i;
				turretBut[i].SetPlaySoundTouchDown(false);
				// The resting positions recorded here are the base that Update adds swipeTo to
				// when easing the buttons back into place.
				startPositions[turretBut[i]] = turretBut[i].ScreenPosition;
				// The placement formula matches the one in Update, so the buy button keeps the
				// same offset from its turret while scrolling.
				buyButton[i] = UIButtonPressAble.Create(new Rect(turretBut[i].ScreenPosition.x + turretBut[i].Width * 0.5f - 
				                                                 buyButtonTex[1].width * 0.5f * TextureSelector.ScaleTextureSize.x * 
						                                         TextureSelector.WidthPercent,
				                                                 turretBut[i].ScreenPosition.y + turretBut[i].Height * 0.5f - 
				                                                 buyButtonTex[1].height * 0.5f * TextureSelector.ScaleTextureSize.y, 
				                                                 buyButtonTex[1].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, 
				                                                 buyButtonTex[1].height * TextureSelector.ScaleTextureSize.y),
				                                                 buyButtonTex[0], Buy, buyButtonTex[1],true);
				buyButton[i].Transform3D.parent = this.transform;
	            // One less than its turret's Z, so the overlaid buy button sits on its own layer
	            // in front of the turret plane.
	            buyButton[i].Z = turretBut[i].Z - 1;
				buyButton[i].Index = i;
				buyButton[i].SetPlaySoundTouchDown(false);
                // Russian names use their own inspector font sizes, and each language has a
                // wide-screen variant. Both branches use the same name rectangle, placed on the
                // upper left of the turret button.
                switch(Localization.GetLanguage){
                    case Localization.Languages.Russian:
                        turretNameText[i] = Text3D.CreateText(new Rect(turretBut[i].GetCurrentRect.x - turretBut[i].GetCurrentRect.width * 0.2f, 
                            turretBut[i].GetCurrentRect.y - turretBut[i].GetCurrentRect.height * 44f / 100f, turretBut[i].GetCurrentRect.width * 0.6f, 
                            turretBut[i].GetCurrentRect.height * 0.1f), TurretsLogic.instance.cannons[i].viewName, LocalFont, 
                            TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? turretNameFontSizeRussianWideScreen : 
                                turretNameFontSizeRussian);
                        break;
                    default:
                        turretNameText[i] = Text3D.CreateText(new Rect(turretBut[i].GetCurrentRect.x - turretBut[i].GetCurrentRect.width * 0.2f, 
                            turretBut[i].GetCurrentRect.y - turretBut[i].GetCurrentRect.height * 44f / 100f, turretBut[i].GetCurrentRect.width * 0.6f, 
                            turretBut[i].GetCurrentRect.height * 0.1f), TurretsLogic.instance.cannons[i].viewName, LocalFont, 
                            TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? turretNameFontSizeWideScreen : 
                                turretNameFontSize);
                        break;
                }
				turretNameText[i].Transform3D.parent = turretBut[i].Transform3D;
				buyText[i] = Text3D.CreateText(new Rect(buyButton[i].GetCurrentRect.x + buyButton[i].GetCurrentRect.width * 0.1f, 
				                                        buyButton[i].GetCurrentRect.y, 
				                                	    buyButton[i].GetCurrentRect.width * 0.8f, buyButton[i].Height),buy);
				buyText[i].Transform3D.parent = buyButton[i].Transform3D;
			}
			// финансы
			w = moneyTex.width * TextureSelector.ScaleTextureSize.x;
			h = moneyTex.height * TextureSelector.ScaleTextureSize.y;
			// The money panel hugs the right edge and sits just below the header.
			moneyInfo = GUIPlaneController.Create (new Rect (Screen.width - w * 0.6f,
				                                                 top.ScreenPosition.y + top.Height * 0.5f + h * 0.65f, w, h), moneyTex);
			moneyInfo.Transform3D.parent = this.transform;
			moneyInfo.Z = UICamera.distanseUI + buttonDistanse;
			// sRect and tRect are the upper and lower rows of the money panel. scoreRect and
			// teslarRect start where those rows end and reach to 85 percent of the panel width.
			sRect = new Rect (moneyInfo.GetCurrentRect.x - moneyInfo.GetCurrentRect.width * 0.45f + 0f, 
			                 moneyInfo.GetCurrentRect.y - moneyInfo.Height * 0.45f  + 0f, 
			                 moneyInfo.GetCurrentRect.width * 0.2f, h * 0.4f);
			tRect = new Rect (moneyInfo.GetCurrentRect.x - moneyInfo.GetCurrentRect.width * 0.45f + 0f, 
			                 moneyInfo.GetCurrentRect.y + 0f, 
			                 moneyInfo.GetCurrentRect.width * 0.2f, h * 0.4f);
			scoreRect = new Rect (sRect.x + sRect.width, 
			                      sRect.y, 
			                      moneyInfo.GetCurrentRect.width * 0.85f - sRect.width, sRect.height);
			teslarRect = new Rect (tRect.x + tRect.width, 
			                       tRect.y, 
			                       moneyInfo.GetCurrentRect.width * 0.85f - tRect.width, tRect.height);
			// These rects are worked out top-left based, so they are converted to the centre-based
			// form Text3D expects. The values are refreshed every frame in Update.
			scoreText = Text3D.CreateText (UICamera.TopLeftRectToCenterRect (scoreRect), 
			                               GUIMain.GetFormatValue(Level.instance.levelScore),
			                               fontFinanceInfoType,
			                               FontStyle.Normal,
			                               fontFinanceInfoSize);
			scoreText.Transform3D.parent = moneyInfo.Transform3D;
			teslarsText = Text3D.CreateText (UICamera.TopLeftRectToCenterRect (teslarRect), 
			                                 GUIMain.GetFormatValue(Level.instance.levelTeslars),
			                                 fontFinanceInfoType,
			                                 FontStyle.Normal,
			                                 fontFinanceInfoSize);
			teslarsText.Transform3D.parent = moneyInfo.Transform3D;


			// ----------------------- создание индикаторов прокрутки и кнопок вперед-назад --------------------
			int lenforIndic = (turretBut.Length - 2) / 2 + ((turretBut.Length - 2) % 2 == 0 ? 0 : 1);
			lenforIndic = lenforIndic < 1 ? 1 : lenforIndic;
			indicators = new GUIPlaneController[lenforIndic];
			w = indicatorTex [0].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x;
			h = indicatorTex [0].height * TextureSelector.ScaleTextureSize.y;
			for (int i = 0; i < indicators.Length; i++) {
				// Indicators are spread around the screen centre at 0.7 of their width apart, with
				// a half-width shift when the count is odd; every even index is raised by 0.35 of
				// the height.
				indicators [i] = GUIPlaneController.Create (new Rect ((Screen.width * 0.5f + w*(i - indicators.Length / 2) * 0.7f 
			                                                     + (indicators.Length % 2 == 0 ? 0 : w * 0.5f)), backButton.GetCurrentRect.y + (i % 2 == 0 ? h * 0.35f : 0), 
				                                                       w, h), indicatorTex [0],true);
				indicators [i].Transform3D.parent = this.transform;
				indicators [i].Z = backButton.Z;
			}
			
			float wl = indicatorArrowLeftTex [0].width * TextureSelector.WidthPercent * TextureSelector.ScaleTextureSize.x, hl = indicatorArrowLeftTex [0].height * TextureSelector.ScaleTextureSize.y;
			
			// The arrows sit just outside the first and last indicators; the right one reuses the
			// left arrow texture and is mirrored by the negative x scale below.
			leftArrow = GUIPlaneController.Create (new Rect (indicators [0].GetCurrentRect.x - w * 0.5f - wl * 0.3f, 
			                                                indicators [0].GetCurrentRect.y,
			                                                wl, hl), indicatorArrowLeftTex [0],true);
			leftArrow.Transform3D.parent = this.transform;
			leftArrow.Z = backButton.Z;
			
			rightArrow = GUIPlaneController.Create (new Rect (indicators [indicators.Length - 1].GetCurrentRect.x + w * 0.5f + wl * 0.3f, 
			                                                indicators [indicators.Length - 1].GetCurrentRect.y,
			                                                wl, hl), indicatorArrowLeftTex [0], true);
			rightArrow.Transform3D.parent = this.transform;
			rightArrow.Z = backButton.Z;
			rightArrow.Transform3D.localScale = new Vector3(-rightArrow.Transform3D.localScale.x, rightArrow.Transform3D.localScale.y,
			                                                rightArrow.Transform3D.localScale.z);

            // The detector and its handlers are made only once, so rebuilding the screen never
            // subscribes OnSwiping or OnRelease twice. Its area covers the band between the header
            // and the bottom controls.
            if (swipe == null) {
                swipe = new SwipeDetector(new Rect(0f, 0.15104167f * Screen.height, Screen.width, 0.7942708f * Screen.height));
                swipe.OnSwipe += new SwipeDetector.Detect(OnSwiping);
                swipe.OnRelease += new SwipeDetector.Release(OnRelease);
                swipe.SwipeLenght = 50f;
            }
            swipe.Enable = true;

            // swipeTo is not reset by DestroyElements, so a rebuilt screen marks the page last
            // shown, and Update slides the freshly placed buttons back to it.
            CheckIndicator(swipeTo.x);
			create = true;
			enabled = true;
		}
	}

	/// <summary>
	/// Moves every turret and buy button by the drag step. Past an edge page the step is damped by
	/// 0.5 times (1 - |currentSwipe.x| / width): at 1000 px wide with 200 px already dragged, a 10
	/// px step becomes 4 px.
	/// </summary>
	private void OnSwiping(Vector2 dir) {
		// Clearing the flag stops Update's easing for the rest of the drag.
		if (swipeNewValueSet) {
			swipeNewValueSet = false;
		}
		if ((currentSwipe.x > 0 && swipeTo.x >= 0) || (currentSwipe.x < 0 && swipeTo.x <= -Screen.width * 0.5f)) {
			dir = new Vector2(dir.x * 0.5f * (1f - Mathf.Abs(currentSwipe.x / Screen.width)), 0);
		}
		for (int i = 0; i < turretBut.Length; i++) {
			turretBut[i].ScreenPosition = turretBut[i].ScreenPosition + new Vector2(dir.x, 0);
			buyButton[i].ScreenPosition = buyButton[i].ScreenPosition + new Vector2(dir.x, 0);
		}
		currentSwipe = currentSwipe + dir;
		// Once the drag passes the koefMove threshold, pressed buttons are released and all are
		// disabled, so a drag that began on a button never ends as a purchase.
		if(Mathf.Abs(currentSwipe.x) >= Screen.width * koefMove) {
			foreach (UIButtonPressAble but in buyButton) {
				if(but.Pressed) {but.OnRelease(0);}
				but.Enabled = false;
			}
			foreach (UIButtonPressAble but in turretBut) {
				if(but.Pressed) {but.OnRelease(0);}
				but.Enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Moves to the neighbouring page if the gesture was a fast flick longer than SwipeLenght or a
	/// slow drag past a quarter of the screen, and only if CheckSwipe allows that direction. It
	/// then resets the drag state, re-enables the buttons and updates the indicators.
	/// </summary>
	private void OnRelease(Vector2 last) {
		Debug.Log ("Curr = " + currentSwipe.x + "  toSwipe = " + swipeTo);
		if (Mathf.Abs(last.x) > swipe.SwipeLenght) {
			if (CheckSwipe(Mathf.Sign (last.x))) {
				// CheckSwipe has already required last.x and currentSwipe.x to share a sign, so
				// stepping by the sign of currentSwipe.x goes the way of the flick.
				swipeTo = swipeTo + new Vector2(Mathf.Sign (currentSwipe.x) * Screen.width * 0.5f, 0);
			}
		} else {
			if (Mathf.Abs(currentSwipe.x) > Screen.width * 0.25f) {
				if(CheckSwipe(Mathf.Sign(currentSwipe.x))) {
					swipeTo = swipeTo + new Vector2(Mathf.Sign (currentSwipe.x) * Screen.width * 0.5f, 0);
				}
			}
		}
		currentSwipe = Vector2.zero;
		swipeNewValueSet = true;
		foreach (UIButtonPressAble but in buyButton) {
			but.Enabled = true;
		}
		foreach (UIButtonPressAble but in turretBut) {
			but.Enabled = true;
		}
		CheckIndicator (swipeTo.x);
	}
	
	/// <summary>
	/// Turns the page offset into an indicator index: at 1024 px wide, swipeTo = -512 gives -(-512)
	/// / 512 = 1. That indicator is highlighted, and each arrow shows texture [0] at its own end
	/// and [1] otherwise.
	/// </summary>
	private void CheckIndicator(float swipeTo) {
		int idx = -(int)swipeTo / (int)(Screen.width * 0.5f);
		for (int i = 0; i < indicators.Length; ++i) {
			indicators [i].Tex2d = indicatorTex [0];
		}
		indicators [idx].Tex2d = indicatorTex [1];
		leftArrow.Tex2d = idx == 0 ? indicatorArrowLeftTex [0] : indicatorArrowLeftTex [1];
		rightArrow.Tex2d = idx == indicators.Length - 1 ? indicatorArrowLeftTex [0] : indicatorArrowLeftTex [1];
	}
	
	/// <summary>
	/// Allows a step only when the requested direction matches the drag. Moving right needs
	/// swipeTo.x below 0, and moving left needs it above minus half the screen width, so swipeTo
	/// stays between those two pages.
	/// </summary>
	private bool CheckSwipe(float dir) {
		Debug.Log ("swipe to x = " + swipeTo.x);
		if (Mathf.Sign (dir) == Mathf.Sign (currentSwipe.x)) {
			if (dir > 0) {
				if (swipeTo.x < 0) {
					return true;
				}
				return false;
			} else {
				if(swipeTo.x > -Screen.width * 0.5f) {
					return true;
				}
				return false;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Removes the built elements, disables the swipe detector and unloads the textures. It does
	/// nothing unless Create has run.
	/// </summary>
	public override void DestroyElements() {
		if (create){
			background.Remove();
			backButton.Remove();
			top.Remove();
			for (int i = 0; i < turretBut.Length; i++) {
				turretBut[i].Remove();
				buyButton[i].Remove();
			}
			for (int i = 0; i < indicators.Length; i++) {
				indicators[i].Remove();
			}
			leftArrow.Remove();
			rightArrow.Remove();
			moneyInfo.Remove();
            swipe.Enable = false;


			create = false;
			enabled = false;
			UnLoadResources();
		}
	}

	/// <summary>
	/// The back button is disabled at once so it cannot fire again during the 0.5 s fade. Teardown
	/// and opening the next menu happen in the fade callback.
	/// </summary>
	void Back(int idx) {
		backButton.Enabled = false;
		BlackScreen.SwitchScreens(0.5f, () => {
			DestroyElements();
			TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
		}, 0.5f);
	}

	/// <summary>
	/// Both the turret button and its buy button land here with the same index. The press is
	/// ignored if the current drag has gone past the koefMove threshold.
	/// </summary>
	void Buy(int idx) {
		if(Mathf.Abs(currentSwipe.x) <= Screen.width * koefMove) {
            turretBut[idx].Enabled = false;
            buyButton[idx].Enabled = false;
			BlackScreen.SwitchScreens(0.5f, () => {
				DestroyElements ();
				TurretUpgradeMenuTW.instance.Create(TurretsLogic.instance.slots[turretIdx], idx);
			}, 0.5f);
		}
	}

	/// <summary>
	/// Only the buy buttons, the back button and the swipe detector are switched here; the turret
	/// buttons are left as they are.
	/// </summary>
	private void DisableButtons() {
		if (create) {
			for (int i = 0; i < buyButton.Length; i++) {
				buyButton[i].Enabled = false;
			}
			backButton.Enabled = false;
			swipe.Enable = false;
		}
	}
	public void ActivateButtons() {
		if (create) {
			for (int i = 0; i < buyButton.Length; i++) {
				buyButton[i].Enabled = true;
			}
			backButton.Enabled = true;
			swipe.Enable = true;
		}
	}
	
	/// <summary>
	/// The money texts are refreshed every frame. Easing runs only when no drag is active and the
	/// detector is enabled and not swiping.
	/// </summary>
	void Update() {
		if (create) {
			scoreText.Text = GUIMain.GetFormatValue(Level.instance.levelScore);
			teslarsText.Text = GUIMain.GetFormatValue(Level.instance.levelTeslars);
			if (swipeNewValueSet && swipe.Enable && !swipe.IsSwiping) {
				for (int i = 0; i < turretBut.Length; i++) {
					// The step grows with the distance still to go, scaled by frame time and
					// SwipeDetector.SpeedSwiping, and is never less than 1.
					float speed = Mathf.Abs(turretBut[i].ScreenPosition.x - (startPositions[turretBut[i]].x + swipeTo.x))* Time.deltaTime * SwipeDetector.SpeedSwiping; 
					speed = speed > 1f ? speed : 1f;
					turretBut[i].ScreenPosition = new Vector2(XTime.LerpStatic(turretBut[i].ScreenPosition.x, startPositions[turretBut[i]].x + swipeTo.x,
					                                                           speed),
					                                          turretBut[i].ScreenPosition.y);
					// The buy button is placed again from its turret's new position, so only the
					// turret buttons are eased directly.
					buyButton[i].ScreenPosition = new Vector2(turretBut[i].ScreenPosition.x + turretBut[i].Width * 0.5f - buyButton[i].Width * 0.5f,
					                                          turretBut[i].ScreenPosition.y + turretBut[i].Height * 0.5f - buyButton[i].Height * 0.5f);
				}
			}
		}
	}

	#region ITextureLoadable implementation
	/// <summary>
	/// Runs only once per load cycle; UnLoadResources clears isResourceLoaded so the next Create
	/// loads again. Paths depend on TextureSelector.TextureFolder.
	/// </summary>
	public void LoadResources () {
		if (!isResourceLoaded) {
			backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			
			backButtonTex = new Texture2D[2];
			backButtonTex[0] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_blueBig") as Texture2D;
			backButtonTex [1] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_orangeBig2") as Texture2D;

            buyButtonTex = new Texture2D[2];
			buyButtonTex [0] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/Common/transparent") as Texture2D;
			buyButtonTex [1] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretButtonPressed") as Texture2D;
			
			controlTex = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/control") as Texture2D;
			
			

             // The array has a fixed six slots, one per cannon index used in Create; the order of
             // the loads does not matter, only the index each one goes to.
             turretTextures = new Texture2D[6];
                turretTextures[1] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretFreeze1") as Texture2D;
                turretTextures[2] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretFlame1") as Texture2D;
                turretTextures[4] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretLaser1") as Texture2D;
                turretTextures[5] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretImpulse1") as Texture2D;
                turretTextures[0] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretGun1") as Texture2D;
                turretTextures[3] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTurretMenu/turretRocket1") as Texture2D;
			
			topTex = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/Fones/fonTop") as Texture2D;
			moneyTex = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/Common/moneyBack") as Texture2D;
			
			indicatorArrowLeftTex = new Texture2D[2];
			indicatorArrowLeftTex [0] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewLevelSelectMenu/strelka") as Texture2D;
			indicatorArrowLeftTex [1] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewLevelSelectMenu/strelka2") as Texture2D;
			
			indicatorTex = new Texture2D[2];
			indicatorTex [0] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewLevelSelectMenu/romb1") as Texture2D;
			indicatorTex [1] = Resources.Load ("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewLevelSelectMenu/romb2") as Texture2D;

		isResourceLoaded = true;
		}
	}
	
	/// <summary>
	/// Unloads every texture asset loaded above and drops the references, so LoadResources has to
	/// run before the next build.
	/// </summary>
	public void UnLoadResources () {
		if (isResourceLoaded) {
			Resources.UnloadAsset (backgroundTex);
			Resources.UnloadAsset (backButtonTex[0]);
			Resources.UnloadAsset (backButtonTex[1]);
			for (int i = 0; i < turretTextures.Length; i++) {
				Resources.UnloadAsset(turretTextures[i]);
			}
			Resources.UnloadAsset (buyButtonTex [0]);
			Resources.UnloadAsset (buyButtonTex [1]);
			Resources.UnloadAsset (controlTex);
			buyButtonTex = null;
			Resources.UnloadAsset (topTex);
			Resources.UnloadAsset (moneyTex);
			topTex = null;
			backgroundTex = null;
			moneyTex = null;
			turretTextures = null;
			backButtonTex = null;
			controlTex = null;
			for (int i = 0; i < indicatorTex.Length; ++i) {
				Resources.UnloadAsset(indicatorTex[i]);
			}
			for (int i = 0; i < indicatorArrowLeftTex.Length; ++i) {
				Resources.UnloadAsset(indicatorArrowLeftTex[i]);
			}
			indicatorArrowLeftTex = null;
			indicatorTex = null;
			isResourceLoaded = false;
		}
	}
	
	public bool IsResourcesLoaded {
		get {
			return isResourceLoaded;
		}
	}
	#endregion
	#region ILocalized implementation
	/// <summary>
	/// Reloads the cached strings on first use or after the language has changed since the last
	/// load; otherwise the cached values are kept.
	/// </summary>
	public void DoLocalize () {
		if (!isLocalized || curLanguage != Localization.GetLanguage) {
			topName = Localization.GetString("TurretMenu", "topName");
			// кнопки
			back = Localization.GetCommonString("back");
			buy = Localization.GetString("TurretMenu", "info");
			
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
	#endregion
}
