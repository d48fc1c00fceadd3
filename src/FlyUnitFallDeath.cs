/*
 * Animates a flying unit's fall when it dies, then destroys it. ShowDeath builds one curve per
 * axis from the current world position and rotation: the height drops to zero over timeToFall, x
 * and z drift by a random offset, and each angle turns by a random amount. It then plays the
 * falling clip, detaches the object and schedules Die. Update samples the curves every frame while
 * showDeath is set, and Die plays clip 0, spawns the explosion and destroys the object.
 */
using UnityEngine;

public class FlyUnitFallDeath : MonoBehaviour, IDeathView {

    private Transform selfTransform;
    private AnimationCurve[] positionCurves;
    private AnimationCurve[] angles3;

    private float aniTime;

    private bool dead;
    private bool showDeath;

    public GameObject explosionView;
    public AudioClip[] clips;

    /// <summary>
    /// Fall length in seconds. It is only read in ShowDeath, so SetTimeToFall has to be called
    /// before that.
    /// </summary>
    private float timeToFall = 1.0f;
    private float rangeNoise = 100.0f;
    private float angleNoise = 180.0f;

	// Use this for initialization
	void Awake() {
        selfTransform = transform;
	}

    public void SetTimeToFall(float fallTime) {
        timeToFall = fallTime;
    }

    public void ShowDeath() {
        positionCurves = new AnimationCurve[3];
        angles3 = new AnimationCurve[3];

        positionCurves[1] = new AnimationCurve();
        positionCurves[1].AddKey(0.0f, selfTransform.position.y);
        positionCurves[1].AddKey(timeToFall, 0.0f);
        // The middle key keeps 70% of the starting height. For example, with y 10 and a 1 s fall,
        // y is 10 at 0 s, 7 at 0.5 s and 0 at 1 s.
        positionCurves[1].AddKey(timeToFall * 0.5f, selfTransform.position.y * 0.7f);

        positionCurves[0] = new AnimationCurve();
        positionCurves[0].AddKey(0.0f, selfTransform.position.x);
        positionCurves[0].AddKey(timeToFall, selfTransform.position.x + rangeNoise * Random.Range(-1.0f, 1.0f));
        // Evaluate runs before this key is added, so the value the two-key curve had at 30% of the
        // fall is placed at the halfway mark.
        positionCurves[0].AddKey(timeToFall * 0.5f, positionCurves[0].Evaluate(timeToFall * 0.3f));

        positionCurves[2] = new AnimationCurve();
        positionCurves[2].AddKey(0.0f, selfTransform.position.z);
        positionCurves[2].AddKey(timeToFall, selfTransform.position.z + rangeNoise * Random.Range(-1.0f, 1.0f));
        positionCurves[2].AddKey(timeToFall * 0.5f, positionCurves[2].Evaluate(timeToFall * 0.3f));

        for (int i = 0; i < angles3.Length; i++) {
            angles3[i] = new AnimationCurve();
            angles3[i].AddKey(0.0f, selfTransform.rotation.eulerAngles[i]);
            // The y axis gets the full ±180° noise, while x and z get a third of it, about ±59.4°.
            angles3[i].AddKey(timeToFall, selfTransform.rotation.eulerAngles[i] + angleNoise * Random.Range(-1.0f, 1.0f) * (i == 1 ? 1.0f : 0.33f));
        }

        if (clips.Length > 1) {
            SoundTW.CreateSound(clips[1], false, timeToFall, AiControll.AudioVolume);
        }

        aniTime = 0.0f;
        dead = false;
        showDeath = true;
        // The curves hold world positions, so the object is unparented to stop parent movement
        // from shifting the fall.
        transform.parent = null;
        UIAnimation.DoCall(this, Die, timeToFall);
    }

	// Update is called once per frame
	void Update() {
        if (showDeath) {
            selfTransform.position = new Vector3(positionCurves[0].Evaluate(aniTime), positionCurves[1].Evaluate(aniTime), positionCurves[2].Evaluate(aniTime));
            selfTransform.rotation = Quaternion.Euler(angles3[0].Evaluate(aniTime), angles3[1].Evaluate(aniTime), angles3[2].Evaluate(aniTime));
            aniTime += Time.deltaTime;
        }
	}

    public GameObject DeathView {
        get { return gameObject; }
    }

    public bool Dead
    {
        get { return dead; }
    }

    public void Die() {
        if(clips.Length > 0) {
            SoundTW.CreateSound(clips[0], false, clips[0].length, AiControll.AudioVolume);
        }

        if(explosionView != null) {
            GameObject go = (GameObject)Instantiate(explosionView);
            go.transform.position = selfTransform.position;
        }

        Destroy(gameObject);
    }
    public bool IsStart
    {
        get { return showDeath; }
    }
}
