/// <summary>
/// Buys every planned upgrade level in one purchase for a set of TurretUpgradePlaneController rows,
/// priced in score or in teslars rounded by BuyAble.GetTeslarRound. After the affordability check,
/// BuyThis asks each row's TurretUpgrade to buy from its bought level to its planned level with the
/// chosen currency. It then sums the upgrade levels of the menu's current slot to pick one of three
/// cannon views. Finally it resets each row through BoughtEvent, plays a sound and has the menu
/// recalculate its total.
/// </summary>
public class TurretUpgradesBuy : IBuyAble
{
	protected float price;

	protected float teslars;

	private string description;

	private TurretUpgradePlaneController[] controllers;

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
			return "$" + GUIMain.GetFormatValue(ScorePrice) + " ?";
		}
	}

	public string TeslarsText
	{
		get
		{
			return GUIMain.GetFormatValue(BuyAble.GetTeslarRound(TeslarsPrice)) + " " + TurretUpgradeMenuTW.instance.teslarString + " ?";
		}
	}

	public TurretUpgradesBuy(float scorePrice, float teslarPrice, TurretUpgradePlaneController[] controllers)
	{
		price = scorePrice;
		teslars = teslarPrice;
		this.controllers = controllers;
	}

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
			// The teslar check uses the same rounded price that TeslarsText shows, so the
			// displayed amount is what the player must hold.
			if (Prefs.GetFloat("playerTeslars") >= BuyAble.GetTeslarRound(teslars))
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
		if (IsBuyAble(moneta) == BuyAble.BuyResult.AllowToBuy)
		{
			for (int i = 0; i < controllers.Length; i++)
			{
				controllers[i].turretUpgrade.BuyFromLevelToLevel(controllers[i].turretUpgrade.level, controllers[i].TempLevel, moneta);
			}
			// Example: with turretViewChangeLevel 10, a total of 9 selects view One, 15 selects
			// view Two, and 20 or more selects view Three.
			int totalLevel = 0;
			for (int j = 0; j < TurretUpgradeMenuTW.instance.currentSlot.turretGrades.Length; j++)
			{
				totalLevel += TurretUpgradeMenuTW.instance.currentSlot.turretGrades[j].level;
			}
			if (totalLevel < TurretsLogic.turretViewChangeLevel)
			{
				TurretUpgradeMenuTW.instance.currentSlot.cannonScript.SetView(TurretParent.ViewType.One);
			}
			else if (totalLevel < TurretsLogic.turretViewChangeLevel * 2)
			{
				TurretUpgradeMenuTW.instance.currentSlot.cannonScript.SetView(TurretParent.ViewType.Two);
			}
			else
			{
				TurretUpgradeMenuTW.instance.currentSlot.cannonScript.SetView(TurretParent.ViewType.Three);
			}
			// Rows are reset only after every upgrade has been bought and the view has been
			// chosen.
			for (int k = 0; k < controllers.Length; k++)
			{
				controllers[k].BoughtEvent();
			}
			SoundTW.CreateSound(TurretUpgradeMenuTW.instance.audioClips[1], false, TurretUpgradeMenuTW.instance.audioClips[1].length);
			TurretUpgradeMenuTW.instance.RecalcSumm();
		}
	}
}
