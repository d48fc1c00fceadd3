using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Part of the start: the `screen` command. Prints what a player would see now: each visible UI
/// element (its centre as a tap point, origin bottom-left, its size, and its texture's name or its
/// text), what scripts draw with GUI in OnGUI, each visible object of the world with its screen
/// point, and the current screen of GUIMain.
/// </summary>
public static class ScreenListing
{
    static string F(float v) { return Math.Round(v).ToString(CultureInfo.InvariantCulture); }

    static string At(Rect centre) { return "at " + F(centre.x) + " " + F(Screen.height - centre.y) + " size " + F(centre.width) + "x" + F(centre.height); }

    public static void Print()
    {
        var world = new List<string>();
        foreach (GameObject go in Engine.AllGameObjects)
        {
            if (!go || !go.activeInHierarchy) continue;
            GUIPlaneController plane = go.GetComponent<GUIPlaneController>();
            Text3D text = go.GetComponent<Text3D>();
            if (plane != null && plane.Visible)
            {
                string kind = plane is IClickAble click ? (click.Enabled ? "button" : "button(off)") : "image";
                Console.WriteLine("ui " + kind + " " + At(plane.GetCurrentRect) + " tex " + (plane.Tex2d != null ? plane.Tex2d.name : "-"));
            }
            else if (text != null && text.Visible && !string.IsNullOrEmpty(text.Text))
                Console.WriteLine("ui text " + At(text.ScreenRect) + " \"" + text.Text.Replace("\n", " ") + "\"");
            else if (plane == null && text == null && go.GetComponentInParent<GUIPlaneController>() == null && IsSeen(go, out Vector3 p))
                world.Add("world " + go.name + " at " + F(p.x) + " " + F(p.y));
        }
        foreach (var e in GUI.Recorded)
            Console.WriteLine("gui " + At(new Rect(e.rect.center.x, e.rect.center.y, e.rect.width, e.rect.height)) + " " + (e.text != null ? "\"" + e.text + "\"" : "tex " + e.textureName));
        foreach (string w in world) Console.WriteLine(w);
        Console.WriteLine("screen " + GUIMain.CurrentScreen);
    }

    /// <summary>A shown renderer of the world, in front of the main camera, inside the screen.</summary>
    static bool IsSeen(GameObject go, out Vector3 p)
    {
        p = Vector3.zero;
        Camera cam = Camera.main;
        Renderer r = go.GetComponent<Renderer>();
        if (cam == null || r == null || !r.enabled || (cam.cullingMask & (1 << go.layer)) == 0) return false;
        p = cam.WorldToScreenPoint(go.transform.position);
        return p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }
}
