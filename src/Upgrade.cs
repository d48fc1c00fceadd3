/*
 * Holds the common logic for a buyable upgrade whose level is stored in Prefs under its name.
 * setSettings loads limits and starting prices, Check reloads the level and prices the next one,
 * and Call applies it, with subclasses adding effects. Non-researchable upgrades gain a level on
 * purchase. Researchable ones paid with score start a timed research instead, and the level rises
 * only in OnResearchEnd, which is reached through CheckResearching or through a teslar payment
 * that finishes the research early.
 */
using UnityEngine;
using System;

public class Upgrade : BuyAble,IResearchable,setSettingsInterFace,ISkinUpgradeable {

	public string upgradeName;
	public int accessLevel;
	/// <summary>
	/// Cached copy of the stored level; Check reloads it, and subclasses may shift it for a moment
	/// during skin upgrades.
	/// </summary>
	public int level;
	public int maxLevel;
	public float priceAddKoef;
	public float startPrice;
	public float startTeslars;
	public bool activeGrade;

	/// <summary>
	/// Moment the running research finishes; stored as a string under upgradeName plus NeedTime,
	/// with -1 meaning none.
	/// </summary>
	protected DateTime needTime;
	protected TimeSpan researchTime;
	public bool isResearchable;
	protected bool isResearching;
	public TimeSpan leftTime;

	public virtual void CallSkinUpgrade(int levelUp){
		
		Check();
	}

	public string SettingsName {
		get {return upgradeName;}
	}

	public virtual bool Check(){
		level=Prefs.GetInt(upgradeName);
		int howMoney= level==maxLevel? level : level+1;
		price=startPrice*howMoney*priceAddKoef;
		teslars=startTeslars*howMoney*priceAddKoef;
		
		int sTime=(int)(XMLTest.GetInt(upgradeName,"ResearchTime")*Mathf.Pow((1+XMLTest.GetFloat(upgradeName,"ResearchTimeAddKoef")),level));
		researchTime=new TimeSpan(0,0,sTime);
		// buy and activeGrade follow the level: set above 0, cleared at 0.
		if(level>0){
			buy=true;
			activeGrade=true;
			return true;
		}
		else{
			buy=false;
			activeGrade=false;
			return false;
		}
	}
	
	public virtual void Call(){
		Check();
	}
	
	public virtual void setSettings(string name){
		
		maxLevel=XMLTest.GetInt(name,"MaxLevel");
		accessLevel=XMLTest.GetInt(name,"AccessLevel");
		
		isResearchable=XMLTest.GetInt(name,"Researchable")==0? false : true;
		startPrice=price=XMLTest.GetFloat(name,"Price");
		priceAddKoef=XMLTest.GetFloat(name,"PriceAddKoef");
        // The initial time has no level growth; Check recomputes it.
        researchTime=new TimeSpan(0,0,XMLTest.GetInt(name,"ResearchTime"));
		startTeslars=teslars=XMLTest.GetFloat(name,"Teslars");
		isResearching=false;
	}
		
	public override void BuyThis (BuyAble.Moneta moneta){
		if(IsBuyAble(moneta)==BuyAble.BuyResult.AllowToBuy){
		  switch (moneta){
			case BuyAble.Moneta.Score:
			    // Score pays for research only when none is running; the level is raised later by
			    // OnResearchEnd.
			    if(isResearchable){
				  if(!isResearching){
				     Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")-ScorePrice);
		             Level.instance.levelScore=Prefs.GetFloat("playerScore");
					 StartResearch();
				  }
			    }
				else{
					Prefs.SetFloat("playerScore",Prefs.GetFloat("playerScore")-ScorePrice);
				    Level.instance.levelScore=Prefs.GetFloat("playerScore");
					Prefs.SetInt(upgradeName,Prefs.GetInt(upgradeName)+1);
					Call();
					DoWhenBuy();
					FlurryTW2.SendEvent("TW2 buy "+upgradeName);
			
					// The price is truncated to an int for the achievement count.
					AchievmentMain.SendEvent(AchievmentMain.AchievementID.BigSpender,(int)ScorePrice);
				}
			break;
			case BuyAble.Moneta.Teslar:
				if(isResearchable && isResearching){
					// The same ratio is negated in IsBuyAble and TeslarsText, so adding
					// koef*TeslarsPrice charges what those show: a negated ratio of 0.25 with
					// TeslarsPrice 40 charges 10.
					float koef=(float)(RealTimeGet.Difference(GUIMain.CurrentDateTime,NeedTime).TotalSeconds/ResearchTime.TotalSeconds);
					Prefs.SetFloat("playerTeslars",Prefs.GetFloat("playerTeslars")+koef*TeslarsPrice);
					Level.instance.levelTeslars=Prefs.GetFloat("playerTeslars");
				  // Finishes the research at once, raising the level and applying it.
				  OnResearchEnd();
				}
				else{
					Prefs.SetFloat("playerTeslars",Prefs.GetFloat("playerTeslars")-BuyAble.GetTeslarRound(TeslarsPrice));
				    Level.instance.levelTeslars=Prefs.GetFloat("playerTeslars");
					Prefs.SetInt(upgradeName,Prefs.GetInt(upgradeName)+1);
				    Call();
				    DoWhenBuy();
					FlurryTW2.SendEvent("TW2 buy "+upgradeName);
				}
			break;
		   }
		}
			
	}
	protected virtual void DoWhenBuy(){
		
	}
	
	public override BuyAble.BuyResult IsBuyAble (BuyAble.Moneta moneta)
	{
		// Access 12 with levelAccess 2, difficulty 1 and 10 levels passes, since 2+1*10 is 12.
		if(accessLevel>Level.instance.levelAccess+(byte)Level.instance.difficulty*StatsLogic.LevelsCount){
			return BuyAble.BuyResult.AccessLevelIsToBig;
		}
		
		if(Prefs.GetInt(upgradeName)==maxLevel){
			return BuyAble.BuyResult.GradeMaxed;
		}
		
		switch (moneta) {
		case BuyAble.Moneta.Score:
			// A score purchase during research is refused and reported as NotEnoughMoney.
			if(IsResearching){
				return BuyAble.BuyResult.NotEnoughMoney;
			}
			if(ScorePrice>Prefs.GetFloat("playerScore")){
				return BuyAble.BuyResult.NotEnoughMoney;
			}
		break;
		case BuyAble.Moneta.Teslar:
			if(IsResearching){
				 float koef=-(float)(RealTimeGet.Difference(GUIMain.CurrentDateTime,NeedTime).TotalSeconds/ResearchTime.TotalSeconds);
				if(koef*TeslarsPrice>Prefs.GetFloat("playerTeslars")){
					return BuyAble.BuyResult.NotEnoughMoney;
				}
			}
			else if(BuyAble.GetTeslarRound(TeslarsPrice)>Prefs.GetFloat("playerTeslars")){
				return BuyAble.BuyResult.NotEnoughMoney;
			}
		break;
		}
		
		return BuyAble.BuyResult.AllowToBuy;
	}
	
	public virtual void SetDescription(string desc,string icText){
		description=desc;
		iconText=icText;
	}
	
	public virtual void Reset(){
		// Restores the level from the snapshot that Save wrote under upgradeName plus Reset.
		Prefs.SetInt(upgradeName,Prefs.GetInt(upgradeName+"Reset"));
	}
	
	public virtual void Save(){
		Prefs.SetInt(upgradeName+"Reset",Prefs.GetInt(upgradeName));
	}
	
	public override string TeslarsText {
		get{
		if(isResearchable && isResearching){
			 float koef=(float)(RealTimeGet.Difference(GUIMain.CurrentDateTime,NeedTime).TotalSeconds/ResearchTime.TotalSeconds);
			 return ((-koef*TeslarsPrice).ToString()+Localization.GetCommonString("teslars"));
			}
		    return (BuyAble.GetTeslarRound(teslars)+" "+Localization.GetCommonString("teslars"));
		}
	}
	
	public DateTime NeedTime {
		get {return needTime;}
	}
	
	public TimeSpan ResearchTime {
		get {return researchTime;}
	}
	
	public bool IsResearchable {
		get {return isResearchable;}
	}
	
	public bool IsResearching {
		get {return isResearching;}
	}
	
	public virtual void StartResearch(){
		if(isResearchable){
			Debug.Log("Start = "+isResearching);
			if(!isResearching){
				isResearching=true;
				// The deadline uses researchTime as Check last computed it for the current level.
				needTime=GUIMain.CurrentDateTime+researchTime;
				Prefs.SetString(upgradeName+"NeedTime",needTime.ToString());
				// Passes the name and the duration in seconds to XcodeInterAction.Badge;
				// OnResearchEnd removes the badge by the same name.
				XcodeInterAction.Badge(upgradeName+" READY",(float)researchTime.TotalSeconds,upgradeName);
				Debug.Log("researchTime = "+GUIMain.CurrentDateTime+" Need Time = "+needTime);
			}
		}
	}
	
	public bool CheckResearching ()
	{
		if(isResearchable && isResearching){
			// leftTime is refreshed on each call while research runs, and true is returned only by
			// the call that finishes it.
			leftTime=RealTimeGet.Difference(GUIMain.CurrentDateTime,needTime);
			if(GUIMain.CurrentDateTime>=needTime){
				OnResearchEnd();
				return true;
			}
		}
		return false;
	}
	
	public virtual void OnResearchEnd ()
	{
		isResearching=false;
		Prefs.SetString(upgradeName+"NeedTime","-1");
		XcodeInterAction.RemoveBadge(upgradeName);
		MessagePlaneMain.AddNotification(upgradeName+"'s completed");
		// For researched upgrades the level rises only here, followed by Call and DoWhenBuy as in
		// a direct purchase.
		Prefs.SetInt(upgradeName,Prefs.GetInt(upgradeName)+1);
		Call();
		DoWhenBuy();
		FlurryTW2.SendEvent("TW2 buy "+upgradeName);
		Debug.Log("EndResearch");
	}
	public virtual void LoadResearchInfo ()
	{
		if(Prefs.GetString(upgradeName+"NeedTime")=="-1"){
			isResearching=false;
			needTime=new DateTime(0);
		}
		else{
			isResearching=true;
			// Any stored value other than -1 is parsed as the finish time.
			needTime=RealTimeGet.DateFromString(Prefs.GetString(upgradeName+"NeedTime"));
		}
		Debug.Log("Is reseaching = "+isResearching+" Name = "+upgradeName);
	}
}
