/*
 * Tracks game achievements and a leaderboard through Unity's Social API, using Google Play Games
 * on Android. A scene object stores itself as a static singleton in Awake, and the static helpers
 * all go through that instance. Init must run after Awake: it activates Play Games on Android,
 * starts sign-in, and builds a table of progress trackers keyed by the enum member's name. Game
 * code then calls SendEvent with an amount, and the matching tracker adds it to progress saved in
 * PlayerPrefs. When progress reaches the target, the tracker reports the achievement as 100% and
 * plays a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Singleton MonoBehaviour. Its static methods read the instance set in Awake, so they fail with a
/// null reference before Awake has run.
/// </summary>
public class AchievmentMain : MonoBehaviour {


    /// <summary>
    /// These members are the keys for the ID table below and, through ToString, for allachievs. The
    /// lookup uses the member name, such as "Defender", not the numeric value.
    /// </summary>
    public enum AchievementID {
        Defender = 1000001,
        Untouchable = 1000002,
        Interceptor = 1000003,
        Tactician = 1000004,
        Merciful = 1000005,
        NoMercy = 1000006,
        Caesar = 1000007,
        Bombardier = 1000008,
        Miner = 1000009,
        BadSanta = 10000010,
        Ripper = 10000011,
        BigSpender = 10000012,
        GrandShocker = 10000013,
        Lucky = 10000014,
        EnergyWaster = 10000015,
        BronzeTesla = 10000016,
        SilverTesla = 10000017,
        GoldTesla = 10000018,
        BronzePower = 10000019,
        SilverPower = 10000020,
        GoldPower = 10000021,
        Millionaire = 10000022,
        God = 10000023,
        Veteran = 10000024,
        Unstoppable = 10000025,
        Unachievable = 10000026,
        StarWarrior = 10000027,
        Cleaner = 10000028,
        BossKiller = 10000029,
        EagleEye = 10000030
    }


    private const string leaderboardPlayMarket = "PLAY_GAMES_LEADERBOARD_ID";

    private const string leaderboardAmazon = "teslascores";

    /// <summary>
    /// Filled by Init and null until then, so SendEvent called before Init throws. Each value is a
    /// tracker whose id is the Play Games string for that achievement.
    /// </summary>
    Dictionary<string, IAchievable> allachievs;
    public static AchievmentMain instanse;
    public AudioClip[] audioClips;
    /// <summary>
    /// Set only by the two service event handlers below.
    /// </summary>
    public bool amazonSupported;

    /// <summary>
    /// Maps every AchievementID member to its Play Games id. That string is reported to Social and
    /// is also the tracker's PlayerPrefs key, so changing it resets the saved progress.
    /// </summary>
    private Dictionary<AchievementID, string> playMarketAchievements = new Dictionary<AchievementID, string> {
        {AchievementID.Defender, "PLAY_GAMES_ACHIEVEMENT_ID_DEFENDER" },
        {AchievementID.Untouchable, "PLAY_GAMES_ACHIEVEMENT_ID_UNTOUCHABLE" },
        {AchievementID.Interceptor, "PLAY_GAMES_ACHIEVEMENT_ID_INTERCEPTOR" },
        {AchievementID.Tactician, "PLAY_GAMES_ACHIEVEMENT_ID_TACTICIAN" },
        {AchievementID.Merciful, "PLAY_GAMES_ACHIEVEMENT_ID_MERCIFUL" },
        {AchievementID.NoMercy, "PLAY_GAMES_ACHIEVEMENT_ID_NO_MERCY" },
        {AchievementID.Caesar, "PLAY_GAMES_ACHIEVEMENT_ID_CAESAR" },
        {AchievementID.Bombardier, "PLAY_GAMES_ACHIEVEMENT_ID_BOMBARDIER" },
        {AchievementID.Miner, "PLAY_GAMES_ACHIEVEMENT_ID_MINER" },
        {AchievementID.BadSanta, "PLAY_GAMES_ACHIEVEMENT_ID_BAD_SANTA" },
        {AchievementID.Ripper, "PLAY_GAMES_ACHIEVEMENT_ID_RIPPER" },
        {AchievementID.BigSpender, "PLAY_GAMES_ACHIEVEMENT_ID_BIG_SPENDER" },
        {AchievementID.GrandShocker, "PLAY_GAMES_ACHIEVEMENT_ID_GRAND_SHOCKER" },
        {AchievementID.Lucky, "PLAY_GAMES_ACHIEVEMENT_ID_LUCKY" },
        {AchievementID.EnergyWaster, "PLAY_GAMES_ACHIEVEMENT_ID_ENERGY_WASTER" },
        {AchievementID.BronzeTesla, "PLAY_GAMES_ACHIEVEMENT_ID_BRONZE_TESLA" },
        {AchievementID.SilverTesla, "PLAY_GAMES_ACHIEVEMENT_ID_SILVER_TESLA" },
        {AchievementID.GoldTesla, "PLAY_GAMES_ACHIEVEMENT_ID_GOLD_TESLA" },
        {AchievementID.BronzePower, "PLAY_GAMES_ACHIEVEMENT_ID_BRONZE_POWER" },
        {AchievementID.SilverPower, "PLAY_GAMES_ACHIEVEMENT_ID_SILVER_POWER" },
        {AchievementID.GoldPower, "PLAY_GAMES_ACHIEVEMENT_ID_GOLD_POWER" },
        {AchievementID.Millionaire, "PLAY_GAMES_ACHIEVEMENT_ID_MILLIONAIRE" },
        {AchievementID.God, "PLAY_GAMES_ACHIEVEMENT_ID_GOD" },
        {AchievementID.Veteran, "PLAY_GAMES_ACHIEVEMENT_ID_VETERAN" },
        {AchievementID.Unstoppable, "PLAY_GAMES_ACHIEVEMENT_ID_UNSTOPPABLE" },
        {AchievementID.Unachievable, "PLAY_GAMES_ACHIEVEMENT_ID_UNACHIEVABLE" },
        {AchievementID.StarWarrior, "PLAY_GAMES_ACHIEVEMENT_ID_STAR_WARRIOR" },
        {AchievementID.Cleaner, "PLAY_GAMES_ACHIEVEMENT_ID_CLEANER" },
        {AchievementID.BossKiller, "PLAY_GAMES_ACHIEVEMENT_ID_BOSS_KILLER" },
        {AchievementID.EagleEye, "PLAY_GAMES_ACHIEVEMENT_ID_EAGLE_EYE" },
    };



    
    /// <summary>
    /// A plain dictionary lookup on the singleton. It throws KeyNotFoundException if a member has
    /// no entry in the table above.
    /// </summary>
    public static string AchievementToString(AchievementID ach) {
        return instanse.playMarketAchievements[ach];
    }

    void Awake()
    {
        instanse = this;
    }

    /// <summary>
    /// Starts sign-in if needed but does not wait for it. With Play Games active, the UI opens on
    /// the configured leaderboard; otherwise Unity's generic leaderboard UI is shown.
    /// </summary>
    public static void ShowLeaderBoard()
    {
        CheckAuthentificate();


        PlayGamesPlatform playGames = Social.Active as PlayGamesPlatform;
        if (playGames != null) {
            playGames.ShowLeaderboardUI(leaderboardPlayMarket);
        }
        else {
            Social.ShowLeaderboardUI();
        }
            
     
    }

    /// <summary>
    /// Reads the sign-in state right after CheckAuthentificate. Authenticate reports its result
    /// through a callback, so the UI opens only if the user is already signed in when this check
    /// runs.
    /// </summary>
    public static void ShowAchievementsUI()
    {
        CheckAuthentificate();

        if (Social.localUser.authenticated) {

            Social.ShowAchievementsUI();

        }
       
    }

    /// <summary>
    /// Asks for sign-in only on Android and iPhone, and only when the local user is not signed in
    /// yet. On any other platform it does nothing. The outcome goes to Result, which only logs it.
    /// </summary>
    public static void CheckAuthentificate() {
        if (Application.platform == RuntimePlatform.Android) {
            if (!Social.localUser.authenticated) {
                Social.localUser.Authenticate(instanse.Result);
            }
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer) {
            if (!Social.localUser.authenticated) {
                Social.localUser.Authenticate(instanse.Result);
            }
        }
       
    }

    /// <summary>
    /// On Android, PlayGamesPlatform.Activate makes Play Games the active Social platform, so it
    /// runs before the sign-in request. Calling Init again replaces the dictionary, and each new
    /// tracker reloads its state from PlayerPrefs.
    /// </summary>
    public void Init() {
        if (Application.platform == RuntimePlatform.Android) {

            PlayGamesPlatform.Activate();
        }

        CheckAuthentificate();

        allachievs = new Dictionary<string, IAchievable>();

        // The second argument is the amount needed to complete. For example, Defender finishes
        // after 2 units are reported and BigSpender after 100000.
        allachievs[AchievementID.Defender.ToString()] = new ParentAchive(AchievementToString(AchievementID.Defender),2);
        allachievs[AchievementID.Untouchable.ToString()] = new ParentAchive(AchievementToString(AchievementID.Untouchable),5);
        allachievs[AchievementID.Interceptor.ToString()] = new ParentAchive(AchievementToString(AchievementID.Interceptor), 10);
        allachievs[AchievementID.Tactician.ToString()] = new ParentAchive(AchievementToString(AchievementID.Tactician), 5);
        allachievs[AchievementID.Merciful.ToString()] = new ParentAchive(AchievementToString(AchievementID.Merciful), 20);
        allachievs[AchievementID.NoMercy.ToString()] = new ParentAchive(AchievementToString(AchievementID.NoMercy), 10);
        allachievs[AchievementID.Caesar.ToString()] = new ParentAchive(AchievementToString(AchievementID.Caesar), 100);
        allachievs[AchievementID.Bombardier.ToString()] = new ParentAchive(AchievementToString(AchievementID.Bombardier), 50);
        allachievs[AchievementID.Miner.ToString()] = new ParentAchive(AchievementToString(AchievementID.Miner), 50);
        allachievs[AchievementID.BadSanta.ToString()] = new ParentAchive(AchievementToString(AchievementID.BadSanta), 50);
        allachievs[AchievementID.Ripper.ToString()] = new ParentAchive(AchievementToString(AchievementID.Ripper), 50);
        allachievs[AchievementID.BigSpender.ToString()] = new ParentAchive(AchievementToString(AchievementID.BigSpender), 100000);
        allachievs[AchievementID.GrandShocker.ToString()] = new ParentAchive(AchievementToString(AchievementID.GrandShocker), 100);
        allachievs[AchievementID.Lucky.ToString()] = new ParentAchive(AchievementToString(AchievementID.Lucky), 3);
        allachievs[AchievementID.EnergyWaster.ToString()] = new ParentAchive(AchievementToString(AchievementID.EnergyWaster), 3);
        allachievs[AchievementID.BronzeTesla.ToString()] = new ParentAchive(AchievementToString(AchievementID.BronzeTesla), 1);
        allachievs[AchievementID.SilverTesla.ToString()] = new ParentAchive(AchievementToString(AchievementID.SilverTesla), 1);
        allachievs[AchievementID.GoldTesla.ToString()] = new ParentAchive(AchievementToString(AchievementID.GoldTesla), 1);
        allachievs[AchievementID.BronzePower.ToString()] = new ParentAchive(AchievementToString(AchievementID.BronzePower), 1);
        allachievs[AchievementID.SilverPower.ToString()] = new ParentAchive(AchievementToString(AchievementID.SilverPower), 1);
        allachievs[AchievementID.GoldPower.ToString()] = new ParentAchive(AchievementToString(AchievementID.GoldPower), 1);
        allachievs[AchievementID.Millionaire.ToString()] = new ParentAchive(AchievementToString(AchievementID.Millionaire), 1000000);
        allachievs[AchievementID.God.ToString()] = new ParentAchive(AchievementToString(AchievementID.God), 1);
        allachievs[AchievementID.Veteran.ToString()] = new LevelAchieve(AchievementToString(AchievementID.Veteran), 20);
        allachievs[AchievementID.Unstoppable.ToString()] = new LevelAchieve(AchievementToString(AchievementID.Unstoppable), 40);
        allachievs[AchievementID.Unachievable.ToString()] = new LevelAchieve(AchievementToString(AchievementID.Unachievable), 60);
        allachievs[AchievementID.StarWarrior.ToString()] = new ParentAchive(AchievementToString(AchievementID.StarWarrior), 50);
        allachievs[AchievementID.Cleaner.ToString()] = new ParentAchive(AchievementToString(AchievementID.Cleaner), 50);
        allachievs[AchievementID.BossKiller.ToString()] = new BossAchieve(AchievementToString(AchievementID.BossKiller), 3);
        allachievs[AchievementID.EagleEye.ToString()] = new ParentAchive(AchievementToString(AchievementID.EagleEye), 20);
    }

    /// <summary>
    /// Records that the service is unavailable, after logging the reason it received.
    /// </summary>
    private void HandleServiceNotReadyEvent(string obj)    {
        Debug.Log("Service is not ready" + obj);
        amazonSupported = false;
    }

    private void HandleServiceReadyEvent() {
        Debug.Log("Service is ready devuser01");
        amazonSupported = true;
    }

    /// <summary>
    /// Scores are sent only on Android with a signed-in user; the call does nothing anywhere else.
    /// The result is only logged.
    /// </summary>
    public static void SendLeaderBoard(int score)
    {
        if (Application.platform == RuntimePlatform.Android  && Social.localUser.authenticated)
        {
            Social.ReportScore(score, leaderboardPlayMarket, (result) =>
            {
                Debug.Log("Result = " + result);
            });

        }
    }

    /// <summary>
    /// Forwards obj to the tracker's UpdateData. On Android this needs a signed-in user. In the
    /// editor it runs without sign-in, but OnCompleted still needs sign-in to report. On other
    /// platforms, iPhone included, events are dropped.
    /// </summary>
    public static void SendEvent(AchievementID achieveId,object obj)
    {
        if (Application.platform == RuntimePlatform.Android) {
            if (Social.localUser.authenticated && instanse.allachievs.ContainsKey(achieveId.ToString())) {
                instanse.allachievs[achieveId.ToString()].UpdateData(obj);
            }
        }
        else if(Application.isEditor) {
            if (instanse.allachievs.ContainsKey(achieveId.ToString())) {
                instanse.allachievs[achieveId.ToString()].UpdateData(obj);
            }
        }
        
    }




    /// <summary>
    /// Callback for Authenticate; it only logs whether sign-in succeeded.
    /// </summary>
    void Result(bool res) {
        Debug.Log("Authentificate = " + res);
    }
}

/// <summary>
/// Counter-based tracker. Progress is kept in PlayerPrefs under the achievement id, and a
/// completion flag is kept under the id with "Done" appended.
/// </summary>
public class ParentAchive : IAchievable{


    protected int currentProgrees;
    protected int needToComplete;

    protected bool complete;

    protected string achievementName;

    /// <summary>
    /// Leaves every field at its default: no name, zero progress and a target of 0.
    /// </summary>
    public ParentAchive() {

    }
    

    /// <summary>
    /// Loads saved progress, or saves 0 the first time this id is seen. The completed flag is true
    /// only when the stored "Done" value equals 1.
    /// </summary>
    public ParentAchive(string n,int need) {
        achievementName = n;
        needToComplete = need;

        if (PlayerPrefs.HasKey(n)) {

            currentProgrees = PlayerPrefs.GetInt(n);

        }
        else {
            currentProgrees = 0;
            PlayerPrefs.SetInt(n, 0);
        }

        if (PlayerPrefs.HasKey(achievementName + "Done")) {
            if (PlayerPrefs.GetInt(achievementName + "Done") == 1)
            {
                complete = true;
            }
            else
            {
                complete = false;
            }
    }
        else {
            complete = false;
        }
    }

    /// <summary>
    /// obj must be a boxed int, since the cast throws for any other type. For example, with need 5
    /// and progress 3, adding 4 gives 7, so OnCompleted runs, progress is clamped to 5 and 5 is
    /// saved. Later calls skip the addition and only retry OnCompleted while complete is still
    /// false.
    /// </summary>
    public virtual void UpdateData(object obj) {

        if (currentProgrees < needToComplete) {
           
            currentProgrees += (int)obj;


            if (currentProgrees >= needToComplete) {

                OnCompleted();
                // Clamping keeps the saved value at the target. Later calls then take the else
                // branch instead of adding more.
                currentProgrees = needToComplete;


            }

            PlayerPrefs.SetInt(achievementName, currentProgrees);
        }
        else {
            if ( !complete) {

                OnCompleted();
            }
        }

        Debug.Log("Current = " + currentProgrees + " need = " + needToComplete);

    }

    /// <summary>
    /// Does nothing unless the user is signed in. In that case complete stays false, so the next
    /// UpdateData call tries again. On success it reports 100% progress, saves the Done flag and
    /// plays audioClips[0], which must exist on the singleton.
    /// </summary>
    public virtual void OnCompleted() {

        if (Social.localUser.authenticated) {
            Social.ReportProgress(achievementName, 100, null);
            complete = true;
            PlayerPrefs.SetInt(achievementName + "Done", 1);
            SoundTW.CreateSound(AchievmentMain.instanse.audioClips[0], false, AchievmentMain.instanse.audioClips[0].length);
        }
    }

    /// <summary>
    /// The achievement id string that is used for reporting and as the PlayerPrefs key.
    /// </summary>
    public string Achive {
        get {
            return achievementName;
        }
    }

    public bool Completed
    {
        get
        {
            return complete;
        }
    }

    /// <summary>
    /// Saved count, never above Need after a completing update.
    /// </summary>
    public int Progress {
        get {
            return currentProgrees;
        }
    }
    public int Need {
        get {
            return needToComplete;
        }
    }
}
