/*
 * Sells a cooldown reset for one special, priced in score or teslars from that special's own
 * fields. IsBuyAble compares the balance stored in Prefs with the price. BuyThis repeats that
 * check before it clears the cooldown, refreshes the cooldown display and deducts the balance.
 */
using UnityEngine;

public class SpecialCooldownReset : IBuyAble    {

    string description;

    Special special;

    public SpecialCooldownReset(Special sp)
    {
        special = sp;
    }

    public float TeslarsPrice
    {
        get
        {
            return special.teslarNullCooldown;
        }
    }

    public float ScorePrice
    {
        get
        {
            return special.scoreNullCooldown;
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

    public BuyAble.BuyResult IsBuyAble(BuyAble.Moneta moneta)
    {
        switch (moneta)
        {
            case BuyAble.Moneta.Score:
                // A score price of -1 marks the reset as not sold for score, and it is reported as
                // not enough money.
                if (ScorePrice == -1)
                    return BuyAble.BuyResult.NotEnoughMoney; 

                if (Prefs.GetFloat("playerScore") >= ScorePrice)
                    return BuyAble.BuyResult.AllowToBuy;
                else
                    return BuyAble.BuyResult.NotEnoughMoney;
            case BuyAble.Moneta.Teslar:
                if (Prefs.GetFloat("playerTeslars") >= TeslarsPrice)
                    return BuyAble.BuyResult.AllowToBuy;
                else
                    return BuyAble.BuyResult.NotEnoughMoney;
            default:
                break;
        }

        // Any other currency value is reported as buyable, although BuyThis does nothing for it.
        return BuyAble.BuyResult.AllowToBuy;
    }

    public void BuyThis(BuyAble.Moneta moneta)
    {
        if (IsBuyAble(moneta) == BuyAble.BuyResult.AllowToBuy)
        {
            switch (moneta)
            {
                case BuyAble.Moneta.Score:
                    special.NullCoolDown();
                    LevelUIController.instanse.UpdateCoolDowns();
                    // The new balance is written to Prefs and then copied into the level's score
                    // so the two match.
                    Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") - ScorePrice);
                    Level.instance.levelScore = Prefs.GetFloat("playerScore");
                break;
                case BuyAble.Moneta.Teslar:
                    special.NullCoolDown();
                    LevelUIController.instanse.UpdateCoolDowns();
                    Prefs.SetFloat("playerTeslars", Prefs.GetFloat("playerTeslars") - TeslarsPrice);
                    // Same order for teslars: Prefs first, then the level's copy.
                    Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
                break;
            }
        }
    }

    public string ScoreText
    {
        get
        {
            return "$" + GUIMain.GetFormatValue(ScorePrice) + "?";
        }
    }

    public string TeslarsText
    {
        get
        {
            return GUIMain.GetFormatValue(TeslarsPrice) + " " + SpecialsMenu3d.instanse.teslarsString + "?";
        }
    }

   
}
