/*
 * Shows a popup tip window with an info text and a "hide tips" checkbox, plus an optional arrow
 * and aim rings. Create loads the textures and builds and animates the elements. CreateArrowFromTo
 * and CreateAim add extras only while the tip is open. A tap on the invisible full-screen back
 * button calls DestroyElements. That removes everything and saves tutorial flags if the box was
 * ticked. It then runs onClose and unloads the textures. Awake stores the static instance that
 * SizePlane and SizeArrow read. HideTipOff and SetFont use elements built by Create and do not
 * check that the tip is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipMenu : MenuParentNew, ITextureLoadable, ILocalized {
	public static TipMenu instance;
	
	/// <summary>
	/// Runs once when the tip closes and is then replaced with an empty action, so a caller must
	/// assign it again for each showing.
	/// </summary>
	public System.Action onClose = ()=>{};
	
	/// <summary>
	/// The background opens at 1.5 times its size and shrinks to normal over timeToShow seconds
	/// while fading in.
	/// </summary>
	float scale = 1.5f;
	float timeToShow = 0.5f;
	
	Texture2D checkTex;
	Texture2D confirmedTex;
	Texture2D arrowTex;
	Texture2D planeBGTex;
	
	Texture2D aim1Tex;
	Texture2D aim2Tex;
	
	GUIPlaneController background;
	GUIPlaneController confirmed;
	GUIPlaneController arrow;
	GUIPlaneController aim1;
	GUIPlaneController aim2;
	UIButtonPressAble back;
	UIButtonPressAble check;

	Rect mainTextRect;	
	Rect checkTexRect;
	
	/// <summary>
	/// Picks the background variant through PlaneBackgroundSuffix; Create(idx, ...) sets it before
	/// LoadResources reads it.
	/// </summary>
	int indexOfPlaneTexture = 0;
	
	Vector2 position;
	
	bool hasMark = false;
	
	Vector2 fromArrow;
	Vector2 toArrow;
	
	float arrowTime;
	
	bool isLocalized = false;
	Localization.Languages curLanguage = Localization.Languages.None;
	
	string hideTips;
	
	string output = string.Empty;
	
	Vector2 size;
	Vector2 sizeArrow;
	
	/// <summary>
	/// Both sizes are zero while the tip is closed; they read the static instance, so Awake must
	/// have run.
	/// </summary>
	public static Vector2 SizePlane { get { return instance.create ? instance.size : Vector2.zero; } }
	public static Vector2 SizeArrow { get { return instance.create ? instance.sizeArrow : Vector2.zero; } }
	
	/// <summary>
	/// Limit the tip to one arrow and one aim pair per showing; Create resets both and
	/// DestroyElements removes what they mark.
	/// </summary>
	bool arrowCraete = false;
	bool aimCreate = false;
	
	Text3D checkText;
	Text3D infoText;
	
	/// <summary>
	/// Degrees added per frame in Update, with aim1 and aim2 turning in opposite directions, so the
	/// speed follows the frame rate.
	/// </summary>
	float rotateSpeed = 2f;
	
	/// <summary>
	/// The aim rings start at aimScaleFrom times their size and shrink to normal over
	/// aniAimTimeScale seconds while fading in.
	/// </summary>
	float aniAimTimeScale = 1f;
	float aimScaleFrom = 2f;
	
	public bool IsOpen {
		get {
			return create;
		}
	}
	
	IAnimation arrowAnimation;
	
	void Awake(){
		instance = this;
	}
	
	/// <summary>
	/// Reloads hideTips only on first use or after the language has changed.
	/// </summary>
	public void DoLocalize(){
		if(!isLocalized || curLanguage != Localization.GetLanguage){
			hideTips = Localization.GetString("Common", "hideTips");
			curLanguage = Localization.GetLanguage;
			isLocalized = true;
		}
	}
	
	public bool IsLocalized {
		get {
			return isLocalized;
		}
	}
	
	public Localization.Languages CurrentLanguage{
		get {
			return curLanguage;
		}
	}
	
	/// <summary>
	/// Maps 5, 4 and 2 to the same digit and 1 to "3"; any other index, 0 or 3 included, gives the
	/// plain "pl_info" texture. For example, idx 1 loads pl_info3.
	/// </summary>
	string PlaneBackgroundSuffix(int idx){
		switch(idx){
			case 5: return "5";
			case 4: return "4";
			case 2: return "2";
			case 1: return "3";
			default: return string.Empty;
		}
	}
	
	/// <summary>
	/// Runs once per showing: UnLoadResources on close clears isResourceLoaded, so the next Create
	/// reloads with the current indexOfPlaneTexture.
	/// </summary>
	public void LoadResources(){
		if(!isResourceLoaded){
			planeBGTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/pl_info" +
										PlaneBackgroundSuffix(indexOfPlaneTexture)) as Texture2D;
			checkTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/check") as Texture2D;
			confirmedTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/x") as Texture2D;
			arrowTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/strelka_podskazka") as Texture2D;
			aim1Tex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/aim1") as Texture2D;
			aim2Tex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder +
										"/NewPopoutWindow/aim2") as Texture2D;
			isResourceLoaded = true;
		}
	}
	
	public void UnLoadResources(){
		if(isResourceLoaded){
			Resources.UnloadAsset(planeBGTex);
			Resources.UnloadAsset(checkTex);
			Resources.UnloadAsset(confirmedTex);
			Resources.UnloadAsset(arrowTex);
			Resources.UnloadAsset(aim1Tex);
			Resources.UnloadAsset(aim2Tex);
			planeBGTex = confirmedTex = arrowTex = checkTex = aim1Tex = aim2Tex = null;
			
			isResourceLoaded = false;
		}
	}
	
	public bool IsResourcesLoaded {
		get {
			return isResourceLoaded;
		}
	}
	
	/// <summary>
	/// The fields must be stored before the parameterless Create reads them. If the tip is already
	/// open, only the fields change and the visible window stays as it was.
	/// </summary>
	public void Create(int idx, Vector2 position, string info){
		this.position = position;
		output = info;
		indexOfPlaneTexture = idx;
		
		Create();
	}
	
	/// <summary>
	/// Places the tip at the screen centre.
	/// </summary>
	public void Create(int idx, string info){
		Create(idx, new Vector2(Screen.width * 0.5f, Screen.height * 0.5f), info);
	}
	
	public override void Create(){
		if(!create){
			
			DoLocalize();
			LoadResources();
			
			// Width is scaled by ScaleTextureSize.x and WidthPercent, and height only by
			// ScaleTextureSize.y. The same rule is used for every texture below.
			float w = planeBGTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float h = planeBGTex.height * TextureSelector.ScaleTextureSize.y;

			background = GUIPlaneController.Create(new Rect(position.x, 
										    				position.y, 
										    				w, 
										    				h), 
										    				planeBGTex, 
										    				true);
			background.transform.parent = transform;
			background.Z = UICamera.distanseUI + backDistanse;
			background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			
			size = new Vector2(background.GetCurrentRect.width,
							   background.GetCurrentRect.height);
			
			// A screen-sized button with no texture, kept invisible and set 10 past the background
			// in Z, so a tap on it closes the tip through Back.
			back = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), 
											null, 
											Back,
											null,
											true);
			
			back.transform.parent = transform;
			back.Z = background.Z + 10f;
			back.Visible = false;
			
			float tmpW = checkTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float tmpH = checkTex.height * TextureSelector.ScaleTextureSize.y;
			
			// Places the checkbox relative to the background. For a background at x 500, width
			// 400, and a box 40 wide: 500 - 160 + 40 = 380.
			check = UIButtonPressAble.Create(new Rect(background.GetCurrentRect.x - background.GetCurrentRect.width * 0.4f + tmpW, 
						    			   background.GetCurrentRect.y + background.GetCurrentRect.height * 0.45f - tmpH, 
						    			   tmpW, 
						    			   tmpH), 
						    			   checkTex, 
						    			   CheckClick, 
						    			   checkTex,
						    			   true);
			check.Transform3D.parent = background.Transform3D;
			check.Z = background.Z - 1f;
			check.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			check.areaClick.ScaleArea = 3f;
			// The tick is cleared on each showing, so tutorial flags are saved only if it is
			// ticked during this one.
			hasMark = false;
			
			// The text area is 85% of the background width. Its height is 80% of the background
			// less twice the checkbox height, so the text stops above the checkbox row.
			mainTextRect = new Rect(background.GetCurrentRect.x - background.GetCurrentRect.width * 0.43f, 
					 				background.GetCurrentRect.y - background.GetCurrentRect.height * 0.4f,
					 				background.GetCurrentRect.width * 0.85f,
					 				background.GetCurrentRect.height * 0.8f - check.Height * 2);
			
			infoText = Text3D.CreateText(mainTextRect, 
						  output, 
						  LocalFont,
						  TextureSelector.CurrentFontStyle,
						  CurrentDeviceScreenFontSize);
			infoText.Transform3D.parent = background.Transform3D;
			infoText.Alignment = TextAlignment.Left;
			infoText.Anchor = TextAnchor.UpperLeft;
			infoText.Z = background.Z - 10f;
			
			// The label starts just right of the box and is raised by 0.55 or 0.3 of the box
			// height, depending on IsWideScreen.
			checkTexRect = new Rect(check.GetCurrentRect.x + check.GetCurrentRect.width, 
						     		check.GetCurrentRect.y - check.GetCurrentRect.height * (TextureSelector.IsWideScreen ? 0.55f : 0.3f), 
						     		background.GetCurrentRect.width * 0.95f - check.GetCurrentRect.width * 2,
						     		check.Height);
			
			confirmed = GUIPlaneController.Create(new Rect(check.GetCurrentRect.x, 
						      check.GetCurrentRect.y, 
						      confirmedTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, 
						      confirmedTex.height * TextureSelector.ScaleTextureSize.y), 
						      confirmedTex,
						      true);
			confirmed.Transform3D.parent = background.Transform3D;
			confirmed.Z = check.Z - 1f;
			// The tick image stays hidden until CheckClick toggles hasMark.
			confirmed.Visible = false;
			
			checkText = Text3D.CreateText(checkTexRect, 
						   hideTips, 
						   LocalFont, 
						   FontStyle.Italic, 
						   CurrentDeviceScreenFontSize);
			checkText.Transform3D.parent = check.Transform3D;
			checkText.Anchor = TextAnchor.UpperLeft;
			checkText.Alignment = TextAlignment.Left;
			checkText.Z = background.Z - 10f;
			
			float aw = arrowTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
			float ah = arrowTex.height * TextureSelector.ScaleTextureSize.y;
			
			// Computed here so SizeArrow is available before any arrow exists.
			sizeArrow = new Vector2(aw, ah);
			
			UIAnimation.AlphaFromTo(background, 0.0f, 1.0f, timeToShow);
			UIAnimation.AlphaFromTo(check, 0.0f, 1.0f, timeToShow);
			
			UIAnimation.WidthFromTo(background, w * scale, w, timeToShow, 
										UIAnimation.GUIType.Normal);
			UIAnimation.HeightFromTo(background, h * scale, h, timeToShow,
										UIAnimation.GUIType.Normal);
			
			create = true;
			enabled = true;
			
			arrowCraete = false;
			aimCreate = false;
			
			// Plays the first entry of audioClips, so at least one clip must be assigned.
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
		}
	}
	
	/// <summary>
	/// Passing true hides and disables both the checkbox and its label.
	/// </summary>
	public void HideTipOff(bool hide){
		checkText.Visible = check.Visible = check.Enabled = !hide;
	}
	
	public void SetFont(Font font, FontStyle fontStyle, int fontSize){
		infoText.SetFont(font, fontStyle, fontSize);
	}
	
	void CheckClick(int idx){
		hasMark = !hasMark;
		confirmed.Visible = hasMark;
	}
	
	/// <summary>
	/// Changes only the back button, so tapping can be blocked or allowed while the tip stays open.
	/// </summary>
	public void TurnOffEnable(bool able){
		if(create){
			back.Enabled = able;
		}
	}
	
	void Back(int idx){
		DestroyElements();
	}
	
	/// <summary>
	/// The arrow runs from -&gt; to. Its completion callback then calls MoveArrow(false), and after
	/// that the legs alternate until the tip closes.
	/// </summary>
	public void CreateArrowFromTo(Vector2 from, Vector2 to, float arrowTime){
		if(create && !arrowCraete){
			
			this.arrowTime = arrowTime;
			this.fromArrow = from;
			this.toArrow = to;
			
			arrow = GUIPlaneController.Create(new Rect(from.x, from.y, sizeArrow.x, sizeArrow.y), arrowTex, true);
			arrow.transform.parent = transform;
			arrow.Z = background.Z - 10f;
			
			arrowAnimation = UIAnimation.ScreenPositionFromTo(arrow, from, to, arrowTime, 0, UIAnimation.GUIType.Normal,
							 () => {
							 },
							 () => {
							 	MoveArrow(false);
							 });
			
			Vector2 dir = to - from;
			
			float alpha;
			
			// Turns the direction into degrees with atan(dx/dy), adding 180 when dy > 0. (0,-10)
			// gives 0, (10,10) gives 45 + 180 = 225, and (10,0) gives -90, so the rotation is 90.
			if(dir.y == 0){
				alpha = - Mathf.Sign(dir.x) * 90;
			}
			else{
				alpha = Mathf.Atan(dir.x / dir.y) / Mathf.PI * 180;
				if(dir.y > 0){
					alpha += 180;
				}
			}
			
			arrow.Rotation3d = new Vector3(0,0,-alpha);
			
			arrowCraete = true;
		}
	}
	
	/// <summary>
	/// Runs only while enabled, which Create sets and DestroyElements clears.
	/// </summary>
	void Update(){
		if(aimCreate){
			aim1.Transform3D.Rotate(0, 0, rotateSpeed);
			aim2.Transform3D.Rotate(0, 0, -rotateSpeed);
		}
	}
	
	/// <summary>
	/// Both rings sit at the same point, with aim2 placed 20 and aim1 10 below the background in Z.
	/// </summary>
	public void CreateAim(Vector2 where){
		if(create && !aimCreate){
			aim1 = GUIPlaneController.Create(new Rect(where.x, where.y,
						  aim1Tex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
						  aim1Tex.height * TextureSelector.ScaleTextureSize.y),
						  aim1Tex, 
						  true);
			aim1.Transform3D.parent = transform;
			aim1.Z = background.Z - 10f;
			aim1.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			
			UIAnimation.WidthFromTo(aim1, aim1.GetCurrentRect.width * aimScaleFrom, aim1.GetCurrentRect.width, aniAimTimeScale);
			UIAnimation.HeightFromTo(aim1, aim1.GetCurrentRect.height * aimScaleFrom, aim1.GetCurrentRect.height, aniAimTimeScale);
			UIAnimation.AlphaFromTo(aim1, 0.0f, 1.0f, aniAimTimeScale);
			
			aim2 = GUIPlaneController.Create(new Rect(where.x, where.y,
						  aim2Tex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
						  aim2Tex.height * TextureSelector.ScaleTextureSize.y),
						  aim2Tex, 
						  true);
			aim2.Transform3D.parent = transform;
			aim2.Z = background.Z - 20f;
			aim2.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			
			UIAnimation.WidthFromTo(aim2, aim2.GetCurrentRect.width * aimScaleFrom, aim2.GetCurrentRect.width, aniAimTimeScale);
			UIAnimation.HeightFromTo(aim2, aim2.GetCurrentRect.height * aimScaleFrom, aim2.GetCurrentRect.height, aniAimTimeScale);
			UIAnimation.AlphaFromTo(aim2, 0.0f, 1.0f, aniAimTimeScale);
			
			aimCreate = true;
		}
	}
	
	/// <summary>
	/// Removes the running animation before starting the next leg, so only one leg moves the arrow
	/// at a time. The create check stops a leg that finishes after closing from starting another.
	/// </summary>
	void MoveArrow(bool fromTo){
		if(create && arrow != null){
			ThreadAnimationMain.RemoveIAnimation(arrowAnimation);
			if(fromTo){
				arrowAnimation = UIAnimation.ScreenPositionFromTo(arrow, fromArrow, toArrow, arrowTime, 0, UIAnimation.GUIType.Normal,
				 () => {
				 },
				 () => {
				 	MoveArrow(false);
				 });
			}
			else{
				arrowAnimation = UIAnimation.ScreenPositionFromTo(arrow, toArrow, fromArrow, arrowTime, 0, UIAnimation.GUIType.Normal,
				 () => {
				 },
				 () => {
				 	MoveArrow(true);
				 });
			}
		}
	}
	
	/// <summary>
	/// Stops animations first so no callback touches removed elements. The optional arrow and aims
	/// are removed only if created, then the base elements.
	/// </summary>
	public override void DestroyElements(){
		if(create){
			UIAnimation.StopAllCalls(this);
			if(arrowCraete){
				arrow.Remove();
			}
			if(aimCreate){
				aim1.Remove();
				aim2.Remove();
			}
			background.Remove();
			back.Remove();
			check.Remove();
			confirmed.Remove();
			
			// Ticking the box marks all twelve tutorial keys as shown.
			if(hasMark){
				Prefs.SetInt("tutorialBuyTurretShow", 1);
				Prefs.SetInt("tutorialBuyUpgradeShow", 1);
				Prefs.SetInt("tutorialMissionShow", 1);
				Prefs.SetInt("tutorialEnergyLifeRestoreShow", 1);
				Prefs.SetInt("tutorialTeslarsShow", 1);
				Prefs.SetInt("tutorialTesla", 1);
				Prefs.SetInt("tutorialTurrets", 1);
				Prefs.SetInt("tutorialFirstUnit", 1);
				Prefs.SetInt("tutorialSpecialShock", 1);
				Prefs.SetInt("tutorialGoToSkin", 1);
				Prefs.SetInt("tutorialSkin", 1);
				Prefs.SetInt("tutorialSpecialBuy", 1);
			}

			// onClose runs while create is still true, so a handler that calls Create gets no new
			// tip.
			onClose();
			onClose = ()=>{};
			
			output = string.Empty;
			
			UnLoadResources();
			
			create = false;
			enabled = false;
		}
	}
}
