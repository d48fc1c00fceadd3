/*
 * Builds and runs a skin selection screen: a horizontal carousel of five skins, an info panel for
 * the selected skin, and one action button that either makes a bought skin current or opens a
 * purchase popup. setSettings fills the per-skin price, id and bonus arrays, and Init builds the
 * per-skin upgrade lists; both must run before Create and ResearchSet read them. Create loads
 * textures, localizes strings and lays out every element. Swipe callbacks move the carousel and
 * pick the skin nearest the screen centre, and Update eases positions toward that target. The
 * chosen skin is kept in a static field and in Prefs, and store callbacks show or hide a
 * "connecting" overlay while input is off.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkinMenu : MenuParentNew
,ITextureLoadable
,ILocalized
,setSettingsInterFace
{
	/// <summary>
	/// Sizes every per-skin array and loop; it must equal the number of SkinNames members, because
	/// names are made by casting loop indices to that enum.
	/// </summary>
	private const int SkinsCount=5;

	#region properties
	/// <summary>
	/// Member names double as string keys for settings lookups, Prefs bought flags and localization
	/// entries, and member order gives each skin's array index, so renaming or reordering changes
	/// which stored data a skin reads.
	/// </summary>
	public enum SkinNames
	{
		defaultSkin,
		blueSkin,
		purpleSkin,
		redArmy,
		blackSkin
	}

	/// <summary>
	/// Each value equals the upgradeIconsTex index of that upgrade's second texture
	/// (upgradeLightning=1 matches upgradeLightning2 at index 1), and the same values appear in the
	/// CreateIcons calls in Create.
	/// </summary>
	public enum SkinUpgradeIcons
	{
		upgradeLightning=1,
		upgradeTeslaMaxLife=3,
		upgradeTeslaMaxEnergy=5,
		upgradeTeslaLifeRegen=7,
		upgradeTeslaEnergyRegen=9
	}


	/// <summary>
	/// Replaces all five per-skin arrays, then reads five keys per skin from the named settings
	/// section. For idx 1 the prefix is "blueSkin", giving "blueSkinPrice", "blueSkinId",
	/// "blueSkinScoreAdd", "blueSkinTeslarsAdd" and "blueSkinTeslar".
	/// </summary>
	public void setSettings(string name) {
		prices = new float [SkinsCount];
		inAppIds = new string[SkinsCount];
		teslarsAdd = new float[SkinsCount];
		scoreAdd = new float[SkinsCount];
		teslarPrices=new float [SkinsCount];
		for(int idx=0; idx<prices.Length; idx++) {
			string skinStr=((SkinNames)idx).ToString();
			prices[idx] = XMLTest.GetFloat(name, skinStr+"Price");
			inAppIds[idx] = XMLTest.GetString(name, skinStr+"Id");
			scoreAdd[idx] = XMLTest.GetFloat(name, skinStr+"ScoreAdd");
			teslarsAdd[idx] = XMLTest.GetFloat(name, skinStr+"TeslarsAdd");
			Debug.Log("tmp "+skinStr);
			teslarPrices[idx]=XMLTest.GetFloat(name, skinStr+"Teslar");
		}

	}

	public string SettingsName{get{return "skinMenu";}}

	public static SkinNames CurrentSkin{get{return currentSkin;}}

	public int teslarPriceEnglishWideScreen;
	public int teslarPriceRussianWideScreen;
	public int teslarPriceEnglish;
	public int teslarPriceRussian;

	/// <summary>
	/// Picks one of four inspector-set sizes: widescreen or not, then Russian or any other
	/// language. A widescreen device in English gets teslarPriceEnglishWideScreen. Create reads it
	/// only once, when it builds the price text.
	/// </summary>
	public int CurrentDeviceTeslarFontSize{get{
			return TextureSelector.IsWideScreen
			?	(byte)Localization.GetLanguage==(byte)Localization.Languages.Russian
				?teslarPriceRussianWideScreen
				:teslarPriceEnglishWideScreen
			:	(byte)Localization.GetLanguage==(byte)Localization.Languages.Russian
				?teslarPriceRussian
				:teslarPriceEnglish;
		}}


	#endregion privates
	/// <summary>
	/// Starts as None so the first DoLocalize call always loads strings.
	/// </summary>
	private Localization.Languages curLanguage=Localization.Languages.None;
	
	/// <summary>
	/// Set in Awake; the static DoUpgradesForCurrentSkin goes through it, so it works only after
	/// this component has woken.
	/// </summary>
	public static SkinMenu instance;

	private UnityEngine.Texture2D[] buttonTex;
	private UnityEngine.Texture2D topTex;
	private UnityEngine.Texture2D backgroundTex;

	private bool isLocalized=false;

	private GUIPlaneController background;
	private GUIPlaneController top;

	private UIButtonPressAble backButton;

	private Text3D backText;
	private Text3D topText;

	private string topName;
	private string back;

	private UnityEngine.Texture2D[] backSkinsTex;
	private UnityEngine.Texture2D[] skinsTex;
	private UnityEngine.Texture2D[] researchTex;
	private UnityEngine.Texture2D glassTex;
	private UnityEngine.Texture2D lockTex;

	private UnityEngine.Texture2D conI;
	private UnityEngine.Texture2D conBack;
	private UnityEngine.Texture2D conRound;

	private UnityEngine.Texture2D glassPriceTex;
	public UnityEngine.Texture2D[] upgradeBackTex;
	public UnityEngine.Texture2D[] upgradeIconsTex;

	private GUIPlaneController glass;
	private GUIPlaneController connectBack;
	private GUIPlaneController connectI;
	private GUIPlaneController connectRound;
	private GUIPlaneController black;
	private GUIPlaneController glassPrice;

	/// <summary>
	/// createConnect is true while the overlay's objects exist. rotateConnecting turns true only
	/// once the overlay's intro animation reveals the ring, and only then does Update spin it.
	/// </summary>
	private bool rotateConnecting=false;
	private bool createConnect=false;

	private bool init=false;
	
	private UIButtonPressAble researchButton;
	
	private SkinController[] skinsControllers;

	/// <summary>
	/// toSwipe is the shared horizontal offset added to every rest position so the selected skin
	/// lands at screen centre. currentSwipe adds up the drag of the current gesture and resets on
	/// release.
	/// </summary>
	private Vector2 toSwipe=Vector2.zero;
	private Vector2 currentSwipe=Vector2.zero;

	private float[] prices;
	private float[] teslarsAdd;
	private float[] scoreAdd;
	private float[] teslarPrices;
	private string[] inAppIds;

	/// <summary>
	/// Initial bought flags from Prefs, used only to construct the controllers; after that,
	/// purchase state is read from each SkinController's Bought.
	/// </summary>
	private bool[] bought;

	private Text3D nameText;
	private Text3D descriptionText;
	private Text3D researchText;
	private Text3D connectText;
	private Text3D teslarPriceText;

	public int headerFontSize;
	public int headerFontSizeWideScreen;


	private string setString;
	private string buyString;
	private string setCurrent;
	private string connectStore;
	private string tutrorialSkin;
	private string buySkin;
	private string priceString;
	private string teslarsString;
	private string boughtString;

	private SwipeDetector swipe;
	/// <summary>
	/// Starts at 1, the slot that Create's layout puts at screen centre. Because of this, Create's
	/// Select(1) skips the highlight branch on a first build, which is why Create calls UpdateInfo
	/// explicitly.
	/// </summary>
	private int selected=1;

	/// <summary>
	/// Fraction of screen width a drag must pass before it stops counting as a tap. On a 1024 px
	/// wide screen that is 20.48 px.
	/// </summary>
	private float koefMove=0.02f;

	/// <summary>
	/// While true, dragging does not change the highlight and release does not snap. It is cleared
	/// once a drag passes the koefMove threshold and at the end of every release.
	/// </summary>
	public bool touched=false;

	/// <summary>
	/// Rest screen position of each controller, recorded at creation. The carousel target for each
	/// controller is this position plus toSwipe.
	/// </summary>
	private Dictionary<SkinController, Vector2> backDict;

	private float connectAniTime=0.5f;

	private static SkinNames currentSkin=SkinNames.defaultSkin;

	private string[] nameStrings;
	private string[] descStrings;

	/// <summary>
	/// Set by Create when Prefs "tutorialSkin" is 0, and cleared by the tip's close callback, which
	/// also stores 1 so the tip is not shown again.
	/// </summary>
	private bool showTutorialSkin=false;

	private SkinUpgrade[] skinUpgrades;



	#region functions
	/// <summary>
	/// Restores the active skin from Prefs, or stores the default when the key is absent. The
	/// stored int is cast to SkinNames without a range check.
	/// </summary>
	public static void SetCurrentSkin() {
		if(Prefs.CheckKey("currentSkin")) {
			currentSkin=(SkinNames)Prefs.GetInt("currentSkin");
		}
		else {
			currentSkin=SkinNames.defaultSkin;
			Prefs.SetInt("currentSkin", (int)currentSkin);
		}
	}

	

	private void Awake()
	{
		instance = this;
	}

	public bool IsResourcesLoaded{get{return isResourceLoaded;}}

	/// <summary>
	/// Runs once, guarded by init. Entry i belongs to SkinNames value i: defaultSkin gets two
	/// upgrade names, blueSkin three and the other three skins all five. The names match the
	/// SkinUpgradeIcons member names.
	/// </summary>
	public void Init() {
		if(!init) {
			skinUpgrades=new SkinUpgrade[SkinsCount];
			skinUpgrades[0]=new SkinUpgrade(new string[]{"upgradeTeslaMaxLife", "upgradeTeslaMaxEnergy"}, 0);
			skinUpgrades[1]=new SkinUpgrade(new string[]{"upgradeLightning", "upgradeTeslaMaxLife", "upgradeTeslaMaxEnergy"}, 3);
			skinUpgrades[2]=new SkinUpgrade(new string[]{"upgradeLightning", "upgradeTeslaMaxLife", "upgradeTeslaMaxEnergy", "upgradeTeslaLifeRegen", "upgradeTeslaEnergyRegen"}, 5);
			skinUpgrades[3]=new SkinUpgrade(new string[]{"upgradeLightning", "upgradeTeslaMaxLife", "upgradeTeslaMaxEnergy", "upgradeTeslaLifeRegen", "upgradeTeslaEnergyRegen"}, 7);
			skinUpgrades[4]=new SkinUpgrade(new string[]{"upgradeLightning", "upgradeTeslaMaxLife", "upgradeTeslaMaxEnergy", "upgradeTeslaLifeRegen", "upgradeTeslaEnergyRegen"}, 10);
			init=true;
		}
	}

	/// <summary>
	/// Builds the whole screen once per create cycle. LoadResources and DoLocalize come first
	/// because the layout below reads textures and strings, and CheckBought must run before the
	/// controllers are constructed.
	/// </summary>
	public override void Create()
	{
		if(!create) {
			LoadResources();
			DoLocalize();
			// Centred on the screen and 25% larger than it in each dimension, so the background
			// covers the edges.
			Rect screenRect=new Rect(Screen.width*0.5f, Screen.height*0.5f, Screen.width*1.25f, Screen.height*1.25f);
			background=GUIPlaneController.Create(screenRect, backgroundTex, true);
			background.Transform3D.parent=transform;
			background.Z=UICamera.distanseUI+backDistanse;
			background.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);

			// Sizes the top bar from its texture and scale. Its centre sits half its height below
			// the top plus a small margin that scales with screen height.
			float topH=topTex.height*TextureSelector.ScaleTextureSize.y;
			top=GUIPlaneController.Create(
				new Rect(
				Screen.width*0.5f, 
				topH*0.5f+Screen.height*0.009114583f, 
				topTex.width*TextureSelector.ScaleTextureSize.x, 
				topH), topTex);
			top.Transform3D.parent=transform;
			top.Z=background.Z-1;

			topText=Text3D.CreateText(top.GetCurrentRect, topName, TextureSelector.TopSize);
			topText.Transform3D.parent=top.Transform3D;

			// Back button size comes from the texture, scale and width percent, with an extra
			// ScaleIPhone factor on widescreen devices.
			float bw2=buttonTex[0].width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent;
			float bh2=buttonTex[0].height*TextureSelector.ScaleTextureSize.y;
			if(TextureSelector.IsWideScreen) {
				bw2*=TextureSelector.ScaleIPhone.x;
				bh2*=TextureSelector.ScaleIPhone.y;
			}
			backButton=UIButtonPressAble.Create(
				new Rect(Screen.width*0.034179688f+bw2*0.5f, Screen.height-Screen.height*0.022135416f-bh2*0.5f,
				bw2, bh2),
				buttonTex[0], new System.Action<int>(Back), buttonTex[1], true);
			backButton.Transform3D.parent=transform;
			backButton.Z=UICamera.distanseUI+buttonDistanse;

			backText=Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
			backText.Transform3D.parent=backButton.Transform3D;

			float w=backSkinsTex[0].width*TextureSelector.ScaleTextureSize.x;
			float h=backSkinsTex[0].height*TextureSelector.ScaleTextureSize.y;

			// Skins form a row just below the top bar. dw is the gap that fits three slots of
			// width w with four equal gaps: width 1024 and w 200 give dw 106.
			float y=top.ScreenPosition.y+top.Height*0.55f;
			float dw=(Screen.width-3*w)/4;

			backDict=new Dictionary<SkinController, Vector2>();

			CheckBought();
			
			skinsControllers=new SkinController[SkinsCount];
			for(int i=0; i<SkinsCount; i++) {
				// Centre x is dw*(1+i)+w*(i+0.5). With the numbers above, i=0 gives 206, i=1 gives
				// 512 (screen centre), i=2 gives 818 and i=3 gives 1124, which is off screen until
				// swiped.
				skinsControllers[i]=new SkinController(
				                   new Rect(dw*(1+i)+w*0.5f+w*i, y+h*0.5f, w, h), 
				                                       backSkinsTex[0], 
				                                       backSkinsTex[1], 
				                                       skinsTex[i],
				                                       lockTex,
				                                       prices[i], 
				                                       bought[i],
				                                       i, 
				                                       transform,
				                                       UICamera.distanseUI+buttonDistanse,
				                                       nameStrings[i], descStrings[i],
				                                       inAppIds[i],
				                                       scoreAdd[i], teslarsAdd[i]);
				backDict[skinsControllers[i]]=skinsControllers[i].ScreenPosition;


			}
			// The icon indices match each skin's Init upgrade list expressed as SkinUpgradeIcons
			// values; blueSkin's three upgrades become 1, 3 and 5. Skin 0 gets no CreateIcons call
			// here.
			skinsControllers[1].CreateIcons(new int[]{1, 3, 5});
			skinsControllers[2].CreateIcons(new int[]{1, 3, 5, 7, 9});
			skinsControllers[3].CreateIcons(new int[]{1, 3, 5, 7, 9});
			skinsControllers[4].CreateIcons(new int[]{1, 3, 5, 7, 9});

			// The info glass is centred horizontally, below the skin row, with a gap of 15% of the
			// top bar's height.
			glass=GUIPlaneController.Create(new Rect(
				Screen.width*0.5f, 
				skinsControllers[0].ScreenPosition.y+h*0.5f+top.Height*0.15f+glassTex.height*TextureSelector.ScaleTextureSize.y*0.5f, 
				glassTex.width*TextureSelector.ScaleTextureSize.x,
				glassTex.height* TextureSelector.ScaleTextureSize.y), glassTex);
			glass.Transform3D.parent=transform;
			glass.Z=UICamera.distanseUI+buttonDistanse;

			glassPrice=GUIPlaneController.Create(new Rect(
				glass.ScreenPosition.x+glass.Width*0.3f,
				glass.ScreenPosition.y+glass.Height*0.4f,
				glassPriceTex.width*TextureSelector.ScaleTextureSize.x,
				glassPriceTex.height*TextureSelector.ScaleTextureSize.y), glassPriceTex);
			glassPrice.Transform3D.parent=transform;
			glassPrice.Z=glass.Z;

			// The text rect is shifted left of the price panel and left-anchored, so the price
			// reads from the panel's left side.
			teslarPriceText=Text3D.CreateText(new Rect(glassPrice.GetCurrentRect.x-glassPrice.GetCurrentRect.width*0.425f, glassPrice.GetCurrentRect.y, glassPrice.GetCurrentRect.width, glassPrice.GetCurrentRect.height), string.Empty,
			                                  CurrentDeviceTeslarFontSize);
			teslarPriceText.Transform3D.parent=glassPrice.Transform3D;
			teslarPriceText.Alignment=UnityEngine.TextAlignment.Left;
			teslarPriceText.Anchor=TextAnchor.MiddleLeft;
			teslarPriceText.Z=glassPrice.Z-1;

			nameText=Text3D.CreateText(new Rect(glass.ScreenPosition.x, glass.ScreenPosition.y-glass.Height*0.25f, glass.GetCurrentRect.width*0.9f, glass.Height*0.6f),
			                            string.Empty, LocalFont, FontStyle.Italic,
			                           TextureSelector.IsWideScreen?headerFontSizeWideScreen:headerFontSize);
			nameText.Transform3D.parent=glass.Transform3D;


			descriptionText=Text3D.CreateText(new Rect(glass.GetCurrentRect.x-glass.GetCurrentRect.width*0.45f, 
				                                           glass.GetCurrentRect.y-glass.GetCurrentRect.height*0.15f, 
				                                           glass.GetCurrentRect.width*0.9f, 
				                                           glass.GetCurrentRect.height*0.55f),
			                                  string.Empty, LocalFont, FontStyle.Italic,
			                                  CurrentDeviceScreenFontSize);
			descriptionText.Transform3D.parent=glass.Transform3D;
			descriptionText.Alignment=UnityEngine.TextAlignment.Left;
			descriptionText.Anchor=TextAnchor.UpperLeft;

			researchButton=UIButtonPressAble.Create(
				new Rect(Screen.width*0.5f, 
					glass.ScreenPosition.y+glass.Height*0.36f,
					researchTex[0].width*TextureSelector.ScaleTextureSize.x, 
					researchTex[0].height*TextureSelector.ScaleTextureSize.y
				), researchTex[0], new System.Action<int>(ResearchSet), researchTex[1]);
			researchButton.Transform3D.parent=transform;
			researchButton.Z=UICamera.distanseUI+buttonDistanse;

			researchText=Text3D.CreateText(researchButton.GetCurrentRect, string.Empty, TextureSelector.ButtonFontSize);
			researchText.Transform3D.parent=researchButton.Transform3D;

			// Created only once and only disabled in DestroyElements, so OnSwipe and OnRelease are
			// never subscribed twice across rebuilds. The hit area spans the full width over the
			// first skin's button row.
			if(swipe==null) {
				swipe=new SwipeDetector(new Rect(0, skinsControllers[0].skinButtons.ScreenPosition.y-skinsControllers[0].skinButtons.Height*0.5f, Screen.width, skinsControllers[0].skinButtons.Height));
				swipe.OnSwipe+=OnSwipping;
				swipe.OnRelease+=OnRelease;
				swipe.SwipeLenght=5;
			}
			swipe.Enable=true;

			Select(1);

			UpdateInfo();
			// Shows the icon state of the skin that is currently active.
			skinsControllers[(int)currentSkin].IconsUpdate(true);

			if(Prefs.GetInt("tutorialSkin")==0) {
				showTutorialSkin=true;
			}
			create=true;
			// Enabling the component lets Update run the carousel easing and the tutorial check.
			enabled=true;
		}
	}

	/// <summary>
	/// Store success callback for skin idx, which must be 0 to 4. It restores input, removes the
	/// overlay, marks that controller bought and refreshes the panel, so the button changes from
	/// buy to set.
	/// </summary>
	public void InAppCompleted(int idx) {
		ButtonsAble(true);
		Debug.Log("Idx = "+idx+" Teslashot app count = "+TeslaShopTW.InAppCount+" skinconlength = "+skinsControllers.Length);
		skinsControllers[idx].Buy();
		UpdateInfo();
	}

	public void InAppCanceled(int idx) {
		ButtonsAble(true);
	}

	/// <summary>
	/// Also manages the connecting overlay, unlike ButtonsOnlyAble: disabling input shows it and
	/// enabling input removes it.
	/// </summary>
	private void ButtonsAble(bool able) {
		ButtonsOnlyAble(able);
		if(able) {
			RemoveConnect();
		}
		else {
			CreateConnect();
		}
	}

	public void ButtonsOnlyAble(bool able) {
		backButton.Enabled=able;
		for(int i=0; i<skinsControllers.Length; i++) {
			skinsControllers[i].Enabled=able;
		}
		swipe.Enable=able;
		researchButton.Enabled=able;
	}

	/// <summary>
	/// The idx argument only fits the button callback signature; the action uses selected. For a
	/// bought skin it undoes the old skin's upgrades and hides its icons, then stores and applies
	/// the new skin. Otherwise it locks input and opens the purchase popup with the skin's teslar
	/// price.
	/// </summary>
	private void ResearchSet(int idx) {
		if(skinsControllers[selected].Bought) {
			skinUpgrades[(int)currentSkin].RedoUpgrades();
			skinsControllers[(int)currentSkin].IconsUpdate(false);
			
			currentSkin=(SkinNames)selected;
			Prefs.SetInt("currentSkin", (int)currentSkin);
			skinsControllers[(int)currentSkin].IconsUpdate(true);
			DoUpgradesForCurrentSkin();
			// The selected skin is now current, so the button shows the disabled texture, as
			// UpdateInfo does for the current skin.
			researchButton.Enabled=false;
			researchButton.Tex2d=researchTex[2];
		}
		else {
			ButtonsOnlyAble(false);
			SkinBuyAble skinBuyAble=new SkinBuyAble(teslarPrices[selected], buySkin, skinsControllers[selected]);
			// The popup receives a callback that restores input and refreshes the panel, plus
			// DestroyElements and Create; when each one runs is up to the popup.
			PopoutTeslarScoreTW.instanse.Create(new System.Action(()=>{ButtonsOnlyAble(true); UpdateInfo();}), 
			                                    new System.Action(DestroyElements), skinBuyAble, true, Create);
		}
	}

	/// <summary>
	/// Builds the overlay only when it does not already exist. The black layer fades to 0.8 alpha,
	/// and the panel shrinks from 1.5 times its size while fading in. The second callback of the
	/// panel's alpha animation reveals the icon and ring and starts the rotation.
	/// </summary>
	private void CreateConnect() {
		if(!createConnect) {
			rotateConnecting=false;
			black=GUIPlaneController.Create(new Rect(Screen.width*0.5f, Screen.height*0.5f, Screen.width, Screen.height), CommonResources.instance.BlackGUI, true);
			black.Transform3D.parent=transform;
			black.Z=UICamera.distanseUI-60;
			black.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			
			UIAnimation.AlphaFromTo(black, 0, .8f, connectAniTime);

			connectBack=GUIPlaneController.Create(new Rect(Screen.width*0.5f, Screen.height*0.5f, conBack.width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent, conBack.height*TextureSelector.ScaleTextureSize.y), conBack, true);
			connectBack.Transform3D.parent=transform;
			connectBack.Z=black.Z-1;
			connectBack.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
			// Captures the panel's final size before the width and height animations start from
			// 1.5 times it.
			Rect tmpRect=connectBack.GetCurrentRect;
			
			connectI=GUIPlaneController.Create(new Rect(connectBack.GetCurrentRect.x-connectBack.GetCurrentRect.width*0.3f,
				                                            connectBack.GetCurrentRect.y-connectBack.Height*0.02f, 
				                                            conI.width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent,
				                                            conI.height*TextureSelector.ScaleTextureSize.y),
			                                                   conI, true);
			connectI.Transform3D.parent=transform;
			connectI.Z=connectBack.Z-1;


			connectRound=GUIPlaneController.Create(new Rect(connectI.GetCurrentRect.x, connectI.GetCurrentRect.y, conRound.width*TextureSelector.ScaleTextureSize.x*TextureSelector.WidthPercent, conRound.height*TextureSelector.ScaleTextureSize.y), conRound, true);
			connectRound.Transform3D.parent=transform;
			connectRound.Z=connectI.Z-1;
			connectRound.Mat=UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

			connectText=Text3D.CreateText(new Rect(connectBack.GetCurrentRect.x-connectBack.GetCurrentRect.width*0.1f, 
				                                       connectBack.GetCurrentRect.y, connectBack.GetCurrentRect.width*0.5f, connectBack.GetCurrentRect.height), connectStore, TextureSelector.DefaultSize);
			connectText.Transform3D.parent=connectBack.Transform3D;
			connectText.Z=connectBack.Z-1;
			connectText.Alignment=UnityEngine.TextAlignment.Left;
			connectText.Anchor=TextAnchor.MiddleLeft;

			UIAnimation.WidthFromTo(connectBack, tmpRect.width*1.5f, tmpRect.width, 
			                        connectAniTime);
			UIAnimation.HeightFromTo(connectBack, tmpRect.height*1.5f, tmpRect.height, 
			                         connectAniTime);

			UIAnimation.AlphaFromTo(connectText, 0, 1, connectAniTime);

			UIAnimation.AlphaFromTo(connectBack, 0, 1, connectAniTime, 
			                        ()=>{},
			                        ()=>{ 
				connectRound.Visible=connectI.Visible=true;
				UIAnimation.HeightFromTo(connectI, 0, connectI.GetCurrentRect.height, connectAniTime);
				UIAnimation.AlphaFromTo(connectRound, 0, 1, connectAniTime);
				rotateConnecting=true;
			});
			// Hides the icon and ring right after creation, so only the animation callback above
			// reveals them.
			connectRound.Visible=connectI.Visible=false;
			createConnect=true;
		}
	}

	/// <summary>
	/// Removes every overlay object and clears both flags so CreateConnect can build it again;
	/// without an overlay it does nothing.
	/// </summary>
	private void RemoveConnect() {
		if(createConnect) {
				black.Remove();
				connectBack.Remove();
				connectI.Remove();
				connectRound.Remove();
				connectText.Remove();
			rotateConnecting=false;
			createConnect=false;
		}
	}

	/// <summary>
	/// The Prefs key is the skin name, and any nonzero value means bought. A missing key, such as
	/// "purpleSkin" on a first run, gives false and stores 0.
	/// </summary>
	private void CheckBought() {
		bought=new bool[SkinsCount];
		for(int i=0; i<SkinsCount; i++) {
			string skinName=((SkinNames)i).ToString();
			if(Prefs.CheckKey(skinName)) {
				int val=Prefs.GetInt(skinName);
				if(val==0) {
					bought[i]=false;
				}
				else {
					bought[i]=true;
				}
			}
			else {
				bought[i]=false;
				Prefs.SetInt(skinName, 0);
			}
		}
	}

	
	/// <summary>
	/// Reapplies the active skin's upgrades. It needs Awake to have set instance and Init to have
	/// built skinUpgrades.
	/// </summary>
	public static void DoUpgradesForCurrentSkin() {
		instance.skinUpgrades[(int)currentSkin].DoUpgrades();
	}

	/// <summary>
	/// Moves every controller by the horizontal drag delta. At the first or last skin, dragging
	/// past the end is damped by half, so a delta of 10 moves 5.
	/// </summary>
	private void OnSwipping(Vector2 pointPosition) {
		if(selected==0) {
			if(pointPosition.x>0) {
				pointPosition*=0.5f;
			}
		}
		else if(selected==skinsControllers.Length-1) {
			if(pointPosition.x<0) {
				pointPosition*=0.5f;
			}
		}
		for(int i=0; i<skinsControllers.Length; i++) {
			skinsControllers[i].ScreenPosition+=new Vector2(pointPosition.x, 0);
		}
		currentSwipe+=new Vector2(pointPosition.x, 0);

		// Once the gesture's total drag passes the threshold it is no longer a tap: touched is
		// cleared and the skin buttons stop taking presses until release.
		if(Mathf.Abs(currentSwipe.x)>Screen.width*koefMove) {
			touched=false;
			foreach(SkinController skin in skinsControllers) {
				skin.Enabled=false;
			}
		}

		// Finds the controller nearest screen centre so the highlight follows the drag live.
		int tmpSelected=-1;
		float minDistance=100000;
		for(int i=0; i<skinsControllers.Length; i++) {
			float tmpD=Mathf.Abs(skinsControllers[i].ScreenPosition.x-Screen.width*0.5f);
			if(tmpD<minDistance) {
				minDistance=tmpD;
				tmpSelected=i;
			}
		}

		if(!touched) {
			HighlightGradeByIndex(tmpSelected);
		}
	}

	/// <summary>
	/// Snaps to the skin nearest the centre. A slow release, with |last.x| below SwipeLenght,
	/// selects it directly. A fling shifts the choice by last.x/100, capped at 2, and clamps it to
	/// the ends: nearest 2 with last.x 150 gives (int)(0.5), which is 0, and last.x -350 gives
	/// 2+2=4.
	/// </summary>
	private void OnRelease(Vector2 last) {
		currentSwipe=Vector2.zero;
		if(!touched) {
			int selectedIdx=-1;
			float minDistance=100000;
			for(int i=0; i<skinsControllers.Length; i++) {
				float tmpD=Mathf.Abs(skinsControllers[i].ScreenPosition.x-Screen.width*0.5f);
				if(tmpD<minDistance) {
					minDistance=tmpD;
					selectedIdx=i;
				}
			}

			if(selectedIdx>=0) {
				if(Mathf.Abs(last.x)<swipe.SwipeLenght) {
					Select(selectedIdx);
				}
				else {
					int newSelected=(int)(selectedIdx-(Mathf.Abs(last.x/100)>=2?2*Mathf.Sign(last.x):last.x/100));
					newSelected=newSelected<0?0:newSelected>=skinsControllers.Length?skinsControllers.Length-1:newSelected;
					Select(newSelected);
				}
			}
			// Buttons disabled by a long drag are enabled again here.
			foreach(SkinController skin in skinsControllers) {
				skin.Enabled=true;
			}
		}
		touched=false;
	}

	/// <summary>
	/// Shows the skin tip once when no tip is open. While no drag is in progress, it eases each
	/// controller toward rest position plus toSwipe; the ease factor grows with frame time and Lerp
	/// clamps it at 1. The connecting ring turns 1 degree per frame.
	/// </summary>
	private void Update()
	{
		if(create) {
			if(showTutorialSkin && !TipMenu.instance.IsOpen) {
				TipMenu.instance.Create(TextureSelector.IsWideScreen?
				                        3:2, tutrorialSkin);
				TipMenu.instance.onClose=()=>{showTutorialSkin=false; Prefs.SetInt("tutorialSkin", 1);};
			}
			if(!swipe.IsSwiping && swipe.Enable) {
				for(int i=0; i<skinsControllers.Length; i++) {
					skinsControllers[i].ScreenPosition=Vector2.Lerp(skinsControllers[i].ScreenPosition, backDict[skinsControllers[i]]+toSwipe,
					                                                SwipeDetector.SpeedSwiping*Time.deltaTime);
				}
			}
		}
		if(createConnect && rotateConnecting) {
			connectRound.Transform3D.Rotate(0,0,1);
		}
	}

	/// <summary>
	/// Makes idx's rest x land at screen centre. Rest x 818 on a 1024 px wide screen gives toSwipe
	/// -306, and Update eases every controller by that amount.
	/// </summary>
	public void Select(int idx) {
		toSwipe=new Vector2(Screen.width*0.5f-backDict[skinsControllers[idx]].x, 0);
		HighlightGradeByIndex(idx);
	}

	/// <summary>
	/// Does nothing for the already selected index, so the panel refresh and click sound happen
	/// only when the selection changes.
	/// </summary>
	private void HighlightGradeByIndex(int idx)
	{
		if(idx!=selected) {
			skinsControllers[selected].DeHighlight();
			selected=idx;
			skinsControllers[selected].Highlight();
			UpdateInfo();
			SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
		}
	}

	/// <summary>
	/// The price line is priceString, ": ", the teslar price and teslarsString, or boughtString
	/// when the skin is owned; the price panel is hidden for owned skins. The button is disabled on
	/// the current skin, "set" for an owned skin and "buy" otherwise.
	/// </summary>
	private void UpdateInfo() {
		nameText.Text=skinsControllers[selected].Name;
		descriptionText.SetTextToRect(skinsControllers[selected].Description, descriptionText.ScreenRect);
		teslarPriceText.Text=skinsControllers[selected].Bought?boughtString:priceString+": "+teslarPrices[selected]+" "+teslarsString;
		teslarPriceText.Visible=glassPrice.Visible=!skinsControllers[selected].Bought;
		if(selected==(int)currentSkin) {
			researchButton.Enabled=false;
			researchButton.Tex2d=researchTex[2];
			researchText.Text=setCurrent;

		}
		else {
			researchButton.Enabled=true;
			researchButton.Tex2d=researchTex[0];
			researchText.Text=skinsControllers[selected].Bought?setString:buyString;
		}
	}

	/// <summary>
	/// Removes what Create built and unloads textures, leaving create false so Create can rebuild.
	/// The swipe detector is only disabled and kept for reuse.
	/// </summary>
	public override void DestroyElements() {
		if(create) {
			background.Remove();
			top.Remove();
			backButton.Remove();
			glass.Remove();
			glassPrice.Remove();
			researchButton.Remove();
			for(int i=0; i<SkinsCount; i++) {
				skinsControllers[i].Remove();
			}
			skinsControllers=null;
			backDict.Clear();
			backDict=null;
			swipe.Enable=false;
			UnLoadResources();
			create=false;
			enabled=false;
		}
	}

	/// <summary>
	/// Runs under a black screen transition: the menu is torn down and the transition menu opened
	/// from inside the switch callback.
	/// </summary>
	private void Back(int idx) {
		BlackScreen.SwitchScreens(0.5f, ()=>{
			DestroyElements();
			TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
		}, 0.5f);
	}

	/// <summary>
	/// Loads every texture from the folder TextureSelector picks, once until UnLoadResources.
	/// skinsTex index i loads "t" plus i+1. upgradeIconsTex holds pairs per upgrade, with the "1"
	/// texture at even indices and the "2" texture at odd ones.
	/// </summary>
	public void LoadResources()
	{
		if(!isResourceLoaded) {
			backgroundTex=Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
			buttonTex=new UnityEngine.Texture2D[2];
			buttonTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_blueBig") as Texture2D;
			buttonTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Buttons/button_orangeBig2") as Texture2D;
			topTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/Fones/fonTop") as Texture2D;

			skinsTex=new UnityEngine.Texture2D[5];
			for(int i=0; i<5; i++) {
				skinsTex[i]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/t"+(i+1).ToString()) as Texture2D;
			}

			researchTex=new Texture2D[3];
			researchTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTransitionMenu/teslaUpgradeBut") as Texture2D;
			researchTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTransitionMenu/teslaUpgradeButPressed") as Texture2D;
			researchTex[2]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/teslaUpgradeButDisable") as Texture2D;

			backSkinsTex=new Texture2D[2];
			backSkinsTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/pl_pod_teslu1") as Texture2D;
			backSkinsTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/pl_pod_teslu2") as Texture2D;

			conI=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTeslaShop/con_i") as Texture2D;
			conBack=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTeslaShop/con_tab") as Texture2D;
			conRound=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewTeslaShop/con_krug") as Texture2D;

			lockTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/zamok") as Texture2D;
			glassTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/pl_tesla") as Texture2D;
			glassPriceTex=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/glass_info_panel_right") as Texture2D;

			upgradeBackTex=new Texture2D[2];
			upgradeBackTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/upgradeBack3") as Texture2D;
			upgradeBackTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/SkinMenu/upgradeBack5") as Texture2D;

			upgradeIconsTex=new Texture2D[10];
			upgradeIconsTex[0]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeLightning1") as Texture2D;
			upgradeIconsTex[1]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeLightning2") as Texture2D;
			upgradeIconsTex[2]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaMaxLife1") as Texture2D;
			upgradeIconsTex[3]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaMaxLife2") as Texture2D;
			upgradeIconsTex[4]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaMaxEnergy1") as Texture2D;
			upgradeIconsTex[5]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaMaxEnergy2") as Texture2D;
			upgradeIconsTex[6]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaLifeRegen1") as Texture2D;
			upgradeIconsTex[7]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaLifeRegen2") as Texture2D;
			upgradeIconsTex[8]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaEnergyRegen1") as Texture2D;
			upgradeIconsTex[9]=Resources.Load("NewMenuFinal/"+TextureSelector.TextureFolder+"/NewUpgradeMenu/UpgradesIcons/upgradeTeslaEnergyRegen2") as Texture2D;

			isResourceLoaded=true;
		}
	}

	/// <summary>
	/// Unloads the textures that LoadResources loaded into these fields and nulls them, then clears
	/// the flag so the next Create reloads.
	/// </summary>
	public void UnLoadResources()
	{
		if(isResourceLoaded) {
			Resources.UnloadAsset(backgroundTex);
			Resources.UnloadAsset(buttonTex[0]);
			Resources.UnloadAsset(buttonTex[1]);
			for(int i=0; i<researchTex.Length; i++) {
				Resources.UnloadAsset(researchTex[i]);
			}
			Resources.UnloadAsset(backSkinsTex[0]);
			Resources.UnloadAsset(backSkinsTex[1]);
			Resources.UnloadAsset(lockTex);
			Resources.UnloadAsset(glassTex);
			Resources.UnloadAsset(glassPriceTex);
			for(int i=0; i<skinsTex.Length; i++) {
				Resources.UnloadAsset(skinsTex[i]);
			}
			Resources.UnloadAsset(conI);
			Resources.UnloadAsset(conBack);
			Resources.UnloadAsset(conRound);
			Resources.UnloadAsset(topTex);
			backgroundTex=glassPriceTex=conI=conBack=conRound=glassTex=lockTex=topTex=null;
			buttonTex=skinsTex=researchTex=backSkinsTex=null;
			isResourceLoaded=false;
		}
	}

	public bool IsLocalized{get{return isLocalized;}}

	public Localization.Languages CurrentLanguage{get{return curLanguage;}}

	/// <summary>
	/// Reloads strings when never localized or when the language has changed since the last load.
	/// Skin names and descriptions use each SkinNames member name, plus "Desc" for the description.
	/// Elements already on screen keep their text until Create builds them again.
	/// </summary>
	public void DoLocalize() {
		if(!isLocalized || curLanguage!=Localization.GetLanguage) {
			topName=Localization.GetString("SkinMenu", "topName");
			setString=Localization.GetString("SkinMenu", "setString");
			setCurrent=Localization.GetString("SkinMenu", "setCurrent");
			buyString=Localization.GetCommonString("buy");
			back=Localization.GetCommonString("back");
			teslarsString=Localization.GetCommonString("teslars");
			buySkin=Localization.GetString("SkinMenu", "buySkin");
			priceString=Localization.GetString("SkinMenu", "price");
			boughtString=Localization.GetString("SkinMenu", "bought");
			nameStrings=new string[SkinsCount];
			descStrings=new string[SkinsCount];
			for(int i=0; i<SkinsCount; i++) {
				nameStrings[i]=Localization.GetString("SkinMenu", ((SkinNames)i).ToString());
				descStrings[i]=Localization.GetString("SkinMenu", ((SkinNames)i).ToString()+"Desc");
			}
			tutrorialSkin=Localization.GetString("SkinMenu", "tutorialSkin");
			connectStore=Localization.GetString("TeslaShop", "connectStore");
			curLanguage=Localization.GetLanguage;
			isLocalized=true;
		}
	}
	#endregion functions
}
