/*
 * Owns the two star tasks of the current level and the star records kept in Prefs. The scene
 * instance sets the static instance in Awake. Every StarTask constructor then registers here,
 * which subscribes its Proccess to OnMainUpdate and stores it by name so SendTaskEvent can route
 * game events to it. GenerateNewTasks and ResetTasks localize strings and load icons first,
 * because task constructors read both, then create or reset one attack and one defense task. At
 * level end CheckTasks settles both, and SaveStars turns the results into one to three stars
 * stored per level and difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarMain : MonoBehaviour, ITextureLoadable, ILocalized{

    public static StarMain instance;

    public Texture2D attackTaskTexture;

    public Texture2D defenseTaskTexture;

    public Texture2D noTex;

    /// <summary>
    /// PlayComplete uses index 0 and PlayFailed uses index 1, so the array needs at least two
    /// clips.
    /// </summary>
    public AudioClip[] audioClips;

    public StarTask attackTask;

    public StarTask defenseTask;

    public delegate void DelegateOnMainUpdate();
    public event DelegateOnMainUpdate OnMainUpdate;

    /// <summary>
    /// Keyed by task name. A new task with an existing name replaces the stored entry, so the two
    /// Boss placeholders share one slot.
    /// </summary>
    Dictionary<string, StarTask> taskDict = new Dictionary<string, StarTask>();


    bool isLocalized;

    bool isResourcesLoaded;

    Localization.Languages curLanguage = Localization.Languages.None;



    public enum StarTasks { LifeMoreThan, LifeDontFall, EnergyMoreThan, EnergyDontFall, LifeMoreThanBegin, DontUseShield, TurretsDef, NoHitsForTime, Accuracy, NoSpecials, ConstructionPillbox, NoMercy, SpecialKill, ReachComboLevel, MultiCombo, SpecialKillUnit, KillTen };

   

    public string complete;
    public string winComplete;
    public string failed;
    public string times;
    public string lifeDontFall;
    public string lifeMoreThan;
    public string lifeMoreThanBegin;
    public string energyDontFall;
    public string energyMoreThan;
    public string turretDefs;
    public string noSpecials;
    public string dontUseShield;
    public string noHitsForTime;
    public string specialKill;
    public string destroyUnit;
    public string destroyOneUnitBySpecial;
    public string destroyOneUnitBySpecial2;
    public string accuracyTask;
    public string multiCombo;
    public string multiCombo2;
    public string reachComboLevel;
    public string killTen;
    public string pillboxString;
    public string units;

    

	void Awake () {
        instance = this;
        // An empty handler keeps the event non-null, so Update can raise it when no task is
        // registered.
        OnMainUpdate += () => { };
        attackTask = null;
        defenseTask = null;
	}

    public void LoadResources() {
        if (!isResourcesLoaded) {

            defenseTaskTexture = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/def_icone") as Texture2D;

            attackTaskTexture = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/sword_icone") as Texture2D;

            noTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewMissionMenu/x") as Texture2D;

            isResourcesLoaded = true;
        }

        

    }

    /// <summary>
    /// Only clears the flag; the next LoadResources call loads the three icons again.
    /// </summary>
    public void UnLoadResources() {
        if (isResourcesLoaded) {
            isResourcesLoaded = false;
        }
    }

    public bool IsResourcesLoaded {
        get {
            return isResourcesLoaded;
        }
    }

    public static void PlayComplete(Texture2D iconMessage)
    {
        SoundTW.CreateSound(instance.audioClips[0], false, instance.audioClips[0].length);
        MessagePlaneMain.AddNotification(instance.complete, iconMessage);
       
    }
    public static void PlayFailed(Texture2D iconMessage)
    {
        SoundTW.CreateSound(instance.audioClips[1], false, instance.audioClips[1].length);
        MessagePlane mes = MessagePlaneMain.AddNotification(instance.failed, iconMessage);
        if (mes != null)
        {
            // Places a cross icon over the notification icon, parented to it and given a Z one
            // less than the icon's.
            GUIPlaneController noIcon = GUIPlaneController.Create(mes.Icon.GetCurrentRect, instance.noTex, true);
            noIcon.Transform3D.parent = mes.Icon.Transform3D;
            noIcon.Z = mes.Icon.Z - 1;
        }
    }

    void Update()
    {
        // Per-frame task processing runs only while the level is unpaused and enabled.
        if (!Level.instance.GetPause() && Level.instance.enabled)
            OnMainUpdate();
    }

    public static void ShowTasksProgresses() {
        if (instance.attackTask != null) {
            instance.attackTask.Show();
        }

        if (instance.defenseTask != null) {
            instance.defenseTask.Show();
        }
    }


    /// <summary>
    /// Called from the StarTask constructor, so every constructed task is processed each frame and
    /// can receive events.
    /// </summary>
    public void AddNewTask(StarTask task)
    {
        OnMainUpdate += task.Proccess;
        taskDict[task.Name] = task;
    }

    public void RemoveTask(StarTask task)
    {

        // Unsubscribes before the dictionary check, so a task missing from the dictionary still
        // stops being processed.
        if (task != null)
            OnMainUpdate -= task.Proccess;
        if (task != null && taskDict.ContainsKey(task.Name))
        {
            task.Remove();
            taskDict.Remove(task.Name);
        }
    }

    /// <summary>
    /// Calls Remove for view cleanup, such as dropping a progress bar, but keeps the task
    /// subscribed and in the dictionary.
    /// </summary>
    public void RemoveTaskView(StarTask task) {
        if (task != null && taskDict.ContainsKey(task.Name)) {
            task.Remove();
        }
    }
    
    /// <summary>
    /// Unknown keys are ignored, so an event for a task not active this level has no effect.
    /// </summary>
    public static void SendTaskEvent(string key, object param)
    {
        if (instance.taskDict.ContainsKey(key))
            instance.taskDict[key].HandleTaskEvent(param);
    }

    public static void SendTaskEvent(StarTasks key, object param)
    {
        if (instance.taskDict.ContainsKey(key.ToString()))
            instance.taskDict[key.ToString()].HandleTaskEvent(param);
    }

    /// <summary>
    /// Invoked on every stage change in StarTask; it only logs the result.
    /// </summary>
    public static void OnTaskCompleted(StarTask task)
    {
        Debug.Log("Task = " + task.Name + " Completed = " + task.Completed);

        if (task.GetType().IsSubclassOf(typeof(AttackTask)))
        {
            Debug.Log("Yes");
        }  
        else
        {
            Debug.Log("No");
        }
    }

    public void ClearTasks()
    {
        RemoveTask(defenseTask);
        RemoveTask(attackTask);
        attackTask = defenseTask = null;
    }

    public void GenerateNewTasks()
    {
        DoLocalize();
        LoadResources();

        ClearTasks();
        // Non-normal levels get plain StarTask placeholders named Boss, whose base Check completes
        // them at level end unless an event failed them.
        if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
        {
            attackTask = AttackTask.GetRandomTask();
            defenseTask = DefenseTask.GetRandomTask();
        }
        else
        {
            attackTask = new StarTask("Boss");
            defenseTask = new StarTask("Boss");
        }
        Debug.Log("AttackTask = " + attackTask.Description);
    }

    public void ResetTasks()
    {
        DoLocalize();
        LoadResources();

        // Clears the task views before the tasks are reset or replaced.
        RemoveTaskView(attackTask);
        RemoveTaskView(defenseTask);
        
        if (attackTask != null)
        {
            if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
            {
                // A Boss placeholder left from a non-normal level is replaced by a random attack
                // task once the level is normal again; any other task is reset in place.
                if (attackTask.Name == "Boss")
                {
                    RemoveTask(attackTask);
                    attackTask = AttackTask.GetRandomTask();
                }
                else
                    attackTask.Reset();
            }
            else
                attackTask.Reset();
         }
        else
        {
            if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
                attackTask = AttackTask.GetRandomTask();
            else
                attackTask = new StarTask("Boss");
        }

            
        if (defenseTask != null)
        {
            if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
            {
                if (defenseTask.Name == "Boss")
                {
                    RemoveTask(defenseTask);
                    defenseTask = DefenseTask.GetRandomTask();
                }
                else
                    defenseTask.Reset();
            }
            else
                defenseTask.Reset();
        }
        else
        {
            if (StatsLogic.GetLevelType == StatsLogic.LevelType.Normal)
                defenseTask = DefenseTask.GetRandomTask();
            else
                defenseTask = new StarTask("Boss");
        }
        foreach (string s in taskDict.Keys)
        {
            Debug.Log("Key = " + s + "  Value = " + taskDict[s]);
        }
    }

    /// <summary>
    /// Settles each task still waiting, and each subclass's Check decides between complete and
    /// failed.
    /// </summary>
    public static void CheckTasks()
    {
        if(instance.attackTask != null)
            instance.attackTask.Check();
        if(instance.defenseTask != null)
            instance.defenseTask.Check();

        Debug.Log("Check");
    }

    public static string[] GetTasks()
    {
        // Both tasks must exist, because their descriptions are read directly.
        return new string[] { instance.winComplete, instance.attackTask.Description,instance.defenseTask.Description};
    }

    public static void SaveStars()
    {
        // One star for finishing plus one per completed task, so the count runs from 1 to 3.
        int stars = 1;
       
         if (instance.attackTask.Completed == StarTask.Stage.Complete)
        {
             stars++;
        }
        if (instance.defenseTask.Completed == StarTask.Stage.Complete)
        {
             stars++;
        }
        Debug.Log("Count of Stars = " + stars);
         // A stored record is overwritten only by a higher count, and a level without a record
         // always gets one.
         if (CheckLevel(Level.instance.levelNumber, Level.instance.difficulty))
         {
             if (stars > GetStars(Level.instance.levelNumber, Level.instance.difficulty))
                 SetStars(Level.instance.levelNumber, Level.instance.difficulty, stars);
         }
         else
            SetStars(Level.instance.levelNumber, Level.instance.difficulty, stars);
    }

    public static void NullStars()
    {
        for (int i = 1; i <= StatsLogic.LevelsCount; i++)
        {
            // The key format is stars_<difficulty>_<level>, for levels 1 to LevelsCount in each
            // difficulty.
            Prefs.SetInt("stars_" + Level.Difficulty.NORMAL + "_" + i, 0);
            Prefs.SetInt("stars_" + Level.Difficulty.ADVANCED + "_" + i, 0);
            Prefs.SetInt("stars_" + Level.Difficulty.HARD + "_" + i, 0);
        }

        Prefs.SetInt("playerStarsCount", 0);
    }

    public static bool CheckLevel(int level, Level.Difficulty dif)
    {
        return Prefs.CheckKey("stars_" + dif.ToString() + "_" + level.ToString());
    }

    public static void SetStars(int level, Level.Difficulty dif, int setStars)
    {
        if (!Prefs.CheckKey("playerStarsCount"))
        {
            Prefs.SetInt("playerStarsCount", 0);
        }

        if (StarMain.CheckLevel(level, dif))
        {
            // Only the improvement is added to the running total: going from 1 to 3 adds 2, and a
            // lower or equal count adds nothing. On a level with no record yet this branch is
            // skipped, so the total is not changed here.
            int stars = setStars - StarMain.GetStars(level, dif);
            stars = stars > 0 ? stars : 0;
            if (stars > 0)
            {
                Prefs.SetInt("playerStarsCount", Prefs.GetInt("playerStarsCount") + stars);
                // Reaching three stars as an improvement grants teslars and score in both Prefs
                // and the level, and restores full life and energy unless the level is a replay.
                if (setStars == 3)
                {
                    Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars") + StatsLogic.ThreeStarBonusTeslars;
                    Prefs.SetFloat("playerTeslars", Level.instance.levelTeslars);
                    Level.instance.levelScore = Prefs.GetFloat("playerScore") + StatsLogic.ScoreThreeStarsLevel(level, dif);
                    Prefs.SetFloat("playerScore", Level.instance.levelScore);
                    if (!Level.instance.ReplayLevel)
                    {
                        TeslaScript.instance.life = TeslaScript.instance.lifeMax;
                        TeslaScript.instance.energy = TeslaScript.instance.maxEnergy;
                        Debug.Log("Restore energy");
                    }
                    Debug.Log("Set 3 stars");
                }
            }
        }
        // The level record is written whatever the branch outcome.
        Prefs.SetInt("stars_" + dif.ToString() + "_" + level.ToString(), setStars);
    }

    /// <summary>
    /// True only for three stars on a level whose stored record is lower, which matches the cases
    /// where SetStars grants the bonus.
    /// </summary>
    public static bool AddThreeStarBonus(int level, Level.Difficulty dif, int setStars)
    {
        if (setStars < 3)
            return false;

        if (StarMain.CheckLevel(level, dif))
        {
            int stars = setStars - StarMain.GetStars(level, dif);
            if (stars > 0)
                return true;
        }
        return false;
    }

    public static int GetStars(int level, Level.Difficulty dif)
    {
        return Prefs.GetInt("stars_" + dif.ToString() + "_" + level.ToString());
    }

    public static string GetPercent(float val)
    {
        // Converts a fraction to a whole-percent string; for example, 0.75 gives 75.
        return Mathf.RoundToInt(val * 100).ToString();
    }

    public static int RoundToFifties(float val, float valMax)
    {
        // The step is 1000 above a max of 10000, 100 above 1000, and otherwise 50. val is floored
        // to the step, with 50 as the lowest result: val 1234 with max 5000 gives 1200, and val 30
        // with max 500 gives 50.
        int level10 = (valMax > 10000) ? 1000 : ((valMax > 1000) ? 100 : 50);
        int result = (int)val / level10 * level10;
        result = result > 50 ? result : 50;
        return result;
    }



    #region ILocalized implementation

    public void DoLocalize()
    {
        // Strings reload on first use and whenever the language changes, and the specials' strings
        // are refreshed with them.
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            complete = Localization.GetString("Tasks", "complete");
            failed = Localization.GetString("Tasks", "failed");
            lifeMoreThan = Localization.GetString("Tasks", "lifeMoreThan");
            lifeMoreThanBegin = Localization.GetString("Tasks", "lifeMoreThanBegin");
            energyDontFall = Localization.GetString("Tasks", "energyDontFall");
            energyMoreThan = Localization.GetString("Tasks", "energyMoreThan");
            turretDefs = Localization.GetString("Tasks", "turretDefs");
            noHitsForTime = Localization.GetString("Tasks", "noHitsForTime");
            accuracyTask = Localization.GetString("Tasks", "accuracyTask");
            multiCombo = Localization.GetString("Tasks", "multiCombo");
            multiCombo2 = Localization.GetString("Tasks", "multiCombo2");
            specialKill = Localization.GetString("Tasks", "specialKill");
            destroyUnit = Localization.GetString("Tasks", "destroyUnit");
            destroyOneUnitBySpecial = Localization.GetString("Tasks", "destroyOneUnitBySpecial");
            destroyOneUnitBySpecial2 = Localization.GetString("Tasks", "destroyOneUnitBySpecial2");
            reachComboLevel = Localization.GetString("Tasks", "reachComboLevel");
            times = Localization.GetString("Tasks", "times");
            winComplete = Localization.GetString("Tasks", "winComplete");
            lifeDontFall = Localization.GetString("Tasks", "lifeDontFall");
            noSpecials = Localization.GetString("Tasks", "noSpecials");
            dontUseShield = Localization.GetString("Tasks", "dontUseShield");
            killTen = Localization.GetString("Tasks", "killTen");
            pillboxString = Localization.GetString("Tasks", "pillboxKill");
            units = Localization.GetCommonString("units");
            SpecialsLogic.DoLocalize();
            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }

        

        
    }




    public bool IsLocalized
    {
        get { return isLocalized; }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }
    }

    #endregion
}
