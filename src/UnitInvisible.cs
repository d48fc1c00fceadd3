/*
 * Unit that switches to a visible material once an active radar upgrade covers it. It attacks with
 * a lunging first strike, then random swings. OnSearch resets the first-attack flags when the
 * target is in range, so the next AttackAni plays the lunge, and during the lunge OnAttacking
 * pushes the unit forward. Each hit plays a sound and spawns a hit effect 30 units ahead.
 */
using UnityEngine;

public class UnitInvisible : UnitVandal {

	public TeslaRadarUpgrade radar;
	public Material visibleMat;

	public GameObject effectHitPrefab;

	private float dist = 30f;
	private bool switched;
	private float alpha = 0f;
 	
	private bool firstAttack;
	private bool wasFirstAttack;

	protected override void AttackAni()
	{
        int currentAni;
        if (wasFirstAttack)
        {
            // Random.Range with ints excludes the upper bound, so later attacks pick animation 1
            // or 2.
            currentAni = Random.Range(1, 3);
            firstAttack = false;
        }
        else
        {
            currentAni = 1;
            firstAttack = true;
            wasFirstAttack = true;
        }
        // Animation 2 plays at half speed. With aniSpeed 1 and a 1 s clip, aniTime is 2 s and the
        // hits land at 0.4 s and 1.6 s.
        animations["attack" + currentAni].speed = aniSpeed * (1f / currentAni);
        aniTime = animations["attack" + currentAni].length / (aniSpeed*(1f/currentAni));
        animations.CrossFade("attack" + currentAni);
        if (currentAni == 1)
        {
            Invoke("DoDamage", 0.7f * aniTime);
            Invoke("DoDamage", 0.7f * aniTime);
        }
        else
        {
            Invoke("DoDamage", aniTime * 0.2f);
            Invoke("DoDamage", aniTime * 0.8f);
        }
        Invoke("Stop", aniTime);
        Invoke("AttackAni", aniTime + waitBeforeAttacks);
    }
	
	public override void DoDamage(){
		base.DoDamage ();
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length, AiControll.audioVolume);
        CreateEffect();
	}
	
	public override void OnAttacking()
	{
		base.OnAttacking();
		// The unit moves forward while attacking only during the opening lunge.
		if (firstAttack)
			controller.SimpleMove(selfTransform.TransformDirection(0f,0f,1f) * speed);
	}
	
    private void CreateEffect()
    {
        if (effectHitPrefab != null)
            Instantiate(effectHitPrefab, selfTransform.TransformPoint(0, 0, dist), Quaternion.identity);
    }

    protected override void FallAnimationStart()
    {
        // needStandUp is false only for a slow (under 50) backward fall outside a quake. That case
        // plays fallBack2 at double speed and forces fallSpeed to 100.
        needStandUp = (fallType == FallTo.Back && fallSpeed < 50f) && state != AiControll.States.Quakeed ? false : true;
        string animationName = !needStandUp ? "fallBack2" : "fall" + fallType + "1";
        animations[animationName].speed = aniSpeed * (needStandUp ? 1f : 2);
        aniTime = animations[animationName].length / (aniSpeed *(needStandUp ? 1f : 2f));
        fallSpeed = needStandUp ? fallSpeed : 100f;
        animations.CrossFade(animationName);
    }

    public override void Move()
    {
        animations["run"].speed = aniSpeed;
        animations.CrossFade("run");
        CurrentSpeed = speed;
        hitByChain = false;
    }

    public override void StandUp()
    {
        if (needStandUp)
        {
            state = AiControll.States.Idle;
            string animationName = "standUp" + fallType + 1;
            animations[animationName].speed = aniSpeed;
            aniTime = animations[animationName].length / aniSpeed;
            animations.CrossFade(animationName);
            Invoke("BeginReSearch", aniTime);
        }
        else
        {
            BeginReSearch();
        }
    }
    public override void OnSearch()
    {
		// Coming within attack range clears both flags, so the next AttackAni chooses the lunge.
		if(Mathf.Abs(selfTransform.position.z - target.z ) < distanceAttack)
		{
        	firstAttack = false;
			wasFirstAttack = false;
			OnFind();
		}
        if (radar != null && radar.activeGrade)
        {
			// switched makes the reveal happen only once. On iPad, one callback raises the
			// colour's alpha by frame time over one second and another sets the colour to opaque
			// white.
			if(Mathf.Abs(selfTransform.position.z - target.z) < radar.RangeRadar && !switched) {
	            switched = true;
	            
	            GetComponentInChildren<Renderer>().material = visibleMat;
				IsVisible = true;
				if(TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iPad){
					UIAnimation.NewUpdate(this,() => {return;},() => {GetComponentInChildren<Renderer>().material.SetColor("_Color",Color.white);},() => {alpha += Time.deltaTime;GetComponentInChildren<Renderer>().material.SetColor("_Color",new Color(1,1,1,alpha));}, 1f );
				}
	        }
		}
    }

    protected override void Explosion()
    {
        base.Explosion();
        AchievmentMain.SendEvent(AchievmentMain.AchievementID.EagleEye, 1);
    }



}
