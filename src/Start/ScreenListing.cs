using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Part of the start: the `screen` command. Prints what a player would see now: each visible UI
/// element (its centre as a tap point, origin bottom-left, its size, and its texture's name or its
/// text), what scripts draw with GUI in OnGUI, each visible object of the world with its screen
/// point (a unit, pillbox, turret or the tower as one line with its life), the sounds playing, and the
/// current screen of GUIMain.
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
            if (plane != null && plane.Visible && OnScreen(plane))
            {
                string kind = plane is IClickAble click ? (click.Enabled ? "button" : "button(off)") : "image";
                Console.WriteLine("ui " + kind + " " + At(plane.GetCurrentRect) + " tex " + (plane.Tex2d != null ? plane.Tex2d.name : "-") + Frame(plane));
            }
            else if (text != null && text.Visible && text.Alpha > 0f && !string.IsNullOrEmpty(text.Text) && TextAt(text, out string at))
                Console.WriteLine("ui text " + at + " \"" + text.Text.Replace("\n", " ") + "\"");
            else if (plane == null && text == null && Battler(go, out string line))
            {
                if (line != null) world.Add(line);
            }
            else if (plane == null && text == null && go.GetComponentInParent<GUIPlaneController>() == null && IsSeen(go, out Vector3 p))
                world.Add("world " + go.name + " at " + F(p.x) + " " + F(p.y));
        }
        foreach (var e in GUI.Recorded)
            Console.WriteLine("gui " + At(new Rect(e.rect.center.x, e.rect.center.y, e.rect.width, e.rect.height)) + " " + (e.text != null ? "\"" + e.text + "\"" : "tex " + e.textureName));
        foreach (string w in world) Console.WriteLine(w);
        // What a player would hear: each sound source playing now, by its object's name.
        foreach (GameObject go in Engine.AllGameObjects)
            if (go && go.activeInHierarchy && go.GetComponent<AudioSource>() is AudioSource a && a.isPlaying)
                Console.WriteLine("audio " + go.name);
        Console.WriteLine("screen " + GUIMain.CurrentScreen);
    }

    /// <summary>
    /// Whether the object is, or is part of, a fighter of the level: an enemy unit or boss, an enemy
    /// pillbox, the tower or a turret. The fighter's own object gets one line, its screen point where it
    /// stands (a held touch there draws lightning at it) and its life; its parts get none.
    /// </summary>
    static bool Battler(GameObject go, out string line)
    {
        line = null;
        LifeParent fighter = go.GetComponentInParent<LifeParent>();
        if (fighter == null || !(fighter is AiControll || fighter is PillBoxParent || fighter is TeslaScript || fighter is TurretParent)) return false;
        if (fighter.gameObject != go || (fighter is TeslaScript || fighter is TurretParent) && !(Level.instance != null && Level.instance.ParentLevel)) return true;
        Camera cam = Camera.main;
        if (cam == null) return true;
        Vector3 p = cam.WorldToScreenPoint(go.transform.position);
        if (p.z <= 0 || p.x < 0 || p.x > Screen.width || p.y < 0 || p.y > Screen.height) return true;
        string life = " life " + F(fighter.life) + "/" + F(fighter.lifeMax);
        if (fighter is AiControll unit)
            line = (unit is BossParent ? "boss " : "unit ") + unit.unitName + " at " + F(p.x) + " " + F(p.y) + life + (unit.CompareTag("AiController") || unit.CompareTag("Boss") ? "" : " (down)");
        else if (fighter is PillBoxParent pill)
            line = "pillbox " + pill.settingsName + " at " + F(p.x) + " " + F(p.y) + life + " " + pill.state;
        else if (fighter is TurretParent turret)
            line = "turret " + turret.turretName + " at " + F(p.x) + " " + F(p.y) + life + " energy " + F(turret.energy) + "/" + F(turret.energyMax) + " " + turret.state;
        else if (fighter is TeslaScript tesla)
            line = "tower at " + F(p.x) + " " + F(p.y) + life + " energy " + F(tesla.energy) + "/" + F(tesla.maxEnergy);
        return true;
    }

    /// <summary>
    /// Which frame of a vertical strip texture a plane shows (its texture scale 1 x 1/M), counted
    /// from the top, as " frame N/M"; empty for a plane that shows its whole texture.
    /// </summary>
    static string Frame(GUIPlaneController plane)
    {
        Vector2 tile = plane.Tile, offset = plane.OffSet;
        if (tile.x != 1f || tile.y <= 0f || tile.y >= 1f) return "";
        int frames = Mathf.RoundToInt(1f / tile.y), frame = Mathf.RoundToInt((1f - tile.y - offset.y) / tile.y);
        return frame >= 0 && frame < frames ? " frame " + frame + "/" + frames : "";
    }

    /// <summary>A plane is seen when it is not fully transparent and its rect has a part on the screen.</summary>
    static bool OnScreen(GUIPlaneController plane)
    {
        Rect r = plane.GetCurrentRect;
        float w = Math.Abs(r.width) * 0.5f, h = Math.Abs(r.height) * 0.5f;
        return plane.Alpha > 0f && w > 0f && h > 0f && r.x + w > 0f && r.x - w < Screen.width && r.y + h > 0f && r.y - h < Screen.height;
    }

    /// <summary>
    /// Where a text is seen: its object's point on the UI camera (a text moves with the element it
    /// hangs on), with the size of its rect; false when that point is off the screen.
    /// </summary>
    static bool TextAt(Text3D text, out string at)
    {
        Vector3 p = UICamera.camera2d.WorldToScreenPoint(text.transform.position);
        at = "at " + F(p.x) + " " + F(p.y) + " size " + F(text.ScreenRect.width) + "x" + F(text.ScreenRect.height);
        return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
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
