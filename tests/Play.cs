using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host's scenes with a seeded Random, plays typed commands and keeps what was printed.</summary>
public static class Play
{
    public static readonly List<string> Lines = new List<string>();

    /// <summary>Loads Splash (or Scene01 straight away) with the given seed and a fresh transcript.</summary>
    public static void Start(int seed = 1, bool splash = false)
    {
        Lines.Clear();
        EngineHost.Output = Lines.Add;
        Random.InitState(seed);
        Game.Start();
        if (!splash) EngineHost.LoadSceneNow("Scene01");
    }

    /// <summary>Scene01 through the intro to the main menu, as a player gets there.</summary>
    public static void Menu(int seed = 1)
    {
        Start(seed);
        Do("wait 6", "click main.SetIntro", "wait 3");
    }

    /// <summary>From the main menu through Play into mode 0 (driving) or 1 (board).</summary>
    public static void Mode(int mode, int seed = 1)
    {
        Menu(seed);
        Do("click main.WrapperPlay", "wait 2.5", "click main.WrapperSelectGame " + mode);
    }

    public static void Do(params string[] commands)
    {
        foreach (var c in commands) Game.Do(c);
    }

    public static bool Printed(string text) => Lines.Any(l => l.Contains(text));

    public static T Get<T>(string name) where T : class => Object(name).GetComponent<T>();

    /// <summary>Any object of the scene by name, active or not.</summary>
    public static GameObject Object(string name) => EngineHost.SceneObjects.First(go => go.name == name);

    public static T Field<T>(object o, string name) =>
        (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(o);
}
