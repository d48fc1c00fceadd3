/*
 * Builds and plays an animated win comic: Create loads textures and localized strings, lays out a
 * full-screen background, a top panel, an emotion badge, left and bottom panels with speech clouds
 * and text, and a cyclop figure, and gives each element a fixed start delay so they appear one
 * after another. Elements start hidden and are made visible in their animation's start callback.
 * When the cyclop's fade finishes, OnEndAni enables the background button. A tap then runs Click,
 * which fades through a black screen, tears everything down with DestroyElements and opens the
 * next menu. The create flag guards both Create and DestroyElements.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WinComicsTW : MenuParentNew, ITextureLoadable, ILocalized
{
	#region Animatioon Constans
	/// <summary>
	/// Animation durations in seconds, passed to the UIAnimation calls in Create.
	/// </summary>
	private const float backAniTime = 0.5f;

	private const float topAniTime = 0.5f;
	private const float topDelayAfterBack = 0.5f;

	private const float emotionAniTime = 0.5f;
	private const float emotionDelayAfterTop = 0.5f;

	private const float leftAniTime = 0.5f;
	private const float leftDelayAfterEmotion = 0.5f;

	private const float botAniTime = 0.5f;
	private const float botDelayAfterLeft = 0.5f;

	private const float cloudAniTime = 0.5f;
	private const float cloudDelayAfterLeft = 0.5f;

	private const float cloud2AniTime = 0.5f;
	private const float cloud2DelayAfterBot = 0.5f;

	private const float cyclopAniTime = 2.5f;
	private const float cyclopDelayAfterClound = 0.5f;
	#endregion

	#region Sizes Constans
	/// <summary>
	/// The cyclop starts at a quarter of its size and a quarter of its height lower, then grows
	/// back. The same fraction also sets how far each cloud's text box sits left of the cloud's
	/// centre.
	/// </summary>
	private const float cyclopSizeScale = 0.25f;
	#endregion

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened component.
	/// </summary>
	public static WinComicsTW instance;

	#region Localized
	/// <summary>
	/// Together with curLanguage, lets DoLocalize skip reloading strings unless the language has
	/// changed.
	/// </summary>
	private bool isLocalized = false;
	private Localization.Languages curLanguage = Localization.Languages.None;
	#endregion

	#region Textures
	private Texture2D backgroundTex;
	private Texture2D topPartTex;
	private Texture2D leftPartTex;
	private Texture2D botPartTex;
	private Texture2D cyclopTex;
	private Texture2D laughtTex;
	private Texture2D emotionsTex;
	private Texture2D cloudTex;
	#endregion

	#region GUIObjects
	private UIButtonPressAble background;

	private GUIPlaneController topPart;
	private GUIPlaneController leftPart;
	private GUIPlaneController botPart;

	private GUIPlaneController cyclop;
	private GUIPlaneController laugh;

	private GUIPlaneController emotion;
	private GUIPlaneController cloud;
	private GUIPlaneController cloud2;

	private Text3D cloudText;
	private Text3D cloud2Text;

	private ParticleSystem laughPS;

	private Text3D leftText;
	private Text3D botText;

	private string leftString;
	private string botString;

	#endregion

	#region AnimationCompletted actions
	private static System.Action onBackShown;
	private static System.Action onTopShown;
	private static System.Action onLeftShown;
	private static System.Action onBotShown;
	private static System.Action onEmotionShown;
	#endregion

	private void Awake()
	{
		// Other code can reach this menu through the static field.
		instance = this;
	}

	public override void Create()
	{
		// Create does nothing while the screen is already built; DestroyElements clears the flag
		// again.
		if (!create)
		{
			// Must run before any layout, because sizes come from the texture dimensions and the
			// cloud texts come from the localized strings.
			DoLocalize();
			LoadResources();
			
			// Rects here are given by their centre, so a centre at half the screen with the full
			// screen size covers the whole display. Click is the press callback.
			background = UIButtonPressAble.Create(new Rect(Screen.width*0.5f, Screen.height*0.5f, Screen.width*1f, Screen.height*1f), backgroundTex, Click,
			                                      backgroundTex);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			
			// Fades in with no delay; once done it switches to the TextureOnly material.
			UIAnimation.AlphaFromTo(background, 0f, 1f, backAniTime, () => { }, () => { background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly); });
			// Stays disabled until OnEndAni, so taps during the animation do nothing.
			background.Enabled = false;

			// The top panel spans 99% of the screen width and keeps the texture's aspect ratio.
			// Example: on a 1000 px screen with an 800x200 texture, width 990, height 247.5,
			// margins 4.95 and about 6.19.
			float topTexWidth = Screen.width*0.99f;
			float topTexHeight = topTexWidth/topPartTex.width*topPartTex.height;

			float topTexPosX = topTexWidth*0.005f;
			float topTexPosY = topTexHeight*0.025f;
			topPart = GUIPlaneController.Create(new Rect(topTexPosX + topTexWidth*0.5f, topTexHeight*0.5f + topTexPosY, topTexWidth, topTexHeight), topPartTex);
			topPart.Transform3D.parent = transform;
			topPart.Z = UICamera.distanseUI + buttonDistanse;
			topPart.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			topPart.Visible = false;
			// Starts after 1 second, once the background fade is over.
			UIAnimation.AlphaFromTo(topPart, 0f, 1f, topAniTime, 1f, delegate
			{
				topPart.Visible = true;
			}, delegate
			{
				topPart.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureAlpha);
			});

			// Placed 17.5% of the top panel's width left of its centre, at the same height. It is
			// sized from its texture scaled by TextureSelector and uses a Z one below the top
			// panel. It fades in at 2 seconds.
			emotion =
				GUIPlaneController.Create(
                new Rect(topPart.GetCurrentRect.x - (topPart.GetCurrentRect.width * 0.175f), topPart.GetCurrentRect.y, emotionsTex.width*TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
                         emotionsTex.height*TextureSelector.ScaleTextureSize.y), emotionsTex);
			emotion.Transform3D.parent = transform;
			emotion.Z = topPart.Z-1f;
			emotion.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			emotion.Visible = false;
			UIAnimation.AlphaFromTo(emotion, 0f, 1f, emotionAniTime, 2f, delegate
			{
				emotion.Visible = true;
			}, delegate
			{
				emotion.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureAlpha);
			});

			// The left panel sits flush with the left margin, just below the top panel: the top
			// panel's bottom edge plus the margin plus half its own height.
			float leftPartHeight = leftPartTex.height*TextureSelector.ScaleTextureSize.y;
			float leftPartWidth = leftPartTex.width*TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;

			leftPart =
				GUIPlaneController.Create(
				new Rect(topTexPosX + (leftPartWidth*0.5f),
				         topPart.ScreenPosition.y + topPart.Height*0.5f + topTexPosY + (leftPartHeight*0.5f), leftPartWidth,
				         leftPartHeight), leftPartTex);
			leftPart.Transform3D.parent = transform;
			leftPart.Z = UICamera.distanseUI + buttonDistanse;
			leftPart.Visible = false;

			float cloudWidth = cloudTex.width*TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float cloudHeight = cloudTex.height*TextureSelector.ScaleTextureSize.y;
			// Parented to leftPart so it follows the panel. It is offset right by 0.6 cloud widths
			// and down by a tenth of its height. It fades in at 4 seconds, after the panel has
			// slid in at 3.
			cloud =
				GUIPlaneController.Create(
					new Rect((leftPart.GetCurrentRect.x + (cloudWidth*0.6f)), leftPart.GetCurrentRect.y + (cloudHeight*0.1f), cloudWidth,
				         cloudHeight), cloudTex);
			cloud.Transform3D.parent = leftPart.Transform3D;
			cloud.Z = leftPart.Z-6f;
			cloud.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			cloud.Visible = false;
			UIAnimation.AlphaFromTo(cloud, 0f, 1f, cloudAniTime, 4f, delegate
			{
				cloud.Visible = true;
			}, delegate
			{
				cloud.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureAlpha);
			});
			
			// The text box is 70% of the cloud's width. Its left edge is a quarter cloud width
			// left of the cloud's centre and its top 45% of the cloud's height above the centre,
			// matching the UpperLeft anchor.
			leftText = Text3D.CreateText(
                          new Rect(cloud.GetCurrentRect.x - (cloud.GetCurrentRect.width*cyclopSizeScale), cloud.GetCurrentRect.y - cloud.GetCurrentRect.height*0.45f, 
						                    cloud.GetCurrentRect.width*0.7f, cloud.GetCurrentRect.height),
			                                 leftString, CurrentDeviceScreenFontSize);
			
			leftText.Alignment = TextAlignment.Left;
			leftText.Anchor = TextAnchor.UpperLeft;
			leftText.Z = cloud.Z-1f;
			leftText.MainColor = Color.black;
			leftText.Visible = false;
			leftText.Transform3D.parent = cloud.Transform3D;
			UIAnimation.AlphaFromTo(leftText, 0f, 1f, cloudAniTime, 4f, delegate
			{
				leftText.Visible = true;
			}, delegate { });
			
			float botPartHeight = botPartTex.height*TextureSelector.ScaleTextureSize.y;;
			float botPartWidth = botPartTex.width*TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			// Checks whether the bottom panel, stacked under the left panel, would run past the
			// screen bottom. Example: a 600 px screen, left panel bottom at 450, margin 6 and
			// bottom height 200 give 656 > 600, so the panel moves beside the left panel.
			bool botTextUnderLogo = false;
			if ((leftPart.ScreenPosition.y + leftPart.Height * 0.5f + topTexPosY + botPartHeight) > Screen.height)
			{
				botTextUnderLogo = true;
			}

			Debug.Log("Bot left = " + botTextUnderLogo + "  height = " + (leftPart.ScreenPosition.y + leftPart.Height * 0.5f + topTexPosY + botPartHeight));
			// In the beside case, x shifts right by the left panel's right edge and y pins the
			// panel to the screen bottom minus the margin. Otherwise it stacks below the left
			// panel like the left panel stacks below the top one.
			botPart =
				GUIPlaneController.Create(
				new Rect(topTexPosX + (botPartWidth*0.5f) + (botTextUnderLogo ? leftPart.GetCurrentRect.x + leftPart.GetCurrentRect.width * 0.5f : 0), 
				         botTextUnderLogo ? (Screen.height - botPartHeight*0.5f - topTexPosY) : (leftPart.ScreenPosition.y + leftPart.Height*0.5f + topTexPosY + (botPartHeight*0.5f)), botPartWidth,
				         botPartHeight), botPartTex);
			botPart.Transform3D.parent = transform;
			botPart.Z = leftPart.Z-5f;
			botPart.Visible = false;

			// Slides in from one panel width to the left, starting at 3 seconds, and plays the
			// first audio clip as it begins.
			UIAnimation.ScreenPositionFromTo(leftPart,
			                                 new Vector2(leftPart.GetCurrentRect.x - leftPart.GetCurrentRect.width, leftPart.GetCurrentRect.y),
			                                 new Vector2(leftPart.GetCurrentRect.x, leftPart.GetCurrentRect.y),
			                                 leftAniTime, 3f, UIAnimation.GUIType.Normal, delegate
			{
				leftPart.Visible = true;
				SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			}, delegate { });
			
			// Starts one panel width to the left, plus the left panel's width when placed beside
			// it. It slides in at 5 seconds with the same sound.
			UIAnimation.ScreenPositionFromTo(botPart,
			                                 new Vector2(botPart.GetCurrentRect.x - botPart.GetCurrentRect.width  - (botTextUnderLogo ? leftPart.GetCurrentRect.width : 0), botPart.GetCurrentRect.y),
			                                 new Vector2(botPart.GetCurrentRect.x, botPart.GetCurrentRect.y),
			                                 botAniTime, 5f, UIAnimation.GUIType.Normal, delegate
			{
				botPart.Visible = true;
				SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
			}, delegate { });


			// Parented to botPart and offset right of its centre by 35% of the panel's width plus
			// 0.6 cloud widths. It fades in at 6 seconds.
			cloud2 =
				GUIPlaneController.Create(
				new Rect(botPart.GetCurrentRect.x + (botPart.GetCurrentRect.width * 0.35f) + (cloudWidth*0.6f), botPart.GetCurrentRect.y, cloudWidth,
				         cloudHeight), cloudTex);
			cloud2.Transform3D.parent = botPart.Transform3D;
			cloud2.Z = botPart.Z-1f;
			cloud2.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			cloud2.Visible = false;
			UIAnimation.AlphaFromTo(cloud2, 0f, 1f, cloudAniTime, 6f, delegate
			{
				cloud2.Visible = true;
			}, delegate
			{
				cloud2.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureAlpha);
			});

			// The text is lifted 45% of the cloud's height for English and 55% for any other
			// language.
			botText = Text3D.CreateText(
				new Rect(cloud2.GetCurrentRect.x - (cloud2.GetCurrentRect.width * cyclopSizeScale), cloud2.GetCurrentRect.y - cloud2.GetCurrentRect.height * (Localization.GetLanguage == Localization.Languages.English ? 0.45f : 0.55f),
				         cloud2.GetCurrentRect.width * 0.7f, cloud2.GetCurrentRect.height),
				botString, CurrentDeviceScreenFontSize);
			
			botText.Alignment = TextAlignment.Left;
			botText.Anchor = TextAnchor.UpperLeft;
			botText.Z = cloud2.Z-1f;
			botText.MainColor = Color.black;
			botText.Visible = false;
			botText.Transform3D.parent = cloud2.Transform3D;
			UIAnimation.AlphaFromTo(botText, 0f, 1f, cloudAniTime, 6f, delegate
			{
				botText.Visible = true;
			}, delegate { });

			float cyclopPartWidth = cyclopTex.width*TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float cyclopPartHeight = cyclopTex.height*TextureSelector.ScaleTextureSize.y;

			// Anchored to the bottom-right corner of the screen.
			cyclop = GUIPlaneController.Create(
				new Rect(Screen.width - cyclopPartWidth*0.5f, Screen.height - cyclopPartHeight*0.5f,
				         cyclopPartWidth, cyclopPartHeight), cyclopTex);
			cyclop.Transform3D.parent = transform;
			cyclop.Z = topPart.Z-2f;
			cyclop.Visible = false;

			// The laugh particle prefab is loaded from Resources and placed just above the
			// cyclop's top, slightly right of centre. It gets the laugh texture and is stopped
			// until the cyclop finishes.
			laughPS = ((GameObject)Instantiate(Resources.Load("NewMenuFinal/Textures/WinComics/laughPS") as GameObject)).GetComponent<ParticleSystem>();
			laughPS.transform.position = UICamera.ConvertCoordinates(new Vector2(
				        cyclop.GetCurrentRect.x + (cyclop.GetCurrentRect.width*0.1f), cyclop.GetCurrentRect.y - cyclop.Height*0.55f),
			                                                             cyclop.Z-1f, true);
			Debug.Log("Laugh = " + laughtTex);
			laughPS.renderer.material.SetTexture("_MainTex", laughtTex);
			laughPS.Stop();
			cyclop.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			// Fade, rise and growth share the 2.5 s duration and the 7 s delay, so they run
			// together and end at about 9.5 s. Only the fade's completion starts the particles,
			// plays the second clip and enables the background.
			UIAnimation.AlphaFromTo(cyclop, 0f, 1f, cyclopAniTime, 7f, delegate
			{
				cyclop.Visible = true;
			}, delegate
			{
				cyclop.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureAlpha);
				laughPS.Play();
				SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
				OnEndAni();
			});
			UIAnimation.ScreenPositionFromTo(cyclop,
			                                 new Vector2(cyclop.GetCurrentRect.x, cyclop.GetCurrentRect.y + cyclop.GetCurrentRect.height*cyclopSizeScale),
			                                 new Vector2(cyclop.GetCurrentRect.x, cyclop.GetCurrentRect.y), cyclopAniTime, 7f, UIAnimation.GUIType.Normal);
			UIAnimation.SizeFromTo(cyclop, new Vector2(cyclop.GetCurrentRect.width*cyclopSizeScale, cyclop.GetCurrentRect.height*cyclopSizeScale),
			                       new Vector2(cyclop.GetCurrentRect.width, cyclop.GetCurrentRect.height), cyclopAniTime, 7f);


			// Marks the screen as built so a second Create call is ignored; enabled turns the
			// component on.
			create = true;
			enabled = true;
		}
	}

	/// <summary>
	/// The button index is not used. The button is disabled first so extra taps during the
	/// half-second black-screen switch can't start a second transition.
	/// </summary>
	private void Click(int idx)
	{
		background.Enabled = false;
		
		BlackScreen.SwitchScreens(0.5f, delegate
		{
			// Teardown happens while the screen is black, before the next menu is built.
			DestroyElements();

			// A replayed level returns to level selection; otherwise the out-of-game transition
			// menu opens.
			if (!Level.instance.ReplayLevel)
			{
				TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
			}
			else
			{
				LevelSelectTW.instanse.Create();
			}
		}, 0.5f);
	}

	/// <summary>
	/// Called from the cyclop fade's completion; it is the point where the comic can be dismissed.
	/// </summary>
	private void OnEndAni()
	{
		background.Enabled = true;
	}

	public override void DestroyElements()
	{
		// Only tears down a built screen, so repeated calls are harmless. Clouds and panels are
		// removed, the particle object is destroyed, then textures are unloaded.
		if (create)
		{
			cloud.Remove();
			cloud2.Remove();
			background.Remove();
			topPart.Remove();
			leftPart.Remove();
			botPart.Remove();
			emotion.Remove();
			cyclop.Remove();
			Destroy(laughPS.gameObject);
			
			UnLoadResources();
			// Clearing the flag lets a later Create rebuild the screen from scratch.
			create = false;
		}
	}

	#region Resources & localization

	public void LoadResources()
	{
		// Loads once per isResourceLoaded cycle. The background path comes from
		// TextureSelector.FoneLoad; the rest come from the WinComics folder under
		// TextureSelector.TextureFolder.
		if (!isResourceLoaded)
		{
			backgroundTex = Resources.Load(TextureSelector.FoneLoad("winComics", "WinComics"), typeof(Texture2D)) as Texture2D;
			topPartTex = Resources.Load("NewMenuFinal/"+ TextureSelector.TextureFolder + "/WinComics/top") as Texture2D;
			leftPartTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/left") as Texture2D;
			Debug.Log("left = " + leftPartTex);
			botPartTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/bot") as Texture2D;
			cyclopTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/cyclopWin") as Texture2D;
			laughtTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/laugh") as Texture2D;
			Debug.Log("laugh = " + laughtTex);
			emotionsTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/emotion") as Texture2D;
			cloudTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/WinComics/cloud") as Texture2D;
			
			isResourceLoaded = true;
		}
	}

	public void UnLoadResources()
	{
		// Unloads the listed textures, clears their fields and resets the flag so the next
		// LoadResources loads them again.
		if (isResourceLoaded)
		{
			Resources.UnloadAsset(backgroundTex);
			Resources.UnloadAsset(topPartTex);
			Resources.UnloadAsset(leftPartTex);
			Resources.UnloadAsset(botPartTex);
			Resources.UnloadAsset(cyclopTex);
			Resources.UnloadAsset(laughtTex);
			Resources.UnloadAsset(emotionsTex);
			backgroundTex = topPartTex = leftPartTex = botPartTex = cyclopTex = laughtTex = emotionsTex = null;
			isResourceLoaded = false;
		}
	}

	public bool IsResourcesLoaded
	{
		get { return isResourceLoaded; }
	}

	public void DoLocalize()
	{
		// Reloads the two cloud strings on the first call or when the current language differs
		// from the one last loaded.
		if (!isLocalized || curLanguage != Localization.GetLanguage)
		{
			leftString = Localization.GetString("WinComics", "leftString");
			botString = Localization.GetString("WinComics", "botString");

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

}
