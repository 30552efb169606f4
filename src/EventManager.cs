/*
 * A lazily created singleton that maps event names to multicast delegates, so code can fire and
 * listen by string alone; firing a name with no listeners does nothing.
 */
using System.Collections.Generic;

public class EventManager
{
    private static EventManager _instance;
    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventManager();
            }
            return _instance;
        }
    }

    public delegate void GameEventHandler();
    private readonly Dictionary<string, GameEventHandler> _events =
        new Dictionary<string, GameEventHandler>();

    public static void FireEvent(string name)
    {
        if (Instance._events.ContainsKey(name) && Instance._events[name] != null)
        {
            Instance._events[name]();
        }
    }
    /// <summary>
    /// Adding to a name that already exists combines delegates, so a handler added twice runs twice
    /// per fire.
    /// </summary>
    public static void AddListener(string name, GameEventHandler handler)
    {
        if (!Instance._events.ContainsKey(name))
        {
            Instance._events.Add(name, handler);
        }
        else
        {
            Instance._events[name] += handler;
        }
    }
    /// <summary>
    /// Removing the last handler leaves the name mapped to null, which FireEvent skips.
    /// </summary>
    public static void RemoveListener(string name, GameEventHandler handler)
    {
        if (Instance._events.ContainsKey(name))
        {
            Instance._events[name] -= handler;
        }
    }
}
