/*
 * Deals area damage. DoDamage goes through active AI units, pill boxes and wounded units, hits
 * those within Radius, and then destroys its own game object. AI units beyond half the radius take
 * only a small fraction of the damage, and when a source name has been set, kills are reported as
 * achievement and task events. ViewSplash spawns the explosion effect, an optional ground mark and
 * phone vibration. The DoDamage overloads set damage, radius and position before running these
 * steps, either at once or after a delay.
 */
using UnityEngine;

public class SplashDamage : DamageParent, IDamage, ISplashDealer
{
    public float radius;

    /// <summary>
    /// Fraction of Radius past which AI units take reduced damage.
    /// </summary>
    private float radiusToCutDamage = 0.5f;
    /// <summary>
    /// Multiplier applied past that fraction; 0.01 keeps 1% of the damage.
    /// </summary>
    private float damageCutPercent = 0.01f;

    private string damageSourceName;
    /// <summary>
    /// Set once DamageSourceName is assigned; kill events are sent only when it is true.
    /// </summary>
    private bool setSource;

    public float RadiusCutDamage
    {
        get { return radiusToCutDamage; }
        set { radiusToCutDamage = value; }
    }

    public float DamageCutPercent
    {
        get { return damageCutPercent; }
        set { damageCutPercent = value; }
    }

    public bool NeedVibro
    {
        get { return vibro; }
        set { vibro = value; }
    }

    public bool NeedMark
    {
        get { return needMark; }
        set { needMark = value; }
    }

    public string DamageSourceName
    {
        get { return damageSourceName; }
        set { damageSourceName = value; setSource = true; }
    }

    public GameObject explosionPreFab;

    //IDamage interface
    public float Damage { get { return damage; } set { damage = value; } }
    //IDamage interface

    //ISplashDealer interface
    public float Radius { get { return radius; } set { radius = value; } }
    /// <summary>
    /// Reads from transform but writes through selfTransform, which is set only after Awake has
    /// run.
    /// </summary>
    public Vector3 Position { get { return transform.position; } set { selfTransform.position = value; } }
    //ISplashDealer interface

    public void MakeSplash(ISplashTaker taker)
    {
        // Life is reduced before the taker is notified, so TakeSplashDamage sees the lowered
        // value.
        taker.Life -= Damage;
        taker.TakeSplashDamage(this);
    }

    public override void DoDamage()
    {
        foreach (GameObject aiGo in SceneTag.FindActiveAiController())
        {
            LifeParent life = aiGo.GetComponent<LifeParent>();
            if (life != null)
            if (life is ISplashTaker)
            {
                float distance = Vector3.Distance(aiGo.transform.position, transform.position);
                // AI units must also be visible to the main camera to be hit.
                if (distance < Radius && AiControll.IsSeeByMainCamera(aiGo.transform.position))
                {
                    ISplashTaker splashTaker = (ISplashTaker)life;

                    // Damage is cut only for this hit and then restored, so the next unit starts
                    // from the full value; for example, Radius 20 and distance 12 give a ratio of
                    // 0.6 > 0.5, so damage 100 becomes 1.
                    float d = Damage;
                    if (distance / Radius > radiusToCutDamage)
                        Damage *= damageCutPercent;

                    MakeSplash(splashTaker);
                    Damage = d;

                    // Only a kill from this hit with one of these source names raises the matching
                    // achievement and special-kill task events; any other name sends nothing.
                    if (setSource && splashTaker.Life <= 0)
                        switch (DamageSourceName)
                        {

                            case "AirStrike":
                                AchievmentMain.SendEvent(AchievmentMain.AchievementID.Bombardier, 1);
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, "AirStrike");
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { "AirStrike", splashTaker.ID });
                                break;
                            case "Mines":
                                AchievmentMain.SendEvent(AchievmentMain.AchievementID.Miner, 1);
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, "Mines");
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { "Mines", splashTaker.ID });
                                break;
                            case "ElectroSputnik":
                                AchievmentMain.SendEvent(AchievmentMain.AchievementID.StarWarrior, 1);
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, "ElectroSputnik");
                                StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[] { "ElectroSputnik", splashTaker.ID });
                                break;
                        }
                }
            }
        }
        
        // Pill boxes take full damage, with no distance falloff and no camera check.
        foreach (GameObject go in SceneTag.FindActivePillBoxes())
        {
            LifeParent life = go.GetComponent<LifeParent>();
            if (life is ISplashTaker)
            {
                float distance = Vector3.Distance(go.transform.position, transform.position);
                if (distance < Radius)
                {
                    ISplashTaker splashTaker = (ISplashTaker)life;

                    float d = Damage;
                    MakeSplash(splashTaker);
                    Damage = d;
                }
            }
        }

        // Wounded units lose no Life here; they only receive the TakeSplashDamage callback.
        foreach (GameObject go in SceneTag.FindActiveWounded())
        {
            float distance = Vector3.Distance(go.transform.position, transform.position);
            if (distance < Radius)
            {
                MonoBehaviour mono = go.GetComponent<MonoBehaviour>();
                if (mono is ISplashTaker)
                {
                    ((ISplashTaker)mono).TakeSplashDamage(this);
                }
            }
        }

        // The splash object is single-use and is destroyed after one pass.
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the explosion before applying damage, so the effect appears at the new position.
    /// </summary>
    public void DoDamage(float dd, float rr, Vector3 position)
    {
        Damage = dd;
        Radius = rr;
        selfTransform.position = position;
        ViewSplash();
        DoDamage();
        Destroy(gameObject);
    }

    public void ViewSplashAndDestroy()
    {
        ViewSplashAndDestroy(0);
    }

    /// <summary>
    /// With a positive delay, the effect and the destruction run through UIAnimation.DoCall; no
    /// damage is applied on this path.
    /// </summary>
    public void ViewSplashAndDestroy(float delay)
    {
        if (delay > 0)
        {
            UIAnimation.DoCall(this, () =>
                                  {
                                      ViewSplash();
                                      Destroy(gameObject);
                                  }, delay);
        }
        else
        {
            ViewSplash();
            Destroy(gameObject);
        }
    }

    public void ViewSplash()
    {
        if (explosionPreFab != null)
        {
            GameObject explosionGo = (GameObject) Instantiate( explosionPreFab );

            ExplosionCounter.instance.AddExplosion(explosionGo);

            explosionGo.transform.position = transform.position;
            // A Detonator prefab is scaled by the SetScale factor and fired; otherwise a shared
            // force detonator from CommonResources is spawned at this position with a fixed power.
            Detonator det = explosionGo.GetComponent<Detonator>();
            if (det != null)
            {
                det.size *= scale;
                det.Explode();
                // Cleared after the manual Explode so the flag cannot start a second explosion.
                det.explodeOnStart = false;
            }
            else
            {
                DetonatorForce forceDet = ((GameObject)Instantiate(CommonResources.instance.detonatorForce.gameObject, selfTransform.position, Quaternion.identity)).GetComponent<DetonatorForce>();
                forceDet.power = 200000;
                forceDet.Explode();
                forceDet.GetComponent<Detonator>().explodeOnStart = false;
            }
             
            if (needMark)
            {
                GameObject markGo = (GameObject)Instantiate(CommonResources.instance.explosionMark.gameObject);
                // The mark is placed at a fixed height of 2 under the explosion.
                markGo.transform.position = new Vector3(transform.position.x, 2f, transform.position.z);
            }

            // Vibrates only when the options allow it, NeedVibro is set, and the explosion lies
            // within Radius of the Tesla measured along the z axis alone.
            if (OptionsMenuTW.IsVibroAllow)
            if (NeedVibro)
                {
                    if (Mathf.Abs(transform.position.z - TeslaScript.instance.transform.position.z) < Radius)
                    Handheld.Vibrate();
                }
        }
    }

    /// <summary>
    /// Size factor for the Detonator, set by SetScale before ViewSplash runs.
    /// </summary>
    private float scale = 1;
    private bool needMark = true;
    private bool vibro = true;

    public void SetScale(float scaleView)
    {
        scale = scaleView;
    }

    #region Nitro

    /// <summary>
    /// The spawner overloads first untag the spawner object or remove it with SceneTag.RemoveAi,
    /// and then run the matching damage call.
    /// </summary>
    public void DoDamage(float dam, float rad, Vector3 pos, GameObject spawner)
    {
        spawner.tag = "Untagged";
        DoDamage(dam, rad, pos);
    }

    /// <summary>
    /// Shows the explosion at once, but applies damage and destroys the object only after the
    /// delay, through UIAnimation.DoCall.
    /// </summary>
    public void DoDamageDelayed(float dam, float rad, Vector3 pos, float delay)
    {
        Damage = dam;
        Radius = rad;
        selfTransform.position = pos;

        ViewSplash();

        UIAnimation.DoCall(this,
        () =>
            {
                DoDamage();
                Destroy(gameObject);
            },  delay);
        
    }

    public void DoDamageDelayed(float dam, float rad, Vector3 pos, float delay, GameObject spawner)
    {
        spawner.tag = "Untagged";
        DoDamageDelayed(dam, rad, pos, delay);
    }

    public void DoDamageDelayed(float dam, float rad, Vector3 pos, float delay, AiControll spawner)
    {
        SceneTag.RemoveAi(spawner);
        DoDamageDelayed(dam, rad, pos, delay);
    }

    public void DoDamage(float dam, float rad, Vector3 pos, AiControll spawner)
    {
        SceneTag.RemoveAi(spawner);
        DoDamage(dam, rad, pos);
    }
    #endregion

}
