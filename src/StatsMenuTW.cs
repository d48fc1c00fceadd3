/*
 * Builds and runs the end-of-level stats screen that is shown after a win or a defeat.
 * Create(bool) stores the outcome and turns Level and StatsLogic values into score, bonus and
 * accuracy strings. Create() then loads textures and localized strings and builds the buttons. On
 * a win it also builds the kill list, the mission rows, the combo bonuses and the score lines.
 * Kill rows are revealed one after another through chained OnComplete handlers, then the combo
 * texts, and the last reveal calls Next(0). The shared flags result, loaded and create decide what
 * Next and DestroyElements do, and DestroyElements must run before another menu takes over.
 */
using UnityEngine;
using System;
using Facebook;
using System.Collections.Generic;

public class StatsMenuTW : MenuParentNew,ITextureLoadable,ILocalized,setSettingsInterFace
{
	#region Common Fields
	/// <summary>
	/// Mission icons start at this multiple of their size and shrink back to normal when Next marks
	/// them done. The same value is also passed as the start delay of the third right plane's
	/// slide-in.
	/// </summary>
	const float iconsScale=1.5f;
	/// <summary>
	/// Duration, in seconds, of each icon's alpha and size animation in Next.
	/// </summary>
	const float iconsScaleTime = 0.25f;
	/// <summary>
	/// Opacity of a mission icon until Next shows its mission as done.
	/// </summary>
	const float iconsAlpha = 0.3f;
	/// <summary>
	/// Set in Awake. IsReplay reads through it, so it is only valid once Awake has run.
	/// </summary>
	public static StatsMenuTW instanse;
	protected Texture2D popoutTex;
	protected Texture2D rowTex;
	protected Texture2D transparentTex;
	protected Texture2D topTex;
	protected Texture2D[] buttonTex;
	protected Texture2D[] backgroundTex;
	protected Texture2D[] missionIconTex;
	/// <summary>
	/// True for a win. It selects the background texture and decides whether the win-only panels
	/// are built by Create and removed by DestroyElements.
	/// </summary>
	bool result;
	/// <summary>
	/// background is a full-screen button whose press calls Next, so tapping anywhere skips the
	/// reveal while it is enabled.
	/// </summary>
	UIButtonPressAble mainMenuBut,restartBut,background,nextButton;
	UIButtonPressAble fbFeedButton;

	GUIPlaneController popoutBack,top;
	/// <summary>
	/// One transparent plane per entry in listKills, at the same index. Each plane holds the frame
	/// of its TextAnimated and is moved by OnSwipe when scrolling.
	/// </summary>
	GUIPlaneController[] rows;
	GUIPlaneController[] icons;
	GUIPlaneController[] rightPlanes;
	/// <summary>
	/// Slide-in animations of rightPlanes. Next ends them at once so the panels snap into place
	/// when the reveal is skipped.
	/// </summary>
	IAnimation[] rightPlanesAni;
	/// <summary>
	/// Maps an enemy key to its icon. Keys that are not in the map fall back to the "stickVandal"
	/// icon when a kill row is built.
	/// </summary>
	Dictionary<string,Texture2D> stickIcon;
	SwipeDetector swipe;

	/// <summary>
	/// Total vertical scroll applied to the rows. It is 0 at the top and goes down to
	/// -(rows.Length-rowsMax)*rowHeight at the bottom.
	/// </summary>
	float swipeDir;
	/// <summary>
	/// False while the reveal is running. Next reads it to choose between finishing the reveal and
	/// leaving the screen.
	/// </summary>
	bool loaded;
	/// <summary>
	/// Alpha of a mission description whose task is not complete.
	/// </summary>
	float transparency=0.3f;
	/// <summary>
	/// Number of kill rows that fit in the panel at once. If there are more rows, they are hidden
	/// and can be reached by the swipe scroll.
	/// </summary>
	int rowsMax=10;
	string percentageHits = string.Empty;
	bool isLocalized = false;
	Localization.Languages curLanguage = Localization.Languages.None;
	string topName,mainMenuString,restartString,nextString,bonusString,feedString,
	accuracyString,levelString,completedString,currentScoreString,
	flawlessVictoryString, scoreString,runawayString;

	/// <summary>
	/// Amount added to the saved playerScore after a feed post, read from settings by setSettings.
	/// </summary>
	float fbScorePost;
	string timeNeed;
	int runAways;
	const float delayAni=0.25f;

	/// <summary>
	/// True when the matching StarMain task reached Stage.Complete. They set the alpha of the
	/// mission text and decide whether Next lights up the matching icon.
	/// </summary>
	bool attackTask,defenseTask;
	string winDescription,attackTaskDescription,defenseTaskDescription;
	string currentScore,flawlessBonus;
	AudioSourceTW audioSource,musicSource;
	ComboAniText[] comboAniTextList;
	bool replay;
	int comboCount;
	Text3D topText,mainMenuText,restartText,nextText,fbText,bonusText,accuracyText,
	flawlessVictoryText,scoreText,runAwayText,currentScoreText;
	Text3D[] missionsText;
	/// <summary>
	/// One animated line per enemy type with a nonzero kill count, in killsDictionary enumeration
	/// order.
	/// </summary>
	List<TextAnimated> listKills;

	public void  setSettings(string name)
	{
		// Reads the value from the settings section whose name is passed in, which SettingsName
		// gives as "statsMenu".
		fbScorePost=XMLTest.GetFloat(name,"FBScorePost");
	}
	public string SettingsName
	{
		get{return "statsMenu";}
	}
	#endregion
	#region StatMenuController 
	void Awake()
    {
        instanse = this;
	}
	public static bool IsReplay{get{return instanse.replay;}}
	GameObject[] fireworks;
	/// <summary>
	/// Loads every GameObject found under the resource folder. CreateFirework calls this lazily the
	/// first time it runs.
	/// </summary>
	public void LoadFireWorks()
	{
		fireworks=Resources.LoadAll<GameObject>("Fireworks/Prefabs");
	}
	GameObject fireWork;
	GameObject flawlessVictoryPrefab,victoryPrefab;
	Vector3 spawnPosVictory;
	/// <summary>
	/// Picks the Russian or the default victory prefabs from the current language. It must run
	/// before CreateFlawless, because that method reads victoryPrefab in every case.
	/// </summary>
	public void LoadFlawless()
	{
		if(Localization.GetLanguage==Localization.Languages.Russian)
		{
			flawlessVictoryPrefab = Resources.Load("Characters/FlawlessVictoryRu") as GameObject;
			victoryPrefab = Resources.Load("Characters/VictoryRu") as GameObject;
		}
		else
		{
			flawlessVictoryPrefab = Resources.Load("Characters/FlawlessVictory") as GameObject;
			victoryPrefab = Resources.Load("Characters/Victory") as GameObject;
		}
	}
	public void NoMercy()
	{
	}
	public void CreateFlawless()
	{
		// On tablets the banner spawns at the glow effect's position. On other devices it uses the
		// position stored in the victory prefab.
		spawnPosVictory= TextureSelector.CurrentDeviceType==TextureSelector.DeviceType.Tablet?TeslaScript.instance.TeslaGlowEffect.transform.position:victoryPrefab.transform.position;
		// The flawless banner is used only when the player was never hit during the level.
		if(!TeslaScript.instance.IsWasHitted)
		{
			Instantiate(flawlessVictoryPrefab,spawnPosVictory,flawlessVictoryPrefab.transform.rotation);
		}
		else
		{
			Instantiate(victoryPrefab,spawnPosVictory,victoryPrefab.transform.rotation);
		}
	}
	public void CreateFirework(float secs)
	{
		if(fireworks==null)
			LoadFireWorks ();
		// Random.Range with int arguments excludes the upper bound, so the index is always a valid
		// slot of the loaded array.
		fireWork=Instantiate(fireworks[UnityEngine.Random.Range(0,fireworks.Length)]) as GameObject;
		fireWork.transform.position=TeslaScript.instance.transform.position;
		ParticleSystem main=fireWork.GetComponent<ParticleSystem>();
		if(main!=null)
		{
			// Gravity of the spawned particle systems, root and children, is multiplied by a fixed
			// factor. The firework is placed at the player's position.
			main.gravityModifier*=0.0327f;
		}
		ParticleSystem[] childs=fireWork.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem child in childs)
		{
			child.gravityModifier*=0.0327f;;
		}
		if(SoundTW.Enable)
		{
			// The sound is kept in audioSource so DestroyFireWork can stop it along with the
			// firework.
			audioSource=SoundTW.CreateSound(CommonResources.instance.effectsAudioClips[2],true);
		}
		if(MusicTW.Enable)
		{
			// Replaces any music that is playing with the win track.
			MusicTW.StopAllMusic();
			musicSource=MusicTW.PlayMusic("menuWin",0);
			musicSource.SetToOn(3,0.6f);
		}
	}
	#endregion

	#region rightPlaneControl

	/// <summary>
	/// Stores the outcome and, on a win, builds the display strings before calling Create(). On a
	/// defeat it only switches the music, so the score fields keep whatever an earlier call left in
	/// them.
	/// </summary>
	public void Create(bool win)
	{
		this.result=win;
		replay=Level.instance.ReplayLevel;
		if(win)
		{
			// Shown total is the level score plus the flawless bonus. For example, 1200 plus a
			// bonus of 300 gives "$" followed by the formatted 1500.
			currentScore="$"+GUIMain.GetFormatValue((Level.instance.currentLevelScore+StatsLogic.FlawlessBonus(Level.instance.levelNumber,Level.instance.difficulty,false)));
			float flawlessBonus=StatsLogic.FlawlessBonus(Level.instance.levelNumber,Level.instance.difficulty,false);
			if(flawlessBonus>0)
			{
				this.flawlessBonus="$"+flawlessBonus;
			}
			else
			{
				this.flawlessBonus="$"+"0";
			}
			if(Level.instance.shots>0)
			{
				// Integer truncation of the hit ratio. For example, 7 hits from 9 shots gives
				// 77.77, which becomes "77%".
				percentageHits=((int)((float)Level.instance.hits/(float)Level.instance.shots*100))+"%";
				float accultBonus=StatsLogic.AccuracyBonus(Level.instance.levelNumber,Level.instance.difficulty,false);
				// A positive accuracy bonus is appended to the percentage text, and the total is
				// rebuilt to include it, so 1200+300+50 is shown as 1550.
				if(accultBonus>0)
				{
					percentageHits=percentageHits+" +$"+accultBonus;
					currentScore="$"+(GUIMain.GetFormatValue(Level.instance.currentLevelScore+StatsLogic.FlawlessBonus(Level.instance.levelNumber,Level.instance.difficulty,false)+accultBonus));
				}
			}
			else
			{
				// With no shots, the division is skipped and the text is set to "0%".
				percentageHits="0%";
			}
			runAways=Level.instance.runAways;
		}
		else if(MusicTW.Enable)
		{
			MusicTW.StopAllMusic();
			musicSource=MusicTW.PlayMusic("defeatBoss",0);
			musicSource.SetToOn(3,0.6f);
		}
		Create();
	}
	public void DestroyFireWork()
	{
		if(fireWork!=null)
		{
			Destroy(fireWork);
			if(SoundTW.Enable)
			{
				audioSource.Destroy();
			}
		}
	}
	private string GetKillInfo(string n,int c,float p)
	{
		return n+" "+p+" x "+c+" = "+c*p;
	}
	private string GetRunAway(string n,int c)
	{
		return "-"+n+" x "+c;
	}
	/// <summary>
	/// Builds the screen only once: the create flag turns repeat calls into no-ops until
	/// DestroyElements clears it. Localization has to run before the strings are read, and result
	/// has to be set by Create(bool) first.
	/// </summary>
	public override void Create()
	{
		if(!create)
		{
			LoadResources();
			DoLocalize();
			// Replaces the localized topName from DoLocalize with the level line, for example
			// "Level 5 Completed".
			topName=levelString+" "+Level.instance.levelNumber+" "+completedString;
			// Texture index 0 is the win background and 1 is the defeat background. The background
			// button is created disabled.
			background = UIButtonPressAble.Create(new Rect(Screen.width*0.5f,Screen.height*0.5f,Screen.width,Screen.height),backgroundTex[result?0:1],Next,backgroundTex[result?0:1]);
			background.Transform3D.parent = transform;
			background.Z=UICamera.distanseUI+backDistanse;	
			background.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);
			// Tablets get the standard material. The defeat branch fades this background's alpha
			// in only on tablets.
			if(TextureSelector.CurrentDeviceType==TextureSelector.DeviceType.Tablet)
			{
				background.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			}
			background.Enabled=false;
			// Button size comes from the texture size times the device scale factors. Wide screens
			// apply an extra scale on top.
			float buttonWidth=buttonTex[0].width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent;
			float buttonHeight=buttonTex[0].height*TextureSelector.ScaleTextureSize.y;
			if(TextureSelector.IsWideScreen)
			{
				buttonWidth*=TextureSelector.ScaleIPhone.x;
				buttonHeight*=TextureSelector.ScaleIPhone.y;
			}

			// The bottom row is laid out left to right as main menu, restart and feed, each placed
			// after the previous button's width. The next button is anchored to the right edge on
			// its own.
			mainMenuBut = UIButtonPressAble.Create(new Rect(0.034179688f*Screen.width+buttonWidth*(TextureSelector.IsWideScreen?0.4f:0.5f),Screen.height-0.028645834f*Screen.height-buttonHeight*0.5f,buttonWidth,buttonHeight),buttonTex[0],MainMenu,buttonTex[1]);
			mainMenuBut.Transform3D.parent = transform;
			mainMenuBut.Z=UICamera.distanseUI+buttonDistanse;
			mainMenuText = Text3D.CreateText(mainMenuBut.GetCurrentRect, mainMenuString,TextureSelector.ButtonFontSize);
			mainMenuText.Transform3D.parent=mainMenuBut.transform;
			
			restartBut = UIButtonPressAble.Create(new Rect(mainMenuBut.ScreenPosition.x+mainMenuBut.Width,mainMenuBut.ScreenPosition.y,buttonWidth,buttonHeight),buttonTex[0],Restart,buttonTex[1]);
			restartBut.Transform3D.parent = transform;
			restartBut.Z=UICamera.distanseUI+buttonDistanse;
			restartText = Text3D.CreateText(restartBut.GetCurrentRect, restartString,TextureSelector.ButtonFontSize);
			restartText.Transform3D.parent=restartBut.Transform3D;
			
			nextButton = UIButtonPressAble.Create(new Rect(
				TextureSelector.IsWideScreen?Screen.width-(0.0073242188f*Screen.width+buttonWidth*(0.5f)):
				Screen.width-(0.034179688f*Screen.width+buttonWidth*(0.5f)),mainMenuBut.ScreenPosition.y,buttonWidth,buttonHeight),buttonTex[0],Next,buttonTex[1]);
			nextButton.Transform3D.parent = transform;
			nextButton.Z=UICamera.distanseUI+buttonDistanse;	
			// Negating the x scale mirrors the next button's texture horizontally.
			nextButton.Transform3D.localScale=new Vector3(-nextButton.Transform3D.localScale.x,nextButton.Transform3D.localScale.y,nextButton.Transform3D.localScale.z);
			nextText = Text3D.CreateText(nextButton.GetCurrentRect, nextString,TextureSelector.ButtonFontSize);
			nextText.Transform3D.parent=nextButton.Transform3D;
			
			fbFeedButton = UIButtonPressAble.Create(new Rect(restartBut.ScreenPosition.x+restartBut.Width,mainMenuBut.ScreenPosition.y,buttonWidth,buttonHeight),buttonTex[0],FBFeed,buttonTex[1]);
			fbFeedButton.Transform3D.parent = transform;
			fbFeedButton.Z=UICamera.distanseUI+buttonDistanse;	
			fbText = Text3D.CreateText(fbFeedButton.GetCurrentRect, feedString,TextureSelector.ButtonFontSize);
			fbText.Transform3D.parent=fbFeedButton.Transform3D;

			// Everything in this block exists only on a win. DestroyElements removes it under the
			// same result check.
			if(result)
			{
				
				float topHeight=topTex.height*TextureSelector.ScaleTextureSize.y;
				top = GUIPlaneController.Create(new Rect(Screen.width*0.5f,topHeight*0.5f+0.009114583f*Screen.height,topTex.width*TextureSelector.ScaleTextureSize.x,topHeight),topTex);
				top.Transform3D.parent = transform;
				top.Z=UICamera.distanseUI+buttonDistanse;	
				topText = Text3D.CreateText(top.GetCurrentRect, topName,TextureSelector.TopSize);
				topText.Transform3D.parent=top.Transform3D;
				
				float popoutBackWidth=popoutTex.width*TextureSelector.ScaleTextureSize.x;
				popoutBack = GUIPlaneController.Create(new Rect(popoutBackWidth*0.5f+0.01953125f*Screen.width,Screen.height*0.475f,popoutBackWidth,popoutTex.height*TextureSelector.ScaleTextureSize.y),popoutTex);
				popoutBack.Transform3D.parent = transform;
				popoutBack.Z=UICamera.distanseUI+buttonDistanse;	
				float iconLerp=popoutBack.ScreenPosition.x+popoutBack.Width*0.55f;
				// The popout slides in from off-screen on the left over 0.5 s. Its last callback,
				// StartShow, starts the kill list reveal.
				UIAnimation.ScreenPositionFromTo(popoutBack, new Vector2(popoutBack.ScreenPosition.x-popoutBack.Width/TextureSelector.WidthPercent,popoutBack.ScreenPosition.y), popoutBack.ScreenPosition,0.5f,0,UIAnimation.GUIType.Normal,()=>{SoundTW.CreateSound(audioClips[3],false,audioClips[3].length);},StartShow);

				// Four right planes, used for the win description, the attack task, the defense
				// task and the bonus panel. They slide in from the right with delays of 0.5, 1,
				// iconsScale and 2 seconds.
				rightPlanes=new GUIPlaneController[4];
				float width=rowTex.width*TextureSelector.ScaleTextureSize.x;
				float height=rowTex.height*TextureSelector.ScaleTextureSize.y;
				rightPlanesAni=new IAnimation[rightPlanes.Length];
				missionsText=new Text3D[3];
				Debug.Log("TextureSelector.IsWideScreen=%d"+ TextureSelector.IsWideScreen);
				// Both branches give 0.66, so the first three planes are drawn at 66% of the row
				// texture height.
				float ratio = (TextureSelector.IsWideScreen)? 0.66f:0.66f;
				// The first plane is aligned to the popout's top. Each following plane sits 0.97
				// of a scaled row height below the previous one, so neighbouring planes overlap
				// slightly.
				rightPlanes[0] = GUIPlaneController.Create(new Rect(iconLerp+width*0.48f,popoutBack.ScreenPosition.y-popoutBack.Height*0.5f+height*0.5f*ratio,width,height*ratio),rowTex);rightPlanes[0].Transform3D.parent = transform;rightPlanes[0].Z=UICamera.distanseUI+buttonDistanse;
				rightPlanesAni[0]=UIAnimation.ScreenPositionFromTo(rightPlanes[0],new Vector2(rightPlanes[0].ScreenPosition.x+rightPlanes[0].Width*1.25f/TextureSelector.WidthPercent,rightPlanes[0].ScreenPosition.y), rightPlanes[0].ScreenPosition,0.5f,0.5f,UIAnimation.GUIType.Normal,()=>{SoundTW.CreateSound(audioClips[3],false,audioClips[3].length);},()=>{});
				missionsText[0]=Text3D.CreateText(GetRightPlaneRect(rightPlanes[0].GetCurrentRect),winDescription,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				missionsText[0].Transform3D.parent=rightPlanes[0].Transform3D;
				missionsText[0].Anchor=TextAnchor.MiddleLeft;

				rightPlanes[1] = GUIPlaneController.Create(new Rect(iconLerp+width*0.48f,rightPlanes[0].ScreenPosition.y+height*ratio*0.97f,width,height*ratio),rowTex);rightPlanes[1].Transform3D.parent = transform;rightPlanes[1].Z=UICamera.distanseUI+buttonDistanse;
				rightPlanesAni[1]=UIAnimation.ScreenPositionFromTo(rightPlanes[1],new Vector2(rightPlanes[1].ScreenPosition.x+rightPlanes[1].Width*1.25f/TextureSelector.WidthPercent,rightPlanes[1].ScreenPosition.y), rightPlanes[1].ScreenPosition,0.5f,1,UIAnimation.GUIType.Normal,()=>{SoundTW.CreateSound(audioClips[3],false,audioClips[3].length);},()=>{});
				// If the task is null, attackTask keeps its previous value and the description
				// stays as it was, which is null the first time.
				if(StarMain.instance.attackTask!=null)
				{
					attackTask=StarMain.instance.attackTask.Completed==StarTask.Stage.Complete?true:false;
					attackTaskDescription=StarMain.instance.attackTask.Description;
				}
				missionsText[1]=Text3D.CreateText(GetRightPlaneRect(rightPlanes[1].GetCurrentRect),attackTaskDescription,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				missionsText[1].Transform3D.parent=rightPlanes[1].Transform3D;
				missionsText[1].Anchor=TextAnchor.MiddleLeft;
				missionsText[1].MainColor=new Color(1,1,1,attackTask?1:transparency);

				rightPlanes[2] = GUIPlaneController.Create(new Rect(iconLerp+width*0.48f,rightPlanes[1].ScreenPosition.y+height*ratio*0.97f,width,height*ratio),rowTex);rightPlanes[2].Transform3D.parent = transform;rightPlanes[2].Z=UICamera.distanseUI+buttonDistanse;
				rightPlanesAni[2]=UIAnimation.ScreenPositionFromTo(rightPlanes[2],new Vector2(rightPlanes[2].ScreenPosition.x+rightPlanes[2].Width*1.25f/TextureSelector.WidthPercent,rightPlanes[2].ScreenPosition.y), rightPlanes[2].ScreenPosition,0.5f,iconsScale,UIAnimation.GUIType.Normal,()=>{SoundTW.CreateSound(audioClips[3],false,audioClips[3].length);},()=>{});
				if(StarMain.instance.defenseTask!=null)
				{
					defenseTask=StarMain.instance.defenseTask.Completed==StarTask.Stage.Complete?true:false;
					// When ProgressCurrent is not empty, it is appended after a colon to the
					// defense description.
					defenseTaskDescription=StarMain.instance.defenseTask.Description+(StarMain.instance.defenseTask.ProgressCurrent.Length>0?":"+StarMain.instance.defenseTask.ProgressCurrent:string.Empty);
				}
				missionsText[2]=Text3D.CreateText(GetRightPlaneRect(rightPlanes[2].GetCurrentRect),defenseTaskDescription,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				missionsText[2].Transform3D.parent=rightPlanes[2].Transform3D;
				missionsText[2].Anchor=TextAnchor.MiddleLeft;
				missionsText[2].MainColor=new Color(1,1,1,defenseTask?1:transparency);

				// The bonus plane has full texture height and is aligned to the popout's bottom
				// edge.
				rightPlanes[3] = GUIPlaneController.Create(new Rect(iconLerp+width*0.48f,popoutBack.ScreenPosition.y+popoutBack.Height*0.5f-height*0.5f,width,height),rowTex);rightPlanes[3].Transform3D.parent = transform;rightPlanes[3].Z=UICamera.distanseUI+buttonDistanse;
				rightPlanesAni[3]=UIAnimation.ScreenPositionFromTo(rightPlanes[3],new Vector2(rightPlanes[3].ScreenPosition.x+rightPlanes[3].Width*1.25f/TextureSelector.WidthPercent,rightPlanes[3].ScreenPosition.y), rightPlanes[3].ScreenPosition,0.5f,2,UIAnimation.GUIType.Normal,()=>{SoundTW.CreateSound(audioClips[3],false,audioClips[3].length);},()=>{});

				// Counts only the combo types with a nonzero count. The second loop enumerates the
				// same keys in the same order, so index i matches.
				comboCount=0;
				foreach(byte t in Level.instance.comboCounts.Keys)
				{
					if(Level.instance.comboCounts[t]>0)
					{
						comboCount++;
					}
				}

				if(comboCount>0)
				{
					this.comboAniTextList=new ComboAniText[comboCount];
					int i=0;
					foreach(byte t in Level.instance.comboCounts.Keys)
					{
						if(Level.instance.comboCounts[t]>0)
						{
							comboAniTextList[i++]=new ComboAniText(CurrentDeviceScreenFontSize,(Level.ComboStreakAchivements)t,Level.instance.comboCounts[t],delayAni,this,rightPlanes[3].Transform3D);
						}
					}
					// Each combo text shows the next one when it completes. The last one calls
					// Next(0), which finishes the reveal.
					for(int i2=0;i2<comboAniTextList.Length-1;i2++)
					{
						comboAniTextList[i2].onComplete+=comboAniTextList[i2+1].Show;
					}
					comboAniTextList[comboAniTextList.Length-1].onComplete+=()=>{this.Next(0);};
				}

				float xFieldStart=Screen.width*(TextureSelector.IsWideScreen?0.07f:0.1f);
				float yFieldStart=Screen.height*(TextureSelector.IsWideScreen?0.01f:0.01f);
				float offset = Screen.width*(TextureSelector.IsWideScreen?0:0.03f);
				// GetBonusRect stacks the combo texts by index inside the bonus plane.
				for(int i=0;i<comboCount;i++)
				{
					comboAniTextList[i].SetRect(GetBonusRect(new Rect(rightPlanes[3].GetCurrentRect.x+offset,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),i));
				}
				bonusText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(GetBonusWordRect(rightPlanes[3].GetCurrentRect)), bonusString,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize+(int)(CurrentDeviceScreenFontSize*0.2f));
				bonusText.Transform3D.parent=rightPlanes[3].Transform3D;
				// Row indices for GetScoreRect are 0 accuracy, 1 runaways, 2 flawless bonus, 3
				// round score and 4 current score.
				accuracyText = Text3D.CreateText(GetScoreRect(new Rect(rightPlanes[3].GetCurrentRect.x+xFieldStart,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),0),accuracyString+" : "+percentageHits,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				accuracyText.Transform3D.parent=rightPlanes[3].Transform3D;
				accuracyText.Anchor=TextAnchor.MiddleLeft;
				// On a replay, the flawless bonus and round score lines are not built.
				if(!IsReplay)
				{
					flawlessVictoryText = Text3D.CreateText(GetScoreRect(new Rect(rightPlanes[3].GetCurrentRect.x+xFieldStart,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),2),flawlessVictoryString+" : "+flawlessBonus,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
					flawlessVictoryText.Transform3D.parent=rightPlanes[3].Transform3D;
					flawlessVictoryText.Anchor=TextAnchor.MiddleLeft;
					
					scoreText = Text3D.CreateText(GetScoreRect(new Rect(rightPlanes[3].GetCurrentRect.x+xFieldStart,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),3),scoreString+" : "+currentScore,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
					scoreText.Transform3D.parent=rightPlanes[3].Transform3D;
					scoreText.Anchor=TextAnchor.MiddleLeft;
				}
				runAwayText = Text3D.CreateText(GetScoreRect(new Rect(rightPlanes[3].GetCurrentRect.x+xFieldStart,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),1),runAways.ToString()+" : "+runawayString,LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				runAwayText.Transform3D.parent=rightPlanes[3].Transform3D;
				runAwayText.Anchor=TextAnchor.MiddleLeft;
				// Shows levelScore. Next rewrites this text when the reveal ends.
				currentScoreText = Text3D.CreateText(GetScoreRect(new Rect(rightPlanes[3].GetCurrentRect.x+xFieldStart,rightPlanes[3].GetCurrentRect.y+yFieldStart,rightPlanes[3].GetCurrentRect.width,rightPlanes[3].GetCurrentRect.height),4),currentScoreString+" : $"+GUIMain.GetFormatValue(Level.instance.levelScore),LocalFont,TextureSelector.CurrentFontStyle,CurrentDeviceScreenFontSize);
				currentScoreText.Transform3D.parent=rightPlanes[3].Transform3D;
				currentScoreText.Anchor=TextAnchor.MiddleLeft;

				// Icons are children of their planes, so they slide in with them. They start faded
				// to iconsAlpha, one level in front of the planes.
				icons=new GUIPlaneController[3];
				float iconWidth=missionIconTex[0].width*TextureSelector.ScaleTextureSize.x*ratio;
				float iconHeight=missionIconTex[0].height*TextureSelector.ScaleTextureSize.y*ratio;
				icons[0]=GUIPlaneController.Create(new Rect(rightPlanes[0].ScreenPosition.x-rightPlanes[0].Width*0.33f,rightPlanes[0].ScreenPosition.y,iconWidth,iconHeight),missionIconTex[0]);
				icons[0].Transform3D.parent=rightPlanes[0].Transform3D;
				icons[0].Z=rightPlanes[0].Z-1;
				icons[0].Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
				icons[0].Alpha=iconsAlpha; 

				icons[1]=GUIPlaneController.Create(new Rect(rightPlanes[1].ScreenPosition.x-rightPlanes[1].Width*0.33f,rightPlanes[1].ScreenPosition.y,iconWidth,iconHeight),missionIconTex[1]);
				icons[1].Transform3D.parent=rightPlanes[1].Transform3D;
				icons[1].Z=rightPlanes[0].Z-1;
				icons[1].Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
				icons[1].Alpha=iconsAlpha; 

				icons[2]=GUIPlaneController.Create(new Rect(rightPlanes[2].ScreenPosition.x-rightPlanes[2].Width*0.33f,rightPlanes[2].ScreenPosition.y,iconWidth,iconHeight),missionIconTex[2]);
				icons[2].Transform3D.parent=rightPlanes[2].Transform3D;
				icons[2].Z=rightPlanes[0].Z-1;
				icons[2].Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
				icons[2].Alpha=iconsAlpha; 

				listKills=new List<TextAnimated>();
				// Each enemy with kills gets a line valued at its settings "Points" times
				// pointScoreKoef, multiplied by its kill count.
				foreach(string s in Level.instance.killsDictionary.Keys)
				{
					if(Level.instance.killsDictionary[s]!=0)
					{
						listKills.Add(new TextAnimated(CurrentDeviceScreenFontSize,new Rect(0,0,0,0),AllEnemies.GetAiControll(s).viewName,XMLTest.GetFloat(s,"Points")*Level.instance.pointScoreKoef,Level.instance.killsDictionary[s],delayAni,stickIcon.ContainsKey(s)?stickIcon[s]:stickIcon["stickVandal"],transform,popoutBack.Z-1));
					}
				}

				rows=new GUIPlaneController[listKills.Count];
				float rowWidth=popoutBack.GetCurrentRect.width;
				// Rows split 90% of the popout height into rowsMax slots. For example, a popout
				// 600 high gives rows 54 high.
				float rowHeight=popoutBack.GetCurrentRect.height*0.9f/rowsMax;
				for(int i=0;i<rows.Length;i++)
				{
					// Row i is centred half a row below the top of that 90% band, plus i rows.
					// Rows at index rowsMax and above start hidden.
					rows[i] = GUIPlaneController.Create(new Rect(popoutBack.GetCurrentRect.width*(TextureSelector.IsWideScreen?0.6f:0.55f),popoutBack.GetCurrentRect.y-popoutBack.GetCurrentRect.height*0.45f+rowHeight*0.5f+i*rowHeight,rowWidth*0.8f,rowHeight),transparentTex);
					rows[i].Transform3D.parent = transform;rows[i].Z=popoutBack.Z-1;
					listKills[i].SetFrame(rows[i].GetCurrentRect);
					if(i>=rowsMax)
					{
						rows[i].Visible=false;
						listKills[i].SetVisible(false);
					}
				}
				// The swipe detector is needed only when rows overflow. It is created once and
				// reused, but swipeDir is reset because the rows are rebuilt at the top.
				if(rows.Length>rowsMax)
				{
					if(swipe==null)
					{
						swipe=new SwipeDetector(UICamera.CenterRectToTopLeftRect(new Rect(popoutTex.width*0.5f*TextureSelector.ScaleTextureSize.x,Screen.height*0.5f,popoutTex.width*TextureSelector.ScaleTextureSize.x,(popoutTex.height/1536f)*Screen.height)));
						swipe.SwipeLenght=5;
						swipe.OnSwipe=OnSwipe;
						swipe.OnRelease=OnRelease;
						Debug.Log("Swipe  frame = "+swipe.Frame);
					}
					swipeDir=0;
				}
				// The background becomes tappable after 0.5 s, so a tap can skip the reveal.
				UIAnimation.DoCall(this, ()=>{background.Enabled=true;}, 0.5f);
				// The last kill row starts the combo chain, or calls Next(0) directly when there
				// are no combos.
				if(listKills.Count>0)
				{
					if(comboCount>0)
					{
						listKills[listKills.Count-1].OnComplete+=()=>{comboAniTextList[0].Show();};
					}
					else
					{
						listKills[listKills.Count-1].OnComplete+=()=>{this.Next(0);};
					}

					// All buttons stay hidden and disabled during the reveal. Next shows them
					// again.
					restartBut.Visible=fbFeedButton.Visible=restartBut.Enabled=fbFeedButton.Enabled=nextButton.Visible=nextButton.Enabled=mainMenuBut.Visible=mainMenuBut.Enabled=restartBut.Visible=restartBut.Enabled=mainMenuText.Visible=nextText.Visible=fbText.Visible=restartText.Visible=false;

					loaded=false;
				}
				else
				{
					// With no kill rows there is no reveal, so the first Next leaves the screen
					// straight away.
					loaded=true;
				}

		}
		else
		{
			// Defeat branch: only the background and the buttons were built.
			loaded=false;
			if(TextureSelector.CurrentDeviceType==TextureSelector.DeviceType.Tablet)
			{
				UIAnimation.AlphaFromTo(background,0,1,1);
			}

			// A defeat hides the restart and feed buttons.
			restartBut.Visible=fbFeedButton.Visible=restartBut.Enabled=fbFeedButton.Enabled=restartBut.Visible=restartBut.Enabled=restartText.Visible=fbText.Visible=false;
		
			// In Survival, next is hidden and the background tap is disabled, so main menu is the
			// only way out.
			if(Level.instance.gameMode==Level.GameMode.Survival)
			{
				nextButton.Visible=background.Enabled=nextButton.Visible=nextButton.Enabled=false;
				nextText.Visible=false;
			}
		}
		create=true;
		enabled=true;
	}
}
	private void FBFeed(int idx)
	{
		// Posts the feed entry. FBCallBack handles the result.
		TW2FaceBook.Feed("I Win",FBCallBack);
	}
	/// <summary>
	/// Grants fbScorePost at most once per day, whatever the post result. The stored time "-1" or a
	/// time already in the past allows the reward, and then the next allowed time is set one day
	/// ahead.
	/// </summary>
	private void FBCallBack(FBResult fb)
	{
		timeNeed=Prefs.GetString("timeFBPost");
		if(timeNeed=="-1")
		{
			Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")+fbScorePost);
			// The time is stored as a DateTime string. RealTimeGet.DateFromString parses it back
			// on the next call.
			Prefs.SetString("timeFBPost",(DateTime.Now+TimeSpan.FromDays(1)).ToString());
		}
		else if(RealTimeGet.DateFromString(timeNeed)<DateTime.Now)
		{
			Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")+fbScorePost);
			Prefs.SetString("timeFBPost",(DateTime.Now+TimeSpan.FromDays(1)).ToString());
		}
	}
	/// <summary>
	/// Shows the first kill row and then wires completion handlers for all the rows after it.
	/// </summary>
	private void StartShow()
	{
        if (0 < listKills.Count)
        {
            listKills[0].Show();
            OnCompleteCall(0);
        }
	}
	/// <summary>
	/// Recursively chains the rows: each visible row shows the next one when it completes. Rows
	/// beyond rowsMax are instead completed instantly and hidden from row rowsMax-1's handler. For
	/// example, with 12 rows and rowsMax 10, rows 0 to 8 each trigger the next, and row 9 completes
	/// rows 10 and 11. Calling row 11's OnComplete runs the combo or Next handler that Create
	/// attached to it.
	/// </summary>
	private void OnCompleteCall(int idx)
	{
		
      UnityEngine.Debug.Log("Idx call = " +idx);
		if(idx + 1 < listKills.Count)
        {
			if(idx+1<rowsMax)
			{
				listKills[idx].OnComplete+=()=>listKills[idx+1].Show();						
			}
			else
			{
				listKills[rowsMax-1].OnComplete+=()=>{listKills[idx+1].ShowComplete();listKills[idx+1].OnComplete();listKills[idx+1].SetVisible(false);Debug.Log("Complete tt");};
			}
			OnCompleteCall(idx+1);
		} 

	}
	private void OnSwipe(Vector2 dir)
	{
		// Clamps the scroll. It blocks moving past the top (offset above 0) and past the point
		// where the last row reaches the bottom visible slot.
		float rowHeight=popoutBack.GetCurrentRect.height*0.9f/rowsMax;
		// For example, with 14 rows, rowsMax 10 and rows 54 high, swipeDir may range from 0 down
		// to -216. A step that would leave this range is dropped.
		if(swipeDir-dir.y>0)
		{
			dir=Vector2.zero;
		}
		else if(swipeDir-dir.y<-(rows.Length-rowsMax)*rowHeight)
		{
			dir=Vector2.zero;
		}
		swipeDir-=dir.y;
		for(int i=0;i<rows.Length;i++)
		{
			// Each row moves with the swipe and its text follows its frame. Rows whose centre
			// falls outside the middle 90% of the popout are hidden.
			rows[i].ScreenPosition+=new Vector2(0,-dir.y);
			listKills[i].SetFrame(rows[i].GetCurrentRect);
			if(rows[i].ScreenPosition.y<popoutBack.ScreenPosition.y-popoutBack.Height*0.45f)
			{
				rows[i].Visible=false;
				listKills[i].SetVisible(false);
			}
			else if(rows[i].ScreenPosition.y>popoutBack.ScreenPosition.y+popoutBack.Height*0.45f)
			{
				rows[i].Visible=false;
				listKills[i].SetVisible(false);
			}
			else
			{
				rows[i].Visible=true;
				listKills[i].SetVisible(true);
			}
		}
		Debug.Log("Dir = "+dir+"swipe dir = "+ swipeDir);
	}
	private void OnRelease(Vector2 last)
	{

	}
	/// <summary>
	/// Runs only after Create. The win-only panels are removed only when result is set.
	/// StopAllCalls cancels the pending delayed icon calls, and the textures are unloaded last.
	/// </summary>
	public override void DestroyElements()
	{
		if(create)
		{
			background.Remove();
			if(result)
			{
				popoutBack.Remove();
				top.Remove();
				for(int i=0;i<icons.Length;i++)
				{
					icons[i].Remove();
				}
				for(int i=0;i<rows.Length;i++)
				{
					rows[i].Remove();
				}
				for(int i=0;i<rightPlanes.Length;i++)
				{
					rightPlanes[i].Remove();
				}
				for(int i=0;i<listKills.Count;i++)
				{
					listKills[i].Remove();
				}
			}
			UIAnimation.StopAllCalls(this);
			if(swipe!=null)
			{
				// The detector is only disabled, not dropped, so Create reuses it next time.
				swipe.Enable=false;
			}
			fbFeedButton.Remove();
			mainMenuBut.Remove();
			restartBut.Remove();
			nextButton.Remove();
			if(MusicTW.Enable)
			{
				musicSource.Destroy();
			}
			create=false;
			enabled=false;
			UnLoadResources();
		}

	}
	/// <summary>
	/// Acts only in Story mode. With the reveal finished, or on a defeat, it leaves the screen.
	/// Otherwise it completes every animation at once, lights up the icons and shows the buttons.
	/// </summary>
	private void Next(int idx)
	{
		if(Level.instance.gameMode==Level.GameMode.Story)
		{
			if(loaded||!result)
			{
				// Progress is restored before the screen fades. After the fade, a replay goes to
				// level select and any other case goes to the out-game transition.
				StatsLogic.instance.RestoreProgressLevel();
				nextButton.Enabled=false;
				BlackScreen.SwitchScreens(0.5f,()=>{
					DestroyElements();
				if(!Level.instance.ReplayLevel)
						
				TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
					else
					{
						LevelSelectTW.instanse.Create();
					}                
				},0.5f);
			}
			else
			{
				if(result)
				{
					for(int i=0;i<listKills.Count;i++)
					{
						// Rows past rowsMax are completed but stay hidden until they are scrolled
						// into view.
						listKills[i].ShowComplete();
						if(i>=rowsMax)
						{
							listKills[i].SetVisible(false);
						}
					}
					for(int i=0;i<comboCount;i++)
					{
						comboAniTextList[i].ShowComplete();
					}
					if(listKills.Count>rowsMax)
					{
						// Scrolling is enabled only now, after every row has finished animating.
						swipe.Enable=true;
					}
					SoundTW.CreateSound(audioClips[2],false,audioClips[2].length);
					// Icons pop in at 0.33, 0.66 and 1 s. The first one always appears, while the
					// attack and defense icons appear only for completed tasks. Each icon is
					// detached from its plane and shrinks from iconsScale to normal size.
					UIAnimation.DoCall(this,()=>
					       {
						UIAnimation.AlphaFromTo(icons[0],iconsAlpha,1,iconsScaleTime);
						icons[0].Transform3D.parent=null;
						float iconWidth=icons[0].Width;
						float iconHeight=icons[0].Height;
						UIAnimation.WidthFromTo(icons[0],iconWidth*iconsScale,iconWidth,iconsScaleTime);
						UIAnimation.HeightFromTo(icons[0],iconHeight*iconsScale,iconHeight,iconsScaleTime);
						SoundTW.CreateSound(audioClips[0],false,audioClips[0].length);
					},0.33f);
				
					UIAnimation.DoCall(this,()=>
					       {
						if(attackTask)
						{
							SoundTW.CreateSound(audioClips[0],false,audioClips[0].length);
							UIAnimation.AlphaFromTo(icons[1],iconsAlpha,1,iconsScaleTime);
							icons[1].Transform3D.parent=null;
							float iconWidth=icons[1].Width;
							float iconHeight=icons[1].Height;
							UIAnimation.WidthFromTo(icons[1],iconWidth*iconsScale,iconWidth,iconsScaleTime);
							UIAnimation.HeightFromTo(icons[1],iconHeight*iconsScale,iconHeight,iconsScaleTime);
						}
					},0.66f);
				
					UIAnimation.DoCall(this,()=>
					       {
						if(defenseTask)
						{
							SoundTW.CreateSound(audioClips[0],false,audioClips[0].length);
							icons[2].Transform3D.parent=null;
							UIAnimation.AlphaFromTo(icons[2],iconsAlpha,1,iconsScaleTime);
							float iconWidth=icons[1].Width;
							float iconHeight=icons[1].Height;
							UIAnimation.WidthFromTo(icons[2],iconWidth*iconsScale,iconWidth,iconsScaleTime);
							UIAnimation.HeightFromTo(icons[2],iconHeight*iconsScale,iconHeight,iconsScaleTime);
						}
					},1f);
					
					// Forces the slide-in animations to their end positions, so a skipped reveal
					// leaves the panels in place.
					for(int i=0;i<rightPlanesAni.Length;i++)
					{
						rightPlanesAni[i].OnAnimationEnd();
					}
					currentScoreText.Text = currentScoreString+" : $"+GUIMain.GetFormatValue(Level.instance.levelScore);
				}
				loaded=true;
				// Once the buttons are shown, the background is disabled, so later taps reach the
				// buttons instead of calling Next.
				restartBut.Visible=fbFeedButton.Visible=restartBut.Enabled=fbFeedButton.Enabled=nextButton.Visible=nextButton.Enabled=mainMenuBut.Visible=mainMenuBut.Enabled=restartBut.Visible=restartBut.Enabled=mainMenuText.Visible=nextText.Visible=fbText.Visible=restartText.Visible=true;
				background.Enabled=false;
			}
		}
	}
	private void MainMenu(int idx)
	{
		mainMenuBut.Enabled=false;
		// Progress is restored before fading to the main menu, the same as when Next leaves the
		// screen.
		StatsLogic.instance.RestoreProgressLevel();
		BlackScreen.SwitchScreens(0.5f,()=>{
			DestroyElements();
			MainMenuTW.instanse.Create();
		},0.5f);
	}
	private void Restart(int idx)
	{
		restartBut.Enabled=false;
		// Restart goes to level select after the fade, and does not reload the level directly.
		BlackScreen.SwitchScreens(0.5f,()=>{
			DestroyElements();
			LevelSelectTW.instanse.Create();
		},0.5f);
	}
	/// <summary>
	/// Text area of a right plane: shifted left by 20% of the plane's width, 65% as wide and 90% as
	/// tall.
	/// </summary>
	private Rect GetRightPlaneRect(Rect rect)
	{
		return new Rect(rect.x-rect.width*0.2f,rect.y,rect.width*0.65f,rect.height*0.9f);
	}
	private Rect GetBonusWordRect(Rect rect)
	{
		return new Rect(rect.x-rect.width*0.1f,rect.y-rect.height*0.37f,rect.width*0.2f,rect.height*0.1f);
	}
	private Rect GetScoreRect(Rect rect,int row)
	{
		// Line rect for a given row inside the bonus plane, with rows 12% of the plane's height
		// apart. For example, a plane 200 high and row 2 give y-50+48+12, which is y+10.
		return new Rect(rect.x-rect.width*0.6f,rect.y-rect.height*0.25f+row*rect.height*0.12f+rect.height*0.06f,rect.width*0.45f,rect.height*0.12f);
	}
	private Rect GetBonusRect(Rect rect,int row)
	{
		// Same vertical spacing as GetScoreRect, but placed further right and wider, for the combo
		// texts.
		return new Rect(rect.x-rect.width*0.06f,rect.y-rect.height*0.25f+row*rect.height*0.12f+rect.height*0.06f,rect.width*0.5f,rect.height*0.12f);
	}
	#endregion

	#region ITextureLoadable implementation
	/// <summary>
	/// Loads the textures once, guarded by isResourceLoaded. Paths depend on
	/// TextureSelector.TextureFolder, so the texture set matches the device.
	/// </summary>
	public void LoadResources()
	{
		if(!isResourceLoaded)
		{
			backgroundTex=new Texture2D[2];
			backgroundTex[0] = Resources.Load(TextureSelector.FoneLoad("fon","Fones")) as Texture2D;
			backgroundTex[1] = Resources.Load(TextureSelector.FoneLoad("statsMenuDefeat","NewStatsMenu")) as Texture2D;

			popoutTex = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/statsLeft") as Texture2D;
			rowTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/statsPlane") as Texture2D;
			transparentTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Common/transparent") as Texture2D;

			missionIconTex=new Texture2D[3];
			missionIconTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewMissionMenu/cub_icon") as Texture2D;
			missionIconTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewMissionMenu/sword_icone") as Texture2D;
			missionIconTex[2]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewMissionMenu/def_icone") as Texture2D;

			buttonTex=new Texture2D[2];
			buttonTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_blueBig") as Texture2D;
			buttonTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_orangeBig2") as Texture2D;
			topTex = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Fones/fonTop") as Texture2D;
			
			stickIcon=new Dictionary<string, Texture2D>();
			// Keys match the enemy keys in killsDictionary. "stickVandal" must stay present,
			// because Create falls back to it for unknown keys.
			stickIcon["stickVandal"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickVandal") as Texture2D;
			stickIcon["rocketStick"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/rocketStick") as Texture2D;
			stickIcon["stickBlaster"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickBlaster") as Texture2D;
			stickIcon["stickFire"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickFire") as Texture2D;
			stickIcon["stickGraviBike"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickGraviBike") as Texture2D;
			stickIcon["stickInvis"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickInvis") as Texture2D;
			stickIcon["stickJedai"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickJedai") as Texture2D;
			stickIcon["stickMiniGun"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickMiniGun") as Texture2D;
			stickIcon["stickMissile"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickMissile") as Texture2D;
			stickIcon["stickRifle"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickRifle") as Texture2D;
			stickIcon["stickTankHighTech"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickTankHighTech") as Texture2D;
			stickIcon["stickTankVulcan"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickTankVulcan") as Texture2D;
			stickIcon["stickVertChel"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickVertChel") as Texture2D;
			stickIcon["stickWorker"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickWorker") as Texture2D;
			stickIcon["bossCyclop"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/bossCyclop") as Texture2D;
			stickIcon["bossCopter"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/bossCopter") as Texture2D;
			stickIcon["bossCyborg"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/bossCyborg") as Texture2D;
			stickIcon["stickKam"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickKam") as Texture2D;
			stickIcon["stickRobot"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickRobot") as Texture2D;
			stickIcon["stickBochka"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickBochka") as Texture2D;
			stickIcon["stickExo"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickExo") as Texture2D;
			stickIcon["stickGrenade"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickGrenade") as Texture2D;
			stickIcon["stickRocketLauncher"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickRocketLauncher") as Texture2D;
			stickIcon["stickSiege"] = Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewStatsMenu/stickSiege") as Texture2D;
			isResourceLoaded=true;
		}
	}

	/// <summary>
	/// Releases the loaded textures, clears the icon map and resets the flag, so the next
	/// LoadResources loads everything again.
	/// </summary>
	public void UnLoadResources()
	{
		if(isResourceLoaded)
		{
			Resources.UnloadAsset(backgroundTex[0]);
			Resources.UnloadAsset(backgroundTex[1]);
			backgroundTex=null;
			Resources.UnloadAsset(buttonTex[0]);
			Resources.UnloadAsset(buttonTex[1]);
			Resources.UnloadAsset(missionIconTex[0]);
			Resources.UnloadAsset(missionIconTex[1]);
			Resources.UnloadAsset(missionIconTex[2]);
			Resources.UnloadAsset(popoutTex);
			Resources.UnloadAsset(rowTex);
			Resources.UnloadAsset(topTex);
			popoutTex=rowTex=topTex=null;
			foreach(string s in stickIcon.Keys)
			{
				Resources.UnloadAsset(stickIcon[s]);
			}
			stickIcon.Clear();
			stickIcon=null;
			isResourceLoaded=false;
		}
	}
	public bool IsResourcesLoaded
	{
		get{return isResourceLoaded;}
	}
	#endregion

	#region Localizable implementation
	public void DoLocalize()
	{
		// Strings are reloaded on the first call and whenever the language has changed since the
		// last load.
		if(!isLocalized||curLanguage!=Localization.GetLanguage)
		{
			topName=Localization.GetString("StatsMenu","topName");
			mainMenuString=Localization.GetString("StatsMenu","mainMenu");
			restartString=Localization.GetString("StatsMenu","restart");
			bonusString=Localization.GetString("StatsMenu","bonus");
			accuracyString=Localization.GetString("StatsMenu","accuracy");
			currentScoreString=Localization.GetString("StatsMenu","currentScore");
			flawlessVictoryString=Localization.GetString("StatsMenu","flawlessVictory");
			runawayString=Localization.GetString("StatsMenu","runaway");
			scoreString=Localization.GetString("StatsMenu","scoreForRound");

			levelString=Localization.GetCommonString("level");
			completedString=Localization.GetCommonString("completed");
			// The win description comes from StarMain rather than the localization tables.
			winDescription=StarMain.instance.winComplete;
			feedString=Localization.GetString("StatsMenu","feed");
			nextString=Localization.GetCommonString("next");

			curLanguage =Localization.GetLanguage;
			isLocalized=true;
		}
	}

	public Localization.Languages CurrentLanguage
	{
		get{return curLanguage;}
	}

	public bool IsLocalized
	{
		get{return isLocalized;}
	}
	#endregion

}
