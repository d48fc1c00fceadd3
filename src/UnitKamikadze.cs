/*
 * Suicide unit whose attack ends in its own explosion. AttackAni plays one of two attacks and
 * calls DoDamage at the end; the second variant also leaps about 50 units forward. A direct hit
 * through MakeDamage marks the unit as a suicide, so it gives no points, and triggers Explosion.
 * Explosion also runs when the unit dies, spawning splash damage with values read in setSettings.
 */
using UnityEngine;

public class UnitKamikadze : UnitVandal {

    private bool isDamaged;

    private float jumpForwardSpeed = 0f;
    private float jumpForwardDist = 50f;
    private bool suicide = false;

    [HideInInspector]
    public float explosionDamage = 0.0f;
    [HideInInspector]
    public float radiusExplosion = 0.0f;

    public override void MakeDamage(IDamageTaker taker)
    {
        taker.Life -= Damage;
        taker.TakeDamage(this);
        suicide = true;
        // isDamaged is set only after Explosion returns, so the explosion started here reads the
        // flag's earlier value when it picks a visual.
        Explosion();
        isDamaged = true;
    }


    protected override void FallAnimationStart()
    {
        needStandUp = (fallType == FallTo.Back && fallSpeed < 50f) && state != AiControll.States.Quakeed ? false : true;
        // A slow backward fall plays fallBack3. Otherwise one of two fall clips for the fall
        // direction is picked.
        string animationName = !needStandUp ? "fallBack3" : "fall" + fallType + Random.Range(1, 3);
        animations[animationName].speed = aniSpeed * (needStandUp ? 1f : 2);
        aniTime = animations[animationName].length / (aniSpeed *(needStandUp ? 1f : 2f));
        fallSpeed = needStandUp ? fallSpeed : 100f;
        animations.CrossFade(animationName);
    }
    protected override void AttackAni()
    {
        int currentAni = Random.Range(1, 3);
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
        animations["attack" + currentAni].speed = aniSpeed;
        aniTime = animations["attack" + currentAni].length / aniSpeed;
        animations.CrossFade("attack" + currentAni);
        Invoke("DoDamage", aniTime);
        // The leap speed covers jumpForwardDist over the clip: 50 units over a 0.5 s clip gives
        // 100 units per second.
        jumpForwardSpeed = jumpForwardDist / aniTime;
        if (currentAni == 2)
        {
			UIAnimation.NewUpdate(this,() => {return;},() => {return;}, () => {selfTransform.Translate(0, 0, jumpForwardSpeed * Time.deltaTime);}, aniTime);
           
        }
    }

    protected override void Explosion() //base explode + start
    {
        base.Explosion();
        SplashDamage splash = ((GameObject)GameObject.Instantiate(CommonResources.instance.GetRandomSplash().gameObject)).GetComponent<SplashDamage>();
        splash.explosionPreFab = viewSplashes[0];
        splash.SetScale((TextureSelector.IsWideScreen ? scaleIphone : scaleIpad));
        splash.DoDamageDelayed(explosionDamage, radiusExplosion,this.selfTransform.position,0.3f,this);

        // The visual splash depends on whether the unit had already hit its target.
        if (isDamaged)
        {
            GameObject.Instantiate(viewSplashes[1], selfTransform.position, Quaternion.identity);
        }
        else
        {
            GameObject.Instantiate(viewSplashes[2], selfTransform.position, Quaternion.identity);
        }
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length, AiControll.audioVolume);
    }

    protected override void CheckDeathView()
    {
        Explosion();
    }

    protected override void AddPoints()
    {
        // A unit that blew itself up on the target gives the player no points.
        if (!suicide)
            base.AddPoints();
    }

    //read explosion damage from file
    public override void setSettings(string settingsName)
    {
        base.setSettings(settingsName);
        explosionDamage = XMLTest.GetFloat(settingsName, "explosionDamage");
        radiusExplosion = XMLTest.GetFloat(settingsName, "radiusExplosion");
    }

    protected override void EffectDieAnimation()
    {
        if (kill_sparks_prefab != null)
        {
            Instantiate(kill_sparks_prefab, transform.position, transform.rotation);
        }
    }
}
