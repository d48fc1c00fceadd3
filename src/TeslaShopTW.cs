/*
 * Builds and runs an in-app purchase shop screen. Create loads textures and localized strings,
 * then lays out one button per entry of inappItems in a two-row grid, each with a circle and an
 * icon plane above it. Tapping an item (Shop) selects it, moves the single buy button under it and
 * starts a frame animation; tapping the invisible button or the back button drops the selection
 * through SwitchState. Buy starts the purchase and shows a connecting overlay, which
 * InAppCompleted or InAppCanceled removes, or which a timed call replaces with a no-connection
 * window. inappItems must be filled, for example by setSettings, before Create or DoLocalize run.
 */
using System;
using UnityEngine;
using System.Collections;

public class TeslaShopTW : MenuParentNew, ITextureLoadable, setSettingsInterFace
{
	#region variables
	/// <summary>
	/// Index of the item shown as chosen, or -1 when none; SwitchState(Choose) resets it to -1.
	/// </summary>
	private int selected = -1;
	/// <summary>
	/// Copy of selected taken in Buy, because SwitchState(Choose) clears selected before Buy's
	/// delayed re-enable call runs.
	/// </summary>
	private int aniSelected = -1;
	/// <summary>
	/// Set in Awake; GetIndexOfInnApp reads inappItems through it.
	/// </summary>
	public static TeslaShopTW instanse;
	private Texture2D backgroundTex;
	private Texture2D teslarTex;
	private Texture2D scoreTex;
	private Texture2D underTex;
	private Texture2D topTex;

	private Texture2D conI;
	private Texture2D conBack;
	private Texture2D conRound;

	private Texture2D[] backButtonTex;
	private Texture2D[] shopButtonTex;
	private Texture2D[] circleTex;
	private Texture2D[] buyButtonTex;
	/// <summary>
	/// Nine frames each, filled by LoadResources and cycled by Animate.
	/// </summary>
	private Texture2D[] scoreAnimation;
	private Texture2D[] teslarAnimation;

	private UIPlaneAcceleratable background;

	private UIButtonPressAble invisButton;
	private UIButtonPressAble backButton;
	private UIButtonPressAble nextButton;
	private UIButtonPressAble buyButton;
	private GUIPlaneController[] views;
	private GUIPlaneController[] circles;
	private UIButtonPressAble[] shopItems;
	private GUIPlaneController top;

	private GUIPlaneController connectBack;
	private GUIPlaneController connectI;
	private GUIPlaneController connectRound;

	private GUIPlaneController black;

	/// <summary>
	/// Seconds between animation frames, passed by Shop to Animate as its wait step.
	/// </summary>
	public float stepRotation = 0.05f;

	/// <summary>
	/// True only once the overlay panel has finished fading in; Update spins connectRound only
	/// while both this and createConnect are set.
	/// </summary>
	private bool rotateConnecting;
	/// <summary>
	/// True while the connecting overlay planes exist; InAppCompleted, InAppCanceled and Buy's
	/// timed call act only when it is set.
	/// </summary>
	private bool createConnect;

	/// <summary>
	/// setSettings overwrites this from config. InAppCompleted and InAppCanceled pass indices at or
	/// above it on to SkinMenu after subtracting it.
	/// </summary>
	public static int InAppCount = 6;
	public InAppItem[] inappItems;

	private Rect descRect;

	private State state;

	private bool isLocalized;
	private Localization.Languages curLanguage = Localization.Languages.None;

	private Text3D buyText;
	private Text3D backText;
	private Text3D topText;
	private Text3D connectText;
	private Text3D[] inAppText;

	private Action backPress;
	private bool isBackPressSet = false;

	public string back;
	public string topName;
	public string buy;
	public string connectStore;
	public string thanku;

	/// <summary>
	/// Seconds Buy waits before swapping a still-shown connecting overlay for the no-connection
	/// window.
	/// </summary>
	private const float DELAY_WAIT_TIME = 10;

	/// <summary>
	/// Multiplies the sizes of item buttons, circles, icons and the buy button.
	/// </summary>
	private float scaleMenu = 0.75f;
	
	private float scaleBuyButton = 1.5f;
	/// <summary>
	/// Buy doubles this, so an item is re-enabled after 0.5 seconds of real time.
	/// </summary>
	private float scaleBuyButtonTime = 0.25f;
	
	private float connectAniTime = 0.5f;

	/// <summary>
	/// Item button width and height saved by Create, whose own locals of the same names compute
	/// them.
	/// </summary>
	private float sw, sh;

	/// <summary>
	/// Stores a callback that Back runs in place of returning to TransitionMenuTW2. Create clears
	/// it, so call this after Create.
	/// </summary>
	public void SetBackAction(Action backAction)
	{
		backPress = backAction;
		isBackPressSet = true;
	}

	#endregion

	#region monobeh
	private void Awake()
	{
		instanse = this;
	}

	private void Update()
	{
		// Transform.Rotate takes degrees, so the ring turns one degree per frame, tied to frame
		// rate.
		if (createConnect && rotateConnecting)
		{
			connectRound.Transform3D.Rotate(0, 0, 1);
		}
	}
	#endregion

	#region Public functions

	/// <summary>
	/// The create flag makes repeated calls do nothing until DestroyElements resets it. Resources
	/// and strings are loaded first because the layout reads texture sizes and localized text.
	/// </summary>
	public override void Create()
	{
		if (!create)
		{
			LoadResources();
			DoLocalize();

			GUIMain.SetScreenSettings(GUIMain.Screens.Shop);

			// The background is 1.25 times the screen in each direction, so its edges reach past
			// the screen on every side.
			background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f), backgroundTex, this, true);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(global::UICamera.MaterialType.TextureOnly);

			float topH = topTex.height * TextureSelector.ScaleTextureSize.y;
			// Positions are centers: y is half the bar height plus a small fraction of screen
			// height, leaving that fraction as a gap above the bar.
			top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, topH * 0.5f + 0.009114583f * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, topH), topTex);
			top.Transform3D.parent = transform;
			top.Z = background.Z - 1;
			topText = Text3D.CreateText(top.GetCurrentRect, topName, TextureSelector.TopSize);
			topText.Transform3D.parent = top.Transform3D;

			float backW = backButtonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float backH = backButtonTex[0].height * TextureSelector.ScaleTextureSize.y;
			// Wide screens scale the back button by a further factor.
			if (TextureSelector.IsWideScreen)
			{
				backW *= TextureSelector.ScaleIPhone.x;
				backH *= TextureSelector.ScaleIPhone.y;
			}
			
			// Placed from the bottom-left corner: x is a margin plus half the width, y is screen
			// height minus a margin minus half the height.
			backButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.034179688f + backW * 0.5f, Screen.height - Screen.height * 0.022135416f - backH * 0.5f, backW, backH), backButtonTex[0], Back, backButtonTex[1], true);
			backButton.Transform3D.parent = transform;
			backButton.Z = UICamera.distanseUI + buttonDistanse;
			backText = Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
			backText.Transform3D.parent = backButton.Transform3D;

			// Created at the origin; Shop moves it under the selected item. Both its textures are
			// underTex, so it looks the same when pressed.
			buyButton = UIButtonPressAble.Create(new Rect(0, 0, underTex.width * TextureSelector.ScaleTextureSize.x * scaleMenu, underTex.height * TextureSelector.ScaleTextureSize.y * scaleMenu), underTex, Buy, underTex);
			buyButton.Transform3D.parent = transform;
			buyButton.Z = UICamera.distanseUI + buttonDistanse;
			// Starts with an empty rect and hidden; Shop gives it a rect and SwitchState(Select)
			// shows it.
			buyText = Text3D.CreateText(new Rect(), buy);
			buyText.Transform3D.parent = top.Transform3D;
			buyText.Visible = false;

			// Covers the top 90% of the screen; it is enabled only in Select state, and a tap on
			// it calls ChooseMode to drop the selection.
			invisButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.45f, Screen.width, Screen.height * 0.9f), null, ChooseMode, null, true);
			invisButton.Transform3D.parent = transform;
			invisButton.Z = UICamera.distanseUI + buttonDistanse + 1;
			invisButton.Visible = false;

			shopItems = new UIButtonPressAble[inappItems.Length];
			views = new GUIPlaneController[shopItems.Length];
			circles = new GUIPlaneController[shopItems.Length];
			inAppText = new Text3D[shopItems.Length];

			// Columns needed for two rows, rounded up: 6 items give 6/2 + 6%2 = 3. This count
			// sizes the horizontal gaps and sets the column step of the item positions below.
			int stolbs = inappItems.Length / 2 + inappItems.Length % 2;

			Debug.Log("Stolbs = " + stolbs);


			float sw = shopButtonTex[0].width * TextureSelector.ScaleTextureSize.x * scaleMenu;
			float sh = shopButtonTex[0].height * TextureSelector.ScaleTextureSize.y * scaleMenu;

			// Horizontal gap: the space left after stolbs items is shared by stolbs + 1 gaps. With
			// a 1024 wide screen, sw 200 and 3 columns, (1024 - 600) / 4 = 106.
			float rowSpace = (Screen.width - sw * stolbs) / (stolbs + 1);
			// Vertical gap from three gaps around two rows; the loop steps rows by half this gap
			// plus sh.
			float columnSpace = (Screen.height - sh * 2) / 3;



			float circleWidth = circleTex[0].width * TextureSelector.ScaleTextureSize.x * scaleMenu;
			float circleHeight = circleTex[0].height * TextureSelector.ScaleTextureSize.y * scaleMenu;

			this.sw = sw;
			this.sh = sh;

			for (int i = 0; i < shopItems.Length; i++)
			{
				// Items fill rows of stolbs: x uses i % stolbs and y uses i / stolbs. The touch-down and
				// touch-up delegates swap the circle under the item to its pressed or normal
				// texture.
				shopItems[i] = UIButtonPressAble.Create(new Rect(rowSpace + sw * 0.5f + (sw + rowSpace) * (i % stolbs), columnSpace + sh * 0.5f + (i / stolbs) * (columnSpace * 0.5f + sh), sw, sh), shopButtonTex[0], Shop, shopButtonTex[1], delegate(int obj) { circles[obj].Tex2d = circleTex[1]; }, delegate(int obj) { circles[obj].Tex2d = circleTex[0];});
				shopItems[i].Transform3D.parent = transform;
				shopItems[i].Z = UICamera.distanseUI + buttonDistanse;
				// This index is what Shop and the touch delegates receive as their argument, so it
				// must match the array slot.
				shopItems[i].Index = i;
				// The touch-down sound is turned off for item buttons.
				shopItems[i].SetPlaySoundTouchDown(false);

				
				// Centered on the item and shifted vertically by 5% of the item height, parented
				// to the item so it moves with it.
				circles[i] = GUIPlaneController.Create(new Rect(shopItems[i].ScreenPosition.x, shopItems[i].ScreenPosition.y - shopItems[i].Height * 0.05f, circleWidth, circleHeight), circleTex[0]);
				circles[i].Transform3D.parent = shopItems[i].Transform3D;
				circles[i].Z = shopItems[i].Z - 1;

				// i % 4 / 3f gives 0, 1/3, 2/3 and 1 for i % 4 = 0 to 3, so q runs 0.5, 0.667,
				// 0.833, 1.0 and icons grow across each group of four; i = 4 starts again at 0.5.
				float q = 0.5f * (i % 4 / 3f) + 0.5f;

				// The first four items show the score icon and the rest the teslar icon;
				// SwitchState and Shop use the same i < 4 rule to choose the animation.
				views[i] = GUIPlaneController.Create(new Rect(circles[i].ScreenPosition.x, circles[i].ScreenPosition.y, (i < 4 ? scoreTex.width : teslarTex.width) * TextureSelector.ScaleTextureSize.x * scaleMenu * q, (i < 4 ? scoreTex.height : teslarTex.height)  * TextureSelector.ScaleTextureSize.y * scaleMenu * q), i < 4 ? scoreTex : teslarTex);
				views[i].Transform3D.parent = shopItems[i].Transform3D;
				views[i].Z = shopItems[i].Z - 1;


				// A label rect as wide as the item and 20% of its height, placed 30% of the height
				// from the item's y, converted from top-left to center form; font size is 50.
				inAppText[i] = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(new Rect(shopItems[i].GetCurrentRect.x - shopItems[i].GetCurrentRect.width * 0.5f, 
				                                                                           shopItems[i].GetCurrentRect.y + shopItems[i].GetCurrentRect.height * 0.3f, 
				                                                                           shopItems[i].GetCurrentRect.width, shopItems[i].GetCurrentRect.height * 0.2f)), inappItems[i].IconText, 50);
				inAppText[i].Transform3D.parent = shopItems[i].Transform3D;

			}

			// Hides the buy button, its text and the invisible button until an item is chosen.
			SwitchState(State.Choose);

			// Clears any back action left from an earlier visit, so only one set after this Create
			// is used.
			backPress = null;
			isBackPressSet = false;

			MoneyInfo.instance.Create(new Vector2(Screen.width * 0.05f, Screen.height * 0.025f), buttonDistanse, false, false);

			create = true;
			// Enables the component so Update can spin the connecting ring.
			enabled = true;
		}
	}

	private enum TypeAnimate { score, teslar }

	/// <summary>
	/// The coroutine runs on the plane itself so that StopAni's StopAllCoroutines on the same plane
	/// ends it.
	/// </summary>
	private void AnimateSelection(GUIPlaneController plane, float step, TypeAnimate typeAni)
	{
		Debug.Log("Type = " + typeAni);

		plane.StartCoroutine(Animate(plane, step, typeAni));
	}

	/// <summary>
	/// Ends the frame loop and puts back the static icon matching the item's type.
	/// </summary>
	private void StopAni(GUIPlaneController plane, TypeAnimate typeAni)
	{
		plane.StopAllCoroutines();
		plane.Tex2d = typeAni == TypeAnimate.score ? scoreTex : teslarTex;
	}

	/// <summary>
	/// Loops until stopped; the index wraps at 9, matching the nine-frame arrays from
	/// LoadResources, so changing the frame count needs both places changed.
	/// </summary>
	private IEnumerator Animate(GUIPlaneController plane, float step, TypeAnimate ani)
	{
		int aniIndex = 0;
		while(true)
		{
			plane.Tex2d = ani == TypeAnimate.score ? scoreAnimation[aniIndex] : teslarAnimation[aniIndex];
			aniIndex = (aniIndex + 1) % 9;

			yield return new WaitForSeconds(step);
		}
	}

	/// <summary>
	/// Removes the planes built by Create, closes MoneyInfo and unloads textures; resetting create
	/// lets the next Create rebuild everything.
	/// </summary>
	public override void DestroyElements()
	{
		background.Remove();
		backButton.Remove();
		top.Remove();
		invisButton.Remove();
		for (int i = 0; i < shopItems.Length; i++)
		{
			views[i].Remove();
			shopItems[i].Remove();
			circles[i].Remove();
		}

		shopItems = null;
		views = null;

		MoneyInfo.instance.DestroyElements();
		
		create = false;
		enabled = false;

		UnLoadResources();
	}

	#endregion

	#region Private functions

	/// <summary>
	/// Turns a center-x rect into a left-x rect covering 55% of the height: x 500, width 200 gives
	/// x 400.
	/// </summary>
	private Rect GetBuyRect(Rect rect)
	{
		return new Rect(rect.x - rect.width * 0.5f, rect.y, rect.width, rect.height * 0.55f);
	}

	private void ChooseMode(int idx)
	{
		SwitchState(State.Choose);
	}

	/// <summary>
	/// Disables the back button at once; it is rebuilt by the next Create. Both branches fade the
	/// screen, destroy this menu and then run the stored back action or rebuild TransitionMenuTW2
	/// in its current state. YesNoWindow also uses this as its callback.
	/// </summary>
	private void Back(int idx)
	{
		backButton.Enabled = false;

		if (state == State.Choose)
		{
			if (isBackPressSet)
			{
				BlackScreen.SwitchScreens(0.5f,
					delegate
					{
						DestroyElements();
						backPress();
					}, 0.5f);
			}
			else
			{
				BlackScreen.SwitchScreens(0.5f,
					delegate
					{
						DestroyElements();
						TransitionMenuTW2.instanse.Create(TransitionMenuTW2.instanse.state);
					}, 0.5f);
			}
		}
		else
		{
			// In Select state the selection is dropped first, restoring the item texture and
			// stopping its animation before the fade.
			SwitchState(State.Choose);
			if (isBackPressSet)
			{
				BlackScreen.SwitchScreens(0.5f,
					delegate
					{
						DestroyElements();
						backPress();
					}, 0.5f);
			}
			else
			{
				BlackScreen.SwitchScreens(0.5f,
					delegate
					{
						DestroyElements();
						TransitionMenuTW2.instanse.Create(TransitionMenuTW2.instanse.state);
					}, 0.5f);
			}
		}


	}

	/// <summary>
	/// Choose hides and disables the buy button, its text and the invisible button, and restores
	/// the selected item and its icon; Select only shows them, leaving the caller to set selected.
	/// </summary>
	private void SwitchState(State newState)
	{
		state = newState;
		if (state == State.Choose)
		{
			buyButton.Enabled = buyButton.Visible = buyText.Visible = invisButton.Enabled = false;
			if (selected >= 0)
			{
				shopItems[selected].Tex2d = shopItems[selected].UnpressedTex2d;
				StopAni(views[selected], selected < 4 ? TypeAnimate.score : TypeAnimate.teslar);
			}
			selected = -1;
		}
		else
		{
			buyButton.Enabled = buyButton.Visible = buyText.Visible = invisButton.Enabled = true;
		}
	}


	/// <summary>
	/// The previous item is restored and its animation stopped before selected is overwritten;
	/// otherwise its animation would keep running with no index pointing to it.
	/// </summary>
	private void Shop(int idx)
	{
		Debug.Log("Idx = " + idx);

		if (selected >= 0)
		{
			shopItems[selected].Tex2d = shopItems[selected].UnpressedTex2d;
			circles[selected].Tex2d = circleTex[0];
			
			StopAni(views[selected], selected < 4 ? TypeAnimate.score : TypeAnimate.teslar);
		}
		
		SwitchState(State.Select);
		
		selected = idx;
		// The buy button is centered 45% of the item height away from the item's center.
		buyButton.ScreenPosition = new Vector2(shopItems[selected].ScreenPosition.x, shopItems[selected].ScreenPosition.y + shopItems[selected].Height * 0.45f);
		buyText.SetTextToRect(buy, UICamera.TopLeftRectToCenterRect(GetBuyRect(buyButton.GetCurrentRect)));
		
		// Pressed is cleared but the pressed texture is set, so the item stays drawn as pressed
		// while selected.
		shopItems[idx].Pressed = false;
		shopItems[idx].Tex2d = shopItems[idx].PressedTex2d;
		circles[idx].Tex2d = circleTex[1];
		
		AnimateSelection(views[idx], stepRotation, idx < 4 ? TypeAnimate.score : TypeAnimate.teslar);
		
		FlurryTW2.SendEvent("Tw2 press in app = " + inappItems[selected].ID);
	}
	
	/// <summary>
	/// Enables or disables all items and the back button together with hiding or showing the
	/// connecting overlay.
	/// </summary>
	private void ButtonsAble(bool able)
	{
		for (int i = 0; i < shopItems.Length; i++)
		{
			shopItems[i].Enabled = able;
		}
		backButton.Enabled = able;

		if (able)
		{
			RemoveConnect();
		}
		else
		{
			CreateConnect();
		}



	}
	
	/// <summary>
	/// Same as ButtonsAble(false) but without the connecting overlay.
	/// </summary>
	public void DisableButtons()
	{
		for (int i = 0; i < shopItems.Length; i++)
		{
			shopItems[i].Enabled = false;
		}
		backButton.Enabled = false;
	}
	
	/// <summary>
	/// Same as ButtonsAble(true) but leaves the overlay alone.
	/// </summary>
	public void ActivateButtons()
	{
		for (int i = 0; i < shopItems.Length; i++)
		{
			shopItems[i].Enabled = true;
		}
		backButton.Enabled = true;
	}
	
	/// <summary>
	/// CheckTime runs before InternetConnection is read. In the editor no overlay is shown, so
	/// createConnect stays false and InAppCompleted and InAppCanceled do nothing there.
	/// </summary>
	private void Buy(int idx)
	{
		GUIMain.instance.CheckTime();
		if (GUIMain.instance.InternetConnection)
		{
			if (!Application.isEditor) ButtonsAble(false);
			
			// Saved because SwitchState(Choose) below sets selected to -1 before the delayed call
			// reads the index.
			aniSelected = selected;
			shopItems[aniSelected].Enabled = false;
			
			shopItems[selected].Tex2d = shopItems[selected].UnpressedTex2d;
			// The purchase starts with selected while it is still valid, before SwitchState clears
			// it.
			inappItems[selected].Buy(selected);
			
			SwitchState(State.Choose);
			
			
			
			// If the overlay is up, the item stays disabled here and ButtonsAble(true) in
			// InAppCompleted or InAppCanceled enables it.
			UIAnimation.DoRealDelayCall(this,
			                            delegate
			                            {
				if (!createConnect) shopItems[aniSelected].Enabled = true;
			}, scaleBuyButtonTime * 2);
			
			
			// Runs on buyButton, so InAppCompleted and InAppCanceled cancel it through
			// StopAllCalls(buyButton); if it still fires with the overlay up, the overlay is
			// swapped for a no-connection window whose no button runs Back.
			UIAnimation.DoCall(buyButton,
			                   delegate
			                   {
				
				if (createConnect)
				{
					RemoveConnect();
					DisableButtons();
					YesNoWindow.instance.Create(Back, Localization.GetString("PopoutMenu", "noInternetConnection"));
					YesNoWindow.instance.noText.Text = back;
					
				}
			}, DELAY_WAIT_TIME);
		}
		else
		{
			// Offline: buttons are disabled and the same no-connection window is shown without the
			// overlay.
			DisableButtons();
			YesNoWindow.instance.Create(Back, Localization.GetString("PopoutMenu", "noInternetConnection"));
			YesNoWindow.instance.noText.Text = back;
		}
		
	}
	
	/// <summary>
	/// No-op while an overlay exists. Builds a black plane fading to 0.8 alpha and a panel
	/// shrinking from 1.5 times its size while fading in; when the panel fade ends, the icon and
	/// ring appear and rotateConnecting lets Update spin the ring.
	/// </summary>
	private void CreateConnect()
	{
		if (!createConnect)
		{
			rotateConnecting = false;

			black = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), CommonResources.instance.BlackGUI, true);
			black.Transform3D.parent = transform;
			black.Z = UICamera.distanseUI - 60f;
			black.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			UIAnimation.AlphaFromTo(black, 0, 0.8f, connectAniTime);


			connectBack = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, conBack.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, conBack.height * TextureSelector.ScaleTextureSize.y), conBack, true);

			connectBack.Transform3D.parent = transform;
			connectBack.Z = black.Z - 1;
			connectBack.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			// Final size is captured before the width and height animations change the panel.
			Rect endSize = connectBack.GetCurrentRect;

			connectI = GUIPlaneController.Create(new Rect(connectBack.GetCurrentRect.x - connectBack.GetCurrentRect.width * 0.3f, connectBack.GetCurrentRect.y - connectBack.Height * 0.02f, conI.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, conI.height * TextureSelector.ScaleTextureSize.y), conI, true);
			connectI.Transform3D.parent = transform;
			connectI.Z = connectBack.Z - 1;
			connectRound = GUIPlaneController.Create(new Rect(connectI.GetCurrentRect.x, connectI.GetCurrentRect.y, conRound.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, conRound.height * TextureSelector.ScaleTextureSize.y), conRound, true);
			connectRound.Transform3D.parent = transform;
			connectRound.Z = connectI.Z - 1;
			connectRound.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);


			connectText = Text3D.CreateText(new Rect(connectBack.GetCurrentRect.x - connectBack.GetCurrentRect.width * 0.1f, connectBack.GetCurrentRect.y, connectBack.GetCurrentRect.width * 0.5f, connectBack.GetCurrentRect.height), connectStore, TextureSelector.DefaultSize);
			connectText.Transform3D.parent = connectBack.Transform3D;
			connectText.Z = connectBack.Z - 1;

			connectText.Alignment = TextAlignment.Left;
			connectText.Anchor = TextAnchor.MiddleLeft;



			UIAnimation.WidthFromTo(connectBack, endSize.width * 1.5f, endSize.width, connectAniTime);
			UIAnimation.HeightFromTo(connectBack, endSize.height * 1.5f, endSize.height, connectAniTime);

			UIAnimation.AlphaFromTo(connectText, 0, 1, connectAniTime);
			UIAnimation.AlphaFromTo(connectBack, 0, 1, connectAniTime, delegate { }, 
			                                                           delegate 
			                                                           {
				connectRound.Visible = connectI.Visible = true; 
				UIAnimation.HeightFromTo(connectI, 0, connectI.GetCurrentRect.height, connectAniTime);
				UIAnimation.AlphaFromTo(connectRound, 0, 1, connectAniTime); 
				rotateConnecting = true;

			});
			// Hidden right after the animations start; the panel fade's end callback shows them.
			connectRound.Visible = connectI.Visible = false;

			
			createConnect = true;
		}
		
	}
	
	/// <summary>
	/// No-op when no overlay exists; clearing both flags also stops Update's rotation.
	/// </summary>
	private void RemoveConnect()
	{
		if (createConnect)
		{
			black.Remove();
			connectBack.Remove();
			connectI.Remove();
			connectRound.Remove();
			connectText.Remove();
			
			rotateConnecting = false;
			createConnect = false;
		}
	}

	
	/// <summary>
	/// info is parsed as an item index and used only on Android, iPhone and Metro x64 players while
	/// the overlay is shown; text that is not a number is ignored. With InAppCount 6, "2" completes
	/// item 2 and re-enables buttons, while "7" goes to SkinMenu as 1.
	/// </summary>
	public void InAppCompleted(string info)
	{
		
		Debug.Log("Complete Info =" + info);
		UIAnimation.StopAllCalls(buyButton);

		if (createConnect)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.MetroPlayerX64)
			{
				
				int w;
				if (int.TryParse(info, out w))
				{
					if (w < InAppCount)
					{
						inappItems[w].Complete();
						ButtonsAble(true);
					}
					else
					{
						SkinMenu.instance.InAppCompleted(w - InAppCount);
					}

				}
			}
		}
	}

	/// <summary>
	/// Same routing as InAppCompleted: "3" cancels item 3 and re-enables buttons, "8" passes 2 to
	/// SkinMenu.
	/// </summary>
	public void InAppCanceled(string info)
	{

		Debug.Log("Canceled Info =" + info);
		UIAnimation.StopAllCalls(buyButton);

		if (createConnect)
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.MetroPlayerX64)
			{

				int w;
				if (int.TryParse(info, out w))
				{
					if (w < InAppCount)
					{
						inappItems[w].Cancel();
						ButtonsAble(true);
					}
					else
					{
						SkinMenu.instance.InAppCanceled(w - InAppCount);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads the count, then each item from sections named name plus index, such as "inApp0" with
	/// SettingsName; replaces both inappItems and InAppCount before passing the array to
	/// AndroidTeslaShopTW.Init.
	/// </summary>
	public void setSettings(string name)
	{
		InAppCount = XMLTest.GetInt(name, "Count");
		
		inappItems = new InAppItem[InAppCount];
		
		for (int i = 0; i < InAppCount; i++)
		{
			string iD = XMLTest.GetString(name + i.ToString(), "ID");
			int scoreAdd = XMLTest.GetInt(name + i.ToString(), "ScoreAdd");
			int teslarAdd = XMLTest.GetInt(name + i.ToString(), "TeslarAdd");
			float price = XMLTest.GetFloat(name + i.ToString(), "Price");
			
			inappItems[i] = new InAppItem(iD, scoreAdd, teslarAdd, price);
		}

		AndroidTeslaShopTW.Init(inappItems);
	}

	public string SettingsName
	{
		get
		{
			return "inApp";
		}
	}
	
	/// <summary>
	/// Linear search by ID through the instance set in Awake; returns -1 when no item matches.
	/// </summary>
	public static int GetIndexOfInnApp(string inapp)
	{
		for (int i = 0; i < instanse.inappItems.Length; i++)
		{
			if (inapp == instanse.inappItems[i].ID)
			{
				return i;
			}
		}
		return -1;
	}

	#endregion


	#region ResourceLoad

	/// <summary>
	/// Guarded by isResourceLoaded so repeated calls load nothing; every path uses
	/// TextureSelector.TextureFolder except the background, which comes from
	/// TextureSelector.FoneLoad.
	/// </summary>
	public void LoadResources()
	{
		if (!isResourceLoaded)
		{
			backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			teslarTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/teslar") as Texture2D;
			scoreTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/score") as Texture2D;
			underTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/shopUnder") as Texture2D;

			backButtonTex = new Texture2D[2];
			backButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			backButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
			
			shopButtonTex = new Texture2D[2];
			shopButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/shopTex") as Texture2D;
			shopButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/shopTexPressed") as Texture2D;

			circleTex = new Texture2D[2];
			circleTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/shopCircle") as Texture2D;
			circleTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/shopCirclePressed") as Texture2D;
			
			buyButtonTex = new Texture2D[2];
			buyButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			buyButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

			conI = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/con_i") as Texture2D;
			conBack = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/con_tab") as Texture2D;
			conRound = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/con_krug") as Texture2D;

			// Frames are named s1 to s9 (and t1 to t9 below), matching the wrap at 9 in Animate.
			scoreAnimation = new Texture2D[9];
			for (int i = 0; i < scoreAnimation.Length; i++)
			{
				scoreAnimation[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/AnimationS/s" + (i + 1).ToString()) as Texture2D;
			}

			teslarAnimation = new Texture2D[9];
			for (int i = 0; i < teslarAnimation.Length; i++)
			{
				teslarAnimation[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTeslaShop/AnimationT/t" + (i + 1).ToString()) as Texture2D;
			}


			topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;

			isResourceLoaded = true;
		}
	}

	/// <summary>
	/// Mirrors LoadResources and nulls each field, so a later Create loads everything again through
	/// LoadResources.
	/// </summary>
	public void UnLoadResources()
	{
		if (isResourceLoaded)
		{
			Resources.UnloadAsset(backgroundTex);
			
			Resources.UnloadAsset(teslarTex);
			Resources.UnloadAsset(scoreTex);
			Resources.UnloadAsset(underTex);


			Resources.UnloadAsset(backButtonTex[0]);
			Resources.UnloadAsset(backButtonTex[1]);
			
			Resources.UnloadAsset(shopButtonTex[0]);
			Resources.UnloadAsset(shopButtonTex[1]);

			Resources.UnloadAsset(buyButtonTex[0]);
			Resources.UnloadAsset(buyButtonTex[1]);

			Resources.UnloadAsset(circleTex[0]);
			Resources.UnloadAsset(circleTex[1]);

			Resources.UnloadAsset(topTex);

			Resources.UnloadAsset(conI);
			Resources.UnloadAsset(conBack);
			Resources.UnloadAsset(conRound);

			for (int i = 0; i < scoreAnimation.Length; i++)
			{
				Resources.UnloadAsset(scoreAnimation[i]);
			}
			for (int i = 0; i < teslarAnimation.Length; i++)
			{
				Resources.UnloadAsset(teslarAnimation[i]);
			}

			topTex = null;
			
			backgroundTex = conI = conBack = conRound = teslarTex = scoreTex = underTex =  null;
			backButtonTex = shopButtonTex = circleTex = buyButtonTex = scoreAnimation = teslarAnimation = null;
			
			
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
	
	#endregion

	#region Localization

	/// <summary>
	/// Runs when nothing is localized yet or the language has changed. Item texts use keys "inapp"
	/// plus the index plus "String", so inappItems must already hold one item per index; Create
	/// reads these strings when it builds its texts.
	/// </summary>
	public void DoLocalize()
	{
		if (!isLocalized || curLanguage != Localization.GetLanguage)
		{
			for (int i = 0; i < inappItems.Length; i++)
			{
				inappItems[i].IconText = Localization.GetString("TeslaShop", "inapp" + i + "String");
			}

			topName = Localization.GetString("TeslaShop", "topName");

			back = Localization.GetCommonString("back");
			buy = Localization.GetCommonString("buy");

			connectStore = Localization.GetString("TeslaShop", "connectStore");
			thanku = Localization.GetString("TeslaShop", "thanksu");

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

	#endregion

	#region delegates

	/// <summary>
	/// Choose means no item is selected; Select means one item is selected and the buy button is
	/// shown.
	/// </summary>
	private enum State
	{
		Choose, Select
	}
	#endregion
}
