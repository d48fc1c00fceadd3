/*
 * Lets the player lift an AI unit by dragging. The first tagged unit that enters the trigger and
 * can take force is grabbed, its collider is disabled, and a lift effect is spawned under it. Each
 * Updating call maps the current touch or mouse position to a point along the camera ray and moves
 * the unit there, keeping it at height 5 or above. When the weapon is destroyed, the unit is
 * released: its ragdoll is thrown in the drag direction and the unit dies.
 */
using UnityEngine;

public class WeaponForce : WeaponTeslaParent, IForceDealer
{
    IForceTaker taker;
    
    Vector2 touch;
    Vector2 touch2;

    Vector3 startPos;
    Vector3 curPos;

    float distToTesla;
    float angle;
    float distToUnit;
    /// <summary>
    /// Scales vertical screen drag into a change of ray distance.
    /// </summary>
    float someK = 0.4f;
    public ParticleSystem liftEffectPrefab;

    GameObject liftEffect;
    bool createLift;

    public override void ShootToTarget(Vector3 trgt)
    {
        target = trgt;
        selfTransform.position = target;
    }

    void OnTriggerEnter(Collider col)
    {
        // Only one taker is held at a time; later trigger hits are ignored until it is cleared.
        if (taker == null)
        {
            if (col.CompareTag("AiController") || col.CompareTag("AiControllerWounded"))
            {
                MonoBehaviour script = col.GetComponent<MonoBehaviour>();
                if (script is IForceTaker)
                {
                    // createLift ensures only one lift effect and its sound are ever spawned.
                    if (!createLift)
                    {
                        liftEffect =
                            (GameObject)
                                Instantiate(
                                    liftEffectPrefab.gameObject,
                                    new Vector3(script.transform.position.x, 0, script.transform.position.z),
                                    liftEffectPrefab.transform.rotation);
                        createLift = true;
                        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                    }

                    taker = (IForceTaker)script;
                    col.collider.enabled = false;
                    DoForce(taker);
                    // Units without a ragdoll still receive the force and the kill events, but
                    // they are not held.
                    if (taker.RagDoll == null)
                    {
                        taker = null;
                        Debug.Log("taker = null  ragdoll == null");
                        return;
                    }
                    // With two or more touches, the previous touch position is kept.
                    if (Input.touchCount == 1)
                    {
                        touch = Input.GetTouch(0).position;
                    }
                    else if (Input.touchCount == 0)
                    {
                        touch = Input.mousePosition;
                    }
                    startPos = script.transform.position;
                    lastY = startPos.y;

                    distToTesla = Vector3.Distance(Camera.main.transform.position, TeslaScript.instance.transform.position) - Camera.main.nearClipPlane;
                    // Turns the camera's pitch into the angle from vertical, in radians; for
                    // example, a pitch of 30 degrees gives 60 degrees, about 1.047 radians.
                    angle = (90 - Camera.main.transform.rotation.eulerAngles.x) / 180 * Mathf.PI;
                    // distToUnit is the ray distance to the grabbed unit: the camera-to-Tesla
                    // distance minus the unit's x offset from the Tesla, scaled by sin(angle).
                    distToUnit = distToTesla - (TeslaScript.instance.transform.position.x - startPos.x) * Mathf.Sin(angle);
                }
            }
        }
    }

    float lastY;

    public override void Updating()
    {
        if (taker != null)
        {
            // Drops the taker once its component has been destroyed, using Unity's overloaded null
            // comparison.
            if (taker as MonoBehaviour == null)
            {
                taker = null;
                Debug.Log("taker = null  monobehavoir == null");
                return;
            }
            if (Input.touchCount == 1)
            {
                touch2 = Input.GetTouch(0).position;
            }
            else if (Input.touchCount == 0)
            {
                touch2 = Input.mousePosition;
            }

            if (createLift)
            {
                liftEffect.transform.position = new Vector3(taker.Position.x, 0, taker.Position.z);
            }
            Vector2 delta = touch2 - touch;

            Ray toPoint = Camera.main.ScreenPointToRay(touch2);
            if (taker.RagDoll != null)
            {
                // Dragging up shortens the ray distance by delta.y * 0.4 / tan(angle); for
                // example, at an angle of 60 degrees a delta.y of 100 shortens it by about 23.
                Vector3 newTaker = toPoint.GetPoint(distToUnit - delta.y * someK / Mathf.Tan(angle));

                // Below height 5 the unit is held at 5; if it is not rising, the drag origin and
                // distToUnit are reset to the current touch and position, so further downward drag
                // does not pile up.
                if (newTaker.y < 5)
                {
                    taker.Position = new Vector3(newTaker.x, 5, newTaker.z);
                    {
                        if (lastY < newTaker.y)
                        {
                        }
                        else
                        {
                            if (Input.touchCount == 1)
                            {
                                touch = Input.GetTouch(0).position;
                            }
                            else if (Input.touchCount == 0)
                            {
                                touch = Input.mousePosition;
                            }
                            distToUnit = distToTesla -
                                     (TeslaScript.instance.transform.position.x - taker.Position.x) * Mathf.Sin(angle);
                        }
                    }
                }
                else
                {
                    taker.Position = newTaker;
                }
                curPos = taker.Position;

                // lastY lets the next frame tell whether the unit was rising.
                lastY = curPos.y;
            }
            else
            {
                taker = null;
                Debug.Log("taker = null   taker ragdoll  last == null");
            }
        }
    }

    public void DoForce(IForceTaker taker)
    {
        taker.TakeForce(this);
        StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKill, "Shock");
        StarMain.SendTaskEvent(StarMain.StarTasks.SpecialKillUnit, new object[]{"Shock", taker.ID});
    }

    public void Release(IForceTaker taker, Vector3 direction)
    {
        if (taker != null)
        {
            MonoBehaviour mono = (MonoBehaviour)taker;
            if (mono != null)
            if (mono.gameObject != null)
            {
                if (taker.RagDoll != null)
                {
                    taker.RagDoll.SetActive(true);
                    taker.RagDoll.transform.parent = null;
                    int force = 10;
                    // An impulse of 10 along the drag direction, applied at the fixed world point
                    // (10, 10, 10).
                    taker.RagDoll.rigidbody.AddForceAtPosition( force * direction, force * Vector3.one, ForceMode.Impulse);
                    SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);    
                }
                ((LifeParent)taker).Death();
            }
        }
    }

    void OnDestroy()
    {
        if (taker != null)
        {
            // The release direction is the offset from the grab point, with x kept at its starting
            // value.
            Release(taker, new Vector3(startPos.x, curPos.y, curPos.z) - startPos);
        }
        if (createLift)
        {
            Destroy(liftEffect);
        }
    }
}
