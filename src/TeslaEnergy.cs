/*
 * Sells energy refills for the tesla through IBuyAble, priced per unit of missing energy in either
 * score or teslars. IsBuyAble only checks the saved balance against a one-unit price. BuyThis
 * charges for the whole gap between energy and maxEnergy, or spends the entire balance on a
 * partial refill when the balance cannot cover it. After a purchase it writes balances back
 * through Prefs and Level, refreshes the transition menu and sends energy task events. ScoreText
 * and TeslarsText build the offer text from the same gap.
 */
using UnityEngine;

public class TeslaEnergy : IBuyAble {
#region IBuyAble implementation
	protected float price;
	protected float teslars;
	
	public TeslaEnergy(float scorePrice, float teslarPrice)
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
		if(moneta == BuyAble.Moneta.Score) {
			// A score price of -1 makes the item unpurchasable for score.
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
		Debug.Log(" moneta = " + moneta);
		// min is the missing energy, so every price below is multiplied by it.
		var min = TeslaScript.instance.maxEnergy - TeslaScript.instance.energy;
		switch(moneta) {
		case BuyAble.Moneta.Score :			
			if(Level.instance.gameMode == Level.GameMode.Survival) {
				// In Survival mode a score purchase is refused here, before any balance or energy
				// changes.
				Debug.LogError("ERRRRRRRRRRRRRROOORRRRR TeslaEnergy");
				return;
			}
			if(Prefs.GetFloat("playerScore") >= price * min) {
				Prefs.SetFloat("playerScore" , Prefs.GetFloat("playerScore") - price * min);
				TeslaScript.instance.energy = TeslaScript.instance.maxEnergy;
			} else {
				// Partial refill: with price 10 and energy 40 of 100, a full refill costs 600.
				// With 250 score, energy rises by 25 to 65 and the score drops to 0.
				var v = (Prefs.GetFloat("playerScore") / price);
				TeslaScript.instance.energy += v;
				Prefs.SetFloat("playerScore" , 0);
			}
			Prefs.SetFloat("teslaEnergy" , TeslaScript.instance.energy);
			Level.instance.levelScore = Prefs.GetFloat("playerScore");
			TransitionMenuTW2.instanse.UpdateValues();
			StarMain.SendTaskEvent(StarMain.StarTasks.EnergyDontFall , 0);
			StarMain.SendTaskEvent(StarMain.StarTasks.EnergyMoreThan , 0);
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			// Passes true once energy has reached maxEnergy.
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.refuelButton , TeslaScript.instance.energy < TeslaScript.instance.maxEnergy? false: true);
			break;
		case BuyAble.Moneta.Teslar :
			// The full cost is rounded by GetTeslarRound, while the partial branch divides the raw
			// balance by the unrounded per-unit price.
			if(Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslars * min)) {
				Prefs.SetFloat("playerTeslars" , Prefs.GetFloat("playerTeslars") - BuyAble.GetTeslarRound(teslars * min));
				Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
				TeslaScript.instance.energy = TeslaScript.instance.maxEnergy;
			} else {
				var v = (Prefs.GetFloat("playerTeslars") / teslars);
				TeslaScript.instance.energy += v;
				Prefs.SetFloat("playerTeslars" , 0);
				Level.instance.levelTeslars = 0;
			}
			// Teslar refills save energy to Prefs only outside gameplay, while the score branch
			// saves it every time.
			if(TransitionMenuTW2.instanse.state == TransitionMenuTW2.State.OutGame) {
				Prefs.SetFloat("teslaEnergy" , TeslaScript.instance.energy);
			}
			TransitionMenuTW2.instanse.UpdateValues();
			StarMain.SendTaskEvent(StarMain.StarTasks.EnergyDontFall , 0);
			StarMain.SendTaskEvent(StarMain.StarTasks.EnergyMoreThan , 0);
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.refuelButton , TeslaScript.instance.energy < TeslaScript.instance.maxEnergy? false: true);
			break;
		}
	}
	
	public string ScoreText {
		get {
			string str = string.Empty;
			var min = TeslaScript.instance.maxEnergy - TeslaScript.instance.energy;
			if(Level.instance.levelScore >= price * min) {
				str = TransitionMenuTW2.instanse.forString + " $"+ GUIMain.GetFormatValue(ScorePrice * min) +" ?";					
			} else {
				// This reads Level.instance.levelScore rather than Prefs. The partial text shows
				// how much energy the whole balance buys, with that balance as the price.
				str = " "+GUIMain.GetFormatValue((float)(Level.instance.levelScore / price))+" "+ TransitionMenuTW2.instanse.energyString +" "+ TransitionMenuTW2.instanse.forString +" $"+GUIMain.GetFormatValue(Level.instance.levelScore)+" ?";
			}
			return str;
		}
	}
	
	public string TeslarsText {
		get {
			string str = string.Empty;
			var min = TeslaScript.instance.maxEnergy - TeslaScript.instance.energy;
			if(Level.instance.levelTeslars >= teslars * min) {
				str = BuyAble.GetTeslarRound(TeslarsPrice * min) +" "+TransitionMenuTW2.instanse.teslarString + " ?";
			} else {
				str = " "+GUIMain.GetFormatValue(Level.instance.levelTeslars) + " "+ TransitionMenuTW2.instanse.teslarString + " "+ GUIMain.GetFormatValue((float)(Level.instance.levelTeslars / TeslarsPrice)) +" "+TransitionMenuTW2.instanse.energyString + " ?";
			}
			return str;
		}
	}
	
	#endregion
}
