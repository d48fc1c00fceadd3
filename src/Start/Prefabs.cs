using System;
using UnityEngine;

/// <summary>
/// Part of the start: the prefabs of the game, as plain builders of GameObjects with the real
/// component classes. Those the code loads by path are registered with the engine; those the
/// scene's Inspector referenced are loaded the same way under a "Prefabs/" path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        Units.Register();
    }

    /// <summary>A prefab the Inspector referenced: built once, on first use.</summary>
    public static GameObject Get(string name, Func<GameObject> build)
    {
        Engine.RegisterPrefab("Prefabs/" + name, build);
        return (GameObject)Resources.Load("Prefabs/" + name, typeof(GameObject));
    }

    /// <summary>A UI plane prefab: the script, a quad's renderer with a material, on the UI layer.</summary>
    static MonoBehaviour Plane(string name, Type script)
    {
        return (MonoBehaviour)Get("UI/" + name, () =>
        {
            GameObject go = new GameObject(name);
            go.layer = Scenes.UILayer;
            go.AddComponent<MeshRenderer>().material = new Material { name = name };
            Component c = go.AddComponent(script);
            if (c is Text3D text)
                text.mesh = go.AddComponent<TextMesh>();
            return go;
        }).GetComponent(script);
    }

    /// <summary>UICamera.UIElements, in the order of UICamera.UIElement.</summary>
    public static MonoBehaviour[] UIElements()
    {
        return new MonoBehaviour[]
        {
            Plane("Button", typeof(UIButtonMy)),
            Plane("Image", typeof(GUIPlaneController)),
            Plane("Label", typeof(Text3D)),
            Plane("ImageMask", typeof(UIPlaneMask)),
            Plane("ButtonPress", typeof(UIButtonPressAble)),
            Plane("AccelButton", typeof(UIButtonPressableAcceleratable)),
            Plane("AccelPlane", typeof(UIPlaneAcceleratable)),
            Plane("AccelPlaneAngleOnly", typeof(UIPlaneAcceleratableAngleOnly)),
            Plane("ButtonPressAtlas", typeof(UIButtonPressableAtlas)),
            Plane("UIText", typeof(Text3D)),
        };
    }
}
