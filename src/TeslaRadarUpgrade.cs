/*
 * Computes a radar range that grows linearly with level, and has the tesla recheck its radar after
 * a purchase.
 */
using UnityEngine;

public class TeslaRadarUpgrade : Upgrade {
	public float startRangeRadar;
	public float rangeAdd;
	
	float rangeRadar;
	public float RangeRadar{
		get{return rangeRadar;}
	}
	
	public override void setSettings(string name)
	{
		base.setSettings(name);
		startRangeRadar=XMLTest.GetFloat(name,"Range");
		rangeAdd=XMLTest.GetFloat(name,"Add");
	}
	
	public override void Call()
	{
		if(Check()){
			// Level 1 gives the start range; level 3 with Add 5 adds 10.
			rangeRadar=startRangeRadar+(level-1)*rangeAdd;
		}
	}
	protected override void DoWhenBuy ()
	{
		base.DoWhenBuy ();
		TeslaScript.instance.RadarCheck();
	}
}
