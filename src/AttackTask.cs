/*
 * Builds the attack-side objectives a level can carry and tracks each one through events.
 * GetRandomTask draws a random index. It skips the index drawn just before and any task whose
 * static IsPossible check rejects the current level, then constructs the task. That task registers
 * itself with StarMain through the StarTask constructor. Game code then routes integers into
 * HandleTaskEvent by task name, and StarMain calls Check at the level's end to settle any task
 * still waiting. Complete and Failed only act while the stage is WaitForComplete, so later calls
 * to them are ignored.
 */
using UnityEngine;

public class AttackTask : StarTask {

   /// <summary>
   /// Index of the most recent draw, kept across calls; it is updated even when the draw is
   /// rejected, so it only blocks an immediate repeat of that index.
   /// </summary>
   public static int lastAttackTask = 0;
   /// <summary>
   /// Number of switch cases. Random.Range with int arguments excludes the upper bound, so draws
   /// run 0 to 8 and the default branch is not reached.
   /// </summary>
   public static int attackTasksLenght = 9;

   public AttackTask(string name)
       : base(name)
   {
       iconMessage = StarMain.instance.attackTaskTexture;
   }

   public static StarTask GetRandomTask()
   {
       // Loops until a case returns. Case 3 returns without a possibility check, so the loop ends
       // once it is drawn, even on levels where every other check fails.
       while(true)
       {
            int taskNumber = Random.Range(0,attackTasksLenght);
            if(taskNumber != lastAttackTask)
            {
                lastAttackTask = taskNumber;
                switch(taskNumber)
                {
                    case 0:
                        if (AccuracyTask.IsPossible())
                            return new AccuracyTask(StarMain.StarTasks.Accuracy.ToString());
                    break;
                    case 1:
                        if (PillBox.IsPossible())
                            return new PillBox(StarMain.StarTasks.ConstructionPillbox.ToString());
                    break;
                    case 2:
                        if(NoSpecials.IsPossible())
                            return new NoSpecials(StarMain.StarTasks.NoSpecials.ToString());
                    break;
                    case 3:
                        return new NoMercy(StarMain.StarTasks.NoMercy.ToString());
                    case 4:
                        if (SpecialKill.IsPossible())
                            return new SpecialKill(StarMain.StarTasks.SpecialKill.ToString());
                    break;
                    case 5:
                        if (ReachComboLevel.IsPossible())
                            return new ReachComboLevel(StarMain.StarTasks.ReachComboLevel.ToString());
                    break;
                    case 6:
                        if (MultiCombo.IsPossible())
                            return new MultiCombo(StarMain.StarTasks.MultiCombo.ToString());
                    break;
                    case 7:
                        // Uses the SpecialKill availability check for DestroyOneUnitBySpecial, so
                        // both tasks are offered on the same levels.
                        if (SpecialKill.IsPossible())
                            return new DestroyOneUnitBySpecial(StarMain.StarTasks.SpecialKillUnit.ToString());
                    break;
                    case 8:
                        if (KillTen.IsPossible())
                            return new KillTen(StarMain.StarTasks.KillTen.ToString());
                    break;
                    default:
                        return new AttackTask("Null");
                }
            }
        }
   }
}

/// <summary>
/// Requires one exact combo streak length during the level. The target comes from the level's
/// unit-count curve and is snapped down to the highest combo tier that the unit count and level
/// progress allow.
/// </summary>
public class ReachComboLevel : AttackTask
{
    int reachLevel;

    Level.ComboStreakAchivements comboReach;

    /// <summary>
    /// Fraction of the level's unit count used as the raw combo target; for example, 40 units gives
    /// (int)(40 * 0.2) = 8.
    /// </summary>
    static float percentOfUnits = 0.2f;

    public ReachComboLevel(string keyName)
        : base(keyName)
    {
        reachLevel = (int)(Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd) * percentOfUnits);

        

        // The sum levelNumber + difficulty * LevelsCount is a progress index across difficulties,
        // and the top three tiers also need it to reach 35, 25 or 15. For a raw target of 8 at
        // index 30, this branch fails on the index, and if combo8x is at most 8 the target becomes
        // combo8x.
        if (reachLevel >= Level.instance.combo10x && (Level.instance.levelNumber + (int)Level.instance.difficulty * StatsLogic.LevelsCount) >= 35)
        {
            reachLevel = Level.instance.combo10x;
            comboReach = Level.ComboStreakAchivements.GOD;
        }
        else if (reachLevel >= Level.instance.combo8x && (Level.instance.levelNumber + (int)Level.instance.difficulty * StatsLogic.LevelsCount) >= 25)
        {
            reachLevel = Level.instance.combo8x;
            comboReach = Level.ComboStreakAchivements.EXCELENT;
        }
        else if (reachLevel >= Level.instance.combo5x && (Level.instance.levelNumber + (int)Level.instance.difficulty * StatsLogic.LevelsCount) >= 15)
        {
            reachLevel = Level.instance.combo5x;
            comboReach = Level.ComboStreakAchivements.MULTIKILL;
        }
        else if (reachLevel >= Level.instance.combo3x)
        {
            reachLevel = Level.instance.combo3x;
            comboReach = Level.ComboStreakAchivements.TRIPLEKILL;
        }
        else if (reachLevel >= Level.instance.combo2x)
        {
            reachLevel = Level.instance.combo2x;
            comboReach = Level.ComboStreakAchivements.DOUBLEKILL;
        }

        description = StarMain.instance.reachComboLevel + " " + Level.instance.GetComboAchievementString(comboReach);
    }

   

    public override void HandleTaskEvent(object obj)
    {
        // Completes only when the reported value equals the target exactly; a larger value does
        // not match.
        if ((int)obj == reachLevel && completed == Stage.WaitForComplete)
        {
            Complete();
            StarMain.PlayComplete(iconMessage);
        }
    }

    /// <summary>
    /// At level end a target that was never matched fails the task.
    /// </summary>
    public override void Check()
    {
        if (completed == Stage.WaitForComplete)
            Failed();

    }

    public static bool IsPossible()
    {
        // True only from levelNumber 10 onward and when the raw target reaches the two-kill tier,
        // which is the same test as the constructor's last branch, so a constructor run after a
        // true result lands in one of its branches.
        if (Level.instance.levelNumber + 1 > 10)
        {
            if ((int)((Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd)) * percentOfUnits) >= Level.instance.combo2x)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Counts ten kills on a progress bar in the message panel. The bar is created hidden and shown
/// through StarMain.ShowTasksProgresses.
/// </summary>
public class KillTen : AttackTask, IProgressAble
{
     int needToKill;

     int currentKill;

     public KillTen(string keyName)
         : base(keyName)
     {      
        needToKill = 10;

        currentKill = 0;    
    
        description = StarMain.instance.killTen;

        // Registers and fills the progress entry before hiding it; Value, ValueMax and
        // ProgressType feed that bar.
        MessagePlaneMain.AddProgress(this, StarMain.instance.attackTaskTexture);
        MessagePlaneMain.UpdateProgressMain(this);

        Hide();
     }

    public float Value
    {
        get { return currentKill; }
    }

    public float ValueMax
    {
        get { return needToKill; }
    }

    public MessagePlaneMain.ProgressType ProgressType
    {
        get { return MessagePlaneMain.ProgressType.Orange; }
    }

    public override void Hide()
    {
        base.Hide();
        MessagePlaneMain.SetVisible(this, false);
    }

    public override void Show()
    {
        base.Show();
        MessagePlaneMain.SetVisible(this, true);
    }

    /// <summary>
    /// A positive value counts one kill and completes the task at ten; zero or a negative value
    /// fails it at once and removes the bar. Nothing happens once the stage has left
    /// WaitForComplete.
    /// </summary>
    public override void HandleTaskEvent(object obj)
    {

        if (completed == Stage.WaitForComplete)
        {
            int val = (int)obj;
            if (val > 0)
            {
                currentKill++;
                MessagePlaneMain.UpdateProgressMain(this);
                if (currentKill >= needToKill)
                {
                    Complete();
                    StarMain.PlayComplete(iconMessage);
                    MessagePlaneMain.RemoveProgress(this);
                }
            }
            else
            {
                StarMain.PlayFailed(iconMessage);
                Failed();
                MessagePlaneMain.RemoveProgress(this);
            }
        }
    }

    public override void Reset()
    {
        base.Reset();
        currentKill = 0;
        // Drops the old progress entry before adding a fresh one, then hides it as the constructor
        // does.
        MessagePlaneMain.RemoveProgress(this);
        MessagePlaneMain.AddProgress(this, StarMain.instance.attackTaskTexture);
        MessagePlaneMain.UpdateProgressMain(this);
        Hide();
    }

    /// <summary>
    /// At level end the count decides the result, and the bar is removed in either case.
    /// </summary>
    public override void Check()
    {

        if (completed == Stage.WaitForComplete)
        {
            if (currentKill >= needToKill)
                Complete();
            else
                Failed();

            MessagePlaneMain.RemoveProgress(this);
        }
    }

    public override void Remove()
    {
        base.Remove();
        MessagePlaneMain.RemoveProgress(this);    
     }

    public static bool IsPossible()
    {
        // Offered only when the level's unit-count curve, truncated, gives at least the ten kills
        // needed.
        if ((int)Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd) >= 10)
            return true;
        else
            return false;
    }

    public override string ProgressCurrent
    {
        get {
            return currentKill + "(" + needToKill + ")";
        }
    }


}

/// <summary>
/// Asks for a number of combos equal to a tenth of the level's unit count; every event counts as
/// one combo whatever its value.
/// </summary>
public class MultiCombo : AttackTask
{
    int need;

    int maded;

    static float k = 0.1f;

    public MultiCombo(string keyName)
        : base(keyName)
    {
        // For example, a curve value of 80 gives need = 8.
        need = (int)(Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd) * k);
        description = StarMain.instance.multiCombo + " " + need + " " + StarMain.instance.multiCombo2;
        maded = 0;
    }

    public override void HandleTaskEvent(object obj)
    {
        maded++;
        if (maded >= need && completed == Stage.WaitForComplete)
        {
            Complete();
            StarMain.PlayComplete(iconMessage);
        }
    }

    /// <summary>
    /// Does not test the stage itself; Complete and Failed do nothing once the stage is settled.
    /// </summary>
    public override void Check()
    {
        if (maded >= need)
        {
            Complete();
        }
        else
            Failed();
    }

    public override void Reset()
    {
        base.Reset();
        maded = 0;
    }

    public override string ProgressCurrent
    {
        get
        {
            return maded + "(" + need + ")";
        }
    }

    public static bool IsPossible()
    {
        if (Level.instance.levelNumber + 1 > 10)
        {
            // From levelNumber 10 on, the truncated target must be at least four times the
            // two-kill combo size; with combo2x of 2 it must be at least 8.
            if ((int)((Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd)) * k) >= 4 * Level.instance.combo2x)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }
}

/// <summary>
/// Counts each event as one shot and adds the event value to the on-target count, then compares the
/// ratio with a threshold at level end.
/// </summary>
public class AccuracyTask : AttackTask
{
    int hits;
    int hitsOnTarget;
    float percent = 0.9f;

    public AccuracyTask(string keyName)
        : base(keyName)
    {
        int levelNum = Level.instance.levelNumber + (int)Level.instance.difficulty * StatsLogic.LevelsCount;
        // The threshold drops as the progress index grows: under 15 needs 90%, under 30 needs 80%,
        // under 45 needs 75%, and beyond that 70%.
        percent = (levelNum < 15) ? 0.9f : (levelNum < 30) ? 0.8f : (levelNum < 45) ? 0.75f : 0.7f;
        description = StarMain.instance.accuracyTask + " " + StarMain.GetPercent(percent) + "%";
    }

    /// <summary>
    /// Sets the threshold directly and leaves the description as the key name set by the base
    /// constructor.
    /// </summary>
    public AccuracyTask(string keyName, float per)
        : base(keyName)
    {
        percent = per;
    }

    public override void HandleTaskEvent(object obj)
    {
        hits++;
        hitsOnTarget += (int)obj;
    }

    public override void Check()
    {
        // The ratio must be strictly greater than the threshold, so 9 of 10 at 0.9 fails, and zero
        // shots fails too.
        if (hits > 0 && (float)hitsOnTarget / hits > percent)
        {
            Complete();         
        }
        else
            Failed();
    }

    public override void Reset()
    {
        base.Reset();
        hits = 0;
        hitsOnTarget = 0;
    }

    public override string ProgressCurrent
    {
        get {
            // Truncated percentage; for example, 2 of 3 gives 66.
            if (hits > 0)
                return ((int)((float)hitsOnTarget / hits * 100)).ToString();
            else
                return " 0%";
        }
    }

    public static bool IsPossible()
    {
        // Offered once levelNumber plus DifficultyCurrentLevel reaches 5.
        if (Level.instance.levelNumber + Level.instance.DifficultyCurrentLevel >= 5)
            return true;
        else
            return false;
    }
}

/// <summary>
/// Uses the base StarTask event rules and is offered only if the player owns a special.
/// </summary>
public class NoSpecials : AttackTask
{
    public NoSpecials(string keyName)
        : base(keyName)
    {
        description = StarMain.instance.noSpecials;
    }

    public static bool IsPossible()
    {
        // Each special runs Check before its bought flag is read. The loop stops at the first
        // bought one, and an empty list returns false.
        foreach (Special sp in SpecialsLogic.instance.specials)
        {
            sp.Check();
            if (sp.bought)
            {
                return true;
            }
        }
        
        return false;
    }
}

public class PillBox : AttackTask {

    public PillBox(string keyName)
        : base(keyName) {
            description = StarMain.instance.pillboxString;
    }

    public static bool IsPossible()
    {
        int maxUnitCount = Mathf.FloorToInt(Level.instance.VandalCurrentDeviceCount.Evaluate(Level.instance.levelNumber + Level.instance.DifficultyLevelAdd));
        int count = maxUnitCount / Level.PillboxUnitDivSpawn;
        // With int arguments Random.Range excludes its upper bound, so this always returns count.
        // The test passes when the unit count is at least PillboxUnitDivSpawn; for example, 30
        // units with a divisor of 20 gives 1.
        if (Random.Range(count, count + 1) > 0)
            return true;
        else
            return false;
    }
}

/// <summary>
/// Completes on a positive event and fails after allowToRunLate negative events. A zero event calls
/// Wait, which returns even a settled task to WaitForComplete.
/// </summary>
public class NoMercy : AttackTask {

    int allowToRunLate;
    int currentRun;

    public NoMercy(string keyName)
        : base(keyName) {
            description = StarMain.instance.destroyUnit;
            currentRun = 0;

            // The allowed number of negative events comes from StatsLogic by level and difficulty;
            // if it is 1 or less, the first negative event fails the task.
            allowToRunLate = StatsLogic.GetRunAwayAllowed(Level.instance.levelNumber,Level.instance.difficulty);


    }

    public override void HandleTaskEvent(object obj) {
        if ((int)obj > 0) {
            // The sound plays only on the first transition, while Complete itself ignores repeat
            // calls.
            if(completed == Stage.WaitForComplete)
                StarMain.PlayComplete(iconMessage);
            Complete();
        }
        else if ((int)obj < 0) {
            currentRun++;
            if(currentRun >= allowToRunLate) {
                if (completed == Stage.WaitForComplete)
                    StarMain.PlayFailed(iconMessage);
                Failed();
            }
        }
        else {
            Wait();
        }
    }

    public override void Reset()
    {
        base.Reset();
        currentRun = 0;
    }
}
