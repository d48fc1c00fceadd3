/*
 * Picks the defense-side objective for a level the same way the attack picker does: a random
 * index, never the index drawn just before, and a per-task IsPossible gate for cases 2 to 6. Cases
 * 0, 1 and 7 return without a gate, so the loop always ends once one of them is drawn.
 */
using UnityEngine;

public class DefenseTask : StarTask
{

   public static int lastDefenseTask = 0;
   /// <summary>
   /// Draws run 0 to 7 because the int Random.Range excludes this bound, so the default branch is
   /// not reached.
   /// </summary>
   public static int defenseTasksLenght = 8;

   public DefenseTask(string name)
       : base(name)
   {
       iconMessage = StarMain.instance.defenseTaskTexture;
   }

   public static StarTask GetRandomTask()
   {
       while(true)
       {
            int taskNumber = Random.Range(0,defenseTasksLenght);
            if(taskNumber != lastDefenseTask) {
                lastDefenseTask = taskNumber;
                switch(taskNumber) {
                    case 0:
                        return new LifeMoreThan(StarMain.StarTasks.LifeMoreThan.ToString());
                    case 1:
                        return new LifeDontFall(StarMain.StarTasks.LifeDontFall.ToString());
                    case 2:
                        if (EnergyDontFall.IsPossible())
                            return new EnergyDontFall(StarMain.StarTasks.EnergyDontFall.ToString());
                    break;
                    case 3:
                        if (EnergyMoreThan.IsPossible())
                            return new EnergyMoreThan(StarMain.StarTasks.EnergyMoreThan.ToString());
                    break;
                    case 4:
                        if (LifeMoreThanBegin.IsPossible())
                            return new LifeMoreThanBegin(StarMain.StarTasks.LifeMoreThanBegin.ToString());
                    break;
                    case 5:
                        if (DontUseShield.IsPossible())
                            return new DontUseShield(StarMain.StarTasks.DontUseShield.ToString());
                    break;
                    case 6:
                        if (TurretDefs.IsPossible())
                            return new TurretDefs(StarMain.StarTasks.TurretsDef.ToString());
                    break;
                    case 7:
                        return new NoHitsForTime(StarMain.StarTasks.NoHitsForTime.ToString());
                    default:
                        return new DefenseTask("null");
                }
            }
        }
   }
}
