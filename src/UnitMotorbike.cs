/*
 * Drives a motorbike unit that strafes with two gun controls in random 2–6 s bursts, but only
 * while the main camera sees it. Each burst is split into random off/on intervals per gun, and
 * damage per frame scales with how many guns are on. Once it comes within distanceAttack along z
 * during search, it turns and runs away. When it explodes, it drops its pilot.
 */
using UnityEngine;
using TWLib;

public class UnitMotorbike : UnitTech
{
    public UnitVandal pilot;
    private float secondsAttack;
    private int activeGunControls;
    public LayerMask runAwayLayer;

    public override void Load()
    {
        base.Load();
        // The burst length is re-rolled on every BeginReSearch.
        secondsAttack = Random.Range(2f, 6f);
        // The first attack waits three times the normal delay.
        Invoke("OnFind", waitBeforeAttacks*3);
        particlesName = "bike";
        pilot.gameObject.SetActive(false);
    }

    public override void OnFind()
    {
        if (AiControll.IsSeeByMainCamera(selfTransform.position))
        {
            base.OnFind();
            aiScript.SetLookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, target.z));
            SetShots(true, secondsAttack);
            // Both guns start enabled by SetShots, so the count begins at two.
            activeGunControls = 2;
            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
            RandomShoot((float)secondsAttack);
            Invoke("BeginReSearch", secondsAttack);
        }
        else
        { BeginReSearch(); }
    }

    void RandomShoot(float time)
    {
        for (int i = 0; i < gunControls.Length; i++)
        {
            // Method names are built from i + 1, which matches only the handlers for guns 1 and 2.
            // For example, a 4 s burst with 3 stops gives divTime 1, stops at 0.5, 1.5 and 2.5 s,
            // and restarts at 1, 2 and 3 s.
            int randomStops = Random.Range(1, 6);
            float divTime = time / (randomStops + 1);

            for (int j = 0; j < randomStops; j++)
            {
                Invoke("InvokeStop" + (i + 1), (divTime * 0.5f) + (j * divTime));
                Invoke("InvokeBegin" + (i + 1), divTime * (j + 1));
            }
        }
    }

    void InvokeStop1()
    {
        gunControls[0].Enable(false);
        // activeGunControls is the multiplier MakeDamage uses; each stop is followed by a matching
        // begin.
        activeGunControls--;
    }
    void InvokeStop2()
    {
        gunControls[1].Enable(false);
        activeGunControls--;
    }

    void InvokeBegin1()
    {
        gunControls[0].Enable(true);
        activeGunControls++;
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);

    }

    void InvokeBegin2()
    {
        gunControls[1].Enable(true);
        activeGunControls++;
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
    }

    public override void OnAttacking()
    {
        DoDamage();
    }

    public override void MakeDamage(IDamageTaker taker)
    {
        // The damage is scaled by active guns and frame time. For example, Damage 10 with 2 guns
        // and a 0.02 s frame removes 0.4 life.
        taker.Life -= Damage * activeGunControls * Time.deltaTime;
        taker.TakeDamage(this);
    }

    //для переобределения
    protected override void BeginReSearch()
    {
        base.BeginReSearch();
        secondsAttack = Random.Range(2f, 6f);
        Invoke("OnFind", waitBeforeAttacks);
    }

    public override void OnSearch()
    {
        if (Mathf.Abs(selfTransform.position.z - target.z) < this.distanceAttack)
        {
            // The OnFind queued by BeginReSearch is cancelled so the unit does not attack while
            // fleeing.
            CancelInvoke("OnFind");
            Stop();
            state = AiControll.States.RunAway;
            // The new target is 1000 units behind the bike along its own z.
            target = new Vector3(selfTransform.position.x, selfTransform.position.y, selfTransform.TransformPoint(0, 0, -1000).z);
            aiScript.Find(target);
            Move();
            gameObject.layer = 15;
        }
    }

    protected override void Explosion()
    {
        if (pilot != null)
        {
            pilot.gameObject.SetActive(true);
            pilot.transform.parent = null;
            // The pilot is placed 15 units back along its own z axis.
            pilot.transform.position =  pilot.transform.TransformPoint(new Vector3(0, 0, -15));
            pilot.ragdoll.SetActive(false);
        }

        // The integer Range gives 1, 2 or 3, choosing one of three explosion clips.
        AudioClip clip = audioClips[(int)Random.Range(1, 4)];
        SoundTW.CreateSound(clip, false, clip.length, AiControll.AudioVolume);
        base.Explosion();
    }

    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        pilot.setSettings("stickVandal");
    }
}
