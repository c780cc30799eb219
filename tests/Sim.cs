using System;
using System.IO;
using UnityEngine;

// Drives the example's scenes and commands, as a user of the example would.
static class Sim
{
    // Starts the example on a platform, lets the units load and, unless asked not to, puts the help slide away.
    public static GameManager Boot(string platform = "PC", bool dismissSlides = true)
    {
        Host.Start(platform);
        Run("wait 1.5");
        if (dismissSlides)
            Run(platform == "Google" || platform == "iOS" ? "click VRInterface SetSwitchSlide" : "press A", "wait 1");
        return GameManager.Instance();
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Host.Run(command);
    }

    // What the scripts log while the commands run.
    public static string Log(params string[] commands) { return Log(() => Run(commands)); }

    public static string Log(Action act)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    public static GameObject Obj(string name) { return Host.Find(name); }

    public static T Field<T>(object target, string field) { return (T)Scenes.Get(target, field); }
}
