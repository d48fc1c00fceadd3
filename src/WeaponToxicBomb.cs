/*
 * Drops a toxic bomb from height above the target. It moves toward the target with growing speed
 * until its trigger meets Ground. Then it stops, shows water and explosion effects, widens its
 * capsule to radius, and for existTime drains life each frame from overlapping non-flying AI units
 * and defenses. End then detaches the water effect and destroys the bomb.
 */
using UnityEngine;

public class WeaponToxicBomb : SpecialDamageParent, IDamage, IToxicDealer {
    public float height = 400f, speed = 500f, radius = 30f, existTime = 5f;
    public CapsuleCollider capsule;  
    public GameObject waterPreFab;
    public GameObject explosionPreFab;
    public GameObject bombView;

    private bool hit = false;

    #region Interfaces
    public float Damage {
        get { return damage; }
        set { damage = value; }
    }
    public float Radius {
        // Reports the capsule radius in world units. After impact this is radius times the x
        // scale.
        get { return capsule.radius*transform.localScale.x; }
    }

    public Vector3 Position {
        get { return transform.position; }
    }

    #endregion
    private void Start() {
        waterPreFab.SetActive(false);
        explosionPreFab.SetActive(false);
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        hit = false;
    }
    private void Update() {
        if (!hit) {
            // LookAt in ShootToTarget makes local z point at the target, so this moves the bomb
            // toward the target. Speed rises by 9.8 per second of XTime.DeltaTime: from 500 to
            // about 509.8 after one unpaused second.
            selfTransform.Translate(0, 0, speed * Time.deltaTime);
            speed += 9.8f*XTime.DeltaTime;
        }
    }

    #region Damage methods
    public void MakeToxicDamage(IToxicTaker taker) {
        // Damage is applied per second, scaled by the frame delta.
        taker.Life -= Damage * XTime.DeltaTime;
        taker.TakeToxicDamage(this);
    }
    #endregion
    #region Methods

    public override void ShootToTarget(Vector3 trgt) {
        target = trgt;
        selfTransform.position = target + new Vector3(0f, height, 0f);
        selfTransform.LookAt(target);
    }
    #endregion
    
    private void OnTriggerEnter(Collider col) {

        // The hit guard means only the first ground contact triggers impact.
        if (!hit && col.CompareTag("Ground")) {
            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
            // The bomb is placed 1 unit above the ground object's origin height.
            base.transform.position = new Vector3(base.transform.position.x, col.transform.position.y + 1f, base.transform.position.z);
            waterPreFab.GetComponent<ParticleScale>().particleScale = radius * 0.3f;
            waterPreFab.SetActive(true);
            waterPreFab.transform.position = new Vector3(waterPreFab.transform.position.x, col.transform.position.y + 2,
            waterPreFab.transform.position.z);
            explosionPreFab.SetActive(true);
            bombView.SetActive(false);
            hit = true;
            // Enlarging the capsule makes OnTriggerStay reach every unit inside the toxic zone.
            capsule.radius = radius;
            Invoke("End", existTime);
        }
    }
    private void OnTriggerStay(Collider col) {
        if (col.CompareTag("AiController")) {
            AiControll aiCon = col.GetComponent<AiControll>();
            // Flying units are excluded.
            if ((!aiCon.flyable) && aiCon is IToxicTaker) {
                MakeToxicDamage(aiCon);
            }
        } else if (col.CompareTag("AiDefense")) {
            PillBoxParent defCon = col.GetComponent<PillBoxParent>();
            MakeToxicDamage(defCon);
        }
    }

    private void End() {
        waterPreFab.transform.parent = null;
        // Emission stops and the water is removed after 2 s, so its particles fade after the bomb
        // is gone.
        waterPreFab.GetComponentInChildren<ParticleEmitter>().emit = false;
        waterPreFab.GetComponent<ParticleScale>().DestroyAfter(2f);
        Destroy(gameObject);
    }

    /// <summary>
    /// All five values are loaded here without calling the base setSettings.
    /// </summary>
    public override void setSettings(string name)
    {
        damage = XMLTest.GetFloat(name, "Power");
        height = XMLTest.GetFloat(name, "Height");
        speed = XMLTest.GetFloat(name, "Speed");
        radius = XMLTest.GetFloat(name, "Radius");
        existTime = XMLTest.GetFloat(name, "ExistTime"); 
    }
}
