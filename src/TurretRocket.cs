/*
 * Fires rockets alternately from two slots at the nearest visible enemy that can take a splash,
 * whether it flies or not. Search picks the target and records whether it flies. Attack turns the
 * turret toward the target and, within 5 degrees, launches one rocket and drops the target. This
 * DropTarget does not search at once; it schedules ReSearch after freqAttack, which sets the
 * firing rate. Until then the turret sits in Attacking, which has no handler here.
 */
using UnityEngine;

public class TurretRocket : TurretParent, IDamage
{
    private bool left = true;
    public Transform[] slots;
    public float radius = 50f;
    private bool air = false;
    private float freqAttack = 1f;
    private float _RawLerp;
    private float _Lerp;

    public ParticleSystem[] ps;


    #region IDamage implementation



    public float Damage
    {
        get
        {
            return damage;
        }
        set
        {
            damage = value;
        }
    }
    #endregion

    public override void Search()
    {
        float dMin = 10000;
        foreach (GameObject aiGO in SceneTag.FindActiveAiController())
        {
            if (AiControll.IsSeeByMainCamera(aiGO.transform.position))
            {
                float d = Vector3.Distance(aiGO.transform.position, selfTransform.position);
                if (d < range && d < dMin)
                {
                    AiControll ai = aiGO.GetComponent<AiControll>();
                    if (ai != null && ai.IsVisible && ai is ISplashTaker)
                    {
                        dMin = d;
                        targetAi = ai;
                        find = true;
                        // The flag is written per accepted candidate, so it ends with the value of
                        // the chosen one.
                        air = ai.flyable;
                    }
                }
            }
        }
        if (find)
        {
            OnFind();
            find = false;
        }

    }

    public override void OnFind()
    {
        state = State.Attack;

    }

    public override void Attack()
    {

        float dist;
        Quaternion nr;
        if (targetAi != null)
        {

            target = targetAi.transform.position;
            // A target below the turret is raised to the turret's height so the turret never aims
            // downward. A target above it keeps its height.
            if (target.y < selfTransform.position.y)
            {
                target = new Vector3(target.x, selfTransform.position.y, target.z);
            }
            dist = Vector3.Distance(selfTransform.position, target);
            if (dist > range)
            {
                state = State.Idle;
                DropTarget();
            }
            else
            {
                nr = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));

                _RawLerp += Time.deltaTime * rotationSpeed;
                // Same growing blend as the other turrets: it is reset in DropTarget and clamped
                // to 1, and a zero deltaTime gives no turn.
                _Lerp = Time.deltaTime > 0.0f ? Mathf.Min(_RawLerp, 1.0f) : 0.0f;
                selfTransform.rotation = Quaternion.Lerp(selfTransform.rotation, nr, _Lerp);

                if (Quaternion.Angle(selfTransform.rotation, nr) < 5f)
                {
                    // Attacking has no override here, so this state only holds the turret until
                    // the scheduled ReSearch.
                    state = State.Attacking;
                    CreateRocket(target);
                    SoundTW.CreateSound(audioClips[0], false, audioClips[0].length,audioVolume);
                    DropTarget();

                }
            }
        }
        else
        {
            state = State.Idle;
            DropTarget();
        }


    }

    private void CreateRocket(Vector3 rocketTarget)
    {

        energy -= energyCost;
        var pref = (GameObject)Instantiate(weapon);
        var trp = pref.GetComponent<TurretRocketWeapon>();
        // Radius is set before launch because the rocket's homing check in Update uses it.
        trp.Radius = radius;
        // Shots alternate between slots 0 and 1. Each slot has two particle systems at ps[2*vi]
        // and ps[2*vi+1], so slots needs at least 2 entries and ps at least 4.
        int vi = left ? 0 : 1;
        left = !left;
        var rock = trp.gameObject;
        rock.transform.position = slots[vi].position;
        rock.transform.rotation = slots[vi].rotation;
        ps[2 * vi].Clear();
        ps[2 * vi + 1].Clear();
        ps[2 * vi].Play();
        ps[2 * vi + 1].Play();
        trp.Damage = damage;
        // Flying targets are chased through their transform; ground targets get a fixed point.
        if (air)
        {
            trp.ShootToTransform(targetAi.transform);
        }
        else
        {
            trp.ShootToTarget(rocketTarget);
        }
        Debug.Log("slot = " + vi);

    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        radius = XMLTest.GetFloat(name, "Radius");
        freqAttack = XMLTest.GetFloat(name, "FreqAttack");
    }
    public override void DropTarget()
    {
        targetAi = null;
        // Invoke counts scaled time, so multiplying by timeScale keeps the gap near freqAttack
        // real seconds. For example, timeScale 2 with freqAttack 1 gives a delay of 2 game
        // seconds. Skipping base.DropTarget leaves the state unchanged until then. When energy
        // runs out, the base CancelInvoke cancels this pending call.
        Invoke("ReSearch", freqAttack * Time.timeScale);
        _Lerp = 0f;
        _RawLerp = 0f;

    }
}
