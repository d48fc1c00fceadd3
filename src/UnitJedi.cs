/*
 * Melee unit with two random sword attacks. Each swing shows a trail for part of the animation,
 * deals damage at its midpoint and spawns sparks and a splash effect 20 units ahead.
 */
using UnityEngine;

public class UnitJedi : UnitVandal {

    public float speedModifier = 1f;
    public GameObject sparksPrefab;
    public GameObject attackSplashPrefab;
    public TrailRenderer trail;
    public float startTrail = 0.33f;
    public float endTrail = 0.65f;

    public override void Load()
    {
        base.Load();
        // speedModifier scales the animation speed that every clip and its timed events use.
        AniSpeed *= speedModifier;
        trail.enabled = false;
        trail.time = 0.2f;
        trail.startWidth = 10f;
    }

    protected override void AttackAni()
    {
        int currentAni = Random.Range(1, 3);
        animations["attack" + currentAni].speed = aniSpeed;
        aniTime = animations["attack" + currentAni].length / aniSpeed;
        animations.CrossFade("attack" + currentAni);
        // Events are timed as fractions of aniTime. With aniTime 1.2 s the trail appears at about
        // 0.40 s, damage lands at 0.6 s and the trail hides at 0.78 s.
        Invoke("StartTrail", aniTime * startTrail);
        Invoke("DoDamage", aniTime * 0.5f);
        Invoke("StopTrail", aniTime * endTrail);
        Invoke("AttackAni", aniTime + waitBeforeAttacks);
        
        
        SoundTW.CreateSound (audioClips[Random.Range(0,2)], false, audioClips[0].length, AiControll.audioVolume);
    }

    public override void Stop()
    {
        base.Stop();
        // Hides the trail if the unit stops mid-swing before StopTrail runs.
        trail.enabled = false;
    }


    void StartTrail(){
        trail.enabled = true;
    }
    void StopTrail(){
        trail.enabled = false;
    }

    void CreateEffect()
    {
        Instantiate(sparksPrefab, selfTransform.TransformPoint(0, 0, 20), selfTransform.rotation);
        Instantiate(attackSplashPrefab, selfTransform.TransformPoint(0, 0, 20), selfTransform.rotation);
    }

    public override void DoDamage(){
        base.DoDamage(); //base damage before create effect for damagesplash from the effect to be created here (they destryo each other)
        CreateEffect(); 
    }

    protected override void EffectDieAnimation()
    {
        if (kill_sparks_prefab != null)
        {
            Instantiate(kill_sparks_prefab, transform.position, transform.rotation);
        }
    }

	
}
