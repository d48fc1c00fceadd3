/*
 * Fades a set of shield renderers in and out. Show raises their alpha from 0 to 105/255 over about
 * one second and holds it there. At time minus two seconds it starts a one-second fade back to 0,
 * so the whole effect spans roughly time - 1 seconds.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    float shieldAlpha;
    public Renderer[] shieldRndrs;

    void Start()
    {
        StarMain.SendTaskEvent(StarMain.StarTasks.DontUseShield, -1);
        // 105/255 is about 0.41, the peak opacity that both fades work toward.
        shieldAlpha = 105 / 255f;
    }

    public void Show(float time)
    {
        // Both the fade-in and the fade-out closures share this value. The fade-out resets it to
        // the peak, so it starts from full opacity even if the fade-in had not finished.
        float tempVal = 0.0f;

        UIAnimation.NewUpdate(this, delegate ()
        {
            for (int i = 0; i < shieldRndrs.Length; i++)
                shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, 0));
        }, delegate()
        {
            for (int i = 0; i < shieldRndrs.Length; i++)
                shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, shieldAlpha));
        }, delegate()
        {
            for (int i = 0; i < shieldRndrs.Length; i++)
            {
                // Stepping by deltaTime times the peak makes the ramp span one second, and the
                // clamp holds it at the peak.
                tempVal += Time.deltaTime * shieldAlpha;
                tempVal = tempVal >= shieldAlpha ? shieldAlpha : tempVal;
                shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, tempVal));
            }
        }, 1f);

        // The fade-out is scheduled at time - 2 s; for time = 10 it starts at 8 s and ends near 9
        // s.
        UIAnimation.DoCall(this, delegate()
        {
            tempVal = shieldAlpha;
            UIAnimation.NewUpdate(this, delegate ()
            {
                for (int i = 0; i < shieldRndrs.Length; i++)
                    shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, shieldAlpha));
            }, delegate()
            {
                for (int i = 0; i < shieldRndrs.Length; i++)
                    shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, 0));
            }, delegate()
            {
                for (int i = 0; i < shieldRndrs.Length; i++)
                {
                    tempVal -= Time.deltaTime * shieldAlpha;
                    tempVal = tempVal <= 0f ? 0f : tempVal;
                    shieldRndrs[i].material.SetColor("_Color", new Color(1, 1, 1, tempVal));
                }
            }, 1f);
        }, time - 2f);
    }

    void Update()
    {

    }
}
