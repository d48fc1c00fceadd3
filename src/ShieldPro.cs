/*
 * Sends a hit point to the forcefield closest to it along the x axis and replays the hit on that
 * field at a fixed z offset from this object.
 */
using UnityEngine;

public class ShieldPro : MonoBehaviour {

    public Forcefield_Mobile[] forcefields;
    TurretParent[] cans;

    public float zDist = 40;

    public Vector3 test = new Vector3(150, 20, 150);

    void Start()
    {
        StarMain.SendTaskEvent(StarMain.StarTasks.DontUseShield, -1);
    }

    public void Hit(Vector3 hitPosition)
    {


        int idx = -1;
        // Fields more than 1000 units away on x are never chosen; when none is in range, no field
        // is hit.
        float distfield = 1000f;

        for (int i = 0; i < forcefields.Length; i++)
        {
            float dist = Mathf.Abs(forcefields[i].transform.position.x - hitPosition.x);

            if (dist < distfield)
            {
                distfield = dist;
                idx = i;
                
                Debug.Log("Dist = " + dist + "  distfield = " + distfield + " idx = " + idx);
            }
        }

        if (idx >= 0)
        {
            // The z value becomes this object's z plus zDist when the hit lies beyond it, and
            // minus zDist otherwise. For example, with this object at z 100 and zDist 40, a hit at
            // z 130 is shown at z 140.
            forcefields[idx].OnHit(new Vector3(hitPosition.x, hitPosition.y, hitPosition.z > transform.position.z ? transform.position.z + zDist : transform.position.z - zDist), 1);
            Debug.Log("idx hit + "+ idx);
        }
    }

    void Update()
    {

    }
}
