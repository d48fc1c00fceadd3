/*
 * Holds one purchasable bundle (id, score and teslars amounts, price) and runs its purchase flow.
 * Buy starts a platform-specific store call and sets proccess so repeated taps are ignored.
 * Complete grants the amounts and shows a thank-you window, and Cancel only clears the flag.
 */
using UnityEngine;

public class InAppItem {
	private string id = null;
	private string iconText;
	
	private int scoreAdd = 0;
	private int teslarsAdd = 0;
	
	/// <summary>
	/// Set from the start of a store purchase until Complete or Cancel runs; Buy does nothing while
	/// it is true.
	/// </summary>
	private bool proccess = false;
	
	private float price = 0.0f;
	
	public InAppItem(string inappId, int inappScore, int inappTeslar, float inappPrice){
		id = inappId;
		scoreAdd = inappScore;
		teslarsAdd = inappTeslar;		
		price = inappPrice;
	}
	
	public string ID {
		get {
			return id;
		}
	}
	
	public string IconText {
		get {
			return iconText;
		}
		set {
			iconText = value;
		}
	}
	
	public int ScoreAdd {
		get {
			return scoreAdd;
		}
	}
	
	public int TeslarsAdd {
		get {
			return teslarsAdd;
		}
	}
	
	public bool Proccess {
		get {
			return proccess;
		}
	}
	
	public float Price {
		get {
			return price;
		}
	}
	
	/// <summary>
	/// index is passed only to the iPhone call; on iPhone, Android and WP8 the bundle is granted
	/// later by Complete.
	/// </summary>
	public void Buy(int index){
		if(!proccess){
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				XcodeInterAction.BuyInApp(id, index);
				proccess = true;
				Debug.Log("Buy ="+iconText);
			}
			else if(Application.platform == RuntimePlatform.Android){
				AndroidTeslaShopTW.ConsumeSKU(id);
				proccess = true;
			}
			else if(Application.platform == RuntimePlatform.WP8Player){
				proccess = true;
			}
			else{
				Debug.Log("Buy ="+iconText);
				Complete();
			}
		}
	}
	
	public void Complete(){
		proccess = false;
		
		// The stored total is read, incremented and written back, then mirrored into Level: a
		// stored 100 with ScoreAdd 50 gives 150 in both.
		Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") + ScoreAdd);
		Level.instance.levelScore = Prefs.GetFloat("playerScore");
		if(ScoreAdd > 0){
			MoneyInfo.instance.AnimateScore();
		}
		
		AchievmentMain.SendEvent(AchievmentMain.AchievementID.Millionaire, ScoreAdd);
		
		Prefs.SetFloat("playerTeslars", Prefs.GetFloat("playerTeslars") + TeslarsAdd);
		Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");

		// Shop buttons stay disabled until WP8 re-enables them here or the thank-you window's
		// callback does.
		TeslaShopTW.instanse.DisableButtons();
		
		if(Application.platform == RuntimePlatform.WP8Player){
			TeslaShopTW.instanse.ActivateButtons();
		}
		else{
			YesNoWindow.instance.Create((i)=>{
											TeslaShopTW.instanse.ActivateButtons();
											},
										TeslaShopTW.instanse.thanku);
			
			YesNoWindow.instance.NoText = Localization.GetCommonString("ok");
		}
		
		if(TeslarsAdd > 0){
			MoneyInfo.instance.AnimateTeslars();
		}
		
		FlurryTW2.SendEvent("In app completer = "+id);
	}
	
	public void Cancel(){
		proccess = false;
	}
}
