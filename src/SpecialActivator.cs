/*
 * Holds objects as children until a delayed call activates and detaches them, and can destroy
 * itself after a delay.
 */
using UnityEngine;

public class SpecialActivator : MonoBehaviour {

    public void AddGameObject(GameObject go,float delay)
    {
        go.transform.parent = transform;

        UIAnimation.DoCall(this, delegate ()
        {
            go.SetActive(true);
            go.transform.parent = null;
        }, delay);
    }

    public void RemoveAfter(float delay)
    {
        Destroy(gameObject, delay);
    }
}
