/*
 * Helicopter unit that flies in, fires its configured number of shots in pairs with two reusable
 * rockets, then leaves backwards. Attack alternates between the rockets and re-searches after each
 * pair. GoAway switches to the run-away state, in which OnRunAway moves and turns the helicopter.
 */
using UnityEngine;

public class UnitHeli : UnitTechFly {

    public int rocketCount;
    public float rotationSpeed = 10f;

	
    public UnitHeliRocket[] rockets = new UnitHeliRocket[2];
    public Transform[] slots = new Transform[2];


    private Quaternion lookTo;

    public override void Load()
    {
        base.Load();
        speed /= 250f;
        CurrentSpeed = speed;
        Invoke("Stop", waitBeforeAttacks);

        particlesName = "heli";
    }

    public override void OnFind()
    {
        base.OnFind();
        Attack();
    }

    void Attack(){
        if (rocketCount > 0) {
            rocketCount--;
            // Example: with 4 shots, the count drops to 3, so up is 1: rocket 1 fires and Attack
            // repeats. The count then drops to 2, so up is 0: rocket 0 fires and the heli
            // re-searches before the next pair. slotBack uses the same index, so each rocket
            // returns to its own slot.
            int up = rocketCount % 2;
            rockets [up].Damage = damage;
            rockets [up].heli = this;
            rockets [up].slotBack = slots [(rocketCount) % 2];
            rockets [up].ShootToTarget (target);
            if (rocketCount > 0) {
                if (up == 0) {
                    Invoke("BeginReSearch", waitBeforeAttacks);
                } else {
                    Invoke("Attack", waitBeforeAttacks);
                }
            } else {
                Invoke("GoAway", waitBeforeAttacks);
            }
        } else {
            Invoke("GoAway", waitBeforeAttacks);
        }
    }

    void GoAway(){
        state = AiControll.States.RunAway;
        // The target is 1000 units behind in local space, and lookTo is the rotation facing it.
        // OnRunAway turns toward lookTo gradually.
        target = selfTransform.TransformPoint(0, 0, -1000f);
        lookTo = Quaternion.LookRotation(selfTransform.TransformDirection(selfTransform.InverseTransformPoint(target)));
        Move();
        this.moveTo = target;
    }

    public override void OnRunAway()
    {
        Moving();
        selfTransform.rotation = Quaternion.Lerp (selfTransform.rotation, lookTo, rotationSpeed*Time.deltaTime);
    }


    protected override void BeginReSearch()
    {
        base.BeginReSearch();
        Invoke("Stop", waitBeforeAttacks); //Stop so Attack will not transform our position
    }

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        rocketCount = XMLTest.GetInt(settingsName, "Shots");
    }
}
