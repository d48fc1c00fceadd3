/*
 * Runs a targeting mode for a special weapon. AddSpecial pauses the level and builds a menu. Each
 * tap or right click on the scene then places a Marks object until the allowed count runs out, and
 * tapping an existing mark takes it back. The first mark animates the activate button into its
 * ready state, and removing the last mark reverts it. Activate tears down the menu, and
 * TurnTeslaOn, run at once or after a delay, resumes play and spawns or arms the special at the
 * marks. Cancel discards the marks instead.
 */
using UnityEngine;
using System.Collections;

public class SpecialTouchManager : MenuParentNew, ITextureLoadable
{

    /// <summary>
    /// Maximum ray length, used by TurnTeslaOn and Marks when casting from a screen point into the
    /// scene.
    /// </summary>
    public const int distanceCast = 1500;

    /// <summary>
    /// Set in Awake. Marks reads markPreFab through it, so no Marks can be built before this
    /// component wakes.
    /// </summary>
    public static SpecialTouchManager instance;

    /// <summary>
    /// Screen-pixel radius for hitting an existing mark. A touch less than 25 pixels from a mark's
    /// stored position removes that mark instead of adding one.
    /// </summary>
    public float size = 25;
    public ParticleSystem markPreFab;
    /// <summary>
    /// Hooks set from outside: doOnGo by SetDelay and playOnGoReady by SetOnReady. Create resets
    /// both to no-ops.
    /// </summary>
    private System.Action doOnGo = () => { };
    private System.Action playOnGoReady = () => { };

    private float speedGearRotate = 1;

    TeslaScript teslaScript;

    TouchManager tm;

    private ArrayList marks;
    DamageParent specialItem;
    Special sp;
    int count;
    /// <summary>
    /// Marks still available to place. The setter also rewrites the info line as "infoText :
    /// count", but only once Create has built it.
    /// </summary>
    int Count
    {
        get { return count; }
        set
        {
            count = value;
            if (create) infoPlaneText.Text = infoText + " : " + count;
        }
    }
    Texture2D[] buttonTex;
    Texture2D[] activateButtonTex;

    UIButtonPressAble cancelButton222;
    UIButtonPressAble activateButton;

    GUIPlaneController outline;
    GUIPlaneController gear;
    GUIPlaneController buttonView;

    public Light specialLight;
    string infoText;

    /// <summary>
    /// Seconds Activate waits before TurnTeslaOn. Zero or less resumes play at once.
    /// </summary>
    float delay = 0;

    /// <summary>
    /// Whether the activate button is in its ready state. It keeps Ready and NotReady from
    /// repeating their work.
    /// </summary>
    bool isReady;

    System.Action cancelAction;

    Text3D cancelText;
    Text3D infoPlaneText;

    void Awake()
    {
        teslaScript = GetComponent<TeslaScript>();
        tm = GetComponent<TouchManager>();
        specialLight.enabled = false;
        instance = this;
    }

    public void SetBackAction(System.Action goBackAction)
    {
        cancelAction = goBackAction;
    }

    void Update()
    {

        if (Input.touchCount > 0)
        {
            // Only the first touch is read, and a mark is handled only on a single tap as it
            // begins.
            Touch touch = Input.touches[0];
            if (touch.tapCount == 1 && touch.phase == TouchPhase.Began)
            {
                // If click on the mark
                if (marks.Count > 0)
                {
                    // Removing a mark gives one use back to Count, and removing the last mark
                    // returns the button to not ready. The early return stops the same tap from
                    // also placing a new mark.
                    for (int i = 0; i < marks.Count; i++)
                    {
                        Marks m = (Marks)marks[i];
                        if (Vector2.Distance(m.mark, touch.position) < size)
                        {

                            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                            m.Remove();
                            marks.RemoveAt(i);
                            Count++;
                            if (marks.Count <= 0) NotReady();
                            Debug.Log("RemoveMark");
                            return;
                        }
                    }
                }

                // Point was choosen

                if (!CheckPosition(new Vector2(touch.position.x, Screen.height - touch.position.y), UICamera.CenterRectToTopLeftRect(cancelButton222.GetCurrentRect)))
                {

                    // Touch y counts from the bottom of the screen, while the button rects are
                    // turned into top-left rects, so y is flipped with Screen.height. A tap on the
                    // cancel or the activate button places no mark.
                    if (!CheckPosition(new Vector2(touch.position.x, Screen.height - touch.position.y), UICamera.CenterRectToTopLeftRect(activateButton.GetCurrentRect)))
                    {

                        if (Count > 0)
                        {
                            Marks m;
                            // Mines build a Marks around a MineScript taken from specialItem.
                            // Every other special passes itself, so it must implement
                            // ISpecialTouchable.
                            if (sp.specialName == "Mines") m = new Marks(touch.position, specialItem.gameObject.GetComponent<MineScript>());
                            else m = new Marks(touch.position, (ISpecialTouchable)sp);

                            // A mark is kept only if its raycast was accepted. For example, with
                            // Count 3 one accepted tap leaves Count 2 and one mark, and that first
                            // mark calls Ready.
                            if (m.set)
                            {
                                marks.Add(m);
                                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
                                Count--;
                                if (marks.Count > 0)
                                    Ready();
                            }
                        }
                    }

                }
            }
            else if (touch.tapCount == 2 && marks.Count > 0) { }
            else Debug.Log("Triple!");

        }
        else
        {

            // Without touches, the right mouse button does the same work as a tap. mousePosition
            // is used as it is because it also counts y from the bottom.
            if (Input.GetMouseButtonDown(1))
            {
                if (marks.Count > 0)
                {
                    for (int i = 0; i < marks.Count; i++)
                    {
                        Marks m = (Marks)marks[i];
                        if (Vector2.Distance(m.mark, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) < size)
                        {
                            SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
                            m.Remove();
                            marks.RemoveAt(i);
                            Count++;
                            if (marks.Count <= 0) NotReady();
                            return;
                        }
                    }
                }

                if (!CheckPosition(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), UICamera.CenterRectToTopLeftRect(cancelButton222.GetCurrentRect)))
                {

                    if (!CheckPosition(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y), UICamera.CenterRectToTopLeftRect(activateButton.GetCurrentRect)))
                    {

                        if (Count > 0)
                        {
                            Marks m;
                            if (sp.specialName == "Mines") m = new Marks(new Vector2(Input.mousePosition.x, Input.mousePosition.y), specialItem.gameObject.GetComponent<MineScript>());
                            else m = new Marks(new Vector2(Input.mousePosition.x, Input.mousePosition.y), (ISpecialTouchable)sp);

                            if (m.set)
                            {
                                marks.Add(m);
                                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
                                Count--;
                                if (marks.Count > 0)
                                    Ready();
                            }
                        }
                    }

                }
            }
        }
        Debug.Log("Count = " + Count);
        // The gear turns by a fixed angle each frame while marks exist, so its speed follows the
        // frame rate.
        if (create && marks.Count > 0)
        {
            gear.Transform3D.Rotate(0, 0, speedGearRotate);
            Debug.Log("Here");
        }
    }

    // Deactivate the main functions. Just to mark goes not to the Level
    public void TurnOffTesla()
    {
        // Enables this component so Update reads input, and disables TeslaScript, TouchManager and
        // the level so that taps only place marks.
        enabled = true;

        teslaScript.enabled = false;
        tm.enabled = false;
        Level.instance.enabled = false;

        GUIMain.SetPause();
        CameraRotate.TurnNoise(true);
        Debug.Log("Tesla Off");

    }

    public void TurnTeslaOn()
    {

        Debug.Log("TeslaOn");
        Level.instance.enabled = true;
        teslaScript.enabled = true;
        tm.enabled = true;

        GUIMain.SetUnPause();
        enabled = false;

        CameraRotate.TurnNoise(false);

        // Mines were already placed by their Marks. RemoveTarget activates the three mine copies.
        if (sp.specialName == "Mines")
        {
            foreach (Marks m in marks)
            {
                m.RemoveTarget();
            }
        }
        else if (sp.specialName == "ElectroSputnik" || sp.specialName == "AirStrike" || sp.specialName == "ToxicBomb" || sp.specialName == "AtomicBomb")
        {

            // Each hit point gets an inactive copy of specialItem aimed at it. The copy goes to a
            // SpecialActivator with a delay of 0.2 seconds times the mark's index. count rises
            // even when a ray misses, so a miss leaves a gap. For example, three marks give delays
            // 0, 0.2 and 0.4, and the activator is removed after 0.6.
            Ray rayOut; RaycastHit hitInfoOut;
            int count = 0;
            GameObject temp = new GameObject("SpecialItemActivator");
            SpecialActivator specAct = temp.AddComponent<SpecialActivator>();
            specAct.tag = "weapon";

            foreach (Marks m in marks)
            {
                rayOut = Camera.main.ScreenPointToRay(new Vector3(m.mark.x, m.mark.y, 0));

                if (Physics.Raycast(rayOut, out hitInfoOut, distanceCast))
                {
                    DamageParent dp = ((GameObject)Instantiate(specialItem.gameObject)).GetComponent<DamageParent>();
                    dp.ShootToTarget(hitInfoOut.point);
                    dp.gameObject.SetActive(false);
                    specAct.AddGameObject(dp.gameObject, 0.2f * count);
                    m.RemoveTarget();
                }
                count++;
            }
            specAct.RemoveAfter(0.2f * count);
            ;
        }
        else
        {
            // Any other special spawns a copy of specialItem directly at each hit point.
            Ray rayOut; RaycastHit hitInfoOut;
            foreach (Marks m in marks)
            {
                rayOut = Camera.main.ScreenPointToRay(new Vector3(m.mark.x, m.mark.y, 0));

                if (Physics.Raycast(rayOut, out hitInfoOut, distanceCast))
                {
                    GameObject go = (GameObject)Instantiate(specialItem.gameObject);
                    go.transform.position = hitInfoOut.point;
                    m.RemoveTarget();

                }
            }
        }

    }
    /// <summary>
    /// Inclusive bounds test of a point, measured from the top left, against a top-left rect.
    /// </summary>
    private bool CheckPosition(Vector2 pos, Rect rectTopLeft)
    {
        if (pos.x >= rectTopLeft.x && pos.x <= rectTopLeft.x + rectTopLeft.width &&
            pos.y >= rectTopLeft.y && pos.y <= rectTopLeft.y + rectTopLeft.height)
        {
            return true;
        }
        return false;
    }



    public void AddSpecialObject(GameObject obj, int countSpecials)
    {
        sp = specialItem.GetComponent<Special>();
        this.Count = countSpecials;
        TurnOffTesla();
        marks = new ArrayList();
    }
    public void AddSpecial(Special spcl, int countSpecials, DamageParent item)
    {

        // Create must run before the Count setter so that the info text exists. marks is then
        // replaced with an empty list.
        Create();
        specialItem = item;
        sp = spcl;
        this.Count = countSpecials;
        TurnOffTesla();
        marks = new ArrayList();

        // On SD devices the current light intensity is saved, so DestroyElements can restore it
        // after the special light has dimmed the scene to 0.1.
        if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.SDDevice) LightController.preSpecialIntensity = LightController.CurrentIntensity;

        if (spcl is ISpecialTouchable)
        {
            ISpecialTouchable l = (ISpecialTouchable)spcl;
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.SDDevice
                && l.HasColorEffect)
            {
                specialLight.enabled = true;
                LightController.SetIntensity(0.1f);
                specialLight.color = l.ColorEffect;
            }
            // A bump texture puts the special's two textures on the location's rings and shows
            // them until DestroyElements hides them.
            if (l.BumpTex != null)
            {
                Level.instance.location.GetComponent<LocationController>().SetTex(l.BumpTex, l.BumpTex2);
                Level.instance.location.GetComponent<LocationController>().SetVisible(true);
            }

        }

    }

    // Go back
    private void Cancel()
    {
        // Marks are fully removed, which for mines also destroys their copies, so nothing is
        // spawned. The level resumes without TurnTeslaOn, and cancelAction runs last.
        sp.CancelSpecial();
        foreach (Marks m in marks) m.Remove();
        Level.instance.enabled = true;
        teslaScript.enabled = true;
        tm.enabled = true;

        enabled = false;

        CameraRotate.TurnNoise(false);

        GUIMain.SetUnPause();
        DestroyElements();


        GUIMain.SetScreenSettings(GUIMain.Screens.GameScreen);

        cancelAction();
    }
    public override void Create()
    {
        if (!create)
        {

            LoadResources();
            infoText = Localization.GetString("SpecialTutorial", "specialTouchMenu");
            float width, height;
            width = buttonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            height = buttonTex[0].height * TextureSelector.ScaleTextureSize.y;
            // The cancel button's rect is offset by fractions of the screen size plus half the
            // button's own size. Its width is also scaled by TextureSelector.WidthPercent.
            cancelButton222 = UIButtonPressAble.Create(new Rect(0.034179688f * Screen.width + width * 0.5f, Screen.height - 0.022135416f * Screen.height - height * 0.5f, width, height),
                buttonTex[0], new System.Action<int>(Back), buttonTex[1], true);
            cancelButton222.Transform3D.parent = this.transform;
            cancelButton222.Z = UICamera.distanseUI + buttonDistanse;

            cancelText = Text3D.CreateText(cancelButton222.GetCurrentRect, Localization.GetCommonString("cancel"));
            cancelText.Transform3D.parent = cancelButton222.Transform3D;

            // The activate button gets no normal texture, and its two extra callbacks set it
            // visible or hidden. It stays disabled and hidden until Ready.
            activateButton = UIButtonPressAble.Create(new Rect(Screen.width - activateButtonTex[0].width * TextureSelector.ScaleTextureSize.x * 0.6f * TextureSelector.WidthPercent, Screen.height - activateButtonTex[0].height * TextureSelector.ScaleTextureSize.y * 0.6f,
            activateButtonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, activateButtonTex[0].height * TextureSelector.ScaleTextureSize.y), null, new System.Action<int>(Activate), activateButtonTex[4],
            new System.Action<int>((int obj) => { this.activateButton.Visible = true;}),
            new System.Action<int>((int obj) => { this.activateButton.Visible = false; }), true);


            activateButton.Transform3D.parent = this.transform;
            activateButton.Z = UICamera.distanseUI + buttonDistanse - 10;
            activateButton.Enabled = activateButton.Visible = false;

            // buttonView, gear and outline share the activate button's position and sit at Z
            // offsets from buttonView. buttonView shows the disabled texture until Ready swaps it.
            buttonView = GUIPlaneController.Create(new Rect(activateButton.GetCurrentRect.x, activateButton.GetCurrentRect.y, activateButtonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, activateButtonTex[0].height * TextureSelector.ScaleTextureSize.y), activateButtonTex[0], true);
            buttonView.transform.parent = this.transform;
            buttonView.Z = UICamera.distanseUI + buttonDistanse;

            gear = GUIPlaneController.Create(new Rect(activateButton.GetCurrentRect.x, activateButton.GetCurrentRect.y, activateButtonTex[2].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, activateButtonTex[2].height * TextureSelector.ScaleTextureSize.y), activateButtonTex[2], true);
            gear.transform.parent = this.transform;
            gear.Z = buttonView.Z - 2f;
            gear.Visible = false;
            outline = GUIPlaneController.Create(new Rect(activateButton.GetCurrentRect.x - 2, activateButton.GetCurrentRect.y, activateButtonTex[3].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, activateButtonTex[3].height * TextureSelector.ScaleTextureSize.y), activateButtonTex[3], true);
            outline.transform.parent = this.transform;
            outline.Z = buttonView.Z - 1f;

            outline.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            outline.Visible = false;

            // The info line spans the bottom tenth of the screen.
            infoPlaneText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(new Rect(0, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f)), infoText + " : " + count);
            infoPlaneText.Transform3D.parent = cancelButton222.Transform3D;

            // Hooks and the ready flag are reset on each build, so SetDelay, SetOnReady and
            // SetBackAction only take effect when called after Create.
            doOnGo = () => { };
            delay = 0;
            playOnGoReady = () => { };
            cancelAction = () => { };
            isReady = false;

            LevelUIController.instanse.DisableButtons();

            if (TipMenu.instance.IsOpen) TipMenu.instance.DestroyElements();
            // The tutorial tip keeps showing until it has been closed once, which stores the flag
            // as 1.
            if(Prefs.GetInt("tutorialUseSpecialShow") == 0)
            {
                TipMenu.instance.Create(TextureSelector.IsWideScreen ? 3 : 2, Localization.GetString("SpecialTutorial", "inSpecailTouchMenu"));
                TipMenu.instance.onClose += () =>
                {
                    Prefs.SetInt("tutorialUseSpecialShow", 1);
                };
                TipMenu.instance.HideTipOff(true);
            }


            this.create = true;
            this.enabled = true;
        }

    }

    private void Ready()
    {

        // The outline turns from 0 to 90 degrees and fades in over 0.25 seconds. Only when the
        // fade ends are the button enabled, the gear shown and the enabled texture set.
        // playOnGoReady runs at once, not after the animation.
        if (!isReady)
        {
            outline.Visible = true;
            UIAnimation.RotateFromTo(outline, 0, 90, 0.25f, 0, UIAnimation.GUIType.Normal, () => { }, () => { });
            UIAnimation.AlphaFromTo(outline, 0, 1, 0.25f, 0, () => { }, () => { activateButton.Enabled = true; gear.Visible = true; buttonView.Tex2d = activateButtonTex[1]; });
            playOnGoReady();
            isReady = true;
        }
    }

    private void NotReady()
    {
        // Reverts at once, without animation.
        if (isReady)
        {
            outline.Visible = false; gear.Visible = false; activateButton.Enabled = false; buttonView.Tex2d = activateButtonTex[0];
            this.isReady = false;
        }
    }

    public void SetDelay(float del,System.Action call)
    {
        delay = del;
        doOnGo = call;
    }
    public void SetOnReady(System.Action call)
    {
        playOnGoReady = call;
    }

    // GoBack
    public override void DestroyElements()
    {
        if (create)
        {
            cancelButton222.Remove();
            activateButton.Remove();
            outline.Remove();
            gear.Remove();
            buttonView.Remove();
            // Stops pending UIAnimation calls owned by this, such as a Ready fade still running.
            UIAnimation.StopAllCalls(this);

            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.SDDevice)
            {
                specialLight.enabled = false;
                LightController.SetIntensity(LightController.preSpecialIntensity);
            }

            Level.instance.location.GetComponent<LocationController>().SetVisible(false);

            UnLoadResources();
            LevelUIController.instanse.ActivateButtons();
            this.create = false;
            enabled = false;
        }
    }

    private void Back(int idx)
    {
        Cancel();
    }
    private void Activate(int idx)
    {
        // The menu is torn down first. Scheduling TurnTeslaOn after this point matters, because
        // StopAllCalls(this) in DestroyElements would cancel a call scheduled earlier.
        DestroyElements();
        if (delay > 0)
        {
            doOnGo();
            UIAnimation.DoRealDelayCall(this, TurnTeslaOn, delay);
        }
        else
        {

            TurnTeslaOn();
        }
    }
    public void LoadResources()
    {
        // The textures come from the folder chosen by TextureSelector.TextureFolder. Activate
        // textures are used by index: 0 disabled, 1 enabled, 2 gear, 3 outline and 4 highlighted.
        if (!isResourceLoaded)
        {
            buttonTex = new Texture2D[2];

            buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
            buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;
            activateButtonTex = new Texture2D[5];
            activateButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/go_special_disabled") as Texture2D;
            activateButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/go_special_enabled") as Texture2D;
            activateButtonTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/go_special_gear") as Texture2D;
            activateButtonTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/go_special_outline") as Texture2D;
            activateButtonTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/go_special_highlighted") as Texture2D;
            isResourceLoaded = true;
        }
    }
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(buttonTex[0]);
            Resources.UnloadAsset(buttonTex[1]);
            for (int i = 0; i < activateButtonTex.Length; i++) Resources.UnloadAsset(activateButtonTex[i]);
            isResourceLoaded = false;
        }

    }
    public bool IsResourcesLoaded { get { return isResourceLoaded; } }
}

/// <summary>
/// One placed target: either a particle marker textured by the special, or three mine copies. set
/// tells Update whether the placement was accepted.
/// </summary>
class Marks
{
    /// <summary>
    /// Passed as the layer mask to the marker raycast. The mine constructor casts without a mask.
    /// </summary>
    private const int layerCheck = 131328;
    public Vector2 mark;
    public GameObject[] spMarks;
    public GameObject target;
    private Ray ray;
    private RaycastHit HitInfo;
    public bool set;
    public Marks(Vector2 pos, ISpecialTouchable imark)
    {
        mark = pos;
        target = (GameObject)Object.Instantiate(SpecialTouchManager.instance.markPreFab.gameObject);
        ParticleSystem par = target.GetComponent<ParticleSystem>();
        par.renderer.material.SetTexture("_MainTex", imark.MarkTex);
        ray = Camera.main.ScreenPointToRay(new Vector3(mark.x, mark.y, 0));

        if (Physics.Raycast(ray, out HitInfo, SpecialTouchManager.distanceCast, layerCheck))
        {
            // The marker sits at height 20 over an AiDefense collider and at 2 elsewhere, keeping
            // the hit's x and z.
            target.transform.position = new Vector3(HitInfo.point.x, HitInfo.collider.CompareTag("AiDefense") ? 20 : 2, HitInfo.point.z);
            set = true;
        }
        else
        {
            Remove();
            set = false;
        }

    }

    public Marks(Vector2 pos, MineScript mine)
    {

        mark = pos;
        target = new GameObject("MineParent");
        spMarks = new GameObject[3];
        spMarks[0] = (GameObject)Object.Instantiate(mine.gameObject);
        spMarks[1] = (GameObject)Object.Instantiate(mine.gameObject);
        spMarks[2] = (GameObject)Object.Instantiate(mine.gameObject);
        ray = Camera.main.ScreenPointToRay(new Vector3(mark.x, mark.y, 0));
        if (Physics.Raycast(ray, out HitInfo, SpecialTouchManager.distanceCast))
        {
            // Hits on AiDefense or AiController colliders are refused. The first mine goes 15
            // units along z away from the Tesla: -15 when the hit z is below the Tesla's,
            // otherwise +15. The other two go 25 units to either side in x.
            if (!HitInfo.collider.CompareTag("AiDefense") && !HitInfo.collider.CompareTag("AiController"))
            {
                spMarks[0].transform.position = new Vector3(HitInfo.point.x, 0, HitInfo.point.z + 15 * (HitInfo.point.z < TeslaScript.instance.transform.position.z ? -1 : 1));
                spMarks[1].transform.position = new Vector3(HitInfo.point.x - 25, 0, HitInfo.point.z);
                spMarks[2].transform.position = new Vector3(HitInfo.point.x + 25, 0, HitInfo.point.z);
                set = true;
            }
            else
            {
                Remove();
                set = false;
            }
        }
    }

    /// <summary>
    /// Calls RemoveTarget, which also activates any mine copies, and then destroys those copies.
    /// </summary>
    public void Remove()
    {
        RemoveTarget();
        if (spMarks != null)
            foreach (GameObject go in spMarks)
                Object.Destroy(go);
    }

    /// <summary>
    /// Destroys the marker or MineParent object and activates each mine copy, leaving the copies in
    /// the scene.
    /// </summary>
    public void RemoveTarget()
    {
        Object.Destroy(target);
        if (spMarks != null)
            foreach (GameObject go in spMarks)
                go.GetComponent<MineScript>().Activate();
    }
}
