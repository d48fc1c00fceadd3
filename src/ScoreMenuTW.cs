/*
 * Builds and runs the end-of-level results screen. On a win it lays out a title bar, two side
 * panels, three star slots with mission texts, optional bonus medallions, per-enemy kill rows,
 * combo awards and bonus icons, and schedules their animations on fixed delays; on a loss it shows
 * a defeat backdrop with two buttons. Create(bool,bool) stores the outcome, then Create()
 * localizes, loads textures and builds everything once, guarded by create. A timed CloseWindows
 * hides the star phase, WindowsClosed slides the panels together and calls StartShow, and
 * completion callbacks chain kill rows, combos, bonus icons and ShowTotal. DestroyElements must
 * run before another build.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GkNetSupport;

/// <summary>
/// Menu component reached through the static instance field, which Awake sets; the static IsReplay
/// and IsWin properties read that instance, so they need Awake to have run.
/// </summary>
public class ScoreMenuTW : MenuParentNew, ITextureLoadable, ILocalized, setSettingsInterFace
{
	/// <summary>
	/// Reads the float FBScorePost from the settings section named by name; it scales the share
	/// bonus that FBFeed and FBCallBack compute.
	/// </summary>
	public void setSettings(string name){
		fbScorePost = XMLTest.GetFloat(name, "FBScorePost");
	}
	
	/// <summary>
	/// Fixed settings section key that goes with setSettings.
	/// </summary>
	public string SettingsName{
		get{
			return "statsMenu";
		}
	}
	
	/// <summary>
	/// Language the cached strings were loaded for, starting at None. DoLocalize compares it with
	/// the current language to decide whether to reload. Create uses it as an index into the
	/// two-entry victoryTex, so its numeric value must be 0 or 1 on a win.
	/// </summary>
	private Localization.Languages curLanguage = Localization.Languages.None;
	/// <summary>
	/// Font size of the "kills" and "awards" panel headers.
	/// </summary>
	public int fontSizeGroupName = 100;
	public static ScoreMenuTW instance;
	/// <summary>
	/// Mission and bonus fonts and sizes come in pairs. Russian picks the Russian member, and every
	/// other language picks the English one.
	/// </summary>
	public Font englishFontMission, russianFontMission;
	public int englishFontMissionBigSize, russianFontMissionBigSize, englishFontMissionSmallSize, russianFontMissionSmallSize;
	public Font englishFontBonus, russianFontBonus;
	public int englishFontBonusSize, russianFontBonusSize;
	/// <summary>
	/// Particle prefabs that the effect helpers near the end of the class instantiate, and that
	/// CloseWindows instantiates as well.
	/// </summary>
	public ParticleSystem starConnectPrefab, hideStarsPrefab, explosionBonusPrefab, StarLightPrefab, showBonusPrefab;

	/// <summary>
	/// Textures that LoadResources fills and UnLoadResources releases. emptyTex is borrowed from
	/// CommonResources and is only nulled, never unloaded.
	/// </summary>
	Texture2D topTex, backInfoTex, defeatTex, emptyTex, flawlessTex, flawlessGrayTex, noMercyTex, runawayTex,
	threeStarsTex, threeStarsGrayTex, accuracyTex, accuracyGrayTex, moneyEarnedTex, totalMoneyTex, scoreSeparatorTex;
	/// <summary>
	/// starsTex holds one star per slot at indices 0–2 and the empty slot backing at index 3. Every
	/// button gets buttonTex[0] and buttonTex[1] as its two textures. roundsTex supplies two rings
	/// per bonus medallion. comboTex is indexed by the order of non-zero combo entries.
	/// </summary>
	Texture2D[] roundsTex, starsTex, bonusTex, victoryTex, buttonTex, comboTex;
	/// <summary>
	/// Kill-row icon per enemy key. Keys that are not in it fall back to the "stickVandal" entry.
	/// </summary>
	Dictionary<string, Texture2D> stickIcon;
	UIButtonPressAble mainMenuBut, restartBut, background, nextButton, fbFeedButton;
	/// <summary>
	/// starBonusBackTemp and starBonusScaleTemp are invisible 1×1 planes used only as parent
	/// transforms. tempText and tempBonusText play the same role for the mission and bonus texts,
	/// so those can be moved and scaled through their parent.
	/// </summary>
	GUIPlaneController top, victory, infoLeft, infoRight, starBonusBackTemp, starBonusScaleTemp, scoreSeparatorPlane;
	GUIPlaneController[] starsBack, stars, tempText, bonuses, rounds, tempBonusText;
	BonusIconInfo flawlessBonus, accuracyBonus, noMercyRunawayBonus, threeStarsBonus, moneyEarnedBonus, moneyTotalBonus;

	bool isLocalized;

	/// <summary>
	/// Set from whether the matching bonus amount is non-zero. They choose the colour or gray icon
	/// textures.
	/// </summary>
	private bool isFlawless, isThreeStars, isAccuracy;

	/// <summary>
	/// Timing constants are in seconds and feed UIAnimation durations and delays. starAniTime
	/// doubles as a 0.3 height fraction in the kill-row layout. infoShowPercent is negative, so
	/// backPanelWidth ends up wider than the screen.
	/// </summary>
	private const float backTime = .5f, backAlpha = .7f, topTime = .5f, victoryTime = .5f, infoTime = .5f, infoShowPercent = -0.05f,
	starsBackTime = .5f, starOffsetX = .1f, starOffsetY = .1f, starScale = 3, starAniTime = .3f, starMissionShowTime = .25f, missionTextDelay = 1f, angleMissionRotate = 15, delayAfterStars = 1f,
	delayAfterBonuses = 1f, bonusTime = .5f, bonusRoundRotateSpeed = 180, roundsScale = 2, bonusTextShow = .5f, bonusTextScale = 2, starBonusScaleTime = 1, infoBackWidthEmptySpacePercent = .005f,
	infoBackCloseTime = .5f, bonusAwardDelay = .5f, delayKillsShow = .25f, delayComboShow = .25f;

	/// <summary>
	/// bonusSpawnDelay and infoBackStartDelay are computed in Create from the star timeline.
	/// infoBackWidthEmptySpace is half the gap left between the two panels once they meet in the
	/// middle.
	/// </summary>
	float bonusSpawnDelay, infoBackStartDelay, infoBackWidthEmptySpace;

	/// <summary>
	/// Placeholder texts. A win overwrites all three entries with the texts supplied by StarMain
	/// before any of them are shown.
	/// </summary>
	private string[] tasks = { "Complete level", "Destroy all vandals", "Complete level with no damage to tesla" };
	Text3D[] missionsBig, missionsSmall, bonusesText;
	/// <summary>
	/// Default medallion labels. When needBonuses is set, all three are replaced with the teslar
	/// count, the three-star score and the localized regeneration text.
	/// </summary>
	string[] bonusesString = { "+1", "+1000", "Regeneration" };

	/// <summary>
	/// True when StarMain.AddThreeStarBonus reports that the three-star bonus applies. It controls
	/// whether medallions are built, spun in Update, exploded in CloseWindows and removed in
	/// DestroyElements.
	/// </summary>
	bool needBonuses;

	/// <summary>
	/// rowsMax is the number of kill rows visible at once, and the share-bonus formula also uses it
	/// as a divisor of 10.
	/// </summary>
	const int rowsMax = 10, rowsRightMax = 14;
	/// <summary>
	/// One animated entry per enemy type with a non-zero kill count, kept index-for-index with
	/// rows.
	/// </summary>
	List<TextAnimatedScore> listKills;
	GUIPlaneController[] rows;
	SwipeDetector swipe;
	/// <summary>
	/// swipeDir is the accumulated scroll offset, held within [-rowHeightMax, 0] by OnSwipe.
	/// rowHeightMax is the total height of the rows beyond the first rowsMax.
	/// </summary>
	float swipeDir, rowHeightMax;

	/// <summary>
	/// Set by Create(bool,bool) before the build; result selects the victory or defeat layout
	/// throughout.
	/// </summary>
	bool replay, result;
	string mainMenuString, restartString, nextString, feedString, accuracyString, flawlessVictoryString, runawayString,
	noMercyString, threeStarsString, regenerationBonusString, awardsString, killsString, shareTutorial;

	float fbScorePost;

	/// <summary>
	/// Previously banked level score plus this level's total. The total-money icon shows it, and
	/// the share bonus is added on top of it.
	/// </summary>
	float totalValue;
	
	public static bool IsReplay
	{
		get
		{
			return instance.replay;
		}
	}

	public static bool IsWin
	{
		get
		{
			return instance.result;
		}
	}

	string timeNeed;
	int runAways;
	string scoreForJustLevel, scoreFlawless, scoreAccuracy, scoreNoMercy, scoreThreeStars, percentageHits, scoreTotal;
	Text3D killsText, awardsText, mainMenuText, restartText, nextText, fbText;
	ComboTextScore[] comboAniList;

	/// <summary>
	/// Registers this component as the static instance read by IsReplay and IsWin.
	/// </summary>
	void Awake ()
	{
		instance = this;
	}

	/// <summary>
	/// Becomes true in ShowTotal. Next then leaves the screen instead of skipping the animations.
	/// </summary>
	bool loadedAnimations;

	/// <summary>
	/// Becomes true in StartShow, so taps on the background can skip only once the panels are in
	/// place.
	/// </summary>
	bool allowToSkip;

	/// <summary>
	/// Stores the outcome and the replay flag first, because Create() branches on result. On a loss
	/// with music enabled it replaces the running music with the defeat track. If the menu is
	/// already built, Create() does nothing, but both flags have already been overwritten.
	/// </summary>
	public void Create (bool win, bool isReplay)
	{
		replay = isReplay;
		result = win;
		if (!win && MusicTW.Enable)
        {
            MusicTW.StopAllMusic();
            musicSource = MusicTW.PlayMusic("defeatBoss", 0);
			musicSource.SetToOn(3, .6f);
        }
        
        this.Create();
	}

	/// <summary>
	/// Builds the whole screen in one pass, only when create is false. The shared buttons come
	/// first, then either the victory timeline or the defeat layout, and finally create and enabled
	/// are set so that Update runs.
	/// </summary>
	public override void Create ()
	{
		if (!create) {
			// Strings and textures must be ready before anything below reads button labels,
			// victoryTex or the panel textures.
			DoLocalize ();
			LoadResources ();
			// A full-screen button that calls Next. On a win it uses emptyTex faded to backAlpha;
			// on a loss it uses defeatTex fully opaque. It starts disabled and is enabled only in
			// StartShow, so on a loss only the buttons respond.
			background = UIButtonPressAble.Create (new Rect (Screen.width * .5f, Screen.height * .5f, 
			                                                 Screen.width, Screen.height), 
			                                       result ? emptyTex : defeatTex,
			                                       Next, result ? emptyTex : defeatTex, true);
			background.Transform3D.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
			UIAnimation.AlphaFromTo (background, 0, result ? backAlpha : 1, backTime);
			background.Enabled = false;

			// Button size is the texture size scaled by the TextureSelector factors. Wide screens
			// apply an extra per-axis scale.
			float buttonWidth = buttonTex [0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float buttonHeight = buttonTex [0].height * TextureSelector.ScaleTextureSize.y;

			if (TextureSelector.IsWideScreen) {
				buttonWidth *= TextureSelector.ScaleIPhone.x;
				buttonHeight *= TextureSelector.ScaleIPhone.y;
			}

			// Main menu is anchored bottom-left. Restart and share follow it to the right, each
			// offset by one button width, and next sits at the right edge, all on the same y.
			mainMenuBut = UIButtonPressAble.Create (new Rect (Screen.width * 0.0341796875f + 
			                                                  buttonWidth * (TextureSelector.IsWideScreen ? 0.4f : .5f),
			                                                  Screen.height - Screen.height * 0.028645834f - buttonHeight * .5f,
			                                                  buttonWidth, buttonHeight), 
			                                        buttonTex [0], MainMenu, buttonTex [1], true);
			mainMenuBut.Transform3D.parent = transform;
			mainMenuBut.Z = UICamera.distanseUI + buttonDistanse;
			
			mainMenuText = Text3D.CreateText (mainMenuBut.GetCurrentRect, 
			                                  mainMenuString, TextureSelector.ButtonFontSize);
			mainMenuText.Transform3D.parent = mainMenuBut.transform;
			
			restartBut = UIButtonPressAble.Create (new Rect (mainMenuBut.ScreenPosition.x + 
			                                                 mainMenuBut.Width,
			                                                 mainMenuBut.ScreenPosition.y,
			                                                 buttonWidth, buttonHeight), 
			                                       buttonTex [0], Restart, buttonTex [1], true);
			restartBut.Transform3D.parent = transform;
			restartBut.Z = UICamera.distanseUI + buttonDistanse;

			restartText = Text3D.CreateText (restartBut.GetCurrentRect, 
			                                 restartString, TextureSelector.ButtonFontSize);
			restartText.Transform3D.parent = restartBut.Transform3D;

			nextButton = UIButtonPressAble.Create(new Rect (TextureSelector.IsWideScreen ? Screen.width - (Screen.width * 0.0073242188f + 
			                                                 buttonWidth * .5f) : Screen.width - (Screen.width * 0.0341796875f + buttonWidth * .5f),
			                                                 mainMenuBut.ScreenPosition.y,
			                                                 buttonWidth, buttonHeight), 
			                                       buttonTex [0], Next, buttonTex [1], true);
			nextButton.Transform3D.parent = transform;
			nextButton.Z = UICamera.distanseUI + buttonDistanse;
			// Negating the x scale mirrors the next button's texture horizontally.
			nextButton.Transform3D.localScale = new Vector3(-nextButton.Transform3D.localScale.x, nextButton.Transform3D.localScale.y, nextButton.Transform3D.localScale.z);

			nextText = Text3D.CreateText (nextButton.GetCurrentRect, 
			                                  nextString, TextureSelector.ButtonFontSize);
			nextText.Transform3D.parent = nextButton.Transform3D;

			fbFeedButton = UIButtonPressAble.Create (new Rect (restartBut.ScreenPosition.x + 
			                                                 restartBut.Width,
			                                                 mainMenuBut.ScreenPosition.y,
			                                                 buttonWidth, buttonHeight), 
			                                       buttonTex [0], FBFeed, buttonTex [1], true);
			fbFeedButton.Transform3D.parent = transform;
			fbFeedButton.Z = UICamera.distanseUI + buttonDistanse;
			
			fbText = Text3D.CreateText (fbFeedButton.GetCurrentRect, 
			                                  feedString, TextureSelector.ButtonFontSize);
			fbText.Transform3D.parent = fbFeedButton.Transform3D;

			// Victory layout. Nearly everything below is created now and animated later through
			// delayed UIAnimation calls, so the delay values set the on-screen order.
			if (result) {
                loadedAnimations = false;
				allowToSkip = false;
				// Invisible anchor at the screen centre. CloseWindows later reparents the whole
				// star group under it.
				starBonusScaleTemp = GUIPlaneController.Create (new Rect (Screen.width * 0.5f, Screen.height * 0.5f, 1, 1), new Texture2D (0, 0), true);
				starBonusScaleTemp.Transform3D.parent = transform;
				starBonusScaleTemp.Z = background.Z + 1;
				starBonusScaleTemp.Visible = false;

				// Parent of the star slots, stars, mission texts and medallions, so they can be
				// handled as one group.
				starBonusBackTemp = GUIPlaneController.Create (new Rect (Screen.width * 0.5f, Screen.height * 0.5f, 1, 1), new Texture2D (0, 0), true);
				starBonusBackTemp.Transform3D.localScale = Vector3.one;
				starBonusBackTemp.Transform3D.parent = transform;
				starBonusBackTemp.Z = background.Z + 1;
				starBonusBackTemp.Visible = false;

				// The title bar hugs the top edge and fades in after topTime.
				float topHeight = topTex.height * TextureSelector.ScaleTextureSize.y;
				top = GUIPlaneController.Create (new Rect (Screen.width * 0.5f,
				                                           topHeight * 0.5f,
				                                           topTex.width * TextureSelector.ScaleTextureSize.x, topHeight), topTex);
				top.Transform3D.parent = transform;
				top.Z = UICamera.distanseUI + buttonDistanse;
				top.Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
				UIAnimation.AlphaFromTo (top, 0, 1, topTime, topTime);

				// The victory banner texture is chosen by language index. The banner slides from
				// 60% of the width to the centre while fading in.
				Texture2D victoryCur = victoryTex [(int)CurrentLanguage];
				victory = GUIPlaneController.Create (new Rect (Screen.width * 0.6f, 
				                                               top.ScreenPosition.y,
				                                               victoryCur.width * TextureSelector.ScaleTextureSize.x, 
				                                               victoryCur.height * TextureSelector.ScaleTextureSize.y), victoryCur);
				victory.Transform3D.parent = transform;
				victory.Z = top.Z - 10;
				victory.Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
				UIAnimation.AlphaFromTo (victory, 0, 1, victoryTime, victoryTime);
				UIAnimation.ScreenPositionTo (victory, new Vector2 (Screen.width * 0.5f, victory.ScreenPosition.y), victoryTime, victoryTime, UIAnimation.GUIType.Normal, () => {}, () => {});


				float backInfoWidth = backInfoTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
				float backInfoHeight = backInfoTex.height * TextureSelector.ScaleTextureSize.y;
				
				// The left panel starts one panel width beyond the left edge, mirrored through a
				// negative x scale. The right panel starts the same distance beyond the right
				// edge.
				infoLeft = GUIPlaneController.Create (new Rect (-backInfoWidth, Screen.height * 0.5f, 
				                                                backInfoWidth, backInfoHeight), backInfoTex, true);
				infoLeft.Transform3D.parent = transform;
				infoLeft.Z = UICamera.distanseUI + frameDistanse;
				infoLeft.Transform3D.localScale = new Vector3 (-infoLeft.Transform3D.localScale.x,
				                                               infoLeft.Transform3D.localScale.y, infoLeft.Transform3D.localScale.z);
				
				infoRight = GUIPlaneController.Create (new Rect (Screen.width + backInfoWidth, infoLeft.ScreenPosition.y, 
				                                                 backInfoWidth, backInfoHeight), backInfoTex, true);
				infoRight.Transform3D.parent = transform;
				infoRight.Z = UICamera.distanseUI + frameDistanse;

				float scoreSeparatorWidth =  scoreSeparatorTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
				float scoreSeparatorHeight = scoreSeparatorTex.height * TextureSelector.ScaleTextureSize.y;
				// The separator line is a child of the right panel, placed 30% of the panel height
				// below its rect y. It stays transparent until ShowTotal fades it in.
				scoreSeparatorPlane = GUIPlaneController.Create (new Rect (infoRight.GetCurrentRect.x,
				                                                           infoRight.GetCurrentRect.y + 
				                                                           infoRight.GetCurrentRect.height * .3f, 
				                                                           scoreSeparatorWidth, scoreSeparatorHeight), 
				                                                 scoreSeparatorTex, true);
				scoreSeparatorPlane.Transform3D.parent = infoRight.Transform3D;
				scoreSeparatorPlane.Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
				scoreSeparatorPlane.Z = infoRight.Z - 1;
				scoreSeparatorPlane.Alpha = 0;

				// With infoShowPercent = -0.05 and a 400 px panel, backPanelWidth = Screen.width +
				// 80, which is the width the star slots are spread across.
				float backPanelWidth = Screen.width - 4 * backInfoWidth * infoShowPercent;
				float backPanelHeight = backInfoWidth * infoShowPercent * 2;
				float yPos = infoLeft.GetCurrentRect.y - infoLeft.Height * .5f;

				// Both panels move only partway in here, to 0.55 panel widths from their edge.
				// WindowsClosed brings them to the centre later.
				UIAnimation.ScreenPositionTo (infoLeft, new Vector2 (backInfoWidth * -.55f, 
				                                                     infoLeft.ScreenPosition.y), infoTime, infoTime,
				                              UIAnimation.GUIType.Normal, () => {}, () => {});
				
				UIAnimation.ScreenPositionTo (infoRight, new Vector2 (Screen.width - backInfoWidth * -.55f, 
				                                                      infoRight.ScreenPosition.y), infoTime, infoTime, 
				                              UIAnimation.GUIType.Normal, () => {}, () => {});

				// Three slots with four equal gaps, widthBetween = (backPanelWidth - 3·slotWidth)
				// / 4. For example, a 1100 px span and 200 px slots give 125 px gaps, so slot
				// centres are 325 px apart.
				starsBack = new GUIPlaneController[3];
				float starsBackWidth = starsTex [3].width * TextureSelector.ScaleTextureSize.x, 
				starsBackHeight = starsTex [3].height * TextureSelector.ScaleTextureSize.y,
				widthBetween = ((backPanelWidth - starsBackWidth * 3) / 4);
	
				for (int i = 0; i < starsBack.Length; i++) {
					starsBack [i] = GUIPlaneController.Create (new Rect (backInfoWidth * starOffsetX + widthBetween + 
					                                                     starsBackWidth * .5f + i * (starsBackWidth + widthBetween), 
					                                                     yPos +
					                                                     starsBackHeight * .5f,
					                                                     starsBackWidth, starsBackHeight), 
					                                           starsTex [3]);
					starsBack [i].Transform3D.parent = starBonusBackTemp.Transform3D;
					starsBack [i].Z = UICamera.distanseUI + buttonDistanse;
					starsBack [i].Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
					UIAnimation.AlphaFromTo (starsBack [i], 0, 1, starsBackTime, starsBackTime);
				}

				// Mission texts for the three slots: level completion, the attack task and the
				// defense task.
				tasks [0] = StarMain.instance.winComplete;
				tasks [1] = StarMain.instance.attackTask.Description;
				tasks [2] = StarMain.instance.defenseTask.Description;

				// Slot 0 is always met on a win. Slots 1 and 2 are met only when their task
				// reports Complete.
				bool[] conditions = new bool[3];

				conditions [0] = true;
				conditions [1] = StarMain.instance.attackTask.Completed == StarTask.Stage.Complete ? true : false;
				conditions [2] = StarMain.instance.defenseTask.Completed == StarTask.Stage.Complete ? true : false;

				// Passes 3 only when both tasks are complete and 0 otherwise. The return value
				// decides whether the bonus medallions and the three-star score apply.
				needBonuses = StarMain.AddThreeStarBonus (Level.instance.levelNumber, Level.instance.difficulty, 
				                                          conditions [1] && conditions [2] ? 3 : 0);

				float _scoreFlawless = StatsLogic.FlawlessBonus (Level.instance.levelNumber, Level.instance.difficulty, IsReplay);
				float _scoreNoMercy = StatsLogic.NoMercyBonus (Level.instance.levelNumber, Level.instance.difficulty, IsReplay);
				float _scoreAccuracy = StatsLogic.AccuracyBonus (Level.instance.levelNumber, Level.instance.difficulty, IsReplay);
				float _scoreThreeStars = needBonuses ? StatsLogic.ScoreThreeStarsLevel (Level.instance.levelNumber, Level.instance.difficulty) : 0;

				// _scoreTotal is this level's earnings including every bonus. totalValue adds the
				// previously banked levelScore.
				float _scoreTotal = Level.instance.currentLevelScore + _scoreFlawless +
					_scoreNoMercy + _scoreAccuracy + _scoreThreeStars;

				totalValue = Level.instance.levelScore + _scoreTotal;

				scoreForJustLevel = GUIMain.GetFormatValue (_scoreTotal);
				scoreFlawless = "$" + GUIMain.GetFormatValue (_scoreFlawless);
				scoreAccuracy = "$" + GUIMain.GetFormatValue (_scoreAccuracy);
				scoreNoMercy = "$" + GUIMain.GetFormatValue (_scoreNoMercy);
				scoreThreeStars = "$" + GUIMain.GetFormatValue (_scoreThreeStars);

				// Convert.ToBoolean on a float is true for any non-zero amount, so any granted
				// bonus switches to its coloured icon.
				isFlawless = Convert.ToBoolean (_scoreFlawless);
				isAccuracy = Convert.ToBoolean (_scoreAccuracy);
				isThreeStars = Convert.ToBoolean (_scoreThreeStars);

				// Accuracy is truncated toward zero, so 7 hits from 9 shots gives 77.7 and shows
				// "77%". Zero shots shows "0%" rather than dividing by zero.
				if (Level.instance.shots > 0) {
					percentageHits = ((int)((Level.instance.hits * 1f / Level.instance.shots) * 100)) + "%";
				} else {
					percentageHits = "0%";
				}

				runAways = Level.instance.runAways;
				// The third, regeneration medallion is offered only when the bonus applies and
				// this is not a replay.
				bool isPlatform = needBonuses && !replay;

				// Start times of the three mission reveals. Every star and mission-text delay
				// below is built on these.
				float[] delays = { 1f, 3.1f, 5.2f };

				// With bonuses, bonusSpawnDelay = 5.2 + 1 + 4.8 = 11, and the panels close at 11 +
				// 0.5 + 3 + 1 = 15.5, or 14.5 with two medallions. Without bonuses they close at
				// 11.
				if (needBonuses) {
					bonusSpawnDelay = delays [2] + 2 * bonusTime + 4.8f;
					infoBackStartDelay = bonusSpawnDelay + bonusTime + 
						((isPlatform ? 3 : 2) * delayAfterBonuses) + delayAfterBonuses;
				} else {
					infoBackStartDelay = delays [2] + 2 * bonusTime + 4.8f;
					scoreThreeStars = "$0";
				}

				// At 1024 px wide this is a 5.12 px half-gap between the panels.
				infoBackWidthEmptySpace = infoBackWidthEmptySpacePercent * Screen.width;
				
				// Each star starts away from its slot: shifted by -10% of the width, 0, or +10%,
				// and by -10% of the height. It then flies into place.
				Vector2[] offsets = new Vector2[3];

				offsets [0] = new Vector2 (-Screen.width * starOffsetX, -Screen.height * starOffsetY);
				offsets [1] = new Vector2 (0, -Screen.height * starOffsetY);
				offsets [2] = new Vector2 (Screen.width * starOffsetX, -Screen.height * starOffsetY);
				
				stars = new GUIPlaneController[3];

				for (int i = 0; i < stars.Length; i++) {
					stars [i] = GUIPlaneController.Create (new Rect (starsBack [i].ScreenPosition.x + 
					                                                 offsets [i].x,
					                                                 starsBack [i].ScreenPosition.y + 
					                                                 offsets [i].y,
					                                                 starsTex [i].width * TextureSelector.ScaleTextureSize.x,
					                                                 starsTex [i].height * TextureSelector.ScaleTextureSize.y), 
					                                       starsTex [i]);
					stars [i].Transform3D.parent = starBonusBackTemp.Transform3D;
					stars [i].Z = starsBack [i].Z - 1;
					stars [i].Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);

					// A met star fades in while shrinking from 3× to its size, then moves onto its
					// slot and grows to 1.25×. For slot 1 that means the star appears at 3.35 s
					// and the pop plays at 3.65 s. An unmet slot hides its star and shrinks the
					// backing to 75%.
					if (conditions [i]) {
						UIAnimation.AlphaFromTo (stars [i], 0, 1, starAniTime, delays [i] + starMissionShowTime);
						UIAnimation.ScreenPositionTo (stars [i], starsBack [i].ScreenPosition, starAniTime, starAniTime + delays [i] + starMissionShowTime, UIAnimation.GUIType.Normal, () => {}, () => {});
						UIAnimation.SizeTo (stars [i], new Vector2 (stars [i].Width * 1.25f, 
						                                            stars [i].Height * 1.25f), starAniTime, 
						                    starAniTime + delays [i] + starMissionShowTime, UIAnimation.GUIType.Normal);

						UIAnimation.SizeFromTo (stars [i], new Vector2 (stars [i].Width * starScale, 
						                                                stars [i].Height * starScale), 
						                        new Vector2 (stars [i].Width, stars [i].Height), starAniTime, delays [i] + starMissionShowTime);
					} else {
						stars [i].Visible = false;
						UIAnimation.SizeTo (starsBack [i], new Vector2 (starsBack [i].Width * .75f, 
						                                                starsBack [i].Height * .75f),
						                    starAniTime, 
						                    starAniTime + delays [i] + starMissionShowTime, UIAnimation.GUIType.Normal);
					}
				}

				// The pop effect and success sound for each slot land when its star settles. Slot
				// 0 always gets them, and unmet slots play a different clip instead.
				if (conditions [0]) {
					UIAnimation.DoCall (this, () => { 
						CreateStarsConnect (stars [0].Transform3D.position);//стартовый эффект
						SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
					}, starAniTime + delays [0] + starMissionShowTime);
				}

				if (conditions [1]) {
					UIAnimation.DoCall (this, () => { 
						CreateStarsConnect (stars [1].Transform3D.position);//стартовый эффект
						SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
					}, starAniTime + delays [1] + starMissionShowTime);
				} else {
					UIAnimation.DoCall (this, () => { 
						SoundTW.CreateSound (audioClips [5], false, audioClips [5].length);
					}, starAniTime + delays [1] + starMissionShowTime);
				}

				if (conditions [2]) {
					UIAnimation.DoCall (this, () => { 
						CreateStarsConnect (stars [2].Transform3D.position);//стартовый эффект
						SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
					}, starAniTime + delays [2] + starMissionShowTime);
				} else {
					UIAnimation.DoCall (this, () => { 
						SoundTW.CreateSound (audioClips [5], false, audioClips [5].length);
					}, starAniTime + delays [2] + starMissionShowTime);
				}

				// Size, small size and font follow the same Russian-or-English choice.
				int cur = (byte)CurrentLanguage == (byte)Localization.Languages.Russian ? 
					russianFontMissionBigSize : englishFontMissionBigSize;

				int smallFontSize = (byte)CurrentLanguage == (byte)Localization.Languages.Russian ? 
					russianFontMissionSmallSize : englishFontMissionSmallSize;

				Font font = (byte)CurrentLanguage == (byte)Localization.Languages.Russian ? 
					russianFontMission : englishFontMission;


				missionsBig = new Text3D[stars.Length];
				missionsSmall = new Text3D[stars.Length];
				tempText = new GUIPlaneController[stars.Length];

				// The big mission texts sit at 65% of the screen height.
				float missionBigTextOffsetBack = Screen.height * .65f;

				// Per slot, the big text fades in at delays[i] while its parent slides from 66% to
				// 50% of the width. At delays[i] + 1.5 it fades out and moves to a third of the
				// width if met, or drops to the bottom edge if not. For slot 0 the fade-in is
				// 1.0–1.25 s and the exit starts at 2.5 s.
				for (int i = 0; i < missionsBig.Length; i++) {
					tempText [i] = GUIPlaneController.Create (new Rect (Screen.width * .66f, missionBigTextOffsetBack, 
					                                                    1, 1), new Texture2D (0, 0), true);
					tempText [i].Transform3D.parent = starBonusBackTemp.Transform3D;
					tempText [i].Z = background.Z + 1;
					tempText [i].Visible = false;
					
					missionsBig [i] = Text3D.CreateText (new Rect (Screen.width * .66f, missionBigTextOffsetBack, 
					                                               Screen.width, Screen.height * .1f),
					                                     tasks [i],
					                                     font, TextureSelector.CurrentFontStyle,
					                                     cur);
					missionsBig [i].Transform3D.parent = tempText [i].Transform3D;
					
					UIAnimation.AlphaFromTo (missionsBig [i], 1, 0, starMissionShowTime, delays [i] + 
					                         starMissionShowTime * 2 + missionTextDelay);
					UIAnimation.AlphaFromTo (missionsBig [i], 0, 1, starMissionShowTime, delays [i]);
					missionsBig [i].Z = stars [i].Z;
					
					UIAnimation.ScreenPositionTo (tempText [i], new Vector2 (Screen.width * .5f,
					                                                             missionBigTextOffsetBack), 
					                              starMissionShowTime, delays [i], UIAnimation.GUIType.Normal, () => {}, () => {});
					
					UIAnimation.ScreenPositionFromTo (tempText [i], 
					                                  new Vector2 (Screen.width * .5f,
					                                               missionBigTextOffsetBack),
					                                  conditions [i] ? 
					                                  new Vector2 (Screen.width * .33f,
					                                               missionBigTextOffsetBack)
					                                  : new Vector2 (Screen.width * .5f,
					              Screen.height),
					                                  starMissionShowTime, 
					                                  delays [i] + starMissionShowTime * 2 + missionTextDelay, UIAnimation.GUIType.Normal);

					// A met mission scales its text parent to 1.5 as the star lands. An unmet one
					// shakes through five ±15° turns, each lasting 0.25/15 ≈ 0.017 s and each
					// starting as the previous one ends.
					if (conditions [i]) {
						UIAnimation.SizeTo (tempText [i], new Vector2 (1.5f, 1.5f), starAniTime, 
						                    delays [i] + 
						                    starMissionShowTime + starAniTime, UIAnimation.GUIType.Normal);
					} else {
						UIAnimation.RotateTo (tempText [i], -angleMissionRotate,
						                      starMissionShowTime / 15, delays [i] +
						                      starMissionShowTime,
						                      UIAnimation.GUIType.Normal, () => {}, () => {});
						
						UIAnimation.RotateTo (tempText [i], angleMissionRotate,
						                      starMissionShowTime / 15, delays [i] +
						                      starMissionShowTime + starMissionShowTime / 15,
						                      UIAnimation.GUIType.Normal, () => {}, () => {});
						
						UIAnimation.RotateTo (tempText [i], -angleMissionRotate,
						                      starMissionShowTime / 15, delays [i] +
						                      starMissionShowTime + starMissionShowTime / 15 * 2,
						                      UIAnimation.GUIType.Normal, () => {}, () => {});
						
						UIAnimation.RotateTo (tempText [i], angleMissionRotate,
						                      starMissionShowTime / 15, delays [i] +
						                      starMissionShowTime + starMissionShowTime / 15 * 3,
						                      UIAnimation.GUIType.Normal, () => {}, () => {});
						
						UIAnimation.RotateTo (tempText [i], -angleMissionRotate,
						                      starMissionShowTime / 15, delays [i] +
						                      starMissionShowTime + starMissionShowTime / 15 * 4,
						                      UIAnimation.GUIType.Normal, () => {}, () => {});
					}
					
					// The small caption sits beside its slot, left-anchored, and fades in at
					// delays[i] + 0.5, after the big text has started.
					missionsSmall [i] = Text3D.CreateText (new Rect (starsBack [i].GetCurrentRect.x, 
					                                                 starsBack [i].GetCurrentRect.y +
					                                                 starsBack [i].Height * .55f,
					                                                 starsBack [i].GetCurrentRect.width * 1.2f, 
					                                                 starsBack [i].Height), 
					                                       tasks [i],
					                                       font,
					                                       TextureSelector.CurrentFontStyle,
					                                       smallFontSize);
					
					missionsSmall [i].Transform3D.parent = starBonusBackTemp.Transform3D;
					UIAnimation.AlphaFromTo (missionsSmall [i], 0, 1, starMissionShowTime, delays [i] + 
					                         starMissionShowTime * 2);
					missionsSmall [i].Anchor = TextAnchor.MiddleLeft;
					missionsSmall [i].Z = stars [i].Z;
				}

				if (needBonuses) {
					bonusesString [0] = "+" + StatsLogic.ThreeStarBonusTeslars;
					bonusesString [1] = "+" + StatsLogic.ScoreThreeStarsLevel(Level.instance.levelNumber, Level.instance.difficulty);
					bonusesString [2] = regenerationBonusString;

					// Two rings per medallion, so medallion i owns rounds[2i] and rounds[2i+1].
					// Update spins all of them.
					bonuses = new GUIPlaneController[isPlatform ? 3 : 2];
					rounds = new GUIPlaneController[2 * bonuses.Length];
					bonusesText = new Text3D[bonuses.Length];
					tempBonusText = new GUIPlaneController[bonuses.Length];
					
					int cur2 = (byte)CurrentLanguage == (byte)Localization.Languages.Russian ? 
						russianFontBonusSize : englishFontBonusSize;
					
					Font font2 = (byte)CurrentLanguage == (byte)Localization.Languages.Russian ? 
						russianFontBonus : englishFontBonus;
					
					float bonusBigTextOffsetBack = Screen.height * .65f;

					for (int i = 0; i < bonuses.Length; i++) {
						// Medallion i is centred under star slot i at 65% height. It fades in at
						// bonusSpawnDelay + i·(0.5 + 0.5), so with the 11 s spawn it appears at
						// 11, 12 and 13 s.
						bonuses [i] = GUIPlaneController.Create (new Rect (starsBack [i].ScreenPosition.x, 
						                                                   bonusBigTextOffsetBack, 
						                                                   bonusTex [i].width * 
						                                                   TextureSelector.ScaleTextureSize.x, 
						                                                   bonusTex [i].height * 
						                                                   TextureSelector.ScaleTextureSize.y), 
						                                         bonusTex [i]);
						bonuses [i].Transform3D.parent = starBonusBackTemp.Transform3D;
						bonuses [i].Z = UICamera.distanseUI + buttonDistanse;
						bonuses [i].Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
						UIAnimation.AlphaFromTo (bonuses [i], 0, 1, bonusTime, bonusSpawnDelay + i * 
						                         (bonusTime + delayAfterBonuses * .5f));
						
						rounds [2 * i] = GUIPlaneController.Create (new Rect (bonuses [i].ScreenPosition.x,
						                                                      bonuses [i].ScreenPosition.y,
						                                                      roundsTex [0].width * 
						                                                      TextureSelector.ScaleTextureSize.x, 
						                                                      roundsTex [0].height * 
						                                                      TextureSelector.ScaleTextureSize.y), 
						                                            roundsTex [0]);
						rounds [2 * i].Transform3D.parent = starBonusBackTemp.Transform3D;
						rounds [2 * i].Z = bonuses [i].Z - 1;
						rounds [2 * i].Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
						UIAnimation.AlphaFromTo (rounds [2 * i], 0, 1, bonusTime, bonusSpawnDelay + i * 
						                         (bonusTime + delayAfterBonuses * .5f));
						// The ring shrinks from 2× to its size over bonusTime, starting at
						// bonusSpawnDelay + i·bonusTime.
						UIAnimation.SizeFromTo (rounds [2 * i], new Vector2 (rounds [2 * i].Width * roundsScale, 
						                                                     rounds [2 * i].Height * roundsScale), 
						                        new Vector2 (rounds [2 * i].Width, 
						                                     rounds [2 * i].Height), bonusTime,
						                        bonusSpawnDelay + i * bonusTime);
						rounds [2 * i + 1] = GUIPlaneController.Create (new Rect (bonuses [i].ScreenPosition.x,
						                                                          bonuses [i].ScreenPosition.y,
						                                                          roundsTex [1].width * 
						                                                          TextureSelector.ScaleTextureSize.x, 
						                                                          roundsTex [1].height * 
						                                                          TextureSelector.ScaleTextureSize.y), 
						                                                roundsTex [1]);
						rounds [2 * i + 1].Transform3D.parent = starBonusBackTemp.Transform3D;
						rounds [2 * i + 1].Z = bonuses [i].Z - 1;
						rounds [2 * i + 1].Mat = UICamera.GetMaterialByType (UICamera.MaterialType.Standrard);
						UIAnimation.AlphaFromTo (rounds [2 * i + 1], 0, 1, bonusTime, bonusSpawnDelay + i * 
						                         (bonusTime + delayAfterBonuses * .5f));
						UIAnimation.SizeFromTo (rounds [2 * i + 1], new Vector2 (rounds [2 * i + 1].Width * roundsScale, 
						                                                         rounds [2 * i + 1].Height * roundsScale), 
						                                                         new Vector2 (rounds [2 * i + 1].Width, 
						                                                                      rounds [2 * i + 1].Height), 
						                                                        bonusTime,
						                                                        bonusSpawnDelay + i * bonusTime);
						// The label's parent starts just below the medallion and scales to
						// bonusTextScale as the text fades in, 0.5 s after its medallion.
						tempBonusText [i] = GUIPlaneController.Create (new Rect (bonuses [i].GetCurrentRect.x, 
						                                                         bonusBigTextOffsetBack +
						                                                         bonuses [i].Height * .55f, 
						                                                         1, 1), new Texture2D (0, 0), true);
						
						tempBonusText [i].Transform3D.parent = starBonusBackTemp.Transform3D;
						tempBonusText [i].Z = background.Z + 1;
						tempBonusText [i].Visible = false;
						
						bonusesText [i] = Text3D.CreateText (new Rect (bonuses [i].GetCurrentRect.x, 
						                                               bonusBigTextOffsetBack + bonuses [i].Height * .55f,
						                                               starsBack[i].GetCurrentRect.width,
						                                               Screen.height * .1f), 
						                                     bonusesString [i],
						                                     font2, TextureSelector.CurrentFontStyle,
						                                     cur2);
						bonusesText [i].Transform3D.parent = tempBonusText [i].Transform3D;
						bonusesText[i].Anchor = TextAnchor.MiddleCenter;
						bonusesText [i].Z = stars [i].Z;
						UIAnimation.AlphaFromTo (bonusesText [i], 0, 1, bonusTextShow, 
						                         bonusSpawnDelay + bonusTextShow + i * (bonusTime + 
						                                                                delayAfterBonuses * .5f));
						UIAnimation.SizeTo (tempBonusText [i], new Vector2 (bonusTextScale, bonusTextScale), bonusTextShow, 
						                    bonusSpawnDelay + bonusTextShow + i * (bonusTime + 
						                                                           delayAfterBonuses * .5f), UIAnimation.GUIType.Normal);
					}

					// The highlight effect and sound for each medallion fire at 11, 12 and 13 s
					// with the 11 s spawn, matching their fade-ins. The third fires only when it
					// exists.
					UIAnimation.DoCall (this, () => { 
						HightlightBonuses (bonuses [0].Transform3D.position);
						SoundTW.CreateSound (audioClips [3], false, audioClips [3].length);
					}, bonusSpawnDelay);

					UIAnimation.DoCall (this, () => { 
						HightlightBonuses (bonuses [1].Transform3D.position);
						SoundTW.CreateSound (audioClips [3], false, audioClips [3].length);
					}, bonusTime + bonusSpawnDelay + delayAfterBonuses * .5f);
					
					if (bonuses.Length > 2)
					{
						UIAnimation.DoCall(this, () => { 
							HightlightBonuses(bonuses[2].Transform3D.position);
							SoundTW.CreateSound(audioClips[3], false, audioClips[3].length);
						}, bonusTime * 2 + bonusSpawnDelay + 
						                   2 * (delayAfterBonuses * .5f));
					}
				}

				// Starts the panel phase. DestroyElements cancels it if the screen is torn down
				// first.
				Invoke ("CloseWindows", infoBackStartDelay);

				// One row per enemy key with a non-zero kill count. Each row is worth the enemy's
				// points times the level's score factor and difficulty factor.
				listKills = new List<TextAnimatedScore> ();
				
				foreach (string key in Level.instance.killsDictionary.Keys) {
					if (Level.instance.killsDictionary [key] != 0) {
						AiControll tempControll = AllEnemies.GetAiControll (key);

						listKills.Add (new TextAnimatedScore (CurrentDeviceScreenFontSize, new Rect (0, 0, 0, 0), tempControll.viewName,
						         tempControll.Points * Level.instance.pointScoreKoef * Level.instance.DifficultyPointsKoef,
						         Level.instance.killsDictionary [key], delayKillsShow,
						                             stickIcon.ContainsKey (key) ? stickIcon [key] : stickIcon["stickVandal"], transform,
						                             infoLeft.Z - 10));
					}
				}

				// Invisible planes that only supply each kill row's frame. OnSwipe moves them and
				// re-applies the frames.
				rows = new GUIPlaneController[listKills.Count];

				// Ten rows share 75% of the left panel's height. A 400 px panel gives 30 px rows.
				float width = infoLeft.GetCurrentRect.width, height = infoLeft.GetCurrentRect.height * (.75f / rowsMax);

				killsText = Text3D.CreateText (new Rect (infoLeft.GetCurrentRect.x, infoLeft.GetCurrentRect.y - 
				                                         infoLeft.GetCurrentRect.height * .415f,
				                                         width * .8f, height),
				                               killsString, LocalFont, TextureSelector.CurrentFontStyle, fontSizeGroupName);
				killsText.Transform3D.parent = infoLeft.Transform3D;
				killsText.Z = infoLeft.Z - 1;
				killsText.Anchor = TextAnchor.MiddleCenter;
				killsText.Visible = false;

				// Overflow height that scrolling can reveal. For example, 13 rows of 30 px give 90
				// px; with fewer than rowsMax rows it is negative, and no swipe is created.
				rowHeightMax = height * (rows.Length - rowsMax);

				for (int i = 0; i < rows.Length; i++) {
					// Rows stack downward from the panel's rect y minus 0.3 panel heights. Every
					// row beyond rowsMax starts hidden until scrolled into view.
					rows [i] = GUIPlaneController.Create (new Rect (infoLeft.GetCurrentRect.width * .5f,
					                                                infoLeft.GetCurrentRect.y - 
					                                                infoLeft.GetCurrentRect.height * starAniTime + 
					                                                height * .5f + i * height,
					                                                width * .8f, 
					                                                height), new Texture2D (0, 0));
					rows [i].Transform3D.parent = transform;
					rows [i].Z = infoLeft.Z - 10;
					rows [i].Visible = false;
					listKills [i].SetFrame (rows [i].GetCurrentRect);
					
					if (i >= rowsMax) {
						rows [i].Visible = false;
						listKills [i].SetVisible (false);
					}
				}
				
				// Scrolling exists only when there are more rows than fit. The detector covers the
				// left 45% of the screen over the panel's height, and is built once and kept
				// across rebuilds.
				if (rows.Length > rowsMax) {
					if (swipe == null) {
						swipe = new SwipeDetector (new Rect (0, 
						                                     infoLeft.GetCurrentRect.y - (infoLeft.GetCurrentRect.height * .5f), 
						                                     Screen.width * .45f, infoLeft.GetCurrentRect.height));
						                           
						swipe.SwipeLenght = 5;
						swipe.OnSwipe = OnSwipe;
						swipe.OnRelease = OnRelease;

						Debug.Log ("Swipe  frame = " + swipe.Frame);
					}
					
					// A new list starts unscrolled.
					swipeDir = 0;
				}

				// The right panel uses 14 slots over 80% of its height. The column width is 25% of
				// the panel on wide screens and 17% otherwise.
				width = infoRight.Width * (TextureSelector.IsWideScreen ? .25f : .17f);
				height = infoRight.Height * .8f / 14;

				float offsetLeft = infoRight.ScreenPosition.y - infoRight.Height * .35f,
				flawlessWidth = flawlessTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
				bonusLeft = infoRight.ScreenPosition.x - infoRight.Width * .4f + flawlessWidth * .5f,
				bonusRight = infoRight.ScreenPosition.x + infoRight.Width * (TextureSelector.IsWideScreen ? .1f : .02f) + flawlessWidth * .5f,
				flawlessHeight =  flawlessTex.height * TextureSelector.ScaleTextureSize.y,
				awardsLeft = infoRight.ScreenPosition.x - infoRight.Width * .35f,
				animLeftStart = infoRight.Width * .9f, animRightStart = width + infoRight.ScreenPosition.x - 
					infoRight.Width * .1f;

				awardsText = Text3D.CreateText (new Rect (infoRight.GetCurrentRect.x, 
				                                          infoRight.GetCurrentRect.y -
				                                          infoRight.GetCurrentRect.height * .415f, infoRight.GetCurrentRect.width,
				                                          infoRight.Height * .1f), awardsString,
				                                LocalFont, TextureSelector.CurrentFontStyle, fontSizeGroupName);
				awardsText.Transform3D.parent = infoRight.Transform3D;
				awardsText.Z = infoRight.Z - 1;
				awardsText.Anchor = TextAnchor.MiddleCenter;
				awardsText.Visible = false;

				// Counts the combo kinds that actually occurred, so that the animation array has
				// no gaps.
				int comboCount = 0;

				foreach (byte key in Level.instance.comboCounts.Keys) {
					if (Level.instance.comboCounts [key] > 0) {
						comboCount++;
					}
				}

				comboAniList = new ComboTextScore[comboCount];

				if (comboCount > 0) {
					int j = 0;
					
					// Entries take textures and clips by their order of appearance, not by combo
					// kind. At most five non-zero entries fit, since comboTex has five.
					foreach (byte key in Level.instance.comboCounts.Keys) {
						if (Level.instance.comboCounts [key] > 0) {
							comboAniList [j] = new ComboTextScore (CurrentDeviceScreenFontSize, (Level.ComboStreakAchivements)key, 
							                                       Level.instance.comboCounts [key],
							                                       delayComboShow, infoRight.Transform3D, comboTex [j],
							                                       audioClips [9 + j]);
							j++;
						}
					}

					// Each combo starts the next when it completes, and the last one starts the
					// bonus icons.
					for (int i = 0; i < comboAniList.Length - 1; i++) {
						comboAniList [i].onComplete += comboAniList [i + 1].Show;
					}

					comboAniList [comboAniList.Length - 1].onComplete += () => { ShowBonusesAnimated(); };
				}

				// Combos fill two columns: even indices go left and odd ones go right, with row
				// i/2. For example, i = 3 lands on the right in row 1, at offsetLeft +
				// 2·1.5·height.
				for (int i = 0; i < comboCount; i++) {
					comboAniList [i].SetRect (new Rect (i % 2 == 0 ? awardsLeft : animRightStart, 
					                                    offsetLeft + (1 + i / 2) * height * 1.5f, 
					                                    animLeftStart, height), infoRight.Z - 10);
				}

				// Number of combo rows, rounded up. Three combos take two rows.
				int countPassive = comboCount / 2 + comboCount % 2;

				// The flawless and accuracy rows are pushed below the combo rows by 1.5 row
				// heights each. The money row stays fixed at 12 row heights down.
				float flawlessHeightOffest = offsetLeft + (1f + 1.5f * countPassive) * height + flawlessHeight * .5f,
				accuracyHeight = offsetLeft + (4f + 1.5f * countPassive) * height + flawlessHeight * .5f,
				moneyEarnedHeight = offsetLeft + (12) * height + flawlessHeight * .5f;

				// Exceeding the level's allowed runaways swaps the no-mercy icon for the runaway
				// icon and shows the runaway count in place of the money.
				int vl = StatsLogic.GetRunAwayAllowed (Level.instance.levelNumber, Level.instance.difficulty);
				bool ach = runAways > vl ? true : false;

				// Icons use gray textures when their bonus is zero. Left-column icons sit at
				// bonusLeft and right-column ones at bonusRight.
				flawlessBonus = new BonusIconInfo (new Vector2 (bonusLeft, flawlessHeightOffest), infoRight.Z - 1,
				                                   infoRight.Transform3D, 
				                                   isFlawless ? flawlessTex : flawlessGrayTex, flawlessVictoryString, scoreFlawless,
				                                   LocalFont, CurrentDeviceScreenFontSize);

				accuracyBonus = new BonusIconInfo (new Vector2 (bonusLeft, accuracyHeight), infoRight.Z - 1,
				                                   infoRight.Transform3D, isAccuracy ? accuracyTex : accuracyGrayTex, accuracyString + " : " +
				                                   percentageHits, scoreAccuracy,
				                                   LocalFont, CurrentDeviceScreenFontSize);

				noMercyRunawayBonus = new BonusIconInfo (new Vector2 (bonusRight, flawlessHeightOffest), infoRight.Z - 1,
				                                         infoRight.Transform3D, ach ? runawayTex : noMercyTex, 
				                                         ach ? runawayString : noMercyString, 
				                                         ach ? runAways.ToString() : scoreNoMercy, LocalFont, 
				                                         CurrentDeviceScreenFontSize);

				UnityEngine.Debug.Log ("scoreThreeStars" + scoreThreeStars);

				threeStarsBonus = new BonusIconInfo (new Vector2 (bonusRight, accuracyHeight), infoRight.Z - 1,
				                                     infoRight.Transform3D, isThreeStars ? threeStarsTex : threeStarsGrayTex, threeStarsString, 
				                                     scoreThreeStars,
				                                     LocalFont, CurrentDeviceScreenFontSize);

				moneyEarnedBonus = new BonusIconInfo (new Vector2 (bonusLeft, moneyEarnedHeight), 
				                                      infoRight.Z - 1, infoRight.Transform3D, moneyEarnedTex, 
				                                      scoreForJustLevel, string.Empty, LocalFont, CurrentDeviceScreenFontSize);

				moneyTotalBonus = new BonusIconInfo (new Vector2 (bonusRight, moneyEarnedHeight), 
				                                     infoRight.Z - 1, infoRight.Transform3D, totalMoneyTex, 
				                                     GUIMain.GetFormatValue (totalValue), 
				                                     string.Empty, LocalFont, CurrentDeviceScreenFontSize);


				// When the last kill row finishes, the awards header appears and the combos or
				// bonus icons begin. StartShow covers the case with no kill rows.
				if (listKills.Count > 0) {
					if (comboCount > 0) {
						listKills [listKills.Count - 1].OnComplete += () => {
							awardsText.Visible = true;
							comboAniList [0].Show ();
						};
					} else {
						listKills [listKills.Count - 1].OnComplete += () => {
							awardsText.Visible = true;
							ShowBonusesAnimated ();
						};
					}
				}

				pressShare = false;

				// All buttons stay hidden during the victory sequence. ShowTotal reveals next,
				// main menu and restart, but not the share button.
				restartBut.Visible = restartBut.Enabled = fbFeedButton.Visible = 
					fbFeedButton.Enabled = nextButton.Visible = nextButton.Enabled = 
						mainMenuBut.Visible = mainMenuBut.Enabled = false;
				mainMenuText.Visible = nextText.Visible = fbText.Visible = restartText.Visible = false;
			} else {
				restartBut.Visible = restartBut.Enabled = fbFeedButton.Visible = 
					fbFeedButton.Enabled = false;
				fbText.Visible = restartText.Visible = false;
				nextText.Text = restartText.Text;
			}

			create = true;
			enabled = true;
		}
	}

	/// <summary>
	/// After a win it commits progress and clears the level values. In both cases it restores the
	/// level progress and then swaps screens behind a fade, tearing this menu down mid-fade. The
	/// button is disabled first so repeated taps do nothing.
	/// </summary>
	void MainMenu (int idx)
	{
		mainMenuBut.Enabled = false;

		if (result) {
			StatsLogic.instance.SaveProgressToNextLevel ();
			Level.NullValues ();
		}

		StatsLogic.instance.RestoreProgressLevel ();

		BlackScreen.SwitchScreens (.5f, () => {
			DestroyElements ();
			MainMenuTW.instanse.Create ();
		}, .5f);

	}

	/// <summary>
	/// If a share bonus was granted this session, the share preference is set back to allowed. The
	/// level then restarts behind the fade.
	/// </summary>
	void Restart (int idx)
	{
		restartBut.Enabled = false;

		if (pressShare) {
			Prefs.SetInt ("shareScoreAllow", 1);
			pressShare = false;
		}

		BlackScreen.SwitchScreens (.5f, () => {
			DestroyElements ();
			Level.instance.Restart ();
		}, .5f);
	}

	/// <summary>
	/// On iPhone it posts a feed and waits for FBCallBack. Elsewhere it only redraws the total with
	/// the bonus added and does not add it to the score. Example: level 5 on difficulty 1 with 20
	/// levels gives index 25, and 25/10 = 2 in integer division, so the bonus is (2-1)·0.5 + 1 =
	/// 1.5 × fbScorePost.
	/// </summary>
	void FBFeed (int idx)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TW2FaceBook.Feed (string.Empty, this.FBCallBack);
		}
		else
		{
			int levelNumber = Level.instance.levelNumber + ((byte)Level.instance.difficulty)*StatsLogic.LevelsCount;
			float bonusFB = (((levelNumber / rowsMax) - 1) * .5f + 1)* fbScorePost;
			moneyTotalBonus.InfoText = GUIMain.GetFormatValue (totalValue + bonusFB);
			moneyTotalBonus.ResetAniStart ();
			moneyTotalBonus.AniIcon (0);
		
		}
	}

	/// <summary>
	/// The grant happens only while the "shareScoreAllow" preference is 1. It adds the same bonus
	/// as FBFeed to the level score, clears the preference so a second share grants nothing, and
	/// sets pressShare so that Restart re-allows it. The contents of the result are not read.
	/// </summary>
	void FBCallBack(FBResult fb)
	{
		if (Prefs.GetInt ("shareScoreAllow") == 1) {
			int levelNumber = Level.instance.levelNumber + ((byte)Level.instance.difficulty)*StatsLogic.LevelsCount;
			float bonusFB = (((levelNumber / rowsMax) - 1) * .5f + 1)* fbScorePost;
			Level.instance.currentLevelScore += bonusFB;
			Prefs.SetInt ("shareScoreAllow", 0);
			moneyTotalBonus.InfoText = GUIMain.GetFormatValue (totalValue + bonusFB);
			moneyTotalBonus.ResetAniStart ();
			moneyTotalBonus.AniIcon (0);
			pressShare = true;
		}
	}

	/// <summary>
	/// Skip path. It cancels every pending DoCall of this menu, including the sounds and effects
	/// scheduled so far, halts the four bonus icon animations, and jumps to the totals.
	/// </summary>
	void ShowBonuses ()
	{
		UIAnimation.StopAllCalls (this);
		flawlessBonus.StopAni ();
		accuracyBonus.StopAni ();
		noMercyRunawayBonus.StopAni ();
		threeStarsBonus.StopAni ();
		ShowTotal ();
	}

	/// <summary>
	/// The four icons start 0.5 s apart, each with its sound. The last one's completion calls
	/// ShowTotal.
	/// </summary>
	private void ShowBonusesAnimated()
	{
		flawlessBonus.AniIcon (0);
		SoundTW.CreateSound (audioClips [6], false, audioClips [6].length);
		accuracyBonus.AniIcon (.5f);
		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound (audioClips [6], false, audioClips [6].length);
		}, .5f);
		noMercyRunawayBonus.AniIcon (1);
		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound (audioClips [6], false, audioClips [6].length);
		}, 1f);
		threeStarsBonus.AniIcon (1.5f, ShowTotal);
		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound (audioClips [6], false, audioClips [6].length);
		}, 1.5f);
	}

	/// <summary>
	/// The separator fades in, the earned-money icon animates after 1 s, and the total icon
	/// animates after 2.5 s. When the total finishes, the navigation buttons appear. The background
	/// tap is disabled and loadedAnimations is set, so Next now leaves instead of skipping.
	/// </summary>
	private void ShowTotal()
	{
		UIAnimation.AlphaFromTo (scoreSeparatorPlane, 0, 1, bonusTextShow);
		moneyEarnedBonus.AniIcon (delayAfterBonuses);
		UIAnimation.DoCall (this, () => {
			SoundTW.CreateSound (audioClips [2], false, audioClips [2].length);
		}, 1f);
		moneyTotalBonus.AniIcon(2.5f, () => {
			nextButton.Visible = nextButton.Enabled = mainMenuBut.Visible = mainMenuBut.Enabled =
				restartBut.Visible = restartBut.Enabled = true;

				mainMenuText.Visible = nextText.Visible = restartText.Visible = true;
			});
		UIAnimation.DoCall (this, () => { 
			SoundTW.CreateSound (audioClips [7], false, audioClips [7].length);
		}, 2.5f);
		background.Enabled = false;
		SoundTW.CreateSound (audioClips [4], false, audioClips [4].length);

		loadedAnimations = true;
	}

	/// <summary>
	/// In story mode it leaves once the animations are done, or at any time after a defeat, going
	/// to the transition menu or, on a replay, to level select. Otherwise it skips the remaining
	/// animations when allowed. Outside story mode it goes straight to the main menu without saving
	/// progress.
	/// </summary>
	void Next (int idx)
	{
		if (Level.instance.gameMode == Level.GameMode.Story) {
			if (loadedAnimations || !result) {

				if (result) {
					StatsLogic.instance.SaveProgressToNextLevel ();
					Level.NullValues ();
				}

				StatsLogic.instance.RestoreProgressLevel ();

				nextButton.Enabled = false;

				BlackScreen.SwitchScreens (.5f, () => {
					DestroyElements ();
					if (!replay) {
						TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
					} else {
						LevelSelectTW.instanse.Create ();
					}
				}, .5f);

			} else {
				// Finishes everything at once: the bonus icons and totals, every kill row and
				// every combo. Rows beyond rowsMax complete but stay hidden, and scrolling is
				// enabled when there are overflow rows.
				if (allowToSkip) {
					awardsText.Visible = true;
					ShowBonuses();
					for (int i = 0; i < listKills.Count; i++) {
						listKills[i].ShowComplete();

						if (i >= rowsMax) {
							listKills[i].SetVisible(false);
						}
					}

					for (int i = 0; i < comboAniList.Length; i++) {
						comboAniList[i].ShowComplete();
					}

					if (listKills.Count > rowsMax) {
						swipe.Enable = true;
					}
				}
			}
		} else {
			BlackScreen.SwitchScreens (.5f, () => {
				DestroyElements ();
				MainMenuTW.instanse.Create ();
			}, .5f);
		}
	}

	/// <summary>
	/// Runs when the left panel reaches the centre. It shows the kills header, starts the first
	/// kill row and wires the rest of the chain, or goes straight to combos or bonus icons when
	/// there are no kills. It then lets background taps skip.
	/// </summary>
	void StartShow ()
	{
		killsText.Visible = true;

		if (0 < listKills.Count) {
			listKills [0].Show ();
			OnCompleteCall (0);
		} else {
			if (comboAniList.Length > 0) {
				awardsText.Visible = true;
				comboAniList [0].Show();
			} else {
				awardsText.Visible = true;
				ShowBonusesAnimated();
			}
		}

		background.Enabled = true;
		allowToSkip = true;
	}

	/// <summary>
	/// Recursively wires the kill-row chain. Each of the first rowsMax rows shows the next when it
	/// completes. Every row beyond that is completed instantly, fired and hidden when row rowsMax-1
	/// completes. With 12 rows, rows 0–9 play in turn, and rows 10 and 11 finish together after row
	/// 9, row 11's completion then starting the awards.
	/// </summary>
	void OnCompleteCall (int idx)
	{
		Debug.Log ("Idx call = " + idx);

		if (idx + 1 < listKills.Count) {
			if(idx + 1 < rowsMax)
			{
				listKills [idx].OnComplete += listKills [idx + 1].Show;
			}
			else
			{
				listKills [rowsMax - 1].OnComplete += () => { 
					listKills [idx + 1].ShowComplete(); 
					listKills [idx + 1].OnComplete(); 
					listKills [idx + 1].SetVisible(false);
					Debug.Log("Complete tt");
				};
			}

			OnCompleteCall (idx + 1);
		}
	}

	/// <summary>
	/// Drops a drag step that would scroll past the top (offset above 0) or past the overflow
	/// (below -rowHeightMax). It then moves every row by -dir.y and shows only those between 0.3
	/// panel heights above and 0.45 below the panel's centre.
	/// </summary>
	void OnSwipe (Vector2 dir)
	{
		Debug.Log ("Dir= " + dir + " swipedir = " + swipeDir + "  rowHeight max= " + rowHeightMax);

		if (swipeDir - dir.y > 0) {
			dir = Vector2.zero;
		} else if (swipeDir - dir.y < -rowHeightMax) {
			dir = Vector2.zero;
		}

		swipeDir -= dir.y;

		for (int i = 0; i < rows.Length; i++) {
			rows[i].ScreenPosition += new Vector2(0, -dir.y);
			listKills [i].SetFrame (rows[i].GetCurrentRect);


			if (rows [i].ScreenPosition.y < infoLeft.ScreenPosition.y - infoLeft.Height * starAniTime) {
				listKills [i].SetVisible (false);
			} else if (rows [i].ScreenPosition.y > infoLeft.ScreenPosition.y + infoLeft.Height * .45f) {
				listKills[i].SetVisible (false);
			} else {
				listKills[i].SetVisible(true);
			}
		}
	}

	/// <summary>
	/// Registered as the swipe release callback; it takes no action.
	/// </summary>
	void OnRelease (Vector2 last)
	{
	}

	/// <summary>
	/// Ends the star phase: the star group is reparented under the centre anchor, slots, stars and
	/// captions are hidden, and a burst effect plays at the screen centre. Each medallion is
	/// replaced by an explosion. WindowsClosed follows 1 s later.
	/// </summary>
	void CloseWindows ()
	{
		starBonusBackTemp.Transform3D.parent = starBonusScaleTemp.Transform3D;
		
		for(int i = 0; i < starsBack.Length; i++)
		{
			starsBack [i].Visible = missionsSmall[i].Visible = stars[i].Visible = false;
		}
		UIAnimation.DoCall (this, WindowsClosed, 1f);
		CreateStarsHide (UICamera.ConvertCoordinates (new Vector2 (Screen.width * .5f, Screen.height * .5f), 20, true));
		SoundTW.CreateSound (audioClips [4], false, audioClips [4].length);
		
		if (needBonuses) {
			for(int i = 0; i < bonuses.Length; i++)
			{
				bonuses [i].Visible = false;
				rounds [2 * i].Visible = false;
				rounds [2 * i + 1].Visible = false;
				bonusesText [i].Visible = false;
				GameObject.Instantiate (explosionBonusPrefab.gameObject,
				                        bonuses [i].Transform3D.position, explosionBonusPrefab.transform.rotation);
			}
		}
	}

	/// <summary>
	/// Both panels move to meet at the centre, separated by twice infoBackWidthEmptySpace, using
	/// the left panel's width and y. At 1024 px with 400 px panels the centres are about 306.9 and
	/// 717.1. The left panel's arrival triggers StartShow.
	/// </summary>
	void WindowsClosed ()
	{
		float width = infoLeft.GetCurrentRect.width;

		UIAnimation.ScreenPositionTo (infoLeft, 
		                              new Vector2 (Screen.width * .5f - (infoBackWidthEmptySpace + width * .5f), 
		                                           infoLeft.ScreenPosition.y), 
		                              .5f, 0, UIAnimation.GUIType.Normal, () => {}, StartShow);

		UIAnimation.ScreenPositionTo (infoRight, 
		                              new Vector2 (Screen.width * .5f + (infoBackWidthEmptySpace + width * .5f), 
		                                           infoLeft.ScreenPosition.y), 
		                              .5f, UIAnimation.GUIType.Normal);
	}

	/// <summary>
	/// Spawns the effect at the given world position, using the prefab's own rotation.
	/// </summary>
	void CreateStarsConnect (Vector3 pos)
	{
		GameObject.Instantiate (starConnectPrefab.gameObject, pos, 
		                        starConnectPrefab.transform.rotation);
	}

	void CreateStarsHide (Vector3 pos)
	{
		GameObject.Instantiate (hideStarsPrefab.gameObject, pos, 
		                        hideStarsPrefab.transform.rotation);
	}

	/// <summary>
	/// Spawns the star light 50 units further along z than the given position.
	/// </summary>
	void HightlihgtStars (Vector3 pos)
	{
		GameObject.Instantiate (StarLightPrefab.gameObject, 
		                        new Vector3 (pos.x, pos.y, pos.z + 50), 
		                        StarLightPrefab.transform.rotation);
	}

	/// <summary>
	/// Spawns the bonus highlight 50 units closer along z than the given position.
	/// </summary>
	void HightlightBonuses (Vector3 pos)
	{
		GameObject.Instantiate (showBonusPrefab.gameObject, 
		                        new Vector3 (pos.x, pos.y, pos.z - 50), 
		                        showBonusPrefab.transform.rotation);
	}

	/// <summary>
	/// Removes everything that Create built, but only if it was built; victory-only objects are
	/// removed only after a win. Pending DoCalls and the CloseWindows invoke are cancelled so that
	/// no callback touches removed objects. Textures are unloaded and the flags reset so the next
	/// Create rebuilds from scratch.
	/// </summary>
	public override void DestroyElements ()
	{
		if (create) {
			background.Remove ();
			mainMenuBut.Remove ();
			restartBut.Remove ();
			nextButton.Remove ();
			fbFeedButton.Remove ();

			if(result)
			{
				top.Remove ();
				victory.Remove ();
				infoLeft.Remove ();
				infoRight.Remove ();
				scoreSeparatorPlane.Remove ();
				flawlessBonus.Remove ();
				noMercyRunawayBonus.Remove ();
				threeStarsBonus.Remove ();
				accuracyBonus.Remove ();
				// The money icons' animations are stopped before those icons are removed.
				moneyEarnedBonus.StopAni ();
				moneyTotalBonus.StopAni ();
				moneyEarnedBonus.Remove ();
				moneyTotalBonus.Remove ();

				for (int i = 0; i < starsBack.Length; i++) {
					starsBack [i].Remove ();
				}
				
				for (int i = 0; i < stars.Length; i++) {
					stars [i].Remove ();
				}
				
				for (int i = 0; i < tempText.Length; i++) {
					tempText [i].Remove ();
				}
				
				if (needBonuses) {
					for (int i = 0; i < bonuses.Length; i++) {
						bonuses [i].Remove ();
						rounds [2 * i].Remove ();
						rounds [2 * i + 1].Remove ();
						tempBonusText [i].Remove ();
					}
				}

				for(int i = 0; i < listKills.Count; i++)
				{
					listKills[i].Remove();
				}
				
				listKills.Clear();
				
				for(int i = 0; i < rows.Length; i++)
				{
					rows [i].Remove();
				}

				starBonusBackTemp.Remove ();
				starBonusScaleTemp.Remove ();
				
				// The swipe detector is kept for reuse and only disabled.
				if(swipe != null)
				{
					swipe.Enable = false;
				}

				DestroyFireWork();
			}

			UIAnimation.StopAllCalls (this);
			CancelInvoke ("CloseWindows");
			UnLoadResources ();
			create = false;
			enabled = false;
			needBonuses = false;
		}
	}

	/// <summary>
	/// Spins each medallion ring that has started fading in, at 180° per second around z.
	/// </summary>
	void Update ()
	{
		if (create && needBonuses) {
			for (int i = 0; i < rounds.Length; i++) {
				if (rounds [i].Alpha > 0) {
					rounds [i].Transform3D.Rotate (0, 0, bonusRoundRotateSpeed * Time.deltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Loads every texture only when not already loaded. Paths come from the device's
	/// TextureSelector folder, and any asset that is missing or not a texture yields null through
	/// the "as" cast.
	/// </summary>
	public void LoadResources ()
	{
		if (!isResourceLoaded) {
			defeatTex = Resources.Load (TextureSelector.FoneLoad("statsMenuDefeat", "NewStatsMenu")) as Texture2D;
			emptyTex = CommonResources.instance.BlackGUI;
			Debug.Log ("Empty = " + emptyTex);
			buttonTex = new Texture2D[2];
			buttonTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/Buttons/button_blueBig") as Texture2D;
			buttonTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/Buttons/button_orangeBig2") as Texture2D;

			comboTex = new Texture2D[5];
			comboTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/combo_2x") as Texture2D;
			comboTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/combo_3x") as Texture2D;
			comboTex [2] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/combo_5x") as Texture2D;
			comboTex [3] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/combo_8x") as Texture2D;
			comboTex [4] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/combo_10x") as Texture2D;

			topTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/plashka") as Texture2D;
			backInfoTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/plashka_bok_long") as Texture2D;

			roundsTex = new Texture2D[2];
			roundsTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/krug1") as Texture2D;
			roundsTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/krug2") as Texture2D;

			starsTex = new Texture2D[4];
			starsTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/zvezda_1") as Texture2D;
			starsTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/zvezda_2") as Texture2D;
			starsTex [2] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/zvezda_3") as Texture2D;
			starsTex [3] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/zvezda_podlojka") as Texture2D;

			victoryTex = new Texture2D[2];
			victoryTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/pobeda") as Texture2D;
			victoryTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/viktory") as Texture2D;

			bonusTex = new Texture2D[3];
			bonusTex [0] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/t_bonus") as Texture2D;
			bonusTex [1] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/s_bonus") as Texture2D;
			bonusTex [2] = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/r_bonus") as Texture2D;

			// Keys must match the enemy keys in the level's kill dictionary. Otherwise the row
			// falls back to the stickVandal icon.
			stickIcon = new Dictionary<string, Texture2D> ();

			stickIcon ["stickVandal"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickVandal") as Texture2D;
			stickIcon ["rocketStick"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/rocketStick") as Texture2D;
			stickIcon ["stickBlaster"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickBlaster") as Texture2D;
			stickIcon ["stickFire"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickFire") as Texture2D;
			stickIcon ["stickGraviBike"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickGraviBike") as Texture2D;
			stickIcon ["stickInvis"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickInvis") as Texture2D;
			stickIcon ["stickJedai"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickJedai") as Texture2D;
			stickIcon ["stickMiniGun"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickMiniGun") as Texture2D;
			stickIcon ["stickMissile"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickMissile") as Texture2D;
			stickIcon ["stickRifle"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickRifle") as Texture2D;
			stickIcon ["stickTankHighTech"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickTankHighTech") as Texture2D;
			stickIcon ["stickTankVulcan"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickTankVulcan") as Texture2D;
			stickIcon ["stickVertChel"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickVertChel") as Texture2D;
			stickIcon ["stickWorker"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickWorker") as Texture2D;
			stickIcon ["bossCyclop"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/bossCyclop") as Texture2D;
			stickIcon ["bossCopter"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/bossCopter") as Texture2D;
			stickIcon ["bossCyborg"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/bossCyborg") as Texture2D;
			stickIcon ["stickKam"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickKam") as Texture2D;
			stickIcon ["stickRobot"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickRobot") as Texture2D;
			stickIcon ["stickBochka"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickBochka") as Texture2D;
			stickIcon ["stickExo"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickExo") as Texture2D;
			stickIcon ["stickDroid"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickDroid") as Texture2D;
			stickIcon ["stickGrenade"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickGrenade") as Texture2D;
			stickIcon ["stickRocketLauncher"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickRocketLauncher") as Texture2D;
			stickIcon ["stickSiege"] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewStatsMenu/stickSiege") as Texture2D;

			accuracyTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/accuracy") as Texture2D;
			accuracyGrayTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/accuracy_gray") as Texture2D;
			noMercyTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/noMercy") as Texture2D;
			flawlessTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/flawlessVictory") as Texture2D;
			flawlessGrayTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/flawlessVictory_gray") as Texture2D;
			threeStarsTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/threeStars") as Texture2D;
			threeStarsGrayTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/threeStars_gray") as Texture2D;
			runawayTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/runaway") as Texture2D;

			moneyEarnedTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/score2") as Texture2D;
			totalMoneyTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/score1") as Texture2D;

			scoreSeparatorTex = Resources.Load ("NewMenuFinal/" + TextureSelector.TextureFolder +
				"/NewScoreMenu/scoreSeparator") as Texture2D;

			isResourceLoaded = true;
		}
	}

	/// <summary>
	/// Releases the loaded textures and drops the references. emptyTex belongs to CommonResources,
	/// so it is nulled, not unloaded. The loaded flag is cleared even when nothing was loaded.
	/// </summary>
	public void UnLoadResources ()
	{
		if (isResourceLoaded) {
			Resources.UnloadAsset (defeatTex);
			Resources.UnloadAsset (topTex);
			Resources.UnloadAsset (backInfoTex);
			Resources.UnloadAsset (runawayTex);
			Resources.UnloadAsset (noMercyTex);
			Resources.UnloadAsset (threeStarsTex);
			Resources.UnloadAsset (threeStarsGrayTex);
			Resources.UnloadAsset (flawlessTex);
			Resources.UnloadAsset (flawlessGrayTex);
			Resources.UnloadAsset (accuracyTex);
			Resources.UnloadAsset (accuracyGrayTex);
			Resources.UnloadAsset (roundsTex [0]);
			Resources.UnloadAsset (roundsTex [1]);

			for (int i = 0; i < starsTex.Length; i++) {
				Resources.UnloadAsset (starsTex [i]);
			}

			for (int i = 0; i < victoryTex.Length; i++) {
				Resources.UnloadAsset (victoryTex [i]);
			}

			for (int i = 0; i < bonusTex.Length; i++) {
				Resources.UnloadAsset (bonusTex [i]);
			}

			foreach (string key in stickIcon.Keys) {
				Resources.UnloadAsset (stickIcon [key]);
			}

			Resources.UnloadAsset (buttonTex [0]);
			Resources.UnloadAsset (buttonTex [1]);
			stickIcon.Clear ();
			stickIcon = null;
			topTex = backInfoTex = accuracyTex = accuracyGrayTex = noMercyTex = 
				flawlessTex = flawlessGrayTex = threeStarsTex = threeStarsGrayTex = 
					runawayTex = emptyTex = defeatTex = topTex = null;
			roundsTex = starsTex = victoryTex = bonusTex = buttonTex = null;
		}

		isResourceLoaded = false;
	}


	public bool IsResourcesLoaded {
		get {
			return isResourceLoaded;
		}
	}

	/// <summary>
	/// Reloads every string when none are cached or when the game language has changed since the
	/// last load, then records that language.
	/// </summary>
	public void DoLocalize ()
	{
		if (!isLocalized || (curLanguage != Localization.GetLanguage)) {
			mainMenuString = Localization.GetString ("StatsMenu", "mainMenu");
			restartString = Localization.GetString ("StatsMenu", "restart");
			accuracyString = Localization.GetString ("StatsMenu", "accuracy");
			flawlessVictoryString = Localization.GetString ("StatsMenu", "flawlessVictory");
			runawayString = Localization.GetString ("StatsMenu", "runaway");
			feedString = Localization.GetString ("StatsMenu", "feed");
			nextString = Localization.GetCommonString ("next");
			noMercyString = Localization.GetString ("StatsMenu", "noMercy");
			threeStarsString = Localization.GetString ("StatsMenu", "threeStars");
			regenerationBonusString = Localization.GetString ("StatsMenu", "regenerationBonus");
			shareTutorial = Localization.GetString("StatsMenu", "shareTutorial");
			killsString = Localization.GetString ("StatsMenu", "kills");
			awardsString = Localization.GetString ("StatsMenu", "awards");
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

	#region Animation fov feactures

	GameObject[] fireworks;
	GameObject fireWork;

	/// <summary>
	/// Loads every firework prefab in the folder. CreateFirework calls this lazily on first use.
	/// </summary>
	public void LoadFireWorks ()
	{
		fireworks = Resources.LoadAll<GameObject> ("Fireworks/Prefabs");
	}

	#endregion
	#region Victory Animation logic

	GameObject flawlessVictoryPrefab, victoryPrefab;

	/// <summary>
	/// Picks the Russian or default victory prefabs based on the current game language. It must run
	/// before CreateFlawless.
	/// </summary>
	public void LoadFlawless ()
	{
		if ((byte)Localization.GetLanguage == (byte)Localization.Languages.Russian) {
			flawlessVictoryPrefab = (GameObject)Resources.Load ("Characters/FlawlessVictoryRu");
			victoryPrefab = (GameObject)Resources.Load ("Characters/VictoryRu");
		} else {
			flawlessVictoryPrefab = (GameObject)Resources.Load ("Characters/FlawlessVictory");
			victoryPrefab = (GameObject)Resources.Load ("Characters/Victory");
		}
	}

	public void NoMercy ()
	{
	}

	Vector3 spawnPosVictory;

	/// <summary>
	/// Spawns at the tesla's glow effect on iPhone-class devices, and at the victory prefab's own
	/// position otherwise. The flawless variant is used when the tesla was never hit.
	/// </summary>
	public void CreateFlawless ()
	{
		spawnPosVictory = (byte)TextureSelector.CurrentDeviceType == (byte)TextureSelector.DeviceType.iPhone ? 
			TeslaScript.instance.TeslaGlowEffect.transform.position : victoryPrefab.transform.position;

		if (!TeslaScript.instance.IsWasHitted) {
			GameObject.Instantiate (flawlessVictoryPrefab, spawnPosVictory, flawlessVictoryPrefab.transform.rotation);
		} else {
			GameObject.Instantiate (victoryPrefab, spawnPosVictory, victoryPrefab.transform.rotation);
		}

	}

	/// <summary>
	/// Looping sound started by CreateFirework and stopped by DestroyFireWork.
	/// </summary>
	AudioSourceTW audioSource;
	AudioSourceTW musicSource;


	/// <summary>
	/// Spawns a random firework at the tesla and scales the gravity of its particle systems by
	/// 0.0327. When enabled, it also starts a looping effect sound and swaps the music to the win
	/// track.
	/// </summary>
	public void CreateFirework (float secs)
	{
		if (fireworks == null) {
			LoadFireWorks ();
		}

		fireWork = (GameObject)UnityEngine.Object.Instantiate (fireworks [UnityEngine.Random.Range (0, fireworks.Length)]);
		fireWork.transform.position = TeslaScript.instance.transform.position;

		ParticleSystem ps = fireWork.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.gravityModifier *= .0327f;
		}

		ParticleSystem[] psc = fireWork.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem pst in psc)
		{
			pst.gravityModifier *= .0327f;
		}
		
		if (SoundTW.Enable)
        {
			audioSource = SoundTW.CreateSound (CommonResources.instance.effectsAudioClips [2], true);
		}

        if (MusicTW.Enable)
        {
            MusicTW.StopAllMusic();
            musicSource = MusicTW.PlayMusic("menuWin", 0);
			musicSource.SetToOn (3, .6f);
        }
	}

	/// <summary>
	/// Destroys the current firework and, when sound is enabled, its looping sound.
	/// </summary>
	public void DestroyFireWork ()
	{
		if (fireWork != null) {
			UnityEngine.Object.Destroy (fireWork);
			if (SoundTW.Enable) {
				audioSource.Destroy ();
			}
		}
	}

	/// <summary>
	/// Set by FBCallBack after granting the share bonus. Restart checks it to allow sharing again.
	/// </summary>
	bool pressShare;

	#endregion
}
