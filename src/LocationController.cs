/*
 * Spins two ring renderers around a location and swaps the location's textures in and out. SetTex
 * and SetVisible prepare and show the rings, and OnGUI turns whichever are enabled.
 * SetTexturesToMat loads textures into mainMat and backMat, puts those materials on this object
 * and the main plane, and sets isTexSet. UnloadTextureFromMat releases the textures and clears the
 * flag.
 */
using UnityEngine;

public class LocationController : MonoBehaviour, IMatTexSetable
{
    public Renderer[] locRenderer;
    public bool isTexSet = false;
    public string[] pathsToTex;
    public Material mainMat, backMat;
    public Renderer planeMainRenderer;

    /// <summary>
    /// Inner ring (index 1) turns at 25 and outer ring at 10 degrees per second, both
    /// clockwise, and only while visible.
    /// </summary>
    private float speedRotate = 25f;
    private float speedRotateOuter = 10f;
    /// <summary>
    /// SetTex applies this to each ring's x and y scale; z stays 1.
    /// </summary>
    private float scaleLocRenderer = 200;

    void Start()
    {
        // The rings start hidden. SpecialTouchManager shows them only for a special that has a
        // bump texture.
        SetVisible(false);
    }

    public void SetTex(Texture2D locTex, Texture2D locTex2)
    {
        locRenderer[0].material.SetTexture("_MainTex", locTex);
        locRenderer[1].material.SetTexture("_MainTex", locTex2);
        locRenderer[0].transform.localScale = new Vector3(scaleLocRenderer, scaleLocRenderer, 1);
        locRenderer[1].transform.localScale = new Vector3(scaleLocRenderer, scaleLocRenderer, 1);
    }

    public void SetVisible(bool visible)
    {
        for (int i = 0; i < locRenderer.Length; i++)
        {
            locRenderer[i].gameObject.SetActive(visible);
            locRenderer[i].enabled = visible;
        }
    }

    void OnGUI()
    {
        // OnGUI runs for several events per frame. Filtering to Repaint makes the rotation advance
        // once per frame.
        if (Event.current.type != EventType.Repaint)
            return;
        for (int i = 0; i < locRenderer.Length; i++)
        {
            if (locRenderer[i].enabled)
            {
                locRenderer[i].transform.Rotate(0, 0, (i == 1 ? speedRotate : speedRotateOuter) * Time.deltaTime * -1);
            }
        }
    }

    public void SetTexturesToMat()
    {
        for (int i = 0; i < MaterialsGet.Length; i++)
        {
            // Element 0 (mainMat) appends TextureFolder to its path, and element 1 uses its path
            // as it is. pathsToTex must follow MaterialsGet's order.
            MaterialsGet[i].SetTexture("_MainTex", (Texture2D)Resources.Load(pathsToTex[i] + (i == 0 ? TextureSelector.TextureFolder : string.Empty)));
        }
        // The current material instances are destroyed before the shared materials are assigned.
        Destroy(this.renderer.material);
        Destroy(planeMainRenderer.material);
        this.renderer.material = backMat;
        planeMainRenderer.material = mainMat;
        isTexSet = true;
        locRenderer[0].transform.localPosition = new Vector3(0, 1, 0);
        locRenderer[1].transform.localPosition = new Vector3(0,1,0);
        locRenderer[0].material.SetColor("_Color",new Color(1,1,1,1));
        locRenderer[1].material.SetColor("_Color",new Color(1,1,1,1));
        planeMainRenderer.transform.localPosition = new Vector3(0, 0.025f, 0);
    }

    public void UnloadTextureFromMat()
    {
        for (int i = 0; i < MaterialsGet.Length; i++)
        {
            Resources.UnloadAsset(MaterialsGet[i].mainTexture);
            MaterialsGet[i].mainTexture = null;
        }
        isTexSet = false;
    }

    public bool IsTextureSet { get { return isTexSet; } }

    public Material[] MaterialsGet
    {
        // Builds a new array on every access, always mainMat then backMat.
        get { return new Material[] { mainMat, backMat }; ; }
    }
}
