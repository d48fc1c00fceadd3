/*
 * Plays a sprite-sheet animation by stepping the texture offset and scale of one material slot on
 * every listed renderer, fps times a second. At start, the object is turned once to face the main
 * camera.
 */
using UnityEngine;

public class TextureAnimate : MonoBehaviour
{
    public Renderer[] selfRenderer;
    public int materialNumber;
    public int colCount;
    public int rowCount;
    public int colNumber;
    public int rowNumber;
    public int totalCells;
    public int fps;
    Vector2 offset;
    public int index;
    Transform selfTransform;

    void Start()
    {
        selfTransform = transform;
        selfTransform.LookAt(Camera.main.transform.position);
        selfTransform.Rotate(90f, 0f, 0f);
        // fps must be above zero, or the repeat interval cannot be computed.
        InvokeRepeating("SetSpriteAnimation", 0.1f, 1f / fps);
    }

    public void SetSpriteAnimation()
    {
        // The frame wraps back to 0 after totalCells frames.
        index++;
        index = index % totalCells;

        Vector2 size = new Vector2(1f / colCount, 1f / rowCount);

        // index / colCount is integer division, so v is the whole row count and u is the column
        // within that row.
        float u = index % colCount;
        float v = index / colCount;

        // Rows are counted down from the top of the texture. For example, with 4 columns, 2 rows,
        // index 5 and zero start cells: size is (0.25, 0.5), u=1, v=1, and the offset is (0.25, 1
        // - 0.5 - 0.5 = 0).
        offset = new Vector2((u + colNumber) * size.x, 1f - size.y - (v + rowNumber) * size.y);

        foreach (Renderer rend in selfRenderer)
        {
            rend.materials[materialNumber].SetTextureOffset("_MainTex", offset);
            rend.materials[materialNumber].SetTextureScale("_MainTex", size);
        }
    }
}
