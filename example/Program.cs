/*
 * Runs the game headless and scripted. Main reads each setting from its argument or else its
 * environment variable, calls Launch and sets the host's address mappings and the plugins'
 * scripted answers. It then loads the Menu scene and passes every non-blank, non-# line of
 * standard input to Run. Run splits a line on spaces and acts on its first word. For a click,
 * Click looks on one object for a public method by name, and Bind and Convert turn the remaining
 * words into that method's arguments. A null from either sends Click on to the next overload.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The start: sets the screen, data folder and random seed, registers the scenes, loads "Menu",
/// then runs the commands read from standard input, one a line.
/// Settings: --data DIR (GAME_DATA), --seed N (GAME_SEED), --www-map HOST=127.0.0.1:PORT
/// (GAME_WWW_MAP), --more-games-server to serve the more-games list from stubs/ and map
/// APIUrl's host to it, and the stand-ins' answers: --no-video (GAME_NO_VIDEO), --video-stopped
/// (GAME_VIDEO_STOPPED), --sign-in-fails (GAME_SIGN_IN_FAILS), --share-cancelled
/// (GAME_SHARE_CANCELLED), --share-error MESSAGE (GAME_SHARE_ERROR), --language NAME (GAME_LANGUAGE).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // The data folder defaults to "data" and the seed to 1; a seed that is not an integer
        // makes int.Parse throw before anything else runs.
        Launch(Setting(args, "--data", "GAME_DATA") ?? "data", int.Parse(Setting(args, "--seed", "GAME_SEED") ?? "1"));
        string map = Setting(args, "--www-map", "GAME_WWW_MAP");
        if (map != null)
        {
            // The value is cut at '=' into host and replacement, so "x=y:9" sends host x to y:9;
            // text after a second '=' is dropped, and a value with no '=' makes the [1] index
            // throw.
            EngineHost.HostMap[map.Split('=')[0]] = map.Split('=')[1];
        }
        // This flag is read from the arguments only, with no environment variable, unlike the
        // other settings.
        MoreGamesServer server = args.Contains("--more-games-server") ? MoreGamesServer.Start() : null;
        if (server != null)
        {
            // The more-games host is pointed at the local server through the same HostMap as
            // --www-map; this entry is written after that one, so it wins when both name the same
            // host.
            EngineHost.HostMap[new Uri(APIUrl.MORE_GAMES_URL).Host] = server.Address;
            EngineHost.Print("more-games server on " + server.Address);
        }
        // The first two flags are negated: video is available and watched unless a flag says
        // otherwise.
        GoogleFadPlugin.AdNetwork.VideoAvailable = !Flag(args, "--no-video", "GAME_NO_VIDEO");
        GoogleFadPlugin.AdNetwork.VideoWatched = !Flag(args, "--video-stopped", "GAME_VIDEO_STOPPED");
        GooglePlayGames.PlayGamesPlatform.SignInFails = Flag(args, "--sign-in-fails", "GAME_SIGN_IN_FAILS");
        Facebook.Unity.FB.AnswerCancelled = Flag(args, "--share-cancelled", "GAME_SHARE_CANCELLED");
        // Null when neither the argument nor the variable is given.
        Facebook.Unity.FB.AnswerError = Setting(args, "--share-error", "GAME_SHARE_ERROR");
        // The name is matched case-insensitively, so "english" works; an unknown name makes
        // Enum.Parse throw.
        EngineHost.SystemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Setting(args, "--language", "GAME_LANGUAGE") ?? "English", true);
        Application.LoadLevel("Menu");
        EngineHost.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // StartsWith checks the untrimmed line, so a # after leading spaces does not mark a
            // comment and the line is run.
            if (line.Trim().Length > 0 && !line.StartsWith("#"))
            {
                // Each command is echoed with "> " ahead of its output, so a transcript shows
                // which command printed what.
                EngineHost.Print("> " + line);
                Run(line);
            }
        }
        // The server is only disposed when input ends; an exception out of Run leaves Main before
        // this line.
        server?.Dispose();
        return 0;
    }

    /// <summary>
    /// The command-line value wins over the variable; a flag given as the last argument with no
    /// value falls back to the variable, and a missing variable gives null.
    /// </summary>
    static string Setting(string[] args, string flag, string variable)
    {
        int i = Array.IndexOf(args, flag);
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable);
    }

    /// <summary>A flag given on the command line, or its variable set to anything but empty or 0.</summary>
    static bool Flag(string[] args, string flag, string variable)
    {
        string value = Environment.GetEnvironmentVariable(variable);
        // "false" or "no" in the variable count as set, since only empty and "0" are treated as
        // off.
        return args.Contains(flag) || (!string.IsNullOrEmpty(value) && value != "0");
    }

    /// <summary>A fresh engine with the host's settings and the scenes registered.</summary>
    public static void Launch(string dataFolder, int seed = 1)
    {
        EngineHost.Reset();
        // The screen is always 720 by 1280, so Run's default tap point (360, 300) lies on its
        // horizontal centre.
        EngineHost.SetScreen(720, 1280);
        EngineHost.SetSeed(seed);
        EngineHost.PersistentDataPath = dataFolder;
        Scenes.Register();
    }

    /// <summary>Runs one command line.</summary>
    public static void Run(string line)
    {
        // Empty entries are dropped, so "tap  10 20" still has three words; Main's blank-line
        // check keeps words[0] from being out of range.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // arg is null when the command has no second word.
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "wait":
                // The invariant culture makes "0.5" parse the same under any system locale.
                EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "tap":
                // With fewer than two coordinates the tap goes to (360, 300); a single coordinate
                // is ignored.
                EngineHost.Tap(words.Length > 2 ? new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)) : new Vector2(360, 300));
                EngineHost.Step();
                break;
            case "key":
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                EngineHost.Step();
                EngineHost.Step();
                break;
            case "click":
                // words[2] must exist, so click needs an object and a method name; words from the
                // fourth on become the method's arguments.
                Click(arg, words[2], words.Skip(3).ToArray());
                break;
            case "text":
                UnityEngine.UI.Text text = EngineHost.Find(arg)?.GetComponent<UnityEngine.UI.Text>();
                // A missing object and an object without a Text component both print "(no active
                // text)".
                EngineHost.Print(arg + ": " + (text == null ? "(no active text)" : "\"" + text.text + "\""));
                break;
            case "active":
                GameObject found = EngineHost.Find(arg, false);
                // activeInHierarchy is false when any parent is inactive, even when the object's
                // own flag is on.
                EngineHost.Print(arg + " active: " + (found == null ? "(none)" : found.activeInHierarchy.ToString()));
                break;
            case "pref":
                EngineHost.Print(arg + " = " + (EngineHost.PrefValue(arg) ?? "(none)"));
                break;
            case "position":
                GameObject placed = EngineHost.Find(arg);
                // The Vector2 cast drops z, so only x and y are shown, followed by the z rotation
                // to one decimal, e.g. "angle 12.5".
                EngineHost.Print(arg + " position: " + (placed == null ? "(no active object)" : ((Vector2)placed.transform.position) + " angle " + placed.transform.eulerAngles.z.ToString("0.#", CultureInfo.InvariantCulture)));
                break;
            case "scene":
                EngineHost.Print("scene: " + EngineHost.LoadedScene);
                break;
            case "load":
                Application.LoadLevel(arg);
                break;
            case "leave":
                EngineHost.ApplicationPause(true);
                break;
            default:
                EngineHost.Print("unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>
    /// As a UI button's onClick: a public method of a component on the active object; arguments
    /// are converted to the parameters' types (an Action&lt;bool&gt; parameter gets a callback that
    /// prints its answer); an IEnumerator method is started as a coroutine on that component, and
    /// any other returned value is printed.
    /// </summary>
    static void Click(string objectName, string methodName, string[] args)
    {
        GameObject go = EngineHost.Find(objectName);
        if (go == null)
        {
            EngineHost.Print("no active object " + objectName);
            return;
        }
        // The filter keeps only components on the object itself, not on its children;
        // GetComponentsInChildren without includeInactive gives nothing for an inactive object.
        foreach (MonoBehaviour target in go.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == go))
        {
            // Static methods are included and called with no instance. Overloads go from fewest
            // parameters up, and among equal counts those without a string parameter come first: a
            // string takes any word, so "click Obj SetLevel 3" tries SetLevel(int) before
            // SetLevel(string).
            var candidates = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name == methodName)
                .OrderBy(m => m.GetParameters().Length)
                .ThenBy(m => m.GetParameters().Any(p => p.ParameterType == typeof(string)));
            foreach (MethodInfo method in candidates)
            {
                // A null means the words do not fit this overload, so the next one is tried.
                object[] values = Bind(method, args);
                if (values == null)
                {
                    continue;
                }
                try
                {
                    object returned = method.Invoke(method.IsStatic ? null : target, values);
                    if (returned is IEnumerator routine)
                    {
                        // The coroutine is started on the component the method was found on.
                        target.StartCoroutine(routine);
                    }
                    else if (method.ReturnType != typeof(void))
                    {
                        // void methods print nothing; a method with a return type that returns
                        // null prints "returned null".
                        EngineHost.Print(methodName + " returned " + (returned ?? "null"));
                    }
                }
                catch (TargetInvocationException e)
                {
                    // An exception thrown inside the method is unwrapped, stored with its stack
                    // trace in EngineHost.Errors and printed by message, and the command loop goes
                    // on.
                    EngineHost.Errors.Add(e.InnerException.ToString());
                    EngineHost.Print("Exception: " + e.InnerException.Message);
                }
                // Only the first overload that binds is invoked, even when it throws.
                return;
            }
        }
        // Reached when no component has a method of that name or no overload accepts the given
        // words.
        EngineHost.Print("no method " + methodName + " on " + objectName);
    }

    /// <summary>
    /// Returns one value per parameter, or null when the words do not fit. An Action&lt;bool&gt;
    /// parameter takes no word and gets a callback that prints its answer; every other parameter
    /// takes the next word in order. Too few words, a word that fails to convert, or words left
    /// over all give null. For Ask(string, Action&lt;bool&gt;) with ["hi"], values are ["hi",
    /// callback], next ends at 1 and equals args.Length.
    /// </summary>
    static object[] Bind(MethodInfo method, string[] args)
    {
        ParameterInfo[] parameters = method.GetParameters();
        var values = new object[parameters.Length];
        int next = 0;
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i].ParameterType;
            if (type == typeof(Action<bool>))
            {
                values[i] = (Action<bool>)(answer => EngineHost.Print(method.Name + " answered " + answer));
                continue;
            }
            // Convert signals failure with null, so no parameter can be bound to null, and an
            // optional parameter still needs a word.
            values[i] = next < args.Length ? Convert(args[next++], type) : null;
            if (values[i] == null)
            {
                return null;
            }
        }
        return next == args.Length ? values : null;
    }

    /// <summary>
    /// Strings pass through unchanged. An enum word must be a defined member name, matched
    /// case-sensitively, so "3" fails. int, float and bool go through ChangeType. Any other type is
    /// looked up as an object name, giving the GameObject itself or its first component of that
    /// type, or null.
    /// </summary>
    static object Convert(string arg, Type type)
    {
        if (type == typeof(string))
        {
            return arg;
        }
        if (type.IsEnum)
        {
            return Enum.IsDefined(type, arg) ? Enum.Parse(type, arg) : null;
        }
        if (type == typeof(int) || type == typeof(float) || type == typeof(bool))
        {
            try
            {
                // bool accepts "true" or "false" in any case; "1" raises FormatException and so
                // gives null.
                return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return null;
            }
        }
        GameObject go = EngineHost.Find(arg, false);
        if (go == null)
        {
            return null;
        }
        // Components are searched including disabled ones, but only on that object, not on its
        // children.
        return type == typeof(GameObject) ? go : (object)go.GetComponentsInChildren<Component>(true).FirstOrDefault(c => c.gameObject == go && type.IsInstanceOfType(c));
    }
}
