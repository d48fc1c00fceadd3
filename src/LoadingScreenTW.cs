/*
 * Drives a full-screen loading overlay: a background, a horizontally mirrored animated stick
 * figure, a line trailing behind it, and a progress bar that fills as the stick passes its left
 * edge. Create loads the textures and builds the planes, then starts a frame-cycling coroutine.
 * UpdateLoad places every element for a progress value in 0..1, and Update eases that value toward
 * a target set by RunToValue. Do and DoSurvive show the overlay, start level generation 0.1 s
 * later and hook LoadComplete, which resumes the level and tears the overlay down once progress
 * reaches 1.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingScreenTW : MenuParentNew, ITextureLoadable {
    // Singleton

    public static LoadingScreenTW instanse;

    // Textures

    private Texture2D[] animationsTex;
    private Texture2D[] backgroundTex;
    private Texture2D lineTex;
    private Texture2D loadingTex;

    // Planes

    private GUIPlaneController stickAni;
    private GUIPlaneController line;
    private GUIPlaneController loading;
    private GUIPlaneController background;

    // Current load percentage values (need for smooth loading bar)
    public float val = 0.5f;
    private float runToValue;
    private float speedRun;
    /// <summary>
    /// Sets speedRun to 1/5, so easing from 0 to 1 takes five seconds; with a 0.02 s frame, val
    /// grows by 0.004.
    /// </summary>
    private float secsToFullLoad = 5f;

    // Function to call when load completes
    public Action OnLoadComplete = () => { };

    /// <summary>
    /// Full bar width, captured before the bar is collapsed to zero width.
    /// </summary>
    private float loadingMaxWidth;
    private float loadingStartX;

    // Loading stick animation frame rate
    public float fps;
    /// <summary>
    /// Used only once, to size the background in Create, then reset to 1, so it must be set again
    /// before each Create that needs it.
    /// </summary>
    private float scaleBack = 1f;

    /// <summary>
    /// Fractions of the stick width that set the line's centre (difx) and its width (difw) relative
    /// to the stick's x.
    /// </summary>
    private float difx = 0.42f;
    private float difw = 0.4f;

    public void SetAndroidScaleBackLoaderScene(float scaleBack) { this.scaleBack = scaleBack; }

    #region Singleton Awake

    void Awake() { instanse = this; }

    #endregion

    // Actions before start to appear

    #region Create Action

    public override void Create() {
        // Requires LoadResources to have filled animationsTex; the planes are only built once
        // until DestroyElements clears create.
        if (!create) {

            // Load textures
            LoadResources();
            if (animationsTex.Length > 0) {
                Debug.Log("Animationtex=");
                Debug.Log("Animation text 0 " + animationsTex[0]);
                Debug.Log("Textureselector = " + TextureSelector.ScaleTextureSize);
                var width = animationsTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
                var height = animationsTex[0].height * TextureSelector.ScaleTextureSize.y;

                // Createing plane with stick animation
                stickAni = GUIPlaneController.Create(new Rect(width * 0.4f, Screen.height * 0.9f - height * 0.5f, width, height),
                    animationsTex[0]);
                stickAni.Transform3D.parent = transform;
                stickAni.Z = UICamera.distanseUI + this.buttonDistanse + 1;
                // Negating x scale mirrors the stick so it faces the direction it travels.
                stickAni.Transform3D.localScale = new Vector3(-stickAni.Transform3D.localScale.x, stickAni.Transform3D.localScale.y, stickAni.Transform3D.localScale.z);

                // Createing plane with line
                line = GUIPlaneController.Create(new Rect(0, stickAni.ScreenPosition.y - lineTex.height * TextureSelector.ScaleTextureSize.y * 0.02f
                    , 0, .9186047f * stickAni.Height),lineTex);
                line.Transform3D.parent = transform;
                line.Z = UICamera.distanseUI + this.buttonDistanse;
                // Createing plane with loading line
                loading = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, line.ScreenPosition.y, loadingTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
                    loadingTex.height * TextureSelector.ScaleTextureSize.y), loadingTex);
                loading.Transform3D.parent = transform;
                loading.Z = UICamera.distanseUI + this.buttonDistanse - 1;

                // Compute loader screen position

                loadingMaxWidth = loading.Width;
                // The bar starts empty and centred at loadingStartX as its left edge; UpdateLoad
                // then widens it rightward.
                loading.Width = 0;
                loadingStartX = Screen.width * .5f - loadingMaxWidth * 0.5f;
                loading.ScreenPosition = new Vector2(loadingStartX, loading.ScreenPosition.y);

                // Createing plane with background
                background = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f,
                    Screen.width* scaleBack, Screen.height* scaleBack), backgroundTex[0]);
                background.Transform3D.parent = transform;
                background.Z = UICamera.distanseUI + this.backDistanse;
                background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);

                scaleBack = 1;
                speedRun = 1 / secsToFullLoad;

                // Starts cycled smooth animation
                StartCoroutine("StartAnimation");

                create = true;

                this.enabled = true;

                UpdateLoad(0);
            }
        }
    }
    #endregion

    #region Destroy Action
    public override void DestroyElements() {
        if (create) {
            StopCoroutine("StartAnimation");
            stickAni.Remove();
            line.Remove();
            loading.Remove();
            background.Remove();
             OnLoadComplete = null;
            create = false;
            this.enabled = false;
        }
    }
    #endregion

    // Public method for load info updating
    #region Update Load

    public void UpdateLoad(float val) {
        if (create) {

            // Input is clamped: 1.3 becomes 1 and -0.2 becomes 0.
            val = (val > 1) ? 1 : (val < 0) ? 0 : val;
            this.val = val;

            // Move stick with parametr given and line with it
            stickAni.ScreenPosition = new Vector2((Screen.width - stickAni.Width * -0.5f) * val + stickAni.Width * -.45f, stickAni.ScreenPosition.y);
            // The line spans from about the left screen edge to just behind the stick: its centre
            // is half of (stickX - 0.42W) and its width is stickX - 0.4W.
            line.ScreenRect = new Rect((stickAni.ScreenPosition.x - stickAni.Width * difx) * 0.5f, line.ScreenPosition.y,
                stickAni.ScreenPosition.x - stickAni.Width * difw, line.Height);

            // Update loading bar width
            if (loading.Width < loadingMaxWidth) {
                // The bar only starts growing once the line's right end plus half a stick reaches
                // the bar's left edge; its width is that overshoot.
                if (line.ScreenPosition.x + line.Width * 0.5f + stickAni.Width * 0.5f >= loadingStartX) {
                    loading.Width = line.ScreenPosition.x + line.Width * 0.5f + stickAni.Width * 0.5f - loadingStartX;
                    loading.ScreenPosition = new Vector2(loadingStartX + loading.Width * 0.5f, loading.ScreenPosition.y);
                    // Tile matches the visible fraction so the texture is cropped, not squeezed,
                    // as the bar grows.
                    loading.Tile = new Vector2(loading.Width / loadingMaxWidth, 1f);
                }
            }

            // Invoke function if load completed
            if (val == 1) OnLoadComplete();
        }
    }

    // Method to start smooth loading
    public void RunToValue(float runTo) {
        // Only records the target; Update moves val toward it over frames.
        runTo = (runTo > 1) ? 1 : (runTo < 0) ? 0 : runTo; 
        runToValue = runTo;
    }
    #endregion

    #region Update
    void Update() {
        if (create) {
            // Moves forward only, never back; a step may pass runToValue and is limited only by
            // the clamp at 1.
            if (runToValue > val) UpdateLoad(val + speedRun * Time.deltaTime);
        }
    }
    #endregion

    #region Coroutine
    // Cyclic animation for loading stick
    IEnumerator StartAnimation() {
        int idx = 0;
        // Frame interval in seconds; with fps = 12 each of the 12 frames shows for about 0.083 s.
        var wait = 1f / fps;

        while (true) {
            if (stickAni != null) {
                stickAni.Tex2d = animationsTex[idx];
                idx += 1;
                // Wraps the index so the animation loops.
                idx %= animationsTex.Length;
            }
            yield return new WaitForSeconds(wait);
        }
    }
    #endregion

    #region Other methods

    // When loading enabling
    void Enabling() {

        this.enabled = true;

        // The level stays disabled until LoadComplete re-enables it.
        Level.instance.enabled = false;

        instanse.Create();

        // Adds to the delegate; DestroyElements sets it to null, which drops this handler.
        instanse.OnLoadComplete += LoadComplete;

        UpdateLoad(0);
    }

    // When loading complete
    public void LoadComplete() {
        Level.instance.enabled = true;
        Level.instance.SetUnPause();
        // Clears any pause, then pauses again for the configured pre-start delay before
        // StartLevel.
        Level.instance.SetPause(XMLTest.GetFloat("level", "PreStartPause"));
        instanse.DestroyElements();
        Level.instance.SpawnTeslaAnimation();
        LevelUIController.instanse.SetVisible(true);
        Level.instance.StartLevel();
    }

    public void Do() {

        Enabling();

        // Generation runs 0.1 s after the overlay is built and reset to 0.
        Invoke("Load", 0.1f);

    }

    public void DoSurvive() {

        Enabling();

        Invoke("LoadSurvive", 0.1f);

    }

    void Load() {
        Level.instance.NextLevelGenerate();
    }

    void LoadSurvive() {
        Level.instance.SurviveReset();
    }

    public void EndOfLoad() {
        // A very long pause that holds the level until LoadComplete replaces it with the pre-start
        // pause.
        Level.instance.SetPause(1000000);
    }
    #endregion

    #region ITextureLoadable

    public void LoadResources() { 

        // Load all textures
        backgroundTex = new Texture2D[1];
        backgroundTex[0] = Resources.Load(TextureSelector.FoneLoad("SplashScreen", "Fones")) as Texture2D;

        // Для русского, английского
        lineTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Loading/line") as Texture2D;
        // Russian system language selects the loadingTexRus variant; any other language uses the
        // plain texture.
        loadingTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Loading/loadingTex" + (Application.systemLanguage == SystemLanguage.Russian ? "Rus" : string.Empty)) as Texture2D;

        animationsTex = new Texture2D[12];
        // Loads frames beg1 to beg12 in order; the coroutine plays them in that order.
        for (int i = 0; i < animationsTex.Length; i++)
            animationsTex[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Loading/beg" + (i + 1).ToString()) as Texture2D;

        isResourceLoaded = true;

        Debug.Log("back load + " + backgroundTex[0]);
        Debug.Log("line load + " + lineTex);
        Debug.Log("loading load + " + loadingTex);
    }

    public void UnLoadResources() {
        if (isResourceLoaded) {

            for (int i = 0; i < backgroundTex.Length; i++)
                Resources.UnloadAsset(backgroundTex[i]);

            Resources.UnloadAsset(lineTex);
            Resources.UnloadAsset(loadingTex);

            for (int i = 0; i < animationsTex.Length; i++)
                Resources.UnloadAsset(animationsTex[i]);

            // Fields are nulled after unloading, so LoadResources must run again before the next
            // Create.
            lineTex = loadingTex = null;
            backgroundTex = animationsTex = null;

            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded { get { return isResourceLoaded; } }
    #endregion
}
