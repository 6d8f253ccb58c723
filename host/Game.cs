using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The scenes and the typed commands: a player's clicks, typing, mouse, keys and moves.</summary>
public static class Game
{
    public static void Start()
    {
        EngineHost.RegisterScene("Splash", BuildSplash);
        EngineHost.RegisterScene("Scene01", Scene01.Build);
        EngineHost.LoadSceneNow("Splash");
    }

    static void BuildSplash()
    {
        var splash = new GameObject("Splash").AddComponent<splash>();
        splash.fade = new GameObject("Fade", typeof(RectTransform)).AddComponent<CanvasGroup>();
        splash.loading = new GameObject("Loading", typeof(RectTransform));
        splash.loading.SetActive(false);
    }

    /// <summary>Runs one command line; false once it is quit.</summary>
    public static bool Do(string line)
    {
        string[] w = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        try
        {
            switch (w[0])
            {
                case "quit": return false;
                case "wait": EngineHost.Run(Num(w[1])); break;
                case "click": Click(w[1], w.Length > 2 ? w[2] : null); break;
                case "type": Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2)); break;
                case "toggle": Find(w[1]).GetComponent<Toggle>().isOn = w[2] == "on"; break;
                case "mouse":
                    EngineHost.SetMouse(Num(w[2]), Num(w[3]));
                    if (w[1] != "move") EngineHost.SetMouseButton(w[1] == "down");
                    break;
                case "key": EngineHost.SetKey(w[1], w[2] == "down"); break;
                case "move": Move(Find(w[1]).transform, new Vector3(Num(w[2]), Num(w[3]), Num(w[4])), Num(w[5])); break;
                case "show": Show(); break;
                default: Say("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) when (e is TargetInvocationException || e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
        {
            Say("cannot do \"" + line.Trim() + "\": " + (e.InnerException ?? e).Message);
        }
        return true;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Say(string text) => EngineHost.Output(text);

    static GameObject Find(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>Calls a public method of the active component of that type, as a button or event trigger does.</summary>
    static void Click(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        string typeName = target.Substring(0, dot), method = target.Substring(dot + 1);
        Component c = EngineHost.SceneObjects.Where(go => go.activeInHierarchy)
            .SelectMany(go => go.GetComponentsInChildren<Component>(false))
            .FirstOrDefault(x => x.GetType().Name == typeName || x.GetType().FullName == typeName)
            ?? throw new ArgumentException("no active " + typeName);
        MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1))
            ?? throw new ArgumentException("no method " + target);
        object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        m.Invoke(c, args);
    }

    /// <summary>Moves an object steadily by the offset over the seconds, running the frames meanwhile.</summary>
    static void Move(Transform t, Vector3 offset, float seconds)
    {
        int frames = Math.Max(1, (int)Math.Round(seconds * 60f));
        for (int i = 0; i < frames; i++)
        {
            t.position += offset / frames;
            EngineHost.Frame();
        }
    }

    static void Show()
    {
        foreach (var go in EngineHost.SceneObjects.Where(go => go.activeInHierarchy))
        {
            if (go.GetComponent<CanvasGroup>() != null && go.GetComponent<Text>() == null) Say("  panel " + go.name);
            if (go.GetComponent<Text>() is Text t && t.text != "") Say("  " + go.name + ": " + t.text);
        }
    }
}
