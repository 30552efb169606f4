/*
 * Checks the static EventManager's name-keyed listeners: FireEvent calls each handler added under
 * that name in the order it was added, and RemoveListener drops only the given handler. Removing
 * from or firing an unknown or emptied name does nothing. Each test uses its own event names
 * because the manager's lists are static and shared across tests.
 */
using System.Collections.Generic;
using Xunit;

public class EventManagerTests
{
    [Fact]
    public void EveryListenerHearsItsEventUntilRemoved()
    {
        var heard = new List<string>();
        EventManager.GameEventHandler first = () => heard.Add("first");
        EventManager.GameEventHandler second = () => heard.Add("second");
        EventManager.AddListener("TestEventA", first);
        EventManager.AddListener("TestEventA", second);
        EventManager.FireEvent("TestEventA");
        EventManager.RemoveListener("TestEventA", first);
        EventManager.FireEvent("TestEventA");
        // The first firing reaches both handlers in order; the second, after removal, reaches only
        // "second".
        Assert.Equal(new[] { "first", "second", "second" }, heard);
    }

    [Fact]
    public void FiringAnUnknownOrEmptiedEventDoesNothing()
    {
        var heard = 0;
        EventManager.GameEventHandler listener = () => heard++;
        EventManager.AddListener("TestEventB", listener);
        EventManager.RemoveListener("TestEventB", listener);
        // Removing from a name that never had listeners must not throw.
        EventManager.RemoveListener("TestEventNeverAdded", listener);
        EventManager.FireEvent("TestEventB");
        EventManager.FireEvent("TestEventNeverAdded");
        Assert.Equal(0, heard);
    }
}
