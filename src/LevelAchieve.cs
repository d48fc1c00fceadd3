/*
 * Counts each won level once toward the achievement, reading obj as an object[] of level int and
 * win bool, and saving per-level marks and the count in PlayerPrefs.
 */
using UnityEngine;

public class LevelAchieve : ParentAchive
{
	public LevelAchieve (string n, int need) : base (n, need){}

	override public void UpdateData(object obj)
	{
		if (currentProgrees < needToComplete) {
			object[] o = (object[])obj;
			int level = (int)o [0];
			bool result = (bool)o[1];
			// A loss writes -1, which also makes HasKey true, so a later win on that level never
			// counts.
			if(!result){
				PlayerPrefs.SetInt(achievementName + level.ToString(), -1);
			}else if(!PlayerPrefs.HasKey(achievementName + level.ToString())){
				currentProgrees ++;
				PlayerPrefs.SetInt(achievementName + level.ToString(), 1);
				PlayerPrefs.SetInt(achievementName, currentProgrees);
			}
			if (currentProgrees >= needToComplete) {
				OnCompleted ();
				currentProgrees = needToComplete;
			}
		}
		else if(!complete) {
			OnCompleted();
		}
	}
}
