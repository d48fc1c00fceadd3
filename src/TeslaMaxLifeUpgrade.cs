/*
 * Sets the tesla's maximum life from the upgrade level with the same triangular growth as maximum
 * energy, and sends bronze, silver and gold achievement events when a purchase reaches levels 5,
 * 10 and 15.
 */
using UnityEngine;

public class TeslaMaxLifeUpgrade : Upgrade {
	private float startMaxLife;
	public float addMax;
	public float koefSum;
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		addMax=XMLTest.GetFloat(name,"Add");
		koefSum=XMLTest.GetFloat(name,"KoefSumMultiplier");
		startMaxLife=XMLTest.GetFloat("tesla","Life");
	}
	
	public override void Call ()
	{
		Check();
		TeslaScript.instance.lifeMax=startMaxLife+(1+level)*0.5f*level*addMax*koefSum;
	}
	protected override void DoWhenBuy ()
	{
		// Level here is the new one, because Call ran Check right after the purchase.
		if(level==5){
			AchievmentMain.SendEvent(AchievmentMain.AchievementID.BronzeTesla,1);
		}
		else if(level==10){
			AchievmentMain.SendEvent(AchievmentMain.AchievementID.SilverTesla,1);
		}
		else if(level==15){
			AchievmentMain.SendEvent(AchievmentMain.AchievementID.GoldTesla,1);
		}
		SkinMenu.DoUpgradesForCurrentSkin();
	}
	
	public override void CallSkinUpgrade (int levelUp)
	{
		base.CallSkinUpgrade (levelUp);
		level+=levelUp;
		TeslaScript.instance.lifeMax=startMaxLife+(1+level)*0.5f*level*addMax*koefSum;
		level-=levelUp;
	}
}
