// The host program: loads the scene built in code, then plays it from typed commands, one a line on standard
// input, each followed by one frame. Options: --seed N (Random's seed, default 1), --data DIR (the folder for
// saved prefs and the stand-in services' files, default ./data).
using System;
using System.Globalization;
using SELSALIO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // Each option takes the next argument as its value; an unknown option, a missing value or
        // a non-integer seed prints the usage line and exits with 2 before anything is loaded.
        int seed = 1;
        string data = "./data";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out var s)) { seed = s; i++; }
            else if (args[i] == "--data" && i + 1 < args.Length) { data = args[++i]; }
            else
            {
                Console.Error.WriteLine("usage: example [--seed N] [--data DIR]");
                return 2;
            }
        }
        // Before anything reads PlayerPrefs.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
        // Invariant culture is set on this thread and as the default for new ones, so "0.5" parses
        // and numbers print with a dot whatever the machine's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        EngineHost.Seed(seed);

        // Each start-up step runs under Guard, so a throwing load still prints ready and goes on
        // to read commands.
        Guard(() => EngineHost.LoadScene(Scene.Build()));
        // Start, the logo transition and its background clip settle within a few seconds.
        Guard(() => EngineHost.Advance(3f));
        EngineHost.Print("ready");
        Guard(Screens.PrintShown);
        Guard(PrintState);

        string line;
        // Stops at end of input or once the game asks to quit; QuitRequested is tested before
        // reading, so no line is read after a quit.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            EngineHost.Print("> " + line);
            // One command, then exactly one 1/60 s frame, then the shown screens and the state
            // line; the quit checks in between keep anything from running or printing after a
            // quit.
            Guard(() => Run(line));
            if (EngineHost.QuitRequested) break;
            Guard(() => EngineHost.Frame(1f / 60f));
            if (EngineHost.QuitRequested) break;
            Guard(Screens.PrintShown);
            Guard(PrintState);
        }
        // End of input without a quit goes through Application.Quit, as the quit command does.
        if (!EngineHost.QuitRequested) Guard(Application.Quit);
        return 0;
    }

    static void Run(string line)
    {
        // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so "tap
        // 10  20" gives three parts; parts[0] exists because Main skips blank lines.
        var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string command = parts[0].ToLowerInvariant();
        string Arg(int i) => i < parts.Length ? parts[i] : throw new CommandError("missing argument");
        switch (command)
        {
            case "tap":
                EngineHost.Touch(new Vector2(Number(Arg(1)), Number(Arg(2))));
                break;
            case "key":
                if (!Enum.TryParse(Arg(1), true, out KeyCode key)) throw new CommandError("unknown key " + parts[1]);
                EngineHost.PressKey(key);
                break;
            case "click":
                // The button name is every word after the command, so "click Play Again" looks for
                // "Play Again".
                if (!Screens.Click(Rest(parts, 1))) throw new CommandError("no shown, interactable button " + Rest(parts, 1));
                break;
            case "toggle":
                if (parts.Length < 3) throw new CommandError("usage: toggle NAME on|off");
                // The last word is the state and the words between are the name: "toggle Sound FX
                // off" asks for "Sound FX", off; the length check keeps at least one name word.
                if (!Screens.Toggle(Rest(parts, 1, parts.Length - 1), OnOff(parts[parts.Length - 1])))
                    throw new CommandError("no shown toggle " + Rest(parts, 1, parts.Length - 1));
                break;
            case "page":
                if (!int.TryParse(Arg(2), out int page)) throw new CommandError("page must be a number");
                if (!Screens.Page(Arg(1), page)) throw new CommandError("no shown list " + parts[1] + " with page " + page);
                break;
            case "wait":
                // Advances by the given seconds; the loop's usual 1/60 s frame still follows.
                EngineHost.Advance(Number(Arg(1)));
                break;
            case "focus":
                EngineHost.SendToAll("OnApplicationFocus", OnOff(Arg(1)));
                break;
            case "background":
                EngineHost.SendToAll("OnApplicationPause", OnOff(Arg(1)));
                break;
            case "where":
                Where(Rest(parts, 1));
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                throw new CommandError("unknown command " + parts[0]);
        }
    }

    // One line for job scripts: the run's state, timer, score, coins and where the panda is.
    static void PrintState()
    {
        // Prints nothing until a GameManager exists; the state, timer and player are read through
        // Inspector, and a missing player shows the panda at (0,0).
        var gm = GameManager.Instance;
        if (gm == null) return;
        var player = Inspector.Get<PlayerController>(gm, "player");
        var panda = player != null ? player.transform.position : Vector3.zero;
        EngineHost.Print(string.Format(CultureInfo.InvariantCulture,
            "state: {0} playing={1} paused={2} time={3:0.00} score={4:0.0} coins={5} best={6} panda=({7:0.00},{8:0.00})",
            Inspector.Get<object>(gm, "currentState"), gm.IsPlaying, gm.IsPaused,
            Inspector.Get<float>(gm, "timeRemaining"), gm.currentScore, GameDataManager.Instance.Coins,
            GameDataManager.Instance.LongestDistance, panda.x, panda.y));
    }

    // Debug aid for job scripts: where the active scene objects of that name (clones included) are.
    static void Where(string name)
    {
        int found = 0;
        foreach (var go in EngineHost.AllObjects)
        {
            // Inactive objects are skipped; a match is the exact name or that name with (Clone)
            // added.
            if (!go.activeInHierarchy || (go.name != name && go.name != name + "(Clone)")) continue;
            var p = go.transform.position;
            EngineHost.Print(string.Format(CultureInfo.InvariantCulture, "where: {0} ({1:0.00},{2:0.00})", go.name, p.x, p.y));
            found++;
        }
        if (found == 0) EngineHost.Print("where: no active " + name);
    }

    // Runs a step of the host; an exception from game code is printed and the session goes on.
    static void Guard(Action action)
    {
        // A CommandError prints only its message; anything else prints its type, message and first
        // stack-trace line, with an empty fallback when StackTrace is null.
        try { action(); }
        catch (CommandError e) { EngineHost.Print("error: " + e.Message); }
        catch (Exception e)
        {
            var where = (e.StackTrace ?? "").Split('\n')[0].Trim();
            EngineHost.Print("exception: " + e.GetType().Name + ": " + e.Message + (where.Length > 0 ? " (" + where + ")" : ""));
        }
    }

    static float Number(string s)
    {
        // NumberStyles.Float with invariant culture takes a sign, a dot and an exponent, so "1e1"
        // is 10 and "1,5" is rejected.
        if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v)) throw new CommandError("not a number: " + s);
        return v;
    }

    static bool OnOff(string s)
    {
        switch (s.ToLowerInvariant())
        {
            case "on": case "true": case "1": return true;
            case "off": case "false": case "0": return false;
            default: throw new CommandError("expected on or off, got " + s);
        }
    }

    static string Rest(string[] parts, int from, int to = -1)
    {
        // to is exclusive and defaults to the end; from >= to means no words were left for a name.
        if (to < 0) to = parts.Length;
        if (from >= to) throw new CommandError("missing name");
        return string.Join(" ", parts, from, to - from);
    }

    /// <summary>
    /// Marks mistakes in the typed command, which Guard reports apart from exceptions thrown by
    /// game code.
    /// </summary>
    class CommandError : Exception
    {
        public CommandError(string message) : base(message) { }
    }
}
