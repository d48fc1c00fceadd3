/*
 * Serves as a base for UI controllers, with a rect and a read-only Show flag. OffSet maps val out
 * of valmax onto the start of one of frames equal steps.
 */
using UnityEngine;

public class UIControllerParent : MonoBehaviour
{
    protected Rect parentRect;
    protected bool show;
    public bool Show
    {
        get
        {
            return show;
        }
    }
    public virtual void Load(Rect rect)
    {
    }

    public static float OffSet(float val, float valmax, int frames)
    {
        if(valmax == 0f)
        {
            return -1;
        }
        if (val >= valmax)
        {
            return 1f - (1f / frames);
        }
        if (val <= 0)
        {
            return -1f;
        }

        // For example, val 5, valmax 10 and frames 4 give step 2, which returns 0.5.
        float step = val / valmax * frames;

        int next = (int)step;
        return next * 1f / frames;
    }
}
