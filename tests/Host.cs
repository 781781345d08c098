using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does: a fresh engine, the host's scenes, the Menu loaded; the
/// scripts' statics start over as in a new process.
/// </summary>
static class Host
{
    public static string Data;
    static System.Collections.Generic.Dictionary<FieldInfo, object> statics;

    /// <summary>A first launch on an empty data folder.</summary>
    public static void Launch()
    {
        Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Relaunch();
    }

    /// <summary>A later launch on the same data folder.</summary>
    public static void Relaunch()
    {
        Program.Launch(Data);
        EngineHost.Echo = false;
        if (statics == null)
        {
            statics = typeof(Manage).Assembly.GetTypes()
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t =>
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                })
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
        }
        foreach (var initial in statics)
        {
            initial.Key.SetValue(null, initial.Value is IList list ? Activator.CreateInstance(list.GetType(), list) : initial.Value);
        }
        Application.LoadLevel("Menu");
        EngineHost.Step();
    }

    /// <summary>Runs host commands, one a line.</summary>
    public static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    public static T Get<T>(string name) where T : Component
    {
        return EngineHost.Find(name, false).GetComponent<T>();
    }

    public static string Text(string name)
    {
        return Get<UnityEngine.UI.Text>(name).text;
    }

    public static bool Active(string name)
    {
        return EngineHost.Find(name, false).activeInHierarchy;
    }

    /// <summary>From the menu into a game past the tutorial.</summary>
    public static void Play()
    {
        PlayerPrefs.SetInt("FirstTutorial", 1);
        Run("click PlayButton PlayButtonPressedEvent", "wait 1.5");
        Assert.Equal("Gameplay", EngineHost.LoadedScene);
    }

    public static PlayerController Player => PlayerController.Instance;
}
