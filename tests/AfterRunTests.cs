/*
 * Plays the end-of-run screens through the example host as a separate process. Each script starts
 * with EndRun and usually runs against a prefs folder built by Host.Prefs. Host.Play returns
 * everything printed, and Host.After cuts out the part each command produced, so each assertion is
 * tied to the command that caused the output. The FancyText test is the exception: it loads the
 * scene inside the test process and drives Screens and EngineHost directly. That lets it read the
 * label's two text objects and the localization event's handler list.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using Xunit;

// Jobs 9 to 14 and FancyText (24), each played from the start command with typed commands.
public class AfterRunTests
{
    /// <summary>
    /// Pressing D ends the run, and the one-second wait lets the end screen finish appearing, so
    /// tests read the end screen from the output of both commands.
    /// </summary>
    const string EndRun = "click Start; key D; wait 1";

    /// <summary>
    /// Prefs that mark Red Panda, Koala and Stripy Tube as owned and set a coin balance. With these
    /// prefs the first end screen offers WatchAd, which a bare save does not.
    /// </summary>
    static (string, int)[] FiveUnlocked(int coins) => new[] { ("Red Panda", 1), ("Koala", 1), ("Stripy Tube", 1), ("Coins", coins) };

    /// <summary>
    /// Counts literal, non-overlapping occurrences. Regex.Escape keeps characters such as '[' or
    /// '#' in the searched part from acting as regex syntax.
    /// </summary>
    static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

    [Fact]
    public void GameOverRevealsTheDueOffersThenThePaneAndRestartReloadsTheCourse()
    {
        // Restart is followed by a three-second wait so the transition finishes and the menu is
        // printed before the script ends.
        var output = Host.Play(EndRun + "; click Restart; wait 3", Host.Prefs(FiveUnlocked(150)));

        // The end screen's output is spread over the key press and the wait, so both slices are
        // joined before checking.
        var end = Host.After(output, "key D") + Host.After(output, "wait 1");
        Assert.Contains("[GameOverScreen] buttons: WatchAd [FREE COINS], FreeGift, LuckyDip [LUCKY DIP], Restart, Settings, Leaderboards, Share", end);
        // Exactly four ribbon slides are heard in total across the key press and the wait.
        Assert.Equal(4, Count(end, "sound: ribbon_slide"));
        Assert.DoesNotContain("RateUs", end);
        Assert.Contains("[TransitionScreen] logo | background", Host.After(output, "click Restart"));
        var back = Host.After(output, "wait 3");
        Assert.Contains("[MainMenuScreen]", back);
        Assert.Contains("state: MainMenu", back);
        // Restart puts the panda back at (0,-26), the same spot where a loaded prize appears.
        Assert.Contains("panda=(0.00,-26.00)", back);
    }

    [Fact]
    public void FinishedRewardedAdPaysFortyTheFirstTime()
    {
        // Only the output of the WatchAd click is checked.
        var click = Host.After(Host.Play(EndRun + "; click WatchAd", Host.Prefs(FiveUnlocked(150))), "click WatchAd");
        Assert.Contains("ad: shown rewardedVideo", click);
        // Once the reward is paid, the button is relabelled with the amount earned and becomes
        // unavailable.
        Assert.Contains("WatchAd [40 <sprite=4> EARNED](unavailable)", click);
        // The balance goes from 150 to 190 after the 40-coin reward.
        Assert.Contains("coins=190", click);
    }

    [Fact]
    public void RateUsOpensTheStoreAndShareShowsTheRunsRecording()
    {
        // The first end screen offers the ad; declined, the next one offers rate-us.
        var output = Host.Play(EndRun + "; click Restart; wait 3; " + EndRun + "; click RateUs; click Share", Host.Prefs(FiveUnlocked(0)));
        // Rate-us prints the store address it opens.
        Assert.Contains("url: market://details?id=com.ixsavia.panda", Host.After(output, "click RateUs"));
        // The shared distance is 0 because the run ended on the key press without any paddling.
        Assert.Contains("share: distance=0", Host.After(output, "click Share"));
    }

    [Fact]
    public void FreeGiftPaysShowsTheNextGiftAndRemindersFollowFocus()
    {
        // No prefs are given, so the run starts from a fresh data folder. Collect is clicked
        // twice: the first collects the gift, and the second, after the focus change, closes the
        // screen.
        var output = Host.Play(EndRun + "; click FreeGift; click Reminders; click Collect; focus off; focus on; click Collect");

        // First-time play: no ad offer; the first gift is due at once.
        Assert.Contains("[GameOverScreen] buttons: FreeGift, LuckyDip", Host.After(output, "key D"));
        // The trailing newline proves Collect is the only button listed.
        Assert.Contains("[FreeGiftScreen] FREE GIFT | buttons: Collect\n", Host.After(output, "click Reminders"));
        var collect = Host.After(output, "click Collect");
        Assert.Contains("sound: collect_gift", collect);
        // Collecting pays 120 and starts a three-minute wait for the next gift.
        Assert.Contains("[FreeGiftScreen] FREE GIFT | 120 <sprite=4> | NEXT GIFT IN 0H 03M <sprite=3>", collect);
        // From a balance of 0, the 120-coin gift gives 120.
        Assert.Contains("coins=120", collect);

        var off = Host.After(output, "focus off");
        // Losing focus schedules four reminders. The first is minutes away and the last is three
        // days away.
        Assert.Equal(4, Count(off, "reminder: #"));
        Assert.Matches(@"reminder: #0 in \d+m Paddle Panda: Your free gift is here!", off);
        Assert.Matches(@"reminder: #3 in 3d 0h \d+m Paddle Panda:", off);
        // Regaining focus cancels all four reminders again.
        Assert.Equal(4, Count(Host.After(output, "focus on"), "reminder: cancelled #"));

        // This takes the second Collect, which closes the gift screen.
        var close = Host.After(output, "click Collect", 2);
        Assert.DoesNotContain("[FreeGiftScreen]", close);
        // The countdown has started from 3M, so it shows a single minute digit. FreeGift is gone
        // from the buttons until the gift is due.
        Assert.Matches(@"\[GameOverScreen\] NEXT GIFT IN 0H 0\dM <sprite=3> \| buttons: LuckyDip", close);
    }

    [Fact]
    public void LuckyDipUnlocksPrizesAndPlayLoadsThePrize()
    {
        // Starts with 250 coins. Each LuckyDip is bought and then given two seconds for the
        // reveal. Back returns to the end screen between the two dips. Play loads the second
        // prize.
        var output = Host.Play(EndRun + "; click LuckyDip; click Buy; wait 2; click Back; click LuckyDip; click Buy; wait 2; click Play; wait 3; where Koala Model",
            Host.Prefs(("Coins", 250)));

        // The first dip costs 100, which leaves 150.
        Assert.Contains("150 <sprite=5>", Host.After(output, "click Buy"));
        var shown = Host.After(output, "wait 2");
        Assert.Contains("sound: new_item_unlocked", shown);
        // The first prize is Stripy Tube. Buy stays available because the 150 left covers another
        // 100.
        Assert.Contains("Stripy Tube | NEW PRIZE! | buttons: Buy [100 <sprite=5>], Play, Back", shown);
        Assert.Contains("[GameOverScreen] buttons: FreeGift, LuckyDip", Host.After(output, "click Back"));
        // The third item must be a character; below 100 coins Buy is unavailable.
        Assert.Contains("50 <sprite=5> | Stripy Tube | NEW PRIZE! | buttons: Buy [100 <sprite=6>](unavailable)", Host.After(output, "click Buy", 2));
        // The second dip (150 down to 50) reveals Koala.
        Assert.Contains("Koala | NEW PRIZE!", Host.After(output, "wait 2", 2));
        Assert.Contains("state: MainMenu", Host.After(output, "wait 3"));
        // Play restarts on the menu with the Koala model cloned at the start spot (0,-26).
        Assert.Contains("where: Koala Model(Clone) (0.00,-26.00)", Host.After(output, "where Koala Model"));
    }

    [Fact]
    public void SettingsSwitchAndRememberSoundsAndOpenTheirAddresses()
    {
        // One data folder is shared by both runs, so the second run starts from the toggles saved
        // by the first.
        var data = Host.NewDataFolder();
        var output = Host.Play(EndRun + "; click Settings; toggle Music off; toggle Sound off; toggle Alerts on; click Facebook; click Twitter; click Contact; click RestoreGame", data);

        Assert.Contains("Version 1.0 (0)", Host.After(output, "click Settings"));
        Assert.Contains("snapshot: MusicMuted", Host.After(output, "toggle Music off"));
        Assert.Contains("snapshot: SoundMuted", Host.After(output, "toggle Sound off"));
        Assert.Contains("url: https://www.facebook.com/", Host.After(output, "click Facebook"));
        Assert.Contains("url: https://twitter.com/", Host.After(output, "click Twitter"));
        // Contact opens a mail link whose subject and body name the platform and version,
        // URL-encoded.
        Assert.Contains("url: mailto:support@studio.example?subject=Paddle%20Panda%20Support&body=Place%20your%20message%20here%0A%0APlatform%3A%20Google%20Play%0AVersion%3A%201.0",
            Host.After(output, "click Contact"));
        // RestoreGame while signed out opens the sign-in screen.
        Assert.Contains("[GooglePlaySignInScreen]", Host.After(output, "click RestoreGame"));

        var again = Host.Play(EndRun + "; click Settings", data);
        // Only the startup output before "ready" is searched, which proves the muted snapshot is
        // restored before any command runs.
        Assert.Contains("snapshot: MusicMuted", again.Substring(0, again.IndexOf("ready")));
        Assert.Contains("toggles: Music off, Sound off, Alerts on", Host.After(again, "click Settings"));
    }

    [Fact]
    public void FancyTextShowsTheFancyLabelForItsLanguagesElseThePlainOne()
    {
        // Runs in-process, because the test must reach the label's private text objects and a
        // static event field.
        InProcess.Load();
        Assert.True(Screens.Click("Start"));
        EngineHost.PressKey(KeyCode.D);
        EngineHost.Advance(1f);
        Assert.True(Screens.Click("FreeGift"));
        Assert.True(Screens.Click("Collect"));
        // The gift label holds two text objects, and only one is active at a time.
        var amount = InProcess.Find<SELSALIO.FreeGiftScreen>().giftAmountText;
        // The finally block puts English back because CurrentLanguage is static and would carry
        // over into later tests in this process.
        try
        {
            Assert.True(amount._fancyText.gameObject.activeSelf);
            Assert.False(amount._plainText.gameObject.activeSelf);
            // Setting the language switches the active object at once, with no frame advanced.
            LocalizationManager.CurrentLanguage = "Deutsch";
            Assert.False(amount._fancyText.gameObject.activeSelf);
            Assert.True(amount._plainText.gameObject.activeSelf);
            Assert.Equal("120 <sprite=4>", amount._plainText.text);
            // Both objects carry the same amount text, so switching never shows a stale value.
            Assert.Equal("120 <sprite=4>", amount._fancyText.text);
            Object.Destroy(amount.gameObject);
            // Object.Destroy takes effect at the end of a frame, so one frame runs before the
            // handlers are inspected.
            EngineHost.Frame(1f / 60f);
            // The private static OnLocalizeEvent field is read through reflection to prove the
            // destroyed label no longer appears in its invocation list.
            var handlers = (System.Delegate)typeof(LocalizationManager).GetField("OnLocalizeEvent", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.DoesNotContain(amount, handlers.GetInvocationList().Select(h => h.Target));
        }
        finally
        {
            LocalizationManager.CurrentLanguage = "English";
        }
    }
}
