/*
 * Sets up survival-mode rewards. A menu singleton fills one array of checkpoint rewards and one
 * array of group rewards when Init runs. Reward grants itself once through GetReward, and only
 * when CheckAward holds. SurvivalCheckPoint passes once the level's points reach a threshold.
 * SurvivalGroup passes once every IdCount in it has reached its needed count, with counts raised
 * by messages whose string form matches an id.
 */
using UnityEngine;

public class SurvivalMenuTW : MenuParentNew
{
    /// <summary>
    /// Arrays are sized 10, but CreateRewards fills only index 0 of each, so the other slots stay
    /// null.
    /// </summary>
    const int CountListRewards = 10;
    const int CountGroupRewards = 10;
    private IRewardable[] listRewards;
    private IRewardable[] groupRewars;
    private int currentGroup;
    private int nextListReward;


    public static SurvivalMenuTW instance;

    public SurvivalMenuTW()
    {
        
    }

    void Awake()
    {
        // Init reads this static, so it must run after Awake.
        instance = this;
    }

    #region static methods
    public static void Init()
    {
        instance.CreateRewards();


    }





    #endregion

    #region generating rewards
    private void CreateRewards()
    {
        listRewards = new IRewardable[CountListRewards];
        groupRewars = new IRewardable[CountGroupRewards];
        // Score 1000 and teslars 1, not yet finished, and reached at 1000 points.
        listRewards[0] = new SurvivalCheckPoint(1000f, 1f, false, 1000f);

        // Each counter starts at 0 and needs 100, 50 or 25 kills of its unit type.
        groupRewars[0] = new SurvivalGroup(1000f, 1f, false, 
            new IdCount(100, 0, AllEnemies.Units.stickVandal.ToString()),
            new IdCount(50, 0, AllEnemies.Units.stickGrenade.ToString()),
            new IdCount(25, 0, AllEnemies.Units.stickJedai.ToString()));
    }
    #endregion

    #region load method
    public void ProfileLoad()
    {}
    #endregion

    #region dedelate methods
    public static void SendMessage(object obj)
    {}
    #endregion
}

internal class Reward : IRewardable
{
    protected bool completed;
    protected float score;
    protected float teslars;

    public Reward(float sc, float tslrs, bool finished)
    {
        score = sc;
        teslars = tslrs;
        completed = finished;
    }
    public virtual void GetMessage(object obj) { }
    public virtual bool CheckAward()
    {
        return true;
    }


    /// <summary>
    /// The completed check means GetRewardOnComplete runs at most once per reward. Because the base
    /// CheckAward returns true, a plain Reward is granted on its first call.
    /// </summary>
    public void GetReward()
    {
        if (!IsRewardComplete && CheckAward())
        {
            GetRewardOnComplete();
            completed = true;
        }
    }
    protected virtual void GetRewardOnComplete() { }


    public bool IsRewardComplete { get { return completed; } }

    public float Score { get { return score; } }

    public float Teslars { get { return teslars; } }

}
internal class SurvivalCheckPoint : Reward
{
    float needPoints;

    public SurvivalCheckPoint(float sc, float tslrs, bool finished, float needPoints) : base(sc, tslrs, finished)
    {
        this.needPoints = needPoints;
    }

    public float NeedPoints { get { return needPoints; } }

    public override bool CheckAward()
    {
        // Uses >=, so exactly 1000 points against a needPoints of 1000 passes.
        if(Level.instance.points >= needPoints)
        {
            return true;
        }
        return false;
    }
}

internal class SurvivalGroup : Reward
{
    IdCount[] unitsInGroup;
    public SurvivalGroup(float sc, float tslrs, bool finished, params IdCount[] idCounts) : base(sc, tslrs, finished)
    {
        unitsInGroup = idCounts;
        Debug.Log(" length = " + unitsInGroup.Length + "   id =  " + unitsInGroup[0].Id);
    }

    /// <summary>
    /// A matching message raises that counter and tries GetReward once the counter is met.
    /// GetReward still requires all counters to be complete, so the 100th stickVandal alone grants
    /// nothing until the grenade and jedai counts are also met.
    /// </summary>
    public override void GetMessage(object obj)
    {
        foreach(var p in unitsInGroup)
        {
            if(obj.ToString() == p.Id)
            {
                p.CurrentCount++;
                if (p.CheckComplete())
                {
                    GetReward();
                }
            }
        }
    }

    public override bool CheckAward()
    {
        foreach(var p in unitsInGroup)
        {
            if (!p.CheckComplete())
                return false;
        }
        return true;
    }
}

internal class IdCount
{
    int currentCount;
    int countNeed;
    string id;
    bool complete;

    public IdCount(int cn, int curCount, string unit)
    {
        countNeed = cn;
        id = unit;
        currentCount = curCount;
        // Starts completed if the initial count already meets the need.
        complete = curCount >= cn;
    }

    public int CurrentCount
    {
        get { return currentCount; }
        set { currentCount = value; }
    }

    public int CountNeed
    {
        get { return countNeed; }
        set { countNeed = value; }
    }

    public string Id
    {
        get { return id; }
        set { id = value; }
    }

    public bool IsCompleted
    {
        get { return complete; }
    }

    /// <summary>
    /// Recomputes the flag from the current values, so it can turn false again if CountNeed is
    /// raised.
    /// </summary>
    public bool CheckComplete()
    {
        if (CurrentCount >= CountNeed)
            complete = true;
        else
            complete = false;

        return complete;
    }
}
