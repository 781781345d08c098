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
    public static void Launch(SystemLanguage language = SystemLanguage.English)
    {
        Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Relaunch(() => EngineHost.SystemLanguage = language);
    }

    /// <summary>A later launch on the same data folder; settings are made before the menu loads.</summary>
    public static void Relaunch(System.Action settings = null)
    {
        Program.Launch(Data);
        EngineHost.Echo = false;
        settings?.Invoke();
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
            int printed = EngineHost.Output.Count;
            Program.Run(line);
            Assert.DoesNotContain(EngineHost.Output.Skip(printed), l => l.StartsWith("no ") || l.StartsWith("unknown command"));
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

    /// <summary>The row above the player's lane.</summary>
    public static SingleBlock RowAbove()
    {
        Vector3 p = Player.transform.position;
        return EngineHost.FindAll<SingleBlock>().FirstOrDefault(b => b.gameObject.activeInHierarchy && Math.Abs(b.transform.position.y - p.y - 1) < 0.5f);
    }

    /// <summary>Whether the player stands under the gap of the row above, with room to pass.</summary>
    public static bool UnderGap()
    {
        SingleBlock row = RowAbove();
        if (row == null)
        {
            return false;
        }
        float left = row.platform.left.position.x, right = row.platform.right.position.x;
        return Math.Abs(Player.transform.position.x - (left + right) / 2) < Math.Abs(right - left) / 2 - (row.isFist ? 0.85f : 0.45f);
    }

    /// <summary>Plays as a player would: a tap whenever the player is under a gap, until the
    /// score is reached or the time runs out.</summary>
    public static void ClimbTo(int score, float seconds = 30)
    {
        for (int f = 0; f < seconds * 60 && ScoreManager.score < score && !Player.isDead; f++)
        {
            if (UnderGap())
            {
                EngineHost.Tap(new Vector2(360, 300));
            }
            EngineHost.Step();
        }
    }

    /// <summary>Runs frames until the condition holds (at most that long).</summary>
    public static void Until(Func<bool> condition, float seconds = 10)
    {
        for (int f = 0; f < seconds * 60 && !condition(); f++)
        {
            EngineHost.Step();
        }
        Assert.True(condition());
    }

    /// <summary>A game that ends by a climb into a solid part of the platform above.</summary>
    public static void Die()
    {
        Until(() => !UnderGap() && Math.Abs(Player.transform.position.x) < 2);
        Run("tap", "wait 0.3");
        Assert.True(Player.isDead);
    }
}
