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
