// Loads the example's scene inside the test process, for tests whose own calls stand in for the outside
// world (a paid purchase, a skipped ad) or reach a rule directly. Each load starts from a new data folder
// and clears what the last one left in the game's statics, as a fresh start of the game would.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using SELSALIO;
using UnityEngine;

static class InProcess
{
    public static readonly List<string> Printed = new List<string>();

    public static string Data { get; private set; }

    public static void Load(int seed = 1, string data = null)
    {
        foreach (var go in EngineHost.AllObjects.ToList()) Object.DestroyImmediate(go);
        if (Social.localUser.authenticated) PlayGamesPlatform.Instance.SignOut();
        ClearStatic(typeof(UserInterfaceManager), "_instance");
        ClearStatic(typeof(EventManager), "_instance");
        Inspector.Set<object>(GooglePlayGamesManager.Instance, "_hasInitialised", false);
        typeof(GameManager).GetProperty("Instance").SetValue(null, null);
        Time.timeScale = 1f;
        EngineHost.DataFolder = Data = data ?? Host.NewDataFolder();
        EngineHost.Output = Printed.Add;
        Printed.Clear();
        EngineHost.Seed(seed);
        EngineHost.LoadScene(Scene.Build());
        EngineHost.Advance(3f);
    }

    static void ClearStatic(System.Type type, string field)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>() ?? UserInterfaceManager.Instance.GetScreen<T>();
    }
}
