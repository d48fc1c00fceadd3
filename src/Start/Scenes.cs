using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: the two scenes the game's scene files held, built in code. The splash
/// (AsyncLoad2 with the loading screen) loads the main scene by name; the main scene holds the
/// camera, the UI camera, the logic singletons, the tower and the menus, with the Inspector
/// values their code reads.
/// </summary>
public static class Scenes
{
    /// <summary>Layer of the UI planes: seen by the UI camera only.</summary>
    public const int UILayer = 5;

    static readonly List<GameObject> pending = new List<GameObject>();

    /// <summary>A new object of the scene, inactive until Activate, so fields can be set before Awake.</summary>
    public static GameObject Obj(string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in scripts) Add(go, t);
        pending.Add(go);
        return go;
    }

    public static Component Add(GameObject go, Type t)
    {
        Component c = go.AddComponent(t);
        Inspector.Fill(c);
        return c;
    }

    public static T Add<T>(GameObject go) where T : Component { return (T)Add(go, typeof(T)); }

    /// <summary>Wakes the objects made since the last call, in the order they were made.</summary>
    static void Activate()
    {
        foreach (GameObject go in pending) go.SetActive(true);
        pending.Clear();
    }

    static void Cameras()
    {
        GameObject ui = Obj("UICamera");
        Camera cam2d = Add<Camera>(ui);
        cam2d.cullingMask = 1 << UILayer;
        ui.transform.position = new Vector3(0f, 1000f, 0f);
        UICamera uiCamera = Add<UICamera>(ui);
        uiCamera.UIElements = Prefabs.UIElements();
        Add<ThreadAnimationMain>(ui);
    }

    public static void BuildSplash()
    {
        Cameras();
        Add<BlackScreen>(Obj("BlackScreen"));
        Add<LoadingScreenTW>(Obj("LoadingScreen"));
        Add<AsyncLoad2>(Obj("AsyncLoad")).levelName = "main";
        Activate();
    }

    public static void BuildMain()
    {
        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        Camera main = Add<Camera>(camera);
        main.cullingMask = ~(1 << UILayer);
        Cameras();
        Activate();
    }
}
