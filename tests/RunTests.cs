// Jobs 3 to 8 and 21 to 23 (a run), each played through the example from typed commands with its own seed.
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test hands one command script to Host.Play and gets the printed log back. It then cuts that
/// log with Host.After by command text and an optional occurrence count, so that, for example, the
/// second "wait 4" or the twenty-sixth "wait 0.25" can be checked on its own.
/// </summary>
public class RunTests
{
    // Taps 1.2 units below the screen's centre (where the camera holds the panda), n times a quarter second apart.
    static string Up(int n) => string.Join("; ", Enumerable.Repeat("tap 540 816; wait 0.25", n));

    /// <summary>
    /// Returns group 1 of every match, parsed with the invariant culture so a decimal point reads
    /// the same on any machine; a pattern without a group 1 yields empty text, and float.Parse then
    /// throws.
    /// </summary>
    static float[] Values(string output, string pattern) =>
        Regex.Matches(output, pattern).Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>
    /// Takes the last panda report in the slice, which is its latest height; Last throws if the
    /// slice has none.
    /// </summary>
    static float PandaY(string output) => Values(output, @"panda=\(-?[\d.]+,(-?[\d.]+)\)").Last();

    static float TimeLeft(string output) => Values(output, @"time=(-?[\d.]+)").Last();

    /// <summary>
    /// Single throws unless the slice carries exactly one camera report.
    /// </summary>
    static float CameraY(string output) => Values(output, @"where: Main Camera \(-?[\d.]+,(-?[\d.]+)\)").Single();

    [Fact]
    public void Job3_TapsAwayFromThePandaPushItWhilePlayingElseOnlyRippleAndSound()
    {
        // The first tap comes before Start, so it may only ripple and sound; while playing, the
        // centre tap at 540 960 and the later tap at 540 816 test the two cases.
        var output = Host.Play("tap 540 816; where Ripple; click Start; tap 540 960; tap 540 816; wait 0.5");
        var menuTap = Host.After(output, "tap 540 816");
        Assert.Contains("sound: paddle", menuTap);
        // Before Start the panda stays at its resting point (0,-26), and the ripple sits 1.2 lower
        // at -27.2, where the tap landed.
        Assert.Contains("panda=(0.00,-26.00)", menuTap);
        Assert.Contains("where: Ripple(Clone) (0.00,-27.20)", Host.After(output, "where Ripple"));
        Assert.DoesNotContain("sound:", Host.After(output, "tap 540 960"));
        Assert.Contains("sound: paddle", Host.After(output, "tap 540 816", 2));
        // Half a second after one push, the panda must have risen more than 1.5 units above -26.
        Assert.True(PandaY(Host.After(output, "wait 0.5")) > -24.5f);
    }

    [Fact]
    public void Job4_ARunRecyclesChunksBehindAndEndsAsleepWhenTimeRunsOut()
    {
        // Forty taps use 10 seconds, enough to pass the first chunks, and the wait of 20 outlasts
        // what is left of the clock.
        var output = Host.Play("click Start; " + Up(40) + "; where Chunk0; where Chunk2; wait 20");
        var start = Host.After(output, "click Start");
        Assert.Contains("[HudScreen:StartLevel] 0:15 | 0m | TOP 0m", start);
        Assert.Contains("sound: game_music (Game_Music)", start);
        // By then Chunk0 is no longer active, while Chunk2 stands further up at y = 96.
        Assert.Contains("where: no active Chunk0", Host.After(output, "where Chunk0"));
        Assert.Contains("where: Chunk2(Clone) (0.00,96.00)", Host.After(output, "where Chunk2"));
        Assert.Contains("| 30m | TOP 0m", Host.After(output, "where Chunk2"));
        var end = Host.After(output, "wait 20");
        // Exactly five warnings sound before the run ends asleep.
        Assert.Equal(5, Regex.Matches(end, "sound: timer_warning").Count);
        Assert.Contains("sound: sleep (SoundManager)", end);
        Assert.Contains("state: Dead", end);
    }

    [Fact]
    public void Job5_CarrotsAddTimeAndCoinsAddToTheSavedTotal()
    {
        var data = Host.NewDataFolder();
        // Seed 2 puts a carrot and a coin on the route of 20 upward taps.
        var output = Host.Play("click Start; " + Up(20) + "; where Carrot; key D", data, seed: 2);
        // The eat sound is the anchor: the pickup sound must appear in the 100 characters before
        // it, and the first time read after it must beat the last time before it by more than 2.5
        // seconds. If the sound never plays, IndexOf gives -1 and Substring throws.
        int eaten = output.IndexOf("sound: food_collected (SoundManager)");
        Assert.Contains("sound: carrot_pickup (CarrotSound)", output.Substring(eaten - 100, 100));
        Assert.True(Values(output.Substring(eaten), @"time=([\d.]+)")[0] - TimeLeft(output.Substring(0, eaten)) > 2.5f);
        Assert.DoesNotContain("(0.00,-19.00)", Host.After(output, "where Carrot"));   // back in its pool
        Assert.Contains("sound: coin_pickup (CoinSound)", output);
        Assert.Contains("| 1 <sprite=5>", Host.After(output, "key D"));
        // A new play on the same data folder shows 15 m as TOP and the one coin, so both were
        // saved.
        Assert.Contains("| TOP 15m | 1 <sprite=5>", Host.Play("quit", data));
    }

    [Fact]
    public void Job6_ARockPopsTheTubeAndTheRunEndsTwoSecondsLater()
    {
        var data = Host.NewDataFolder();
        var output = Host.Play("click Start; " + Up(26) + "; where GasEffect; where Main Camera; wait 1.5; where Main Camera; wait 0.5", data, seed: 3);
        // The 26th "wait 0.25" follows the last upward tap, where seed 3 puts a rock in the
        // panda's way.
        var hit = Host.After(output, "wait 0.25", 26);
        Assert.Contains("sound: rock_hit (RockSound)", hit);
        Assert.Contains("sound: tube_pop_fly1 (SoundManager)", hit);
        Assert.Contains("where: GasEffect(Clone)", Host.After(output, "where GasEffect"));
        var later = Host.After(output, "wait 1.5");
        Assert.Contains("state: Playing", later);
        Assert.True(Values(later, @"panda=\((-?[\d.]+),").Last() > 1f);                        // thrown off sideways
        // The second camera report comes 1.5 s after the hit; a gap of more than 3 units between
        // camera and panda means the camera stopped following.
        Assert.True(CameraY(Host.After(output, "where Main Camera", 2)) - PandaY(later) > 3f);   // the camera let go
        Assert.Contains("state: Dead", Host.After(output, "wait 0.5"));
        // Pointing EngineHost at the run's folder lets PlayerPrefs read what the run saved.
        EngineHost.DataFolder = data;
        Assert.Equal(1, PlayerPrefs.GetInt("RocksHit"));
    }

    [Fact]
    public void Job7_PauseButtonEscapeAndBackgroundPauseTheCountdownResumes()
    {
        var output = Host.Play("click Start; wait 1; click Pause; wait 2; click Unpause; wait 4; " +
                               "key Escape; click Unpause; wait 4; background on");
        var paused = Host.After(output, "click Pause");
        Assert.Contains("sound: pause (SoundManager)", paused);
        Assert.Contains("[PauseScreen]", paused);
        Assert.Contains("state: Paused", paused);
        // Two seconds of pause must leave the clock exactly where it stood.
        Assert.Equal(TimeLeft(paused), TimeLeft(Host.After(output, "wait 2")));
        // Right after Unpause the state is still Paused; only after the 4 s wait is it Playing
        // again.
        Assert.Contains("state: Paused", Host.After(output, "click Unpause"));
        var resumed = Host.After(output, "wait 4");
        Assert.Contains("state: Playing", resumed);
        Assert.DoesNotContain("[PauseScreen]", resumed);
        Assert.Contains("state: Paused", Host.After(output, "key Escape"));
        Assert.Contains("state: Playing", Host.After(output, "wait 4", 2));
        Assert.Contains("state: Paused", Host.After(output, "background on"));
    }

    [Fact]
    public void Job8_ANewBestRollsUpBeforeTheGameOverScreenAndTotalsAreSaved()
    {
        var data = Host.NewDataFolder();
        // The script plays three runs. The first, 8 taps then D, ends at 6 m, a new best; the
        // second is ended at once and adds no distance; the third, 12 taps, reaches 8 m and beats
        // 6.
        var output = Host.Play("click Start; " + Up(8) + "; key D; wait 1; click Close; click Restart; wait 1; click Start; key D; " +
                               "click Restart; wait 1; click Start; " + Up(12) + "; key D", data);
        var best = Host.After(output, "key D");
        Assert.Contains("sound: new_top (SoundManager)", best);
        Assert.Contains("sound: time_up", best);
        Assert.Contains("sound: menu_music (FrontEnd_Music)", best);
        // The new best shows on the HUD at once, while the game over screen waits behind the
        // new-top screen until Close.
        Assert.Contains("| 6m | GREAT SCORE! |", best);
        Assert.DoesNotContain("[GameOverScreen]", best);
        Assert.Contains("[NewHighScoreScreen] NEW TOP | 6m", Host.After(output, "wait 1"));
        Assert.Contains("[GameOverScreen]", Host.After(output, "click Close"));
        var noBest = Host.After(output, "key D", 2);
        Assert.Contains("[GameOverScreen]", noBest);
        Assert.DoesNotContain("new_top", noBest);
        // The third run's 8 m beats 6 m, so new_top plays once more.
        Assert.Single(Regex.Matches(Host.After(output, "key D", 3), "sound: new_top"));   // once for each new best
        EngineHost.DataFolder = data;
        // The saved totals are 3 runs, a distance of 6 + 0 + 8 = 14, and a longest run of 8.
        Assert.Equal(new[] { 3, 6 + 8, 8 }, new[] { "TotalRuns", "TotalDistancePaddled", "LongestPaddle" }.Select(k => PlayerPrefs.GetInt(k)));
    }

    [Fact]
    public void Job21_EachSoundPlaysFromItsOwnSource()
    {
        // Taps at x = 684, right of the panda, push it left into the bank for the wall sound
        // before the upward taps and the long wait end the run.
        var output = Host.Play("click Start; tap 684 960; wait 0.25; tap 684 960; wait 0.25; tap 684 960; wait 0.5; " + Up(8) + "; wait 20");
        Assert.Contains("sound: run_start (GameManager)", output);
        Assert.Contains("sound: wall_bounce (WallBounce)", output);
        Assert.Contains("(EnvSound)", output);
        var end = Host.After(output, "wait 20");
        Assert.Contains("sound: timer_warning (TimerWarning)", end);
        Assert.Contains("sound: sleep (SoundManager)", end);
        // Any digit after time_up passes, so each of its numbered variants is accepted.
        Assert.Matches(@"sound: time_up\d \(TimeUp\)", end);
        Assert.Contains("sound: menu_music (FrontEnd_Music)", end);
    }

    [Fact]
    public void Job22_TheCameraFollowsUpNeverDownAndSnapsBackOnRestart()
    {
        // Taps at y = 1400, above the centre, push the panda down, the opposite of Up.
        var down = string.Join("; ", Enumerable.Repeat("tap 540 1400; wait 0.25", 4));
        var output = Host.Play("click Start; " + Up(8) + "; where Main Camera; " + down + "; wait 1; where Main Camera; " +
                               "key D; click Close; click Restart; wait 1; where Main Camera");
        var following = Host.After(output, "where Main Camera");
        float camera = CameraY(following);
        // The panda leads the camera by between 0.01 and 2 units.
        Assert.InRange(PandaY(following) - camera, 0.01f, 2f);   // behind the panda, catching up
        var below = Host.After(output, "where Main Camera", 2);
        // After the downward taps the camera has not come down, though the panda is more than 2
        // units below it.
        Assert.True(CameraY(below) >= camera && PandaY(below) < CameraY(below) - 2f);
        Assert.InRange(CameraY(Host.After(output, "where Main Camera", 3)), -26f, -25.9f);   // snapped back 12 units down
    }

    [Fact]
    public void Job23_SpeedIsLimitedAndBanksPushThePandaBack()
    {
        var output = Host.Play("click Start; tap 540 816; tap 540 816; tap 540 816; wait 0.5; " +
                               "tap 684 960; wait 0.25; tap 684 960; wait 0.25; tap 684 960; wait 1");
        // Three quick taps may lift the panda only 2 to 3.3 (6 × 0.55) units in half a second, so
        // the pushes cannot add up without limit.
        Assert.InRange(PandaY(Host.After(output, "wait 0.5")) + 26f, 2f, 6f * 0.55f);
        var x = Values(output, @"panda=\((-?[\d.]+),");
        // The sideways taps drive the panda left to between -3.4 and -2, and the bank must then
        // push it back more than one unit to the right.
        Assert.InRange(x.Min(), -3.4f, -2f);
        Assert.True(x.Last() > x.Min() + 1f);
    }
}
