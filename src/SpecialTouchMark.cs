using UnityEngine;

public class SpecialTouchMark : MonoBehaviour
{
    public float angle;
    Transform selfTransform;

    private float speedRotate = -60;
    public float angleTo;
    private int i = 0;
    public float rotateAngle = 180;

    void Awake()
    {
        selfTransform = transform;

        NewAngleTo();
    }

    /// <summary>
    /// Sways back and forth by rotateAngle, flipping direction near each end, at 60 degrees per
    /// second of real time, so it also sways while the game is paused for targeting.
    /// </summary>
    void OnGUI()
    {
        if (Event.current.type != EventType.Repaint)
            return;
        selfTransform.Rotate(new Vector3(0, 0, speedRotate * ThreadAnimationMain.XDeltaTime));
        angle += speedRotate * ThreadAnimationMain.XDeltaTime;
        if (Mathf.Abs(angle - angleTo) < 10)
        {
            NewAngleTo();
        }
    }

    private void NewAngleTo()
    {
        angle = angleTo;
        // Each target alternates between +rotateAngle and -rotateAngle from the current angle.
        angleTo = angle + (i == 0 ? rotateAngle : -1f * rotateAngle);
        speedRotate *= -1f;
        i = (i + 1) % 2;
    }

    public void SetTex(Texture2D tex)
    {
        renderer.material.SetTexture("_MainTex",tex);
    }   
}
