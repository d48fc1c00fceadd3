/*
 * Each frame, sets a material's "_Alpha" from an AnimationCurve, advancing time by speed and
 * wrapping to zero at the last key's time.
 */
using UnityEngine;
public class GlowMaterialControl : MonoBehaviour
{
    //Be stored value of AnimationCurve
    public AnimationCurve curve;
    float tempVal;
    public Renderer rnd;
    Material matChange;
    public int idx;
    float lengthCurve;
    public float speed = 1;
    void Start()
    {
        matChange = rnd.materials[idx];
        // An empty curve makes this index -1 and throws.
        lengthCurve = curve.keys[curve.length - 1].time;
    }
    void Update()
    {
        //Updates to AnimationCurve's Evaluate value
        matChange.SetFloat("_Alpha", curve.Evaluate(tempVal));
        tempVal += Time.deltaTime * speed;
        //looping
        if (tempVal >= lengthCurve)
        {
            // Any overshoot past the end is dropped rather than carried over.
            tempVal = 0;
        }
    }
}
