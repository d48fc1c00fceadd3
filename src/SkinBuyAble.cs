/*
 * Sells a skin for teslars only. It reports a rounded teslar price, rejects any purchase made with
 * score, and checks and deducts the stored teslar balance. After the deduction it asks its
 * SkinController to mark the skin bought.
 */
using UnityEngine;

public class SkinBuyAble : IBuyAble
{
	
	private float teslarPrice;
	private string descritpion;
	
	private SkinController skinController;
	
	public SkinBuyAble(float tslrPrice, string desc, SkinController skin){
		
		teslarPrice	= tslrPrice;
		descritpion = desc;
		skinController = skin;
	}
	
	public float TeslarsPrice{
		get{
			return teslarPrice;
		}
	}
	
	public float ScorePrice{
		get{
			// Skins never accept score, so -1 marks the absence of a score price.
			return -1;
		}
	}
	
	public string ScoreText{
		get{
			return string.Empty;
		}
	}
	
	public string TeslarsText{
		get{
			return BuyAble.GetTeslarRound(teslarPrice).ToString() + " " + Localization.GetCommonString("teslars");
		}
	}
	
	public string Description{
		get{
			return descritpion;
		}
	}
	
	public BuyAble.BuyResult IsBuyAble(BuyAble.Moneta moneta)
	{
		if(moneta == BuyAble.Moneta.Score){
			return BuyAble.BuyResult.NotEnoughMoney;
		}
		
		// The check uses the rounded price, which is the same value BuyThis deducts.
		if(Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslarPrice)){
			return BuyAble.BuyResult.AllowToBuy;
		}
		else{
			return BuyAble.BuyResult.NotEnoughMoney;
		}

	}

	public void BuyThis(BuyAble.Moneta moneta)
	{
		if(moneta == BuyAble.Moneta.Score)
		{
			return;
		}
		
		float curr = Prefs.GetFloat("playerTeslars");
		float buy = curr - BuyAble.GetTeslarRound(teslarPrice);
		
		Prefs.SetFloat("playerTeslars", buy);
		Level.instance.levelTeslars = buy;
		
		skinController.Buy();
	}

	
	
}
