/*
 * Ends a level and carries its results forward. LoadStatsMenu checks tasks, sends achievement
 * events and opens the score or victory menu. SaveProgressToNextLevel stores stars, moves to the
 * next level through SetSettingsForLevel, then saves score, teslars and points.
 * SetSettingsForLevel uses the configured boss spawn levels to decide whether a level is a boss
 * fight or a lead-up level, and keeps bossIndex, lastBossIndex and spawnTimes in statics. Bonus
 * amounts come from setSettings and scale with the absolute level number; static properties read
 * through instance, so Awake must run first.
 */
using UnityEngine;

public class StatsLogic : MonoBehaviour, setSettingsInterFace
{
    /// <summary>
    /// Divisor for the allowed run-away count: the curve's unit count is integer-divided by this.
    /// </summary>
    private const int NO_MERCY_UNITS_DIV = 50;

    #region public
    public static StatsLogic instance;
    
    public enum Result : byte
    {
        LOSE, WIN
    }
    public enum LevelType : byte
    {
        Normal, BossFight
    }
    
    #endregion
    
    
    #region private

    private Result levelProgress;
    private LevelType levelType;
    private LevelType lastLevelType;
    private int levelsOnDifficultyCount;
    /// <summary>
    /// Three configured levels, one per boss; a boss's position in this array is the bossIndex used
    /// everywhere else.
    /// </summary>
    private int[] bossSpawnLevel;
    /// <summary>
    /// How many levels before a boss level count as its lead-up, during which spawnTimes counts
    /// upward.
    /// </summary>
    private int bossFirstAppearancePreLevel;
    private float bonusScore;
    private float bonusTeslars;
    private float accuracyBonusScore;
    private float flawlessVictoryScore;
    private float accuracyPercent;
    private int threeStarBonusTeslars;
    private int threeStarBonusScore;
    private float noMercyBonus;

    #endregion
    
    /// <summary>
    /// Gets the boss index.
    /// </summary>
    /// <value>
    /// The boss index.
    /// </value>
    /// 
    private static int bossIndex = -1;
    /// <summary>
    /// Boss index of the level just left. SetSettingsForLevel captures it before recomputing
    /// bossIndex, and SaveProgress uses it to scale the boss reward.
    /// </summary>
    private static int lastBossIndex = -1;
    
    public Result LevelProgress
    {
        get
        {
            return levelProgress;
        }
        set
        {
            levelProgress = value;
        }
    }

    public static LevelType GetLevelType
    {
        get
        {
            return instance.levelType;
        }
    }

    public static int LevelsCount
    {
        get
        {
            return instance.levelsOnDifficultyCount;
        }
    }

    public static int[] BossSpawnLevel
    {
        get
        {
            return instance.bossSpawnLevel;
        }
    }

    public static int BossFirstAppearancePreLevel
    {
        get
        {
            return instance.bossFirstAppearancePreLevel;
        }
    }

    public static float BonusScore
    {
        get
        {
            return instance.bonusScore;
        }
    }
    
    public static float BonusTeslars
    {
        get
        {
            return instance.bonusTeslars;
        }
    }

    public static float AccuracyBonusScore
    {
        get
        {
            return instance.accuracyBonusScore;
        }
    }
    
    public static float FlawlessVictoryScore
    {
        get
        {
            return instance.flawlessVictoryScore;
        }
    }
    
    public static float AccuracyPercent
    {
        get
        {
            return instance.accuracyPercent;
        }
    }
    
    public static int ThreeStarBonusTeslars
    {
        get
        {
            return instance.threeStarBonusTeslars;
        }
    }
    
    public static int ThreeStarBonusScore
    {
        get
        {
            return instance.threeStarBonusScore;
        }
    }

    public static float NoMercyBonusScore
    {
        get
        {
            return instance.noMercyBonus;
        }
    }

    void Awake()
    {
        // Every static accessor dereferences instance, so any of them called before this runs
        // throws a NullReferenceException.
        instance = this;
    }
    
    public void LoadStatsMenu(Result result)
    {
        // Tasks are checked first so their outcome is settled before achievements and menus run.
        StarMain.CheckTasks();
        levelProgress = result;

        // Send achievements
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.Veteran, new object[] { Level.instance.levelNumber, result == StatsLogic.Result.WIN ? true : false });
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.Unstoppable, new object[] { Level.instance.levelNumber, result == StatsLogic.Result.WIN ? true : false });
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.Unachievable, new object[] { Level.instance.levelNumber, result == StatsLogic.Result.WIN ? true : false });
        
        switch (levelProgress)
        {
            case Result.WIN:
                // Defender and Untouchable need a win with no hit taken by the Tesla.
                if (!TeslaScript.instance.IsWasHitted)
                {
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.Defender, 1);
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.Untouchable, 1);
                }
                // Tactician needs an absolute level of 10 or more (for example level 4 with
                // DifficultyLevelAdd 6) and no specials used.
                if (Level.instance.levelNumber + Level.instance.DifficultyLevelAdd >= 10 && TeslaScript.instance.UsedSpecials == 0)
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.Tactician, 1);

                // NoMercy: the number of run-aways must not exceed GetRunAwayAllowed for this
                // level and difficulty.
                if (Level.instance.runAways <= GetRunAwayAllowed(Level.instance.levelNumber, Level.instance.difficulty))
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.NoMercy, 1);

                if (TeslaScript.instance.life < TeslaScript.instance.lifeMax * 0.3f)
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.Lucky, 1);

                if (TeslaScript.instance.energy < TeslaScript.instance.maxEnergy * 0.1f)
                    AchievmentMain.SendEvent(AchievmentMain.AchievementID.EnergyWaster, 1);

                // A boss win shows the victory menu and saves progress right here, while a normal
                // win only opens the score menu. A win calls ClearLevelObjects, and a loss calls
                // ClearLevel instead.
                if (levelType == LevelType.BossFight)
                {
                    ScoreMenuTW.instance.DestroyFireWork();
                    VictoryMenu.instance.Create(GetBossIndex, Level.instance.ReplayLevel);
                    SaveProgressToNextLevel();
                }
                else
                {
                    ScoreMenuTW.instance.Create(true, Level.instance.ReplayLevel);
                }
                Level.ClearLevelObjects();
            break;
            case Result.LOSE:
                ScoreMenuTW.instance.Create(false, Level.instance.ReplayLevel);
                Level.ClearLevel();
            break;
        }
    }

    // Returns how many units can run away or survived through level on defined level and difficulty and not get penalty
    public static int GetRunAwayAllowed(int level, Level.Difficulty dif)
    {
        // The curve is sampled at the absolute level, level + difficulty * LevelsCount, and the
        // truncated count is integer-divided by 50. With 30 levels per difficulty, level 5 on
        // difficulty 1 samples at 35, and 260.7 units allow 260 / 50 = 5.
        return (int)Level.instance.VandalCurrentDeviceCount.Evaluate(level + (byte)dif * LevelsCount) / NO_MERCY_UNITS_DIV;
    }
    public static string GetLevelBonus()
    {
        string result = string.Empty;
        // Builds one line per combo key: its enum name, "=", and its count.
        foreach (byte index in Level.instance.comboCounts.Keys)
            result += (Level.ComboStreakAchivements) index + " = " + Level.instance.comboCounts[index] + "\r\n";
        return result;
    }
    
    public static string GetLevelMoney()
    {
        string result = Localization.GetCommonString("score") + ": $" + Level.instance.currentLevelScore + "\r\n "
            + Localization.GetCommonString("points") + ":" + Level.instance.points + "\r\n"
                + Localization.GetCommonString("score") + ": $" + Level.instance.levelScore + "\r\n "
                    + Localization.GetCommonString("teslars") + ":" + Level.instance.levelTeslars;
        return result;
    }
    
    // save all progress, that was collected on level
    public void SaveProgressToNextLevel()
    {
        // Normal levels save the stars they earned; a boss level always records 3 stars.
        if (GetLevelType == LevelType.Normal)
        {
            StarMain.SaveStars();
        }
        else
        {
            StarMain.SetStars(Level.instance.levelNumber, Level.instance.difficulty, 3);
        }
        // An analytics event is sent every tenth level.
        if(Level.instance.levelNumber % 10 == 0)
            FlurryTW2.SendEvent("TW2  completed = "+ Level.instance.levelNumber + "  at diffuculty =" + Level.instance.difficulty + " Score = " + Level.instance.levelScore + " teslars = " + Level.instance.levelTeslars);
        
        SpecialsLogic.SaveProgressConsumableSpecials();
        
        Level level = Level.instance;
        // levelType is captured here because SetSettingsForLevel below overwrites it for the next
        // level, while SaveProgress still needs the finished level's type.
        lastLevelType = levelType;
        if (level.levelNumber == 1 && level.difficulty == 0)
            Prefs.SetInt("upgradeAirStrike", 1);
        
        // Advances Level.instance.levelNumber by one and sets lastBossIndex to the finished
        // level's boss index; SaveProgress relies on both.
        SetSettingsForLevel(level.levelNumber + 1);
        if (!level.ReplayLevel)
        {
            SaveProgress();
        }
        else
        {
            AddReplayProgress();
        }
        
        // Send score to leaderboards
        AchievmentMain.SendLeaderBoard(Prefs.GetInt("playerPoints"));
        StarMain.instance.GenerateNewTasks();
        // Leaves the result at LOSE for the next level.
        LevelProgress = Result.LOSE;
    }
    
    private void SaveProgress()
    {
        // Runs after SetSettingsForLevel, so levelNumber is already the next level; it is stored
        // as the reached level and as levelAccess.
        Prefs.SetInt("playerLevel", Level.instance.levelNumber);
        TW2FaceBook.SetScore(Level.instance.levelNumber + (byte) Level.instance.difficulty * LevelsCount);
        Level.instance.levelAccess = Level.instance.levelNumber;

        // So can't use cheat to recover tesla arena after death.
        Prefs.SetFloat("teslaLife",Level.instance.tesla.life);
        Prefs.SetFloat("teslaEnergy",Level.instance.tesla.energy);
        
        // Save turret info after battle
        TurretsLogic.instance.CheckSlots();
        // Bonuses are computed for levelNumber - 1, the level just finished, because levelNumber
        // has already advanced.
        if (lastLevelType == LevelType.Normal)
        {
            Level.instance.currentLevelScore += AccuracyBonus(Level.instance.levelNumber - 1, Level.instance.difficulty, false);
            Level.instance.currentLevelScore += FlawlessBonus(Level.instance.levelNumber-1, Level.instance.difficulty, false);
            Level.instance.currentLevelScore += NoMercyBonus(Level.instance.levelNumber - 1, Level.instance.difficulty, false);
            foreach (byte index in Level.instance.comboCounts.Keys)
                Level.instance.currentLevelScore += GetComboBonus((Level.ComboStreakAchivements) index);
            Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") 
                                                             + Level.instance.currentLevelScore);
        }
        else
        {
            // The boss reward scales with boss position and difficulty: lastBossIndex 1 on
            // difficulty 2 multiplies the base by (1 + 1) * (2 + 1) = 6.
            Prefs.SetFloat("playerScore", Prefs.GetFloat("playerScore") 
                                          + bonusScore * ((lastBossIndex+1) * ((byte)Level.instance.difficulty + 1)));
            Prefs.SetFloat("playerTeslars", Prefs.GetFloat("playerTeslars") 
                                            + bonusTeslars * ((lastBossIndex + 1) * ((byte) Level.instance.difficulty + 1)));
        }
        // save level score!
        Level.instance.levelScore = Prefs.GetFloat("playerScore");
        
        // Save level teslars!
        Level.instance.levelTeslars = Prefs.GetFloat("playerTeslars");
                                    
        // Save progress on leaderboards
        Prefs.SetString("playerPoints", (Prefs.GetInt("playerPoints") + Level.instance.points).ToString());
                                    
        // Runs last so it sees the advanced level number and can roll over to the next difficulty.
        NextDifficultyGo();
    }

    public static float ScoreThreeStarsLevel(int level, Level.Difficulty dif)
    {
        // Like the other bonuses, this scales with the absolute level index, level + difficulty *
        // LevelsCount.
        return ThreeStarBonusScore * (level + (byte)dif * LevelsCount);
    }

    public static float AccuracyBonus(int level, Level.Difficulty dif, bool isReplay)
    {
        if (isReplay)
            return 0;

        // The shots check avoids dividing by zero. For example, 45 hits in 60 shots is 0.75; if
        // AccuracyPercent is 0.75 or less, the result is AccuracyBonusScore times the absolute
        // level.
        if (Level.instance.shots > 0
            && (float)Level.instance.hits / Level.instance.shots >= AccuracyPercent)
            return AccuracyBonusScore * (level + (byte) dif * LevelsCount);
        return 0;
    }
    
    public static float NoMercyBonus(int level, Level.Difficulty dif, bool isReplay)
    {
        if (isReplay)
            return 0;
        
        // More run-aways than allowed forfeits the whole bonus; there is no partial amount.
        if (Level.instance.runAways > GetRunAwayAllowed(level, dif))
            return 0;
        return NoMercyBonusScore * (level + (byte)dif * LevelsCount);
    }
    
    public static float FlawlessBonus(int level, Level.Difficulty dif, bool isReplay)
    {
        if (isReplay)
            return 0;
        if (!TeslaScript.instance.IsWasHitted)
            return FlawlessVictoryScore * (level + (byte) dif * LevelsCount);
        return 0;
    }
    
    public static float GetComboBonus(Level.ComboStreakAchivements combo)
    {
        // The count of that combo times its score per combo; the key must exist in comboCounts, or
        // the indexer throws.
        return Level.instance.comboCounts[(byte)combo] * Level.instance.GetComboScore(combo);
    }
    
    private void AddReplayProgress()
    {
    }

    public static void SetSettingsForLevel(int level)
    {
        // Order matters: the old bossIndex is saved as lastBossIndex before it is recomputed.
        lastBossIndex = bossIndex;
        spawnTimes = 0;
        int result = -1;
        // An exact match makes the level a boss fight, with bossIndex set to that boss's slot and
        // spawnTimes left at 0.
        for (int i = 0; i < instance.bossSpawnLevel.Length; i++)
            if (level == instance.bossSpawnLevel[i])
            {
                result = i;
                instance.levelType = LevelType.BossFight;
                break;
            }
        bossIndex = result;
        if (result < 0)
        {
            instance.levelType = LevelType.Normal;
            // Otherwise, a level within BossFirstAppearancePreLevel levels before a boss spawn
            // level gets the first such boss's index, and spawnTimes counts up from 1. With a boss
            // at 10 and a lead-up of 3, levels 7, 8 and 9 get spawnTimes 1, 2 and 3. Any other
            // level keeps bossIndex -1.
            for (int i = 0; i < instance.bossSpawnLevel.Length; i++)
                if (level >= instance.bossSpawnLevel[i] - BossFirstAppearancePreLevel
                    && level < instance.bossSpawnLevel[i])
                {
                    bossIndex = i;
                    spawnTimes = level - (instance.bossSpawnLevel[i] - BossFirstAppearancePreLevel) + 1;
                    break;
                }
        }
        // The level number is set last; SaveProgress and NextDifficultyGo read it afterwards.
        Level.instance.levelNumber = level;
    }

    /// <summary>
    /// Lead-up counter for the upcoming boss; it is 0 on boss levels and on levels with no boss
    /// ahead.
    /// </summary>
    private static int spawnTimes;
    public static int GetBossIndex
    {
        get
        {
            return bossIndex;
        }
    }
    public static int SpawnTimes
    {
        get
        {
            return spawnTimes;
        }
    }

    /// <summary>
    /// Used after dying during a level. It reloads specials, turrets, score and upgrades and resets
    /// the Tesla; Story mode resets tasks, and other modes clear them.
    /// </summary>
    public void RestoreProgressLevel()
    {
        // Restore after dying during level.
        SpecialsLogic.HotsLoad();
        TurretsLogic.instance.LevelLoad();
        TurretsLogic.UITurretVisible(false);
        Level.instance.levelScore = Prefs.GetFloat("playerScore");
        UpgradeLogic.instance.CallAll();
        SkinMenu.DoUpgradesForCurrentSkin();
        TeslaScript.instance.Reset();
        if(Level.instance.gameMode == Level.GameMode.Story)
            StarMain.instance.ResetTasks();
        else
            StarMain.instance.ClearTasks();
    }
    
    private void ViewSurviveScoretoBoard(Rect pos)
    {
        // Draws the top 10 entries as GUI boxes 35 pixels apart, starting one row below pos.y.
        for (int i = 1; i <= 10; i++)
        {
            ScorePlayer sp = Prefs.GetTop(i);
            GUI.Box(new Rect(pos.x + pos.width * 0.3f, pos.y + i * 35, 100, 30), sp.Position + ")" + sp.Name + ":" + sp.Score + "|");
        }
    }
    
    // Go to next difficulty level.
    public static void NextDifficultyGo()
    {
        // Fires only once the advanced level number has gone past LevelsCount.
        if (Level.instance.levelNumber > LevelsCount)
        {
            if (Level.instance.difficulty != Level.Difficulty.HARD)
            {
                // So go to next difficulty level:
                Level.instance.difficulty = (Level.Difficulty)(byte)(Level.instance.difficulty + 1);
                // Play restarts at level 1 of the next difficulty, and Story mode saves both
                // values.
                SetSettingsForLevel(1);
                    
                if (Level.instance.gameMode == Level.GameMode.Story)
                {
                    // Save difficulty level!
                    Prefs.SetInt("difficulty", (byte) Level.instance.difficulty);
                    Prefs.SetInt("playerLevel", Level.instance.levelNumber);
                }
            }
            else
            {
                // On HARD, Story mode clamps the level back to the last one and sets endPlay.
                if (Level.instance.gameMode == Level.GameMode.Story)
                {
                    // So if CAMPAIGN, we go to WIN station.
                    Prefs.SetInt("playerLevel", LevelsCount);
                    SetSettingsForLevel(LevelsCount);
                    Prefs.SetInt("endPlay", 1);
                }
                Debug.Log("WIN");
            }
        }
    }
    
    // Saves the current progress for SURVIVAL mode.
    public static void SaveSurvivalProgress()
    {
        Prefs.SetInt("survivalLevel",Level.instance.levelNumber);
        Prefs.SetFloat("teslaLifeSurvival",TeslaScript.instance.life);
        Prefs.SetFloat("teslaEnergySurvival",TeslaScript.instance.energy);

        if (TurretsLogic.instance.slots[0].cannonScript != null)
            Prefs.SetFloat("cannonSlot1LevelSurvivalLife",TurretsLogic.instance.slots[0].cannonScript.life);
        else
            Prefs.SetFloat("cannonSlot1LevelSurvivalLife",0);

        if (TurretsLogic.instance.slots[1].cannonScript != null)
            Prefs.SetFloat("cannonSlot2LevelSurvivalLife",TurretsLogic.instance.slots[1].cannonScript.life);
        else
            Prefs.SetFloat("cannonSlot2LevelSurvivalLife", 1f);
    }
    
    // Resets the game session.
    public static void ResetSurvivalProgress()
    {
        Prefs.SetInt("survivalLevel",0);
        Prefs.SetFloat("teslaLifeSurvival",0);
        Prefs.SetFloat("teslaEnergySurvival",0);
        Prefs.SetFloat("cannonSlot1LevelSurvivalLife", 0);
        Prefs.SetFloat("cannonSlot2LevelSurvivalLife", 1f);
    }

    #region setSettingsInterFace members

    public void setSettings(string name)
    {
        // Loads the level count, the three boss spawn levels (in the order of the cyclop, cyborg
        // and copter keys) and every bonus amount from XML. This must run before any bonus or boss
        // lookup.
        levelsOnDifficultyCount = XMLTest.GetInt("difficulty", "CountOfLevels");
        bossSpawnLevel = new int[3];
        bossSpawnLevel[0] = XMLTest.GetInt("level", "bossCyclopSpawnLevel");
        bossSpawnLevel[1] = XMLTest.GetInt("level", "bossCyborgSpawnLevel");
        bossSpawnLevel[2] = XMLTest.GetInt("level", "bossCopterSpawnLevel");
        bossFirstAppearancePreLevel = XMLTest.GetInt("level", "bossFirstAppearancePreLevel");
        bonusScore = XMLTest.GetInt("level", "bossScoreBonus");
        bonusTeslars = XMLTest.GetInt("level", "bossTeslarsBonus");
        accuracyPercent = XMLTest.GetFloat("level", "accuracyPercentBonus");
        accuracyBonusScore = XMLTest.GetFloat("level", "accuracyBonusScore");
        flawlessVictoryScore = XMLTest.GetFloat("level", "flawlessVictoryBonusScore");
        threeStarBonusTeslars = XMLTest.GetInt("level", "threeStarBonusTeslars");
        threeStarBonusScore = XMLTest.GetInt("level", "threeStarBonusScore");
        noMercyBonus = XMLTest.GetFloat("level", "noMercy");
    }
    
    public string SettingsName
    {
        get
        {
            return string.Empty;
        }
    }
    #endregion
}
