using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does what the engine's player and the scene files would do. It builds the splash
/// scene and, when the splash loads it, the main scene in code (the objects with the Inspector
/// values their code reads), registers the prefabs the code loads by path, then runs the frame
/// loop and takes a player's commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The game parses its balance values with float.Parse: numbers are written with '.'.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Prefabs.Register();
        Engine.OnLoadLevel = name => Scenes.BuildMain();
        Scenes.BuildSplash();
        // The splash and its loading screen run before the player's first command, up to the
        // main scene's first frame (the boot in MainMenuTW.Start).
        while (!Scenes.MainBuilt && Time.realtimeSinceStartup < 60f) Engine.Step();
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null && !Command(line.Trim())) { }
        Engine.Quit();
        return 0;
    }

    /// <summary>Runs one command; true ends the run.</summary>
    static bool Command(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return false;
        string rest = w.Length > 1 ? w[1] : "";
        switch (w[0])
        {
            case "quit": return true;
            case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
            case "tap": Touch(rest, TouchPhase.Began); Engine.Step(); Touch(rest, TouchPhase.Ended); Engine.Step(); Engine.Step(); break;
            case "down": Touch(rest, TouchPhase.Began); Engine.Step(); break;
            case "move": Touch(rest, TouchPhase.Moved); Engine.Step(); break;
            case "up": Touch(rest, TouchPhase.Ended); Engine.Step(); Engine.Step(); break;
            case "tilt": { float[] a = Numbers(rest); Input.SetAcceleration(new Vector3(a[0], a[1], a[2])); break; }
            case "type": TouchScreenKeyboard.Type(rest); Engine.Step(); break;
            case "screen": ScreenListing.Print(); break;
            default: Console.WriteLine("unknown command: " + w[0]); break;
        }
        return false;
    }

    /// <summary>X Y and the finger (0 when left out).</summary>
    static void Touch(string xy, TouchPhase phase)
    {
        float[] p = Numbers(xy);
        Input.SetTouch(new Vector2(p[0], p[1]), phase, p.Length > 2 ? (int)p[2] : 0);
    }

    static float[] Numbers(string s)
    {
        return Array.ConvertAll(s.Split(' ', StringSplitOptions.RemoveEmptyEntries), n => float.Parse(n, CultureInfo.InvariantCulture));
    }
}
