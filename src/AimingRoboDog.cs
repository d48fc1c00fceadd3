/*
 * Places this object in front of the main camera, on the ray through the screen point of
 * TeslaScript.instance's position, and rings it with trails that spin and close in. Start sets the
 * closing speed and schedules EndTarget, then Aimed, by Invoke. Update shrinks the radius while
 * allowed and not ended, then jiggles the trails. NewAim pauses the shrinking, and EndTarget picks
 * the final aim and passes it to resultFunc.
 */
using UnityEngine;
using System;

public class AimingRoboDog : MonoBehaviour
{
    public Action<Vector3> resultFunc;
    public TrailRenderer trailPreFab;
    TrailRenderer[] trails;
    public int countOfTrails = 3;

    public  Vector3 aim;
    public Vector2 screenAim;
    Transform selfTransform;

    public float rotationSpeed;
    public float dist;
    public float trailRadius;
    public float timeToFind;
    public float freqAim;
    public float timeToGetInTarget;
    public float stopRadius;
    float speed;
    public int noise = 5;

    bool allow = true;
    bool speeddown;
    int key;
    bool endTarget;
    void Awake()
    {
        selfTransform = this.transform;
    }
    void Start()
    {
        aim = TeslaScript.instance.transform.position;

        screenAim = Camera.main.WorldToScreenPoint(aim);

        Ray ray = Camera.main.ScreenPointToRay(screenAim);

        selfTransform.position = ray.GetPoint(dist); 

        // Units per second that bring the radius to stopRadius in timeToFind. For example, radius
        // 10, stop 2 and time 4 give 2 per second, though NewAim pauses can keep the radius from
        // getting there.
        speed = (trailRadius - stopRadius) / timeToFind;

        selfTransform.LookAt(Camera.main.transform);
        trails = new TrailRenderer[countOfTrails];
        for (int i = 0; i < countOfTrails; i++)
        {               
            trails[i] = ((GameObject)Instantiate(trailPreFab.gameObject)).GetComponent <TrailRenderer> ();
            trails[i].transform.position = selfTransform.position;
            trails[i].transform.Translate(0, 0, trailRadius);
            trails[i].transform.parent = selfTransform;
            // Turning the parent between spawns spaces the trails evenly, for example 120 degrees
            // apart for three.
            selfTransform.Rotate(0, 0, 360f / countOfTrails);

        }

        Invoke("EndTarget", timeToFind);
        Invoke("Aimed", timeToFind + timeToGetInTarget);
        Debug.Log("Time to Find = " + timeToFind + "TArget = " + timeToGetInTarget);
    }
    void Update()
    {
        selfTransform.Rotate(0, 0, rotationSpeed  * Time.deltaTime);
        if (trailRadius > stopRadius && !endTarget)
        {

            if (allow)
            {
                foreach (var trail in trails)
                {
                    trail.transform.Translate(0, 0, -Time.deltaTime * speed);
                    trail.startWidth -= Time.deltaTime * 15;
                }
                trailRadius -= Time.deltaTime * speed;
            }
        }
        else
        {
            if (!speeddown)
            {
                speeddown = true;
                // This uses the same threshold as EndTarget: a near close speeds up the jiggle,
                // and a far one widens the trails instead.
                if (trailRadius <= stopRadius  * 3)
                {
                    speed *= 5;
                }
                else
                {
                    foreach (var trail in trails)
                    {
                        trail.endWidth = 5;
                        trail.startWidth = 5;
                        trail.time = 0.5f ;
                    }
                }
                Debug.Log("Speed = " + speed);
            }

            // The key alternates between 0 and 1 each frame, so the trails step back and forth by
            // 0.005 times speed.
            key++;
            key %= 2;
            int direction = (key == 0) ? 1 : -1;
            foreach (var trail in trails)
                trail.transform.Translate(0, 0, direction * 0.005f * speed);
        }
    }

    void Aimed()
    {
        Destroy(gameObject);
    }
    void Allow()
    {
        allow = true;
    }

    public void NewAim()
    {
        // Cancelling first restarts the pause, so repeated calls extend it rather than stacking
        // Allow calls.
        CancelInvoke("Allow");
        allow = false;
        Invoke("Allow", freqAim);

    }
    void EndTarget()
    {
        endTarget = true;
        // A near close raises the aim by 20 on y. Otherwise the aim is shifted randomly by up to
        // the remaining radius in x and z.
        if (trailRadius < stopRadius * 3)
            aim = aim + new Vector3(0, 20, 0);
        else
        aim = new Vector3(aim.x + UnityEngine.Random.Range(-trailRadius, trailRadius), aim.y, aim.z + UnityEngine.Random.Range(-trailRadius, trailRadius));
        Debug.Log("Aim = " + aim);
        if (resultFunc != null)
            resultFunc(aim);
    }

}
