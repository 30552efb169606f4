/*
 * Drives sign-in, cloud saves, score markers and achievements through Host.Play scripts. Two of
 * the tests share one data folder between two runs to check what survives a restart. The markers
 * test loads in-process so it can read marker transforms. Pos calls GameManager's private
 * GetPositionForScore through reflection, so marker heights are compared against the game's own
 * mapping from score to height.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using SELSALIO;
using UnityEngine;
using Xunit;

// Jobs 17 to 20 (Google Play), each played from the start command with typed commands.
public class GooglePlayTests
{
    /// <summary>
    /// The leaderboard ID that friends are registered under. Scores added under any other ID would
    /// not reach the markers.
    /// </summary>
    const string Board = "YOUR_LEADERBOARD_ID";

    static float Pos(int score) => (float)typeof(GameManager).GetMethod("GetPositionForScore", BindingFlags.NonPublic | BindingFlags.Instance)
        .Invoke(GameManager.Instance, new object[] { score });

    [Fact]
    public void SignInOpensFromMenuAndSettingsIsRememberedAndSignOutSwitchesThePanels()
    {
        var data = Host.NewDataFolder();
        // SignIn is clicked twice: the first click opens the sign-in screen from the menu, and the
        // second signs in on that screen.
        var first = Host.Play("click Leaderboards; click Back; click SignIn; click SignIn; quit", data);
        // Leaderboards while signed out leads to the sign-in screen rather than the board.
        Assert.Contains("[GooglePlaySignInScreen]", Host.After(first, "click Leaderboards"));
        Assert.DoesNotContain("[GooglePlaySignInScreen]", Host.After(first, "click Back"));
        var signIn = Host.After(first, "click SignIn", 2);
        Assert.Contains("signin: signed in as Player", signIn);
        Assert.Contains("log: Save game loaded", signIn);
        Assert.DoesNotContain("[GooglePlaySignInScreen]", signIn);

        var next = Host.Play("click Achievements; click Start; key D; wait 2; click Settings; click RestoreGame; click SignOut; click RestoreGame", data);
        // The second run signs in during startup, before "ready", because the sign-in is
        // remembered in the shared data folder.
        Assert.Contains("signin: signed in as Player", next.Substring(0, next.IndexOf("ready")));
        Assert.Contains("gpgs: achievements:", Host.After(next, "click Achievements"));
        // While signed in, Settings lists SignOut. After signing out it lists SignIn instead.
        Assert.Contains("RestoreGame, SignOut, Back", Host.After(next, "click Settings"));
        Assert.Contains("log: Save game loaded", Host.After(next, "click RestoreGame"));
        var signOut = Host.After(next, "click SignOut");
        Assert.Contains("signin: signed out", signOut);
        Assert.Contains("RestoreGame, SignIn, Back", signOut);
        Assert.Contains("[GooglePlaySignInScreen]", Host.After(next, "click RestoreGame", 2));
        // Host.Play appends stderr to the output, so exceptions from either run are caught here.
        Assert.DoesNotContain("exception", first + next);
    }

    [Fact]
    public void SavesUploadWhileSignedInAndASignInAfterLostPrefsRestoresTheLargerTotalsAndCloudItems()
    {
        var data = Host.NewDataFolder();
        // Signed in, three actions each upload a save: ending the run, collecting the gift, and
        // buying a dip.
        var first = Host.Play("click SignIn; click SignIn; click Start; key D; wait 3; click FreeGift; click Collect; click Collect; click LuckyDip; click Buy", data);
        Assert.Contains("gpgs: saved save_001", Host.After(first, "key D"));
        Assert.Contains("gpgs: saved save_001", Host.After(first, "click Collect"));
        var dip = Host.After(first, "click Buy");
        Assert.Contains("log: Stripy Tube unlocked", dip);
        Assert.Contains("gpgs: saved save_001", dip);

        // Deletes the prefs file and writes back only a best of 50 through the engine's
        // PlayerPrefs in the same folder. The next run therefore starts with 0 coins and a best of
        // 50.
        File.Delete(Path.Combine(data, "playerprefs.json"));
        EngineHost.DataFolder = data;
        PlayerPrefs.SetInt("LongestPaddle", 50);
        PlayerPrefs.Save();
        var next = Host.Play("click SignIn; click SignIn; click Characters; page tubes 1", data);
        Assert.Contains("coins=0 best=50", next.Substring(next.IndexOf("ready")));
        // The cloud holds 120 from the gift minus 100 for the dip, which is 20 coins. The local
        // best of 50 is larger than the cloud's, so it stays.
        Assert.Contains("coins=20 best=50", Host.After(next, "click SignIn", 2));
        var tube = Host.After(next, "page tubes 1");
        Assert.Contains("Stripy Tube", tube);
        // The tube restored from the cloud shows as owned, so no BuyTube button appears.
        Assert.DoesNotContain("BuyTube", tube);
    }

    [Fact]
    public void MarkersShowTheBestSignedOutThenOnePerFriendsScoreWithTheOwnAsTopAndScrollWhileVisible()
    {
        // The best of 2 and both friends are set up before the scene loads.
        var data = Host.Prefs(("LongestPaddle", 2));
        PlayGamesStandIn.AddFriend("f1", "Ann", Board, 30);
        PlayGamesStandIn.AddFriend("f2", "Cy", Board, 4);
        InProcess.Load(1, data);
        var friends = InProcess.Find<FriendsDataManager>().transform;

        Assert.True(Screens.Click("Start"));
        EngineHost.Advance(1f);
        var top = friends.GetComponentsInChildren<ScoreMarker>().Single();
        // While signed out there is one marker, showing the local best as TOP, with the label
        // repeated seven times.
        Assert.Equal(string.Concat(Enumerable.Repeat("TOP\t2m\t", 7)), top._text.text);
        Assert.Equal(Pos(2), top.transform.position.y, 3);
        // The marker's first text sits near x = 11. The second text starts exactly one line-length
        // to its right.
        Assert.InRange(top._text.transform.position.x, 10.9f, 11.1f);
        Assert.Equal(top._text.GetTextInfo(top._text.text).lineInfo[0].lineLength, top._text2.transform.position.x - top._text.transform.position.x, 3);

        // This ends the run, signs in from the end screen, and restarts. A new run then starts,
        // and the focus event loads the friends' scores.
        EngineHost.PressKey(KeyCode.D);
        EngineHost.Advance(3f);
        Assert.True(Screens.Click("Leaderboards"));
        Assert.True(Screens.Click("SignIn"));
        Assert.True(Screens.Click("Restart"));
        EngineHost.Advance(4f);
        Assert.True(Screens.Click("Start"));
        EngineHost.PressKey(KeyCode.D);
        EngineHost.Advance(1f);
        EngineHost.SendToAll("OnApplicationFocus", true);
        EngineHost.Advance(0.1f);

        var markers = friends.GetComponentsInChildren<ScoreMarker>();
        // After sign-in, markers are ordered by score from highest to lowest: Ann 30, Cy 4, and
        // the player's own TOP at 0 last.
        Assert.Equal(new[] { "Ann\t30m\t", "Cy\t4m\t", "TOP\t0m\t" }, markers.Select(m => m._text.text.Substring(0, m._text.text.IndexOf('m') + 2)));
        // Each marker's height matches the game's position for its score.
        Assert.Equal(new[] { 30, 4, 0 }.Select(s => Pos(s)), markers.Select(m => m.transform.position.y));
    }

    [Fact]
    public void AchievementsFollowTheLifetimeTotalsOnlyWhileSignedIn()
    {
        // The lifetime totals are seeded in prefs before any sign-in. Red Panda counts as one
        // owned character.
        var data = Host.Prefs(("TotalRuns", 4), ("PizzaConsumed", 12), ("TotalDistancePaddled", 1234), ("RocksHit", 3),
            ("LongestPaddle", 1001), ("LuckyDipsUsed", 2), ("Red Panda", 1));
        const string Run = "click Start; key D; wait 2; click Restart; wait 4";
        // One run is played signed out, then the player signs in and opens achievements. Two more
        // runs follow before achievements are checked again.
        var output = Host.Play(Run + "; click SignIn; click SignIn; click Achievements; " + Run + "; " + Run + "; click Achievements", data);

        // Right after sign-in nothing has been reported yet, not even the seeded totals.
        Assert.Contains("gpgs: achievements: none", Host.After(output, "click Achievements"));
        var shown = Host.After(output, "click Achievements", 2);
        // Steps follow the totals: 12 food, 3 rocks, 2 dips, 1 character, and runs of 4 seeded
        // plus the 3 played, which is 7. MARATHONER and CANDY_ADDICT both report 123 against a
        // distance of 1234.
        foreach (var part in new[] { "NEWBIE 0 steps/100% unlocked", "FOOD_JUNKIE 12 steps", "MARATHONER 123 steps", "CANDY_ADDICT 123 steps",
            "FASHIONISTA 1 steps", "OBSTACLE_AVOIDER 3 steps", "DAREDEVIL 0 steps/100% unlocked", "RESEARCHER 7 steps", "BUSTLING_BUSINESSMAN 2 steps" })
            Assert.Contains("ACHIEVEMENT_ID_" + part, shown);
        // Tubes report nothing here, since none are owned.
        Assert.DoesNotContain("TUBE_CONNOISSEUR", shown);
    }
}
