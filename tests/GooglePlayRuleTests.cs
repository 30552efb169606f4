/*
 * Reaches the Google Play rules inside the test process. Every test calls InProcess.Load for a
 * fresh scene and cleared statics first. GameDataManager's eight totals are written with SetAll
 * and read back with All. The tests then check the cloud merge, local save and load, achievement
 * increments, and the friends' score markers.
 */
using System.Linq;
using System.Text;
using GooglePlayGames;
using SELSALIO;
using UnityEngine;
using Xunit;

// The rules jobs 18 to 20 rest on: the cloud data merge, saving and loading the stats, the achievement
// increments, and the friends' markers.
public class GooglePlayRuleTests
{
    static GameDataManager Stats => GameDataManager.Instance;

    /// <summary>
    /// SetAll and All list the totals in the same order, so expected arrays line up position by
    /// position.
    /// </summary>
    static void SetAll(int runs, int food, int distance, int rocks, int longest, int dips, int earned, int coins)
    {
        Stats.TotalRuns = runs; Stats.PizzaConsumed = food; Stats.TotalDistance = distance; Stats.RocksHit = rocks;
        Stats.LongestDistance = longest; Stats.LuckyDips = dips; Stats.CoinsEarned = earned; Stats.Coins = coins;
    }

    static int[] All() => new[] { Stats.TotalRuns, Stats.PizzaConsumed, Stats.TotalDistance, Stats.RocksHit,
        Stats.LongestDistance, Stats.LuckyDips, Stats.CoinsEarned, Stats.Coins };

    [Fact]
    public void CloudDataKeepsTheLargerOfEachTotalAndUnlocksTheCloudsItems()
    {
        InProcess.Load();
        SetAll(1, 20, 3, 40, 5, 60, 7, 80);
        Stats.LoadBinaryData(Encoding.UTF8.GetBytes("{\"_totalRuns\":10,\"_pizzaConsumed\":2,\"_totalDistancePaddled\":30,\"_rocksHit\":4,"
            + "\"_longestPaddle\":50,\"_luckyDipsUsed\":6,\"_coinsEarned\":70,\"_coins\":8,\"_inventory\":\"Panda,Koala,Donut Tube\"}"));

        // Each total is the larger of the local and cloud value. For example, runs are 1 locally
        // and 10 in the cloud, giving 10; food is 20 and 2, giving 20; coins are 80 and 8, giving
        // 80.
        Assert.Equal(new[] { 10, 20, 30, 40, 50, 60, 70, 80 }, All());
        // The cloud inventory adds Koala, which brings characters to 2, and Donut Tube, which
        // brings tubes to 2.
        Assert.Equal(2, InventoryManager.CharactersUnlocked());
        Assert.Equal(2, InventoryManager.TubesUnlocked());
        // The merged inventory is what GetBinaryData writes back out.
        Assert.Contains("Koala", Encoding.UTF8.GetString(Stats.GetBinaryData()));
    }

    [Fact]
    public void EmptyOrUnreadableCloudDataChangesNothing()
    {
        InProcess.Load();
        SetAll(1, 2, 3, 4, 5, 6, 7, 8);
        Stats.LoadBinaryData(new byte[0]);
        Stats.LoadBinaryData(Encoding.UTF8.GetBytes("not a save {"));

        // Empty bytes and text that is not JSON both leave every total untouched.
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, All());
        // The inventory also stays at a single character.
        Assert.Equal(1, InventoryManager.CharactersUnlocked());
    }

    [Fact]
    public void SaveWritesEveryTotalThatLoadReadsBack()
    {
        InProcess.Load();
        SetAll(1, 2, 3, 4, 5, 6, 7, 8);
        Stats.Save();
        SetAll(0, 0, 0, 0, 0, 0, 0, 0);
        Stats.Load();

        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8 }, All());
        // While signed out, Save writes local prefs only and prints no upload.
        Assert.DoesNotContain(InProcess.Printed, line => line.StartsWith("gpgs: saved"));
    }

    [Fact]
    public void IncrementRaisesAnAchievementOnlyByWhatItLacksAndOnlyWhileSignedIn()
    {
        InProcess.Load();
        var gpgs = GooglePlayGamesManager.Instance;
        gpgs.AuthenticateUser();
        gpgs.IncrementAchievement("A", 5);
        gpgs.IncrementAchievement("A", 7);
        gpgs.IncrementAchievement("A", 3);
        gpgs.SignOut();
        gpgs.IncrementAchievement("A", 20);
        gpgs.AuthenticateUser();

        // Each call passes a target total, not an amount to add. 5 raises the achievement to 5, 7
        // raises it to 7, and 3 is below 7 and adds nothing. The 20 arrives while signed out and
        // is ignored, so the result is 7.
        Assert.Equal(7, PlayGamesPlatform.Instance.GetAchievement("A").CurrentSteps);
    }

    [Fact]
    public void FriendsWithEqualScoresShareOneMarkerAndAReloadReplacesTheMarkers()
    {
        InProcess.Load();
        PlayGamesStandIn.AddFriend("f1", "Ann", "YOUR_LEADERBOARD_ID", 30);
        PlayGamesStandIn.AddFriend("f2", "Bob", "YOUR_LEADERBOARD_ID", 30);
        PlayGamesStandIn.AddFriend("f3", "Cy", "YOUR_LEADERBOARD_ID", 10);
        GooglePlayGamesManager.Instance.AuthenticateUser();
        // The first advance lets the friends' scores load after sign-in. The focus event then
        // triggers a second load.
        EngineHost.Advance(0.1f);
        EngineHost.SendToAll("OnApplicationFocus", true);
        EngineHost.Advance(0.1f);

        var markers = InProcess.Find<FriendsDataManager>().GetComponentsInChildren<ScoreMarker>();
        // Ann and Bob share one marker at 30m, shown under the first name. Having only two markers
        // proves the second load replaced the markers instead of adding to them. The substring
        // keeps each label up to the 'm' and the tab after it.
        Assert.Equal(new[] { "Ann\t30m\t", "Cy\t10m\t" }, markers.Select(m => m._text.text.Substring(0, m._text.text.IndexOf('m') + 2)));
    }
}
