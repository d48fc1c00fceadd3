/*
 * Marks the object as no longer existing, then destroys its game object.
 */
using UnityEngine;

public class TWBehaviour : MonoBehaviour
{
    protected bool isExist = true;
    public bool IsExist { get { return isExist; } }
    public virtual void DestroyTWObject() {
        isExist = false;
        Destroy(gameObject);
    }
}
