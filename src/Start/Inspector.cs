using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Part of the start: what the Inspector of the scene and prefab files would hold. The art they
/// reference (textures, clips, materials, fonts, shaders) is not here, so every such field a
/// script leaves empty gets a blank placeholder named by its class and field, and every empty
/// array of them a few placeholders. An empty field of an engine part (a particle system, light,
/// renderer, sound source, attach point...) gets a child object holding one. Prefabs and the
/// game's own scripts are set by the start itself.
/// </summary>
public static class Inspector
{
    /// <summary>How many placeholders an empty array of art gets.</summary>
    public const int ArtArrayLength = 12;

    static bool IsArt(Type t)
    {
        return typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t)
            && t != typeof(GameObject) && t != typeof(TextAsset) && !t.IsAbstract && t != typeof(UnityEngine.Object);
    }

    /// <summary>An engine part, not a game script, that a child object can hold (colliders are set by hand).</summary>
    static bool IsPart(Type t)
    {
        return typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Component).Assembly && !typeof(Collider).IsAssignableFrom(t)
            && !typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(Camera);
    }

    static object Part(Component owner, Type t, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = owner.transform;
        child.transform.localPosition = Vector3.zero;
        if (t == typeof(Transform)) return child.transform;
        Component part = child.AddComponent(t == typeof(Renderer) ? typeof(MeshRenderer) : t);
        Fill(part);
        return part;
    }

    /// <summary>Fills the empty art fields of a script (its public and serialized ones, inherited too).</summary>
    public static void Fill(Component c)
    {
        if (c is Renderer r && r.sharedMaterial == null)
            r.sharedMaterial = (Material)Art(typeof(Material), c.gameObject.name);
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                if (f.GetValue(c) != null) continue;
                string name = t.Name + "." + f.Name;
                if (IsArt(f.FieldType))
                    f.SetValue(c, Art(f.FieldType, name));
                else if (f.FieldType.IsArray && IsArt(f.FieldType.GetElementType()))
                {
                    Array a = Array.CreateInstance(f.FieldType.GetElementType(), ArtArrayLength);
                    for (int i = 0; i < a.Length; i++) a.SetValue(Art(f.FieldType.GetElementType(), name + i), i);
                    f.SetValue(c, a);
                }
                else if (IsPart(f.FieldType) && !f.FieldType.IsAbstract || f.FieldType == typeof(Renderer))
                    f.SetValue(c, Part(c, f.FieldType, f.Name));
            }
        }
    }

    /// <summary>A blank placeholder of an art type, named.</summary>
    public static UnityEngine.Object Art(Type type, string name)
    {
        UnityEngine.Object o = (UnityEngine.Object)System.Activator.CreateInstance(type);
        o.name = name;
        if (o is Material m) m.mainTexture = new Texture2D { name = name };
        return o;
    }
}
