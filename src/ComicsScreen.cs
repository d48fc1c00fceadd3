/*
 * Plays a four-page comic as a full-screen tappable picture that slowly zooms and drifts, with a
 * localized caption panel and a skip button. Create loads textures and strings, builds the widgets
 * and starts the first zoom. Each tap on the picture advances currentFrame behind a black-screen
 * transition, swaps the texture and caption, and restarts the zoom in the opposite direction.
 * After the last page, or on skip, the game enters story mode and goes either to a loading screen
 * for level 1 or to level selection.
 */
using UnityEngine;
using System;

public class ComicsScreen : MenuParentNew, ITextureLoadable, ILocalized
{
	public static ComicsScreen instanse;
	private Texture2D[] frames;
	private Texture2D[] skipButtonTex;
	private Texture2D comicsTex;

	private string[] comicsPages;
	
	private string skipString;

	private UIButtonPressAble skipButton;
	private UIButtonPressAble background;
	private GUIPlaneController comicsInfoPlane;
	
	private Text3D skipText;
	private Text3D comicsText;

	private int currentFrame;

	private bool isLocalized;
	/// <summary>
	/// Starting at None means the first DoLocalize call always loads the strings.
	/// </summary>
	private Localization.Languages curLanguage = Localization.Languages.None;

	public void DoLocalize ()
	{
		// Strings are reloaded only on the first call or after the language changes. The four page
		// keys "page0" to "page3" match the four frames, so one currentFrame indexes both arrays.
		if (!isLocalized || curLanguage != Localization.GetLanguage){
			comicsPages = new string[4];
			for (int i = 0; i < comicsPages.Length; i++){
				comicsPages[i] = Localization.GetString("Comics", "page"+i);
			}
			skipString = Localization.GetString("Comics", "skip");
			curLanguage = Localization.GetLanguage;
			isLocalized = true;
		}
	}
	
	public bool IsLocalized { get { return isLocalized;} }
	public Localization.Languages CurrentLanguage { get { return curLanguage;} }

	/// <summary>
	/// timeScale is the length passed to every animation. Frames grow to 1.25 times the screen, and
	/// positionDif 0.1 lets the zoomed centre land anywhere from 0.4 to 0.6 of the screen on each
	/// axis.
	/// </summary>
	private float timeScale = 5f;
	private float scaleToSize = 1.25f;
	private float positionDif = 0.1f;

	/// <summary>
	/// When false, the next animation grows the frame to scaleToSize at a random centre. When true,
	/// it shrinks the frame back to exactly the screen size, centred.
	/// </summary>
	private bool scaleToBig;

	private IAnimation wAni;
	private IAnimation hAni;
	private IAnimation posAni;

	private UIAnimation.GUIType type;

	private Rect skipRect;
	private Rect infoRect; 

	void Awake ()
	{
		instanse = this;
	}

	public override void Create ()
	{
		if (!create){
			LoadResources ();
			DoLocalize ();
			GUIMain.SetScreenSettings (GUIMain.Screens.Comics);

			type = UIAnimation.GUIType.Slowing;
			scaleToBig = false;

			// The same texture is used for the pressed and unpressed states so a tap shows no
			// change, and the button's own sounds are off because Click plays its own sound.
			background = UIButtonPressAble.Create (new Rect (Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), frames [0], Click, frames [0], true);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType (UICamera.MaterialType.TextureOnly);
			background.Tex2d = frames [0];
			background.SetPlaySoundTouchUp (false);
			background.SetPlaySoundTouchDown (false);

			wAni = UIAnimation.WidthTo (background, Screen.width * (scaleToBig ? 1f : scaleToSize), timeScale, type);
			hAni = UIAnimation.HeightTo (background, Screen.height * (scaleToBig ? 1f : scaleToSize), timeScale, type);
			posAni = UIAnimation.ScreenPositionTo (background, new Vector2 (Screen.width * (scaleToBig ? 0.5f : UnityEngine.Random.Range (0.5f - positionDif, 0.5f + positionDif)), Screen.height * (scaleToBig ? 0.5f : UnityEngine.Random.Range (0.5f - positionDif, 0.5f + positionDif))), timeScale, type);

			// The first frame has just started growing, so the next frame is set to shrink back.
			scaleToBig = true;

			currentFrame = 0;

			// Button and panel sizes come from texture size scaled by TextureSelector. On wide
			// screens the button takes the iPhone scale and the panel grows by 1.4.
			float buttonWidth = skipButtonTex [0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float buttonHeight = skipButtonTex [0].height * TextureSelector.ScaleTextureSize.y;

			float comicsWidth = comicsTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float comicsHeight = comicsTex.height * TextureSelector.ScaleTextureSize.y;

			if (TextureSelector.IsWideScreen){
				buttonWidth *= TextureSelector.ScaleIPhone.x;
				buttonHeight *= TextureSelector.ScaleIPhone.y;
				comicsWidth *= 1.4f;
				comicsHeight *= 1.4f;
			}

			// The rect is centre-based, so the button is inset from the right and bottom edges by
			// small fractions of the screen plus half its own size.
			skipButton = UIButtonPressAble.Create (new Rect (Screen.width - (0.034179688f * Screen.width + buttonWidth * 0.5f), Screen.height - 0.022135416f * Screen.height - buttonHeight * 0.5f, buttonWidth, buttonHeight), skipButtonTex [0], Skip, skipButtonTex [1], true);
			skipButton.Transform3D.parent = transform;
			skipButton.Z = UICamera.distanseUI + buttonDistanse;

			// Centres the panel in the free width left of the button: with the button's left edge
			// at 850 and a panel width of 400, buttonLeft is (850-400)/2=225, so the panel spans
			// 225 to 625.
			float buttonLeft = (skipButton.GetCurrentRect.x - skipButton.GetCurrentRect.width * 0.5f - comicsWidth)*0.5f;
			comicsInfoPlane = GUIPlaneController.Create (new Rect (buttonLeft + comicsWidth * 0.5f, skipButton.GetCurrentRect.y + skipButton.GetCurrentRect.height * 0.5f - comicsHeight * 0.5f, comicsWidth, comicsHeight), comicsTex, true);
			comicsInfoPlane.Transform3D.parent = transform;
			comicsInfoPlane.Z = background.Z - 1f;

			skipText = Text3D.CreateText (skipButton.GetCurrentRect, skipString, TextureSelector.ButtonFontSize);
			// The text is parented to its widget so its transform follows that widget.
			skipText.Transform3D.parent = skipButton.Transform3D;

			// The caption rect covers 90% of the panel, offset from the panel's centre.
			comicsText = Text3D.CreateText (new Rect (comicsInfoPlane.GetCurrentRect.x - comicsInfoPlane.GetCurrentRect.width * 0.45f, comicsInfoPlane.GetCurrentRect.y - comicsInfoPlane.GetCurrentRect.height * 0.35f, comicsInfoPlane.GetCurrentRect.width * 0.9f, comicsInfoPlane.GetCurrentRect.height * 0.9f), comicsPages[currentFrame], LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
			comicsText.Anchor = TextAnchor.UpperLeft;
			comicsText.Alignment = TextAlignment.Left;
			comicsText.Transform3D.parent = comicsInfoPlane.transform;


			create = true;
			enabled = true;
		}
	}

	public override void DestroyElements ()
	{
		if (create){
			background.Remove ();
			skipButton.Remove ();
			comicsInfoPlane.Remove ();
			create = false;
			enabled = false;
			UnLoadResources ();
		}
	}

	static Action xw = null;
	void Skip (int idx)
	{
		// Both branches run after a transition. Disabling the buttons below stops repeated taps
		// from starting a second transition.
		Level.instance.gameMode = Level.GameMode.Story;
		if (Prefs.GetInt ("playerLevel")==1) {
			AllEnemies.instance.LoadingScreen (this, () => {
				StatsLogic.SetSettingsForLevel (1);
				StatsLogic.instance.RestoreProgressLevel ();
			}, AllEnemies.NeedToLoadType.Story);
		}else{
			BlackScreen.SwitchScreens (0.5f, () => {
				DestroyElements ();	
				LevelSelectTW.instanse.Create ();
			}, 0.5f);
		}
		background.Enabled = false;
		skipButton.Enabled = false;
	}

	void Click (int idx)
	{
		// Both buttons stay disabled until the transition callback enables them again.
		currentFrame++;

		background.Enabled = false;
		skipButton.Enabled = false;

		SoundTW.CreateSound (audioClips [0], false, audioClips [0].length);
		// With four frames, taps one to three show frames 1 to 3, and the fourth tap makes
		// currentFrame 4, which ends in Skip.
		if (currentFrame < frames.Length){
			BlackScreen.SwitchScreens (1f, () => {
				background.Tex2d = frames [currentFrame];
				background.PressedTex2d = frames [currentFrame];
				background.UnpressedTex2d = frames [currentFrame];

				// The running animations are removed first so the new ones are the only ones
				// driving the background.
				ThreadAnimationMain.RemoveIAnimation (wAni);
				ThreadAnimationMain.RemoveIAnimation (hAni);
				ThreadAnimationMain.RemoveIAnimation (posAni);
				
				wAni = UIAnimation.WidthTo (background, Screen.width * (scaleToBig ? 1f : scaleToSize), timeScale, type);
				hAni = UIAnimation.HeightTo (background, Screen.height * (scaleToBig ? 1f : scaleToSize), timeScale, type);
				posAni = UIAnimation.ScreenPositionTo (background, new Vector2 (Screen.width * (scaleToBig ? 0.5f : UnityEngine.Random.Range (0.5f - positionDif, 0.5f + positionDif)), Screen.height * (scaleToBig ? 0.5f : UnityEngine.Random.Range (0.5f - positionDif, 0.5f + positionDif))), timeScale, type);

				// Flipping makes frames take turns zooming in and out.
				scaleToBig = !scaleToBig;

				comicsText.SetTextToRect (comicsPages[currentFrame], comicsText.ScreenRect);

				background.Enabled = true;
				skipButton.Enabled = true;
			}, 1f);

			Debug.Log ("Call");
		}else{
			Skip (0);
		}
	}

	#region ITextureLoadable implementation

	public void LoadResources ()
	{
		if (!isResourceLoaded){
			// Frames load as "comics1" to "comics4" through TextureSelector.FoneLoad.
			frames = new Texture2D[4];

			for (int i = 0; i < frames.Length; i++) {
				frames [i] = Resources.Load (TextureSelector.FoneLoad("comics"+(i+1).ToString(), "Comics")) as Texture2D;
			}

			skipButtonTex = new Texture2D[2];
			skipButtonTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
			skipButtonTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

			comicsTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder + "/Comics/comics_panel") as Texture2D;

			isResourceLoaded = true;
		}
	}

	public void UnLoadResources ()
	{
		// DestroyElements calls this only after the widgets that use these textures have been
		// removed.
		if (isResourceLoaded) {
			for (int i = 0; i < frames.Length; i++) {
				Resources.UnloadAsset (frames [i]);		
			}
			frames = null;

			Resources.UnloadAsset (skipButtonTex[0]);
			Resources.UnloadAsset (skipButtonTex[1]);
			skipButtonTex = null;

			isResourceLoaded = false;
		}
	}

	public bool IsResourcesLoaded { get { return isResourceLoaded; } }

	#endregion
}
