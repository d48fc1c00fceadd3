/*
 * Sells repairs of the tesla's life through IBuyAble, priced per missing life point in score or
 * teslars. IsBuyAble logs the currency and compares the saved balance with a single point's price.
 * BuyThis charges for the full gap up to lifeMax, or converts the entire balance into partial life
 * when the balance falls short. Each purchase syncs Level's cached balances, refreshes the
 * transition menu, reports life task events and updates the repair button. The two text properties
 * describe the same offer before buying.
 */
using UnityEngine;

public class TeslaLife :IBuyAble {

	#region IBuyAble implementation

	protected float price;
	protected float teslars;

	public TeslaLife(float scorePrice, float teslarPrice)
	{
		price = scorePrice;
		teslars = teslarPrice;
	}

	public float TeslarsPrice {
		get {
			return teslars;
		}
	}
	
	public float ScorePrice {
		get {
			return price;
		}
	}

	private string desc;

	public string Description {
		get {
			return desc;
		}
		set {
			desc = value;
		}
	}
	
	public BuyAble.BuyResult IsBuyAble (BuyAble.Moneta moneta)
	{
		Debug.Log(" moneta = " + moneta);
		if(moneta == BuyAble.Moneta.Score) {
			// A price of -1 marks score as unavailable, so only teslars can buy.
			if(price == -1) {
				return BuyAble.BuyResult.NotEnoughMoney;
			}
			if(Prefs.GetFloat("playerScore") >= price)
				return BuyAble.BuyResult.AllowToBuy;
		
			return BuyAble.BuyResult.NotEnoughMoney;
		}
		if(Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslars))
			return BuyAble.BuyResult.AllowToBuy;
		
		return BuyAble.BuyResult.NotEnoughMoney;
	}
	
	public void BuyThis (BuyAble.Moneta moneta)
	{
		// min is the number of missing life points; with lifeMax 100 and life 70, min is 30.
		var min = TeslaScript.instance.lifeMax - TeslaScript.instance.life;
		switch(moneta) {
		case BuyAble.Moneta.Score :	
			if(Level.instance.gameMode == Level.GameMode.Survival) {
				Debug.LogError("ERRRRRRRRRRRRRROOORRRRR Tesla life");
				return;
			}
			// Continuing that case with price 5: 150 score restores life to 100. With 90 score,
			// life instead gains 18 points to reach 88 and the score is emptied.
			if(Prefs.GetFloat("playerScore") >= price * min) {
				Prefs.SetFloat("playerScore" , Prefs.GetFloat("playerScore") - price * min);
				TeslaScript.instance.life = TeslaScript.instance.lifeMax;
			} else {
				var v = (Prefs.GetFloat("playerScore") / price);
				TeslaScript.instance.life += v;
				Prefs.SetFloat("playerScore" , 0);
			}
			// The score branch always saves life, whereas the teslar branch below saves it only
			// when the menu is OutGame.
			Prefs.SetFloat("teslaLife" , TeslaScript.instance.life);
			Level.instance.levelScore = Prefs.GetFloat("playerScore");
			TransitionMenuTW2.instanse.UpdateValues();
			StarMain.SendTaskEvent(StarMain.StarTasks.LifeDontFall , 0);
			StarMain.SendTaskEvent(StarMain.StarTasks.LifeMoreThan , 0);
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.repairButton , TeslaScript.instance.life < TeslaScript.instance.lifeMax? false: true);
			break;
		case BuyAble.Moneta.Teslar :
			// teslars * min is rounded by GetTeslarRound both when checking the balance and when
			// charging it.
			if(Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslars * min)) {
				Prefs.SetFloat("playerTeslars" , Prefs.GetFloat("playerTeslars") - BuyAble.GetTeslarRound(teslars * min));
				Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
				TeslaScript.instance.life = TeslaScript.instance.lifeMax;
			} else {
				var v = (Prefs.GetFloat("playerTeslars") / teslars);
				TeslaScript.instance.life += v;
				Prefs.SetFloat("playerTeslars" , 0);
				// Clears Level's cached teslar count to match the emptied Prefs value.
				Level.instance.levelTeslars = 0;
			}
			if(TransitionMenuTW2.instanse.state == TransitionMenuTW2.State.OutGame) {
				Prefs.SetFloat("teslaLife" , TeslaScript.instance.life);
			}
			TransitionMenuTW2.instanse.UpdateValues();
			StarMain.SendTaskEvent(StarMain.StarTasks.LifeDontFall , 0);
			StarMain.SendTaskEvent(StarMain.StarTasks.LifeMoreThan , 0);
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.repairButton , TeslaScript.instance.life < TeslaScript.instance.lifeMax? false: true);
			break;
		}
	}

	public string ScoreText {
		get {
			string str = string.Empty;
			var min = TeslaScript.instance.lifeMax - TeslaScript.instance.life;
			if(Level.instance.levelScore >= price * min) {
				str = TransitionMenuTW2.instanse.forString + " $"+ GUIMain.GetFormatValue(ScorePrice * min) +" ?";					
			} else {
				str = " "+GUIMain.GetFormatValue((float)(Level.instance.levelScore / price))+" "+ TransitionMenuTW2.instanse.lifeString +" "+ TransitionMenuTW2.instanse.forString +" $"+GUIMain.GetFormatValue(Level.instance.levelScore)+" ?";
			}
			return str;
		}
	}
	
	public string TeslarsText {
		get {
			string str = string.Empty;
			var min = TeslaScript.instance.lifeMax - TeslaScript.instance.life;
			// Compares against the rounded cost, the same figure BuyThis charges.
			if(Level.instance.levelTeslars >= BuyAble.GetTeslarRound(teslars * min)) {
				str = " " + BuyAble.GetTeslarRound(TeslarsPrice * min) +" "+ TransitionMenuTW2.instanse.teslarString + " ?";
			} else {
				str = GUIMain.GetFormatValue(Level.instance.levelTeslars) + " $" + TransitionMenuTW2.instanse.teslarString +" "+ GUIMain.GetFormatValue((float)(Level.instance.levelTeslars / TeslarsPrice)) +" "+ TransitionMenuTW2.instanse.lifeString + " ?";
			}
			return str;
		}
	}
	
	#endregion
}
