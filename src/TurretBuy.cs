/*
 * Checks and carries out the purchase of a turret for a cannon slot, paid with either score or
 * teslars, with both balances stored in Prefs. BuyThis re-runs IsBuyAble and then hands the slot
 * number and turret index to TurretsLogic. It then fires the optional Bought callback, subtracts
 * the price and copies the new balance into Level. Last, it asks the upgrade menu to recalculate
 * its total and sends an analytics event with the turret's name.
 */
using System;

public class TurretBuy : IBuyAble
{
	protected float price;

	protected float teslars;

	private string description;

	private CannonSlotScript slot;

	private int indexTurret;

	/// <summary>
	/// Starts as an empty delegate, so Bought() can be invoked even when the four-argument
	/// constructor was used and no callback was added.
	/// </summary>
	private System.Action Bought = delegate
	{
	};

	public float TeslarsPrice
	{
		get
		{
			return teslars;
		}
	}

	public float ScorePrice
	{
		get
		{
			return price;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public string ScoreText
	{
		get
		{
			return TurretUpgradeMenuTW.instance.costString + " $" + GUIMain.GetFormatValue(ScorePrice) + "?";
		}
	}

	public string TeslarsText
	{
		get
		{
			return GUIMain.GetFormatValue(TeslarsPrice) + " " + TurretUpgradeMenuTW.instance.teslarString + "?";
		}
	}

	public TurretBuy(float scorePrice, float teslarPrice, CannonSlotScript sl, int idx)
	{
		price = scorePrice;
		teslars = teslarPrice;
		slot = sl;
		indexTurret = idx;
	}

	public TurretBuy(float scorePrice, float teslarPrice, CannonSlotScript sl, int idx, System.Action bought)
	{
		Bought += bought;
		price = scorePrice;
		teslars = teslarPrice;
		slot = sl;
		indexTurret = idx;
	}

	/// <summary>
	/// Compares the stored balance for the chosen currency with this item's price, and an equal
	/// amount counts as enough: 500 score against a price of 500 gives AllowToBuy.
	/// </summary>
	public BuyAble.BuyResult IsBuyAble(BuyAble.Moneta moneta)
	{
		switch (moneta)
		{
		case BuyAble.Moneta.Score:
			if (Prefs.GetFloat("playerScore") >= price)
			{
				return BuyAble.BuyResult.AllowToBuy;
			}
			return BuyAble.BuyResult.NotEnoughMoney;
		case BuyAble.Moneta.Teslar:
			if (Prefs.GetFloat("playerTeslars") >= teslars)
			{
				return BuyAble.BuyResult.AllowToBuy;
			}
			return BuyAble.BuyResult.NotEnoughMoney;
		default:
			return BuyAble.BuyResult.AllowToBuy;
		}
	}

	public void BuyThis(BuyAble.Moneta moneta)
	{
		if (IsBuyAble(moneta) != 0)
		{
			return;
		}
		switch (moneta)
		{
		case BuyAble.Moneta.Score:
			TurretsLogic.instance.BuyTurret(slot.numOfSlot, indexTurret);
			Bought();
			// The balance is read back from Prefs after the turret is granted, so a price of 500
			// taken from 800 leaves 300, which Level.levelScore then mirrors.
			Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") - price);
			Level.instance.levelScore = Prefs.GetFloat("playerScore");
			break;
		case BuyAble.Moneta.Teslar:
			TurretsLogic.instance.BuyTurret(slot.numOfSlot, indexTurret);
			Bought();
			Prefs.SetFloat("playerTeslars", Prefs.GetFloat("playerTeslars") - teslars);
			Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
			break;
		}
		TurretUpgradeMenuTW.instance.RecalcSumm();
		FlurryTW2.SendEvent("TW2 turret buy name = " + TurretsLogic.instance.cannons[indexTurret].turretName);
	}
}
