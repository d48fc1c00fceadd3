/*
 * Base purchasable component that stores a bought flag, score and teslar prices and a description,
 * and exposes them through IBuyAble. The base IsBuyAble always answers AllowToBuy, and BuyThis
 * only marks the item bought, whatever the currency; subclasses can override both to add checks.
 * Price texts are built with GUIMain.GetFormatValue.
 */
using UnityEngine;

public class BuyAble : MonoBehaviour  , IBuyAble
{
	#region Variables
	
	public string iconText;
	protected bool buy;
    protected float price;
	protected float teslars;
	public string description;
    #endregion
    #region Methods
	
	/// <summary>
	/// Rounds up to a whole number and returns it as a float, e.g. 2.1 becomes 3.
	/// </summary>
	public static float GetTeslarRound(float teslars)
	{
		return Mathf.CeilToInt(teslars);
	}
	
    #endregion

    #region IBuyAble impementation

	public bool Bought
	{
		get { return buy;}
	}
	
	public float ScorePrice
	{
		get {return price;}
	}
	
	public float TeslarsPrice
	{
		get {return teslars;}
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

    public virtual BuyResult IsBuyAble(Moneta moneta)
    {
        return BuyResult.AllowToBuy;    
    }

    public virtual void BuyThis(Moneta moneta)
    {
        buy = true;
    }

    public enum Moneta : int
    { 
        Score = 0,
        Teslar = 1
    }

    public enum BuyResult : byte
    { 
        AllowToBuy,
        NotEnoughMoney,
        AccessLevelIsToBig,
        GradeMaxed
    }

	public virtual string ScoreText 
	{
		get { return GUIMain.GetFormatValue(ScorePrice) + " score";}
	}
	
	public virtual string TeslarsText
	{
		get { return GUIMain.GetFormatValue(TeslarsPrice) + " teslars";}
	}

	#endregion
}
