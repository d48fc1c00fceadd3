/*
 * Drops a parachuting unit straight down each frame through its CharacterController. When it
 * touches Ground or Wall while alive, it releases its pilot at the pilot's spawn height and makes
 * the pilot fall to a random side. On iPhone it also spawns a parachute ragdoll, and then it
 * destroys itself. Stop is emptied so nothing interrupts the descent. setSettings reads its own
 * keys without calling the base version.
 */
using UnityEngine;
using TWLib;

public class UnitParachute : UnitTechFly
{
    public UnitVandal pilot;
    public Transform parachute;
    private Transform parachuteTrans;

    public override void Load()
    {
        if (ragdoll != null)
        { ragdoll.SetActive(false); }

        // Body gets three empty slots.
        body = new GameObject[3];
        flyable = true;
        particlesName = "vandal";

        if (pilot != null)
        { pilot.gameObject.SetActive(false); }
        animations["parashut"].speed = aniSpeed;
        // The parachute copy is made here, placed 50 units above, attached to the animation
        // transform and kept hidden until landing.
        parachuteTrans = ((GameObject)Instantiate(parachute.gameObject)).transform;
        parachuteTrans.transform.position = selfTransform.position + new Vector3(0, 50, 0);
        parachuteTrans.parent = animations.transform;
        parachuteTrans.rotation = animations.transform.rotation;
        parachuteTrans.Rotate(-90f, 0f, 0f);
        parachuteTrans.gameObject.SetActive(false);

        //поворачивает машину в направлении бекон
        selfTransform.LookAt(new Vector3(selfTransform.position.x, selfTransform.position.y, TeslaScript.instance.transform.position.z));

        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
    }

    void Update()
    {
        // Only vertical movement is applied, at speed units per second downward.
        controller.Move(new Vector3(0, -speed * Time.deltaTime, 0));
    }

    public override void Stop()
    {
    }

    public override void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (IsLive)
        {
            if (hit.collider.CompareTag("Ground") || (hit.collider.CompareTag("Wall")))
            {
                // The pilot keeps its x and z but is set to its HeightSpawn.
                pilot.transform.position = new Vector3(pilot.transform.position.x, pilot.HeightSpawn, pilot.transform.position.z);
                pilot.gameObject.SetActive(true);
                pilot.transform.parent = null;
                pilot.ragdoll.SetActive(false);
                pilot.callHelper = true;
                isAlive = false;

                System.Action makeFall = () =>
                    {
                        pilot.Stop();
                        // Range(0, 2) returns 0 or 1, which becomes direction -1 or 1 cast to
                        // FallTo.
                        pilot.Fall((UnitVandal.FallTo)(float)(Random.Range(0, 2) == 0 ? -1 : 1), 0, 20);
                    };

                UIAnimation.MakeCallEachFrame(pilot, makeFall);

                if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iPhone)
                {
                    parachuteTrans.parent = null;
                    // The released parachute is scaled to 1.8 times this unit's scale.
                    parachuteTrans.localScale = base.transform.localScale*1.8f;
                    parachuteTrans.gameObject.SetActive(true);
                    parachuteTrans.GetComponent<RagDollScript>().ShowDeath();
                    parachuteTrans.GetComponent<RagDollScript>().BeginPhase();
                }

                Destroy(gameObject);
            }
        }
    }

    public override void setSettings(string settingsName)
    {
        aniSpeed = XMLTest.GetFloat(settingsName, "AniSpeed");
        heightSpawn = XMLTest.GetFloat(settingsName, "HeightSpawn");
        difficultyLevel = XMLTest.GetInt(settingsName, "DifficultyLevel");
        points = XMLTest.GetInt(settingsName, "Points");
        lifeMax = XMLTest.GetFloat(settingsName, "Life");
        scaleIphone = XMLTest.GetFloat(settingsName, "IphoneScale");
        scaleIpad = XMLTest.GetFloat(settingsName, "IpadScale");
        if (TextureSelector.IsWideScreen)
        {
            // Wide screens use the iPhone scale. For example, a scaleIphone of 0.8 gives a scale
            // of (0.8, 0.8, 0.8), and heightSpawn is scaled only for non-flyable units.
            transform.localScale = scaleIphone * Vector3.one;
            if (!flyable)
            { heightSpawn *= scaleIphone; }
        }
        else
        {
            transform.localScale = Vector3.one * scaleIpad;
            if (!flyable)
            { heightSpawn *= scaleIpad; }
        }
    }
}
