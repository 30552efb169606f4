/*
 * Checks the menu that a fresh start builds from saved prefs, and how Escape is routed. Escape
 * first closes the newest open screen, then pauses while playing, and quits from the bare menu.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartBuildsTheCourseAndShowsSavedTotalsAndSignsInAgain()
    {
        // Saved Coins 7 and LongestPaddle 42 must come back on the HUD as "TOP 42m" and "7", and
        // the saved sign-in flag leads to signing in again.
        var output = Host.Play("quit", Host.Prefs(("Coins", 7), ("LongestPaddle", 42), ("UserSignedIn", 1)));

        Assert.Contains("signin: signed in as", output);
        Assert.Contains("sound: menu_music", output);
        // Only the text after "ready" is checked, so the menu is judged once start-up has
        // finished; if "ready" never prints, IndexOf gives -1 and Substring throws.
        var ready = output.Substring(output.IndexOf("ready"));
        Assert.Contains("[MainMenuScreen] buttons: Start, Characters", ready);
        Assert.Contains("[HudScreen:StartScreen] 0:15 | 0m | TOP 42m | 7 <sprite=5>", ready);
        Assert.Contains("state: MainMenu", ready);
        Assert.Contains("panda=(0.00,-26.00)", ready);
        Assert.DoesNotContain("error", output);
    }

    [Fact]
    public void EscapePressesTheNewestBackButtonElsePausesOrQuits()
    {
        // One script covers three Escape cases in order: closing the character screen, pausing a
        // run, and pressing Escape during the reload after Restart.
        var output = Host.Play("click Characters; key Escape; click Start; key Escape; wait 1; click Unpause; wait 4; key D; wait 1; click Restart; key Escape");
        Assert.Contains("[CharacterSelectScreen]", Host.After(output, "click Characters"));
        Assert.DoesNotContain("[CharacterSelectScreen]", Host.After(output, "key Escape"));
        Assert.Contains("state: MainMenu", Host.After(output, "key Escape"));
        Assert.Contains("state: Paused", Host.After(output, "key Escape", 2));
        // The third Escape comes right after Restart, while loading, and must neither pause the
        // game nor log an error.
        var loading = Host.After(output, "key Escape", 3);                      // during the logo transition
        Assert.Contains("state: Loading", loading);
        Assert.DoesNotContain("error:", loading);

        // A separate play with nothing open and no run in progress shows Escape quitting.
        Assert.Contains("\nquit", Host.After(Host.Play("key Escape; wait 1"), "key Escape"));
    }
}
