/*
 * Drives the game in-process to check what follows a run: when the end screen offers a rewarded ad
 * or a rate-us prompt, what ads, gifts and lucky dips pay, and the version line in settings. Each
 * test loads a game with a seed and preset prefs through InProcess.Load, then plays runs with
 * EndRun and Restart or calls managers directly. Results are read from the end screen's buttons
 * and texts, GameManager coins, PlayerPrefs and the printed output. Advertisement.TestReady,
 * Advertisement.TestResult and registered resources are static, so tests that change them restore
 * them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SELSALIO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The rules the after-run jobs rest on, played in-process where a test's own call stands in for the outside world.
public class AfterRunRuleTests
{
    /// <summary>
    /// Prefs entries marking three items as owned; tests append further keys such as rateus or
    /// Coins.
    /// </summary>
    static readonly (string, int)[] FiveUnlocked = { ("Red Panda", 1), ("Koala", 1), ("Stripy Tube", 1) };

    /// <summary>
    /// Clicks Start, presses D and lets one second of game time pass; callers treat the
    /// GameOverScreen found afterwards as the end screen of that run.
    /// </summary>
    static GameOverScreen EndRun()
    {
        Assert.True(Screens.Click("Start"));
        EngineHost.PressKey(KeyCode.D);
        EngineHost.Advance(1f);
        return InProcess.Find<GameOverScreen>();
    }

    /// <summary>
    /// Clicks Restart and lets three seconds of game time pass before the next EndRun clicks Start.
    /// </summary>
    static void Restart()
    {
        Assert.True(Screens.Click("Restart"));
        EngineHost.Advance(3f);
    }

    // "A" ad offered, "R" rate-us offered, "-" neither, for each end screen, declining every offer.
    static string Offers(int endScreens)
    {
        var seen = "";
        for (int i = 0; i < endScreens; i++)
        {
            var s = EndRun();
            // The ad button is checked first, so an end screen showing both buttons counts as A.
            seen += s.rewardedAdButton.activeSelf ? "A" : s.rateUsButton.activeSelf ? "R" : "-";
            Restart();
        }
        return seen;
    }

    [Fact]
    public void EachDeclinedAdWidensTheGapByOneEndScreenUpToFive()
    {
        InProcess.Load(1, Host.Prefs(FiveUnlocked.Append(("rateus", 1)).ToArray()));
        // With rate-us already done, the ad appears after gaps of 1, 2, 3, 4 and 5 declined
        // screens, and the gap then stays at 5.
        Assert.Equal("A-A--A---A----A-----A-----A", Offers(27));
    }

    [Fact]
    public void FirstTimePlayOffersNeitherAdNorRateUs()
    {
        // With a single item owned, three end screens show neither offer.
        InProcess.Load(1, Host.Prefs(("Stripy Tube", 1)));
        Assert.Equal("---", Offers(3));
    }

    [Fact]
    public void RateUsReturnsEveryFifthEndScreenUntilPressedAndAnAdNotReadyIsTriedNextTime()
    {
        InProcess.Load(1, Host.Prefs(FiveUnlocked));
        try
        {
            // With no ad ready, the first screen shows rate-us, four show neither, and the sixth
            // shows rate-us again; after RateUs is clicked, five screens show neither, and the
            // first with an ad ready shows it.
            Advertisement.TestReady = false;
            Assert.Equal("R----", Offers(5));
            Assert.True(EndRun().rateUsButton.activeSelf);
            Assert.True(Screens.Click("RateUs"));
            Restart();
            Assert.Equal("-----", Offers(5));
            Advertisement.TestReady = true;
            Assert.Equal("A", Offers(1));
        }
        finally
        {
            // Restored even when an assertion fails, since the flag is static and would carry into
            // other tests.
            Advertisement.TestReady = true;
        }
        // Clicking RateUs is expected to have printed this store URL.
        Assert.Contains("url: market://details?id=com.ixsavia.panda", InProcess.Printed);
    }

    [Fact]
    public void OnlyAFinishedAdPaysAndAWatchedAdIsOfferedAgainAtOnce()
    {
        InProcess.Load(1, Host.Prefs(FiveUnlocked.Append(("rateus", 1)).ToArray()));
        var gm = GameManager.Instance;
        var screen = EndRun();
        try
        {
            // Neither a skipped nor a failed ad adds coins; the Failed result is expected to print
            // the error checked below.
            foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
            {
                Advertisement.TestResult = result;
                Assert.True(Screens.Click("WatchAd"));
                Assert.Equal(0, gm.coin);
            }
        }
        finally
        {
            Advertisement.TestResult = ShowResult.Finished;
        }
        Assert.Contains("error: The ad failed to be shown.", InProcess.Printed);
        Restart();
        // Not finished counts as declined: the gap widens to one end screen.
        Assert.Equal("-", Offers(1));

        Assert.True(EndRun().rewardedAdButton.activeSelf);
        Assert.True(Screens.Click("WatchAd"));
        Assert.Equal(40, gm.coin);
        // After a finished ad the button can no longer be clicked.
        Assert.False(Screens.Click("WatchAd"));
        Restart();

        // A watched ad closes the gap: offered on the very next end screen, now paying 20, 30 or 40.
        Assert.True(EndRun().rewardedAdButton.activeSelf);
        Assert.True(Screens.Click("WatchAd"));
        // Subtracting 40 removes the first ad's reward, leaving only this one.
        Assert.Contains(gm.coin - 40, new[] { 20, 30, 40 });
        Assert.Equal($"{gm.coin - 40} <sprite=4> EARNED", screen.adReward.text);
    }

    [Fact]
    public void LaterAdRewardsAreTwentyThirtyOrFortyBySixThreeOneOdds()
    {
        // CalculateCoinReward is private, so it is invoked by reflection; 2000 draws at 6:3:1 odds
        // expect 1200, 600 and 200, and the ranges allow 100, 100 and 70 either side.
        InProcess.Load(1, Host.Prefs(("HasWatchedAd", 1)));
        var screen = InProcess.Find<GameOverScreen>();
        var reward = typeof(GameOverScreen).GetMethod("CalculateCoinReward", BindingFlags.Instance | BindingFlags.NonPublic);
        var counts = Enumerable.Range(0, 2000).Select(_ => (int)reward.Invoke(screen, null))
            .GroupBy(r => r).ToDictionary(g => g.Key, g => g.Count());
        Assert.Equal(new[] { 20, 30, 40 }, counts.Keys.OrderBy(k => k));
        Assert.InRange(counts[20], 1100, 1300);
        Assert.InRange(counts[30], 500, 700);
        Assert.InRange(counts[40], 130, 270);
    }

    [Fact]
    public void GiftWaitsGrowWithGiftsCollectedUpToSixHours()
    {
        InProcess.Load();
        var gifts = InProcess.Find<GiftManager>();
        var waits = new List<int>();
        // Each count is given a last gift of now, so the result is that count's full wait; 9 gives
        // the same 360 as 6.
        foreach (int collected in new[] { 0, 1, 2, 3, 4, 5, 6, 9 })
        {
            Inspector.Set(gifts, "_giftsCollected", collected);
            Inspector.Set(gifts, "_lastGiftTime", DateTime.Now.Ticks);
            waits.Add(gifts.MinutesUntilNextGift());
        }
        Assert.Equal(new[] { 0, 3, 6, 30, 60, 180, 360, 360 }, waits);

        // Under a minute left still counts as one; a long-past gift is due.
        Inspector.Set(gifts, "_giftsCollected", 1);
        // One gift collected means a 3-minute wait: 150 seconds ago leaves 30 seconds, which still
        // reports 1, and 4 minutes ago is past the wait, giving 0.
        Inspector.Set(gifts, "_lastGiftTime", DateTime.Now.AddSeconds(-150).Ticks);
        Assert.Equal(1, gifts.MinutesUntilNextGift());
        Inspector.Set(gifts, "_lastGiftTime", DateTime.Now.AddMinutes(-4).Ticks);
        Assert.Equal(0, gifts.MinutesUntilNextGift());
    }

    [Fact]
    public void GiftsPay120TwiceThenByTheOddsTable()
    {
        InProcess.Load();
        var gifts = InProcess.Find<GiftManager>();
        // The first two gifts pay a fixed 120 each, adding 240 coins and saving GiftsCollected as
        // 2.
        Assert.Equal(120, gifts.CollectGift());
        Assert.Equal(120, gifts.CollectGift());
        Assert.Equal(240, GameManager.Instance.coin);
        Assert.Equal(2, PlayerPrefs.GetInt("GiftsCollected"));

        var counts = Enumerable.Range(0, 2000).Select(_ => gifts.CollectGift()).GroupBy(a => a).ToDictionary(g => g.Key, g => g.Count());
        // The table's percent odds of 520, 210, 120, 85, 70, 60, 50, 40.
        var odds = new Dictionary<int, int> { [520] = 1, [210] = 1, [120] = 3, [85] = 5, [70] = 20, [60] = 20, [50] = 25, [40] = 25 };
        Assert.Equal(odds.Keys.OrderBy(k => k), counts.Keys.OrderBy(k => k));
        foreach (var (amount, percent) in odds)
            Assert.InRange(counts[amount], 20 * percent - 3 * Math.Sqrt(20 * percent), 20 * percent + 3 * Math.Sqrt(20 * percent));
    }

    static List<Prize> Dips(int count)
    {
        var dips = InProcess.Find<LuckyDipManager>();
        return Enumerable.Range(0, count).Select(_ => dips.CollectLuckyDip()).ToList();
    }

    [Fact]
    public void TheThirdItemIsANewCharacterAndTheFirstNeverOneAlreadyOwned()
    {
        // For each of three seeds, with Red Panda owned and 100 coins, the first dip gives Koala
        // as new with type 0, leaves 0 coins and unlocks Koala.
        foreach (int seed in new[] { 1, 2, 3 })
        {
            InProcess.Load(seed, Host.Prefs(("Red Panda", 1), ("Coins", 100)));
            var prize = Dips(1)[0];
            Assert.Equal(("Koala", true, 0), (prize.name, prize.isNew, prize.type));
            Assert.Equal(0, GameManager.Instance.coin);
            Assert.True(InProcess.Find<InventoryManager>().IsItemUnlocked("Koala"));
        }
    }

    [Fact]
    public void LaterDipsDrawAnyWinnableItemRepeatsIncluded()
    {
        // Twenty dips starting from 2000 coins end at 0 coins; they are expected to yield only the
        // four names below, at least one repeat, and both type 0 and type 1.
        InProcess.Load(1, Host.Prefs(FiveUnlocked.Append(("Coins", 2000)).ToArray()));
        var prizes = Dips(20);
        var winnable = new[] { "Red Panda", "Koala", "Stripy Tube", "Donut Tube" };
        Assert.All(prizes, p => Assert.Contains(p.name, winnable));
        Assert.Contains(prizes, p => !p.isNew);
        Assert.Contains(prizes, p => p.type == 0);
        Assert.Contains(prizes, p => p.type == 1);
        Assert.Equal(0, GameManager.Instance.coin);
    }

    [Fact]
    public void VersionLineShowsTheManifestsBuildNumber()
    {
        // A registered resource is found before any Resources file; it is unregistered afterwards
        // so later tests do not see this build number.
        EngineHost.RegisterResource("UnityCloudBuildManifest.json", new TextAsset("{\"buildNumber\": \"57\", \"scmBranch\": \"main\"}"));
        try
        {
            InProcess.Load();
            Assert.Equal("Version 1.0 (57)", InProcess.Find<SettingsScreen>()._versionString.text);
        }
        finally
        {
            EngineHost.RegisterResource("UnityCloudBuildManifest.json", null);
        }
    }
}
