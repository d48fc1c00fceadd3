/*
 * Sells repairs for the turret in one cannon slot through IBuyAble, priced per missing life point
 * in score or teslars. The constructor keeps the slot, and every purchase and text request reads
 * it, so the cost follows the current gap between the slot cannon's life and lifeMax. BuyThis
 * either fills that gap or spends the whole balance on a partial repair. It then saves life under
 * a per-slot key and refreshes the transition menu and the slot's repair button.
 */
using UnityEngine;

public class TurretLife :IBuyAble {
	protected float price;
	protected float teslars;
	private CannonSlotScript slot;
	

	public TurretLife(float scorePrice, float teslarPrice, CannonSlotScript sl)
	{
		price = scorePrice;
		teslars = teslarPrice;
		slot = sl;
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
			// A price of -1 disables buying with score; teslars are still checked.
			if(price == -1) {
				return BuyAble.BuyResult.NotEnoughMoney;
			}
			// This checks only one life point's price, not the full repair; BuyThis covers a
			// shortfall by falling back to a partial repair.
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
		var min = slot.cannonScript.lifeMax - slot.cannonScript.life;
		switch(moneta) {
		case BuyAble.Moneta.Score :
			// Survival mode refuses score repairs before anything changes.
			if(Level.instance.gameMode == Level.GameMode.Survival) {
				Debug.LogError("ERRRRRRRRRRRRRROOORRRRR Turret life");
				return;
			}
			if(Prefs.GetFloat("playerScore") >= price * min) {
				Prefs.SetFloat("playerScore" , Prefs.GetFloat("playerScore") - price * min);
				slot.cannonScript.life = slot.cannonScript.lifeMax;
			} else {
				// Partial repair: with price 4, 60 missing points cost 240. With 100 score, life
				// rises by 25 and the score becomes 0.
				var v = (Prefs.GetFloat("playerScore") / price);
				slot.cannonScript.life += v;
				Prefs.SetFloat("playerScore" , 0);
			}
			// For slot 2 the key is "cannonSlot2LevelLife".
			Prefs.SetFloat("cannonSlot"+(int)slot.numOfSlot+"LevelLife" , slot.cannonScript.life);
			Level.instance.levelScore = Prefs.GetFloat("playerScore");
			TransitionMenuTW2.instanse.UpdateValues();
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			// Slot numbers start at 1, so slot n uses turretRepairButton[n - 1]. True is passed
			// once life reaches lifeMax.
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.turretRepairButton[(int)slot.numOfSlot-1] , slot.cannonScript.life < slot.cannonScript.lifeMax? false: true);
			break;
		case BuyAble.Moneta.Teslar :
			if(Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslars * min)) {
				Prefs.SetFloat("playerTeslars" , Prefs.GetFloat("playerTeslars") - BuyAble.GetTeslarRound(teslars * min));
				Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
				slot.cannonScript.life = slot.cannonScript.lifeMax;
			} else {
				var v = (Prefs.GetFloat("playerTeslars") / teslars);
				slot.cannonScript.life += v;
				Prefs.SetFloat("playerTeslars" , 0);
				Level.instance.levelTeslars = 0;
			}
			// Teslar repairs save life to Prefs only when the menu is OutGame.
			if(TransitionMenuTW2.instanse.state == TransitionMenuTW2.State.OutGame) {
				Prefs.SetFloat("cannonSlot"+(int)slot.numOfSlot+"LevelLife" , slot.cannonScript.life);
			}
			TransitionMenuTW2.instanse.UpdateValues();
			TransitionMenuTW2.instanse.CheckRestoreButtons();
			TransitionMenuTW2.instanse.ButtonCheck(TransitionMenuTW2.instanse.turretRepairButton[(int)slot.numOfSlot-1] , slot.cannonScript.life < slot.cannonScript.lifeMax? false: true);
			break;
		}
	}
	
	public string ScoreText {
		get {
			string str = string.Empty;
			var min = slot.cannonScript.lifeMax - slot.cannonScript.life;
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
			var min = slot.cannonScript.lifeMax - slot.cannonScript.life;
			if(Level.instance.levelTeslars >= teslars * min) {
				str = BuyAble.GetTeslarRound(TeslarsPrice * min) +" "+TransitionMenuTW2.instanse.teslarString + " ?";
			} else {
				str = GUIMain.GetFormatValue(Level.instance.levelTeslars) + " "+ TransitionMenuTW2.instanse.teslarString +" "+ GUIMain.GetFormatValue((float)(Level.instance.levelTeslars / TeslarsPrice)) +" "+ TransitionMenuTW2.instanse.lifeString + " ?";
			}
			return str;
		}
	}
}
