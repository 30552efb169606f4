// The rules a run rests on, reached inside the test process: the HUD's formats, the game manager's states, the
// course's reset, the time bonus, the new-best check, the carrot's flight, and the panda parts (and WakeTrail, which no scene places).
using System.Collections.Generic;
using System.Linq;
using SELSALIO;
using UnityEngine;
using Xunit;

public class RunRuleTests
{
    /// <summary>
    /// Reads GameManager's private timeRemaining field through Inspector.
    /// </summary>
    static float TimeLeft => Inspector.Get<float>(GameManager.Instance, "timeRemaining");

    /// <summary>
    /// Subscribes one listener per event name, and each listener records its own name. The returned
    /// list therefore shows which events fired and in what order.
    /// </summary>
    static List<string> Hear(params string[] events)
    {
        var heard = new List<string>();
        foreach (var e in events) EventManager.AddListener(e, () => heard.Add(e));
        return heard;
    }

    [Fact]
    public void HudRoundsTimeUpFloorsScoreAndPadsSeconds()
    {
        InProcess.Load();
        var hud = InProcess.Find<HudScreen>();
        var bonus = hud.timerText.GetComponent<Animator>();
        // StartLevel resets the HUD's last time, so the next value is not counted as a bonus.
        EventManager.FireEvent("StartLevel");
        // The time is rounded up for display: 6.2 shows as "0:07".
        hud.SetTimeRemaining(6.2f);
        Assert.Equal("0:07", hud.timerText.text);
        Assert.DoesNotContain("AddTime", bonus.Triggers);       // the first value after a reset is no bonus
        Assert.False(hud.GetComponent<Animator>().GetBool("TimerAlarm"));
        hud.SetTimeRemaining(4.01f);
        Assert.Equal("0:05", hud.timerText.text);
        // At 4.01 seconds, shown as 0:05, the alarm is on. It was off at 6.2.
        Assert.True(hud.GetComponent<Animator>().GetBool("TimerAlarm"));
        // Rising from 4.01 to 8 counts as added time and sets the AddTime trigger.
        hud.SetTimeRemaining(8f);
        Assert.Contains("AddTime", bonus.Triggers);
        hud.SetTimeRemaining(0f);
        Assert.Equal("0:00", hud.timerText.text);

        // The score is floored: 12.9 shows as 12m.
        hud.SetCurrentScore(12.9f);
        Assert.Equal("12m", hud.scoreText.text);
        hud.SetCurrentCoins(7);
        Assert.Equal("7 <sprite=5>", hud.coinText.text);
        // The best score is floored too: 42.7 shows as "TOP 42m".
        hud.SetHighScore(42.7f);
        Assert.Equal("TOP 42m", hud.bestScoreText.text);
    }

    [Fact]
    public void PauseOnlyFromPlayingAndUnpauseOnlyFromPaused()
    {
        InProcess.Load();
        var gm = GameManager.Instance;
        var heard = Hear("Pause", "Unpause");
        // Pause is ignored on the menu, and Unpause is ignored while playing. Of the two Pause
        // calls, only the first is heard.
        gm.Pause();                                              // main menu
        gm.StartLevel();
        gm.Unpause();                                            // playing
        gm.Pause();
        gm.Pause();
        float left = TimeLeft;
        EngineHost.Advance(1f);
        Assert.Equal(0f, Time.timeScale);
        // With timeScale at 0, a full second advanced leaves the time remaining unchanged.
        Assert.Equal(left, TimeLeft);
        gm.BackButtonPressed();                                  // back in a pause resumes
        Assert.Equal(1f, Time.timeScale);
        gm.EndLevel();
        gm.Pause();                                              // dead
        Assert.Equal(new[] { "Pause", "Unpause" }, heard);
        Assert.False(gm.IsPaused);
    }

    [Fact]
    public void ASecondGameManagerDestroysItselfAndLeavesTheFirst()
    {
        InProcess.Load();
        var gm = GameManager.Instance;
        // The frame lets the duplicate start, after which Instance must still be the first
        // GameManager.
        new GameObject("Duplicate").AddComponent<GameManager>();
        EngineHost.Frame(1f / 60f);
        Assert.Same(gm, GameManager.Instance);
    }

    [Fact]
    public void ARestartedCourseOpensWithTheOddsOfNoChunksCompleted()
    {
        InProcess.Load();
        var chunks = InProcess.Find<ChunkManager>();
        Inspector.Set(chunks, "_chunksCompleted", 6);            // a carrot spot stays empty from 4 on
        chunks.ResetChunks();
        var opening = Inspector.Get<GameObject>(chunks, "_chunk0").transform;
        // After the reset, the opening chunk places its carrot again.
        Assert.Equal(1, opening.Find("Objects/carrot_locked").childCount);
    }

    [Fact]
    public void AddTimeRoundsUpAfterEachAddition()
    {
        InProcess.Load();
        var gm = GameManager.Instance;
        Inspector.Set(gm, "timeRemaining", 3.2f);
        gm.AddTime(5f);
        // The sum is rounded up: 3.2 + 5 = 8.2, which becomes 9. Then 9 + 3 = 12.
        Assert.Equal(9f, TimeLeft);
        gm.AddTime(3f);
        Assert.Equal(12f, TimeLeft);
    }

    [Fact]
    public void EndLevelChecksForANewBestBeforeSavingIt()
    {
        InProcess.Load();
        var gm = GameManager.Instance;
        // currentScore has no public setter the test can use, so it is set through reflection.
        var score = typeof(GameManager).GetProperty("currentScore");
        var menuMusic = GameObject.Find("FrontEnd_Music").GetComponent<AudioSource>();
        var gameMusic = GameObject.Find("Game_Music").GetComponent<AudioSource>();
        GameDataManager.Instance.LongestDistance = 10;
        var heard = Hear("NewTop", "EndScreen");

        gm.StartLevel();
        Assert.False(menuMusic.isPlaying);
        Assert.True(gameMusic.isPlaying);
        score.SetValue(gm, 10.9f);                               // floors to the best: no new best
        gm.EndLevel();
        // Ending the run switches the game music back to the menu music.
        Assert.True(menuMusic.isPlaying);
        Assert.False(gameMusic.isPlaying);
        gm.StartScreen();
        gm.StartLevel();
        // 11.2 floors to 11, which beats the best of 10.
        score.SetValue(gm, 11.2f);
        gm.EndLevel();

        // The second end is heard only as NewTop, not also as EndScreen.
        Assert.Equal(new[] { "EndScreen", "NewTop" }, heard);
        // The new best is saved as 11, and each of the two ended runs added one to TotalRuns.
        Assert.Equal(11, PlayerPrefs.GetInt("LongestPaddle"));
        Assert.Equal(2, PlayerPrefs.GetInt("TotalRuns"));
    }

    [Fact]
    public void ACarrotFliesToTheHudTimerThenGoesBackToItsPool()
    {
        InProcess.Load();
        GameManager.Instance.StartLevel();
        var player = GameObject.FindWithTag("Player").transform;
        // The carrot nearest the player is moved onto the player so it is collected on the next
        // step.
        var carrot = Object.FindObjectsOfType<CarrotController>().OrderBy(c => (c.transform.position - player.position).sqrMagnitude).First();
        carrot.transform.position = player.position;
        EngineHost.Advance(0.45f);

        var uiCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
        var timer = RectTransformUtility.WorldToScreenPoint(uiCamera, InProcess.Find<HudScreen>().timerText.transform.position);
        // The target is the HUD timer's screen point, seen through the UI camera and mapped back
        // into the world by the main camera at depth 30.
        var target = Camera.main.ScreenToWorldPoint(new Vector3(timer.x, timer.y, 30f));
        // Only x and y are compared, because the cast to Vector2 drops z.
        Assert.True(((Vector2)(carrot.transform.position - target)).magnitude < 0.01f);
        Assert.Equal(18f, Mathf.Ceil(TimeLeft));
        EngineHost.Advance(0.1f);
        // A further 0.1 seconds after arriving, the carrot is deactivated and put back under its
        // pool.
        Assert.False(carrot.gameObject.activeSelf);
        Assert.Equal("CarrotPool", carrot.transform.parent.name);
        // The carrot counts as one unit of food consumed.
        Assert.Equal(1, GameDataManager.Instance.PizzaConsumed);
    }

    [Fact]
    public void PandaBobsBlinksStaysUprightRipplesGrowAndTheCameraZoomsWithSpeed()
    {
        InProcess.Load();
        var player = GameObject.FindWithTag("Player");
        Assert.NotEqual(0f, player.transform.position.z);        // bobbing since the scene started
        EngineHost.Advance(2.5f);
        // After 2.5 seconds the bob has brought z back to exactly 0.
        Assert.Equal(0f, player.transform.position.z);
        var blink = player.GetComponentInChildren<AnimTriggerRandomTime>().GetComponent<Animator>();
        Assert.Contains("Blink", blink.Triggers);

        GameManager.Instance.StartLevel();
        var body = player.GetComponent<Rigidbody2D>();
        body.angularVelocity = 90f;
        // The body is spun at 90 degrees per second and launched upward at speed 20. A tenth of a
        // second later its speed is held between 5 and 6.
        body.velocity = new Vector2(0f, 20f);
        EngineHost.Advance(0.1f);
        Assert.InRange(body.velocity.magnitude, 5f, 6f);
        EngineHost.Advance(0.4f);
        Assert.NotEqual(180f, body.rotation, 0);
        // The character root stays unrotated even though the body turned.
        Assert.True(player.transform.Find("CharacterRoot").rotation == Quaternion.identity);
        Assert.True(Camera.main.orthographicSize > Scene.CameraSize + 0.02f);   // zoomed out with speed

        var ripple = Object.Instantiate(Resources.Load("Ripple") as GameObject).GetComponent<Ripple>();
        EngineHost.Advance(0.1f);
        float radius = Inspector.Get<float>(ripple, "_radius");
        EngineHost.Advance(0.5f);
        // The ripple radius grows by 1 unit in half a second.
        Assert.Equal(radius + 1f, Inspector.Get<float>(ripple, "_radius"), 2);
    }

    [Fact]
    public void NamedSoundsPlayThroughTheHelperOrWarnWithoutASoundManager()
    {
        InProcess.Load();
        var helper = new GameObject("Button").AddComponent<PlayAudioHelper>();
        // One frame lets the helper start and find the scene's SoundManager before it plays a
        // sound.
        EngineHost.Frame(1f / 60f);
        helper.PlaySound("PAUSE");
        Assert.Contains("sound: pause (SoundManager)", InProcess.Printed);
        // With the SoundManager destroyed, a helper created afterwards can only print the warning.
        Object.DestroyImmediate(Object.FindObjectOfType<SoundManager>().gameObject);
        var orphan = new GameObject("Button2").AddComponent<PlayAudioHelper>();
        EngineHost.Frame(1f / 60f);
        orphan.PlaySound("PAUSE");
        Assert.Contains(InProcess.Printed, l => l.StartsWith("warning: No Sound Manager detected"));
    }

    [Fact]
    public void WakeTrailGrowsFadesAndGoesAfterItsLifetime()
    {
        InProcess.Load();
        var go = new GameObject("Wake");
        var sprite = go.AddComponent<SpriteRenderer>();
        var wake = go.AddComponent<WakeTrail>();
        // The lifetime is 1 second, and the scale grows from the default 1 to 3.
        wake._lifetime = 1f;
        wake._finalScale = new Vector3(3f, 3f, 1f);
        EngineHost.Advance(0.5f);
        // At half the lifetime the scale is 2, the midpoint of 1 and 3. Alpha is 0.25.
        Assert.Equal(2f, go.transform.localScale.x, 1);
        Assert.Equal(0.25f, sprite.color.a, 2);
        EngineHost.Advance(0.6f);
        // A destroyed object compares equal to null under Unity's overloaded ==. That is how this
        // checks the trail removed itself after 1.1 seconds.
        Assert.True(go == null);
    }
}
