// Job 24's interface parts that the other job tests don't reach: LeaderboardEntry's labels and the
// free gift screen's PrefabLoader.
using SELSALIO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Checks two interface parts: LeaderboardEntry writes a position and a score into its own Text
/// labels, and after a scene load the free gift screen's PrefabLoader holds exactly one prefab
/// clone; the first test builds its objects bare, the second needs InProcess.Load.
/// </summary>
public class InterfaceTests
{
    [Fact]
    public void LeaderboardEntryLabelsPositionAndScore()
    {
        var entry = new GameObject("Entry").AddComponent<LeaderboardEntry>();
        entry.positionText = new GameObject("Position").AddComponent<Text>();
        entry.scoreText = new GameObject("Score").AddComponent<Text>();
        // Position 3 becomes "3." and score 250 becomes "250 M".
        entry.SetPosition(3);
        entry.SetScore(250);
        Assert.Equal("3.", entry.positionText.text);
        Assert.Equal("250 M", entry.scoreText.text);
    }

    [Fact]
    public void PrefabLoaderPutsOneCopyOfItsPrefabUnderItself()
    {
        InProcess.Load();
        // Passing true also searches inactive children, so the loader is found while the screen is
        // hidden.
        var loader = InProcess.Find<FreeGiftScreen>().GetComponentInChildren<PrefabLoader>(true);
        // A count of one shows that the loader made a single copy.
        Assert.Equal(1, loader.transform.childCount);
        Assert.Equal("gift_box_model(Clone)", loader.transform.GetChild(0).name);
    }
}
