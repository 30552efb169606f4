// Runs the example host in a fresh process with a command script, its own data folder and a seed,
// as a player does, and returns what it printed. The game's singletons live for the whole process, as
// in Unity, so every run gets its own.
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static string NewDataFolder()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new data folder holding these saved prefs, written with the engine's own PlayerPrefs.
    public static string Prefs(params (string key, int value)[] prefs)
    {
        var data = NewDataFolder();
        UnityEngine.EngineHost.DataFolder = data;
        foreach (var (key, value) in prefs) UnityEngine.PlayerPrefs.SetInt(key, value);
        UnityEngine.PlayerPrefs.Save();
        return data;
    }

    public static string Play(string commands, string data = null, int seed = 1)
    {
        var info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        info.ArgumentList.Add("--data");
        info.ArgumentList.Add(data ?? NewDataFolder());
        info.ArgumentList.Add("--seed");
        info.ArgumentList.Add(seed.ToString());
        using var process = Process.Start(info);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120000), "the game did not end");
        return output + error.Result;
    }

    // What the game printed in answer to the n-th run of a command, up to the next command.
    public static string After(string output, string command, int n = 1)
    {
        int at = -1;
        for (int i = 0; i < n; i++)
        {
            at = output.IndexOf("> " + command + "\n", at + 1);
            Assert.True(at >= 0, "no command " + command);
        }
        int end = output.IndexOf("\n> ", at + 1);
        return end < 0 ? output.Substring(at) : output.Substring(at, end - at);
    }
}
