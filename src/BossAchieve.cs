/*
 * Counts each distinct obj.ToString() value once toward the achievement, flagging it in
 * PlayerPrefs under the name plus that string and saving the running count under the name alone.
 */
using UnityEngine;

public class BossAchieve : ParentAchive {
    public BossAchieve(string n, int need) : base (n, need){}

    override public void UpdateData(object obj) {
        if (currentProgrees < needToComplete) {
            // Repeated values return early, so progress never counts twice.
            if(PlayerPrefs.HasKey(achievementName + obj.ToString())){
                return;
            } else {
                PlayerPrefs.SetInt(achievementName + obj.ToString(), 1);
                currentProgrees ++;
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
