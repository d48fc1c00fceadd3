/*
 * Runs the shared upgrade logic per cannon slot: every Prefs key gets the slot number appended, so
 * each slot keeps its own level, reset snapshot and research deadline. Check loads that level and
 * prices the next one. A purchase pays and raises the level, then Call and DoWhenBuy apply it, and
 * bulk purchases sum the per-level prices. Purchases here grant the level at once instead of
 * starting research.
 */
using UnityEngine;
using System;
public class TurretUpgrade : Upgrade {
	
	/// <summary>
	/// Must be set before any method here runs, since every key uses slot.numOfSlot.
	/// </summary>
	public CannonSlotScript slot;
	
	public override bool Check ()
	{
	 level=Prefs.GetInt(upgradeName+(int)(slot.numOfSlot));
	 // Prices the next level: start price 100, koef 1.5 and level 2 cost 100*3*1.5, which is 450;
	 // at max level the current level's price stays.
	 int howMoney= level==maxLevel? level : level+1;
	 price=startPrice*howMoney*priceAddKoef;
	 teslars=startTeslars*howMoney*priceAddKoef;
		 
	 // Base time grows by a factor of (1+koef) per level and is truncated to whole seconds: 60
	 // with koef 0.1 at level 2 gives 72.6, so 72.
	 int sTime=(int)(XMLTest.GetInt(upgradeName,"ResearchTime")*Mathf.Pow((1+XMLTest.GetFloat(upgradeName,"ResearchTimeAddKoef")),level));
	 researchTime=new TimeSpan(0,0,sTime);
		
	 if(level>0){
		buy=true;
		activeGrade=true;
		return true;
	 }
	 else{
		return false;
	 }
	
	}

	public override void Reset ()
	{
		Prefs.SetInt(upgradeName+(int)(slot.numOfSlot),Prefs.GetInt(upgradeName+(int)(slot.numOfSlot)+"Reset"));
	}
	
	public override void Save ()
	{

		Prefs.SetInt(upgradeName+(int)(slot.numOfSlot)+"Reset",Prefs.GetInt(upgradeName+(int)(slot.numOfSlot)));
	}
	
	public override BuyAble.BuyResult IsBuyAble (BuyAble.Moneta moneta)
	{
		// Access is checked against playerLevel plus difficulty times the level count, both read
		// from Prefs.
		if(accessLevel>Prefs.GetInt("playerLevel")+Prefs.GetInt("difficulty")*StatsLogic.LevelsCount){
			return BuyAble.BuyResult.AccessLevelIsToBig;
		}
		
		if(Prefs.GetInt(upgradeName+(int)(slot.numOfSlot))==maxLevel){
			return BuyAble.BuyResult.GradeMaxed;
		}

		switch (moneta) {
		case BuyAble.Moneta.Score:
			if(ScorePrice>Prefs.GetFloat("playerScore")){
				return BuyAble.BuyResult.NotEnoughMoney;
			}
		break;
		case BuyAble.Moneta.Teslar:
			if(TeslarsPrice>Prefs.GetFloat("playerTeslars")){
				return BuyAble.BuyResult.NotEnoughMoney;
			}
		break;
		}

		return BuyAble.BuyResult.AllowToBuy;
	}
	
	public override void BuyThis (BuyAble.Moneta moneta)
	{
		if(IsBuyAble(moneta)==BuyAble.BuyResult.AllowToBuy){
			
			switch (moneta) {
			case BuyAble.Moneta.Score:
				Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")-ScorePrice);
				Level.instance.levelScore=Prefs.GetFloat("playerScore");
				break;
			case BuyAble.Moneta.Teslar:
				Prefs.SetFloat("playerTeslars",Prefs.GetFloat("playerTeslars")-TeslarsPrice);
				Level.instance.levelTeslars=Prefs.GetFloat("playerTeslars");
				break;
			}
			// Level rises by one after payment, and Call then DoWhenBuy apply it.
			Prefs.SetInt(upgradeName+(int)(slot.numOfSlot),Prefs.GetInt(upgradeName+(int)(slot.numOfSlot))+1);
			
			Call();
			DoWhenBuy();
			
			FlurryTW2.SendEvent("TW2 buy "+upgradeName);
		}
	}
	public override void StartResearch ()
	{
		if(isResearchable && !isResearching){
			isResearching=true;
			needTime=GUIMain.CurrentDateTime+researchTime;
			Prefs.SetString(upgradeName+(int)(slot.numOfSlot)+"NeedTime",needTime.ToString());

		Debug.Log("researchTime = "+GUIMain.CurrentDateTime+" Need Time = "+needTime);
		}
	}
	
	
	public override void OnResearchEnd ()
	{
		isResearching=false;
		// The -1 marker tells LoadResearchInfo there is no pending research.
		Prefs.SetString(upgradeName+(int)(slot.numOfSlot)+"NeedTime","-1");
		MessagePlaneMain.AddNotification(upgradeName+"'s completed");
		Prefs.SetInt(upgradeName+(int)(slot.numOfSlot),Prefs.GetInt(upgradeName+(int)(slot.numOfSlot))+1);
		Call();
		Debug.Log("EndResearch");
	}
	public override void LoadResearchInfo ()
	{
		if(Prefs.GetString(upgradeName+(int)(slot.numOfSlot)+"NeedTime")=="-1"){
			isResearching=false;
			needTime=new DateTime(0);
		}
		else{
			isResearching=true;
			needTime=RealTimeGet.DateFromString(Prefs.GetString(upgradeName+(int)(slot.numOfSlot)+"NeedTime"));
		}
	}

	
	/// <summary>
	/// Sums the prices of levels levelFrom+1 through levelTo: from 1 to 3 with start price 100 and
	/// koef 1 gives 200+300, which is 500; a levelTo not above levelFrom gives 0.
	/// </summary>
	public float GetFromLevelToLevel(int levelFrom,int levelTo,BuyAble.Moneta moneta){
		float allRetPrice=0;
		if(moneta==BuyAble.Moneta.Score){
			for (int i=levelFrom; i<levelTo; i++) {
				allRetPrice+=startPrice*(i+1)*priceAddKoef;
			}
		}
		else {
			for (int i=levelFrom; i<levelTo; i++) {
				allRetPrice+=startTeslars*(i+1)*priceAddKoef;
			}		
		}
		return allRetPrice;	
	}
	
	public void BuyFromLevelToLevel(int levelFrom,int levelTo,BuyAble.Moneta moneta){
		float allRetPrice = GetFromLevelToLevel(levelFrom,levelTo,moneta);
		if(moneta==BuyAble.Moneta.Score){
			if(Prefs.GetFloat("playerScore")>=allRetPrice){
				Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")-allRetPrice);
				Level.instance.levelScore=Prefs.GetFloat("playerScore");
			}
			else return;
		}
		else{
			// Teslar totals are rounded by GetTeslarRound before both the check and the charge.
			if(Prefs.GetFloat("playerTeslars")>=BuyAble.GetTeslarRound(allRetPrice)){
				Prefs.SetFloat("playerTeslars",Prefs.GetFloat("playerTeslars")-BuyAble.GetTeslarRound(allRetPrice));
				Level.instance.levelTeslars=Prefs.GetFloat("playerTeslars");
			}
			else return;
		}
		// Level is written straight to levelTo, then applied as in a single purchase.
		Prefs.SetInt(upgradeName+(int)(slot.numOfSlot),levelTo);
		Call();
		DoWhenBuy();
	}
	
}
