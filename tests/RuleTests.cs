/*
 * Checks one rule at a time beneath the jobs: the mode tables for limits and top levels, scoring
 * and ranks, shot refusals, which ball a merge keeps, the game-over bar, unlocks, saving, theme
 * broadcast, the messenger and explosion falloff. StartMode starts games by calling the main
 * manager directly, so locked modes and Level1 can be played. Pair builds a merge that Place lays
 * on the board, and most tests then wait half a second and read the outcome through Play's
 * helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the jobs rest on, each path once.
/// </summary>
public class RuleTests : Play
{
    /// <summary>
    /// Any other name, such as "level1", gives Level1.
    /// </summary>
    static ILevel Mode(string name)
    {
        switch (name)
        {
            case "easy": return new EasyLevel();
            case "hard": return new HardLevel();
            case "endless": return new EndlessLevel();
            case "hell": return new HellLevel();
            default: return new Level1();
        }
    }

    /// <summary>
    /// Starts a game as a mode button does, and closes the tip where it shows.
    /// </summary>
    void StartMode(string name)
    {
        // Calls startGame directly and skips the mode buttons, so endless and hell can be played
        // while their buttons are locked.
        Host.Click(() => scene.mainManager.startGame(Mode(name)));
        Do("wait 1");
        if (scene.gameCanvas.transform.Find("LevelTip") != null)
        {
            Do("tip", "wait 1");
        }
    }

    /// <summary>
    /// Two balls of a level, one flying into the other at rest.
    /// </summary>
    static (int, float, float, float, float)[] Pair(int ballLevel, float x = 0)
    {
        // The lower ball closes the 4-unit gap at 12 units a second, so the pair meets well inside
        // the 0.5-second waits.
        return new (int, float, float, float, float)[] { (ballLevel, x, 6, 0, 0), (ballLevel, x, 2, 0, 12) };
    }

    /// <summary>
    /// Each row gives a mode, the level of the merged pair and how much the new level raises the
    /// limit; for example, easy merging two level-3 balls goes from 8 to 10. Hell adds 2, 1 and 2
    /// at levels 7, 8 and 9, and Level1 adds nothing.
    /// </summary>
    [Theory]
    [InlineData("easy", 3, 2)]
    [InlineData("easy", 5, 3)]
    [InlineData("easy", 8, 4)]
    [InlineData("hard", 3, 1)]
    [InlineData("hard", 10, 2)]
    [InlineData("endless", 3, 1)]
    [InlineData("endless", 4, 2)]
    [InlineData("endless", 8, 3)]
    [InlineData("hell", 3, 1)]
    [InlineData("hell", 7, 2)]
    [InlineData("hell", 8, 1)]
    [InlineData("hell", 9, 2)]
    [InlineData("level1", 3, 0)]
    public void ANewLevelRaisesTheLimitByTheModesTable(string mode, int merged, int added)
    {
        StartMode(mode);
        Place(Pair(merged));
        // The limit is read after Place and before the merge, so only the merge's raise is
        // measured.
        var limit = level.maxBallCount;
        Do("wait 0.5");
        Assert.Equal(merged + 1, Assert.Single(Balls()).level);
        Assert.Equal(limit + added, level.maxBallCount);
    }

    /// <summary>
    /// The top levels are 7 for easy, 9 for hard and 11 for hell; endless and Level1 don't end at
    /// 11, and hard doesn't end at 7.
    /// </summary>
    [Theory]
    [InlineData("easy", 7, true)]
    [InlineData("hard", 9, true)]
    [InlineData("hell", 11, true)]
    [InlineData("endless", 11, false)]
    [InlineData("level1", 11, false)]
    [InlineData("hard", 7, false)]
    public void TwoBallsOfTheModesTopLevelCompleteTheGame(string mode, int merged, bool completes)
    {
        StartMode(mode);
        Place(Pair(merged));
        Do("wait 0.5");
        Assert.Equal(completes, Up("GameOver"));
    }

    [Fact]
    public void EndlessTopLevelMergeBlastsTheOtherBallsAway()
    {
        StartMode("endless");
        // A resting level-1 ball sits 3 units right of the merge at x = 0, and the top merge
        // pushes it away to the right.
        Place(Pair(11).Append((1, 3, 6, 0, 0)).ToArray());
        Do("wait 0.3");
        Assert.True(Balls().Single().GetComponent<Rigidbody2D>().velocity.x > 1);
    }

    [Fact]
    public void AChainScoresLevelTimesFivePlusItsPlaceAndRanksIt()
    {
        StartMode("easy");
        // Two pairs merge, level 1 at x = -5 and level 2 at x = 3, and the +18 fits 1 × 5 + 1 plus
        // 2 × 5 + 2.
        Place(Pair(1, -5).Concat(Pair(2, 3)).ToArray());
        Do("wait 0.5");
        Assert.Equal("Great", Text("Rank"));
        Assert.Equal("+18", Text("CurrentScoreText"));
        Place(Pair(1, -5).Concat(Pair(1, 3)).ToArray());
        Do("wait 0.5");
        Assert.Equal("Amazing!!!", Text("Rank"));
        // 35 = 18 + 17, so the two further level-1 merges add 17.
        Assert.Equal("Score:00035", Text("Score"));
    }

    [Fact]
    public void ShotsAreRefusedUnderTheTipWhilePausedWithTheBarLowAndOnAFullBoard()
    {
        Do("easy", "wait 1", "shoot");
        Assert.Empty(Balls());

        Do("tip", "wait 1");
        Place();
        // After one shot, a 300-pixel drag turns the aim about 43° so the second ball goes
        // elsewhere; the third shot is refused because the bar is still low.
        Do("shoot", "drag 300", "shoot", "shoot");
        Assert.Equal(2, Balls().Count);

        // Shots are refused while the game is paused.
        Do("wait 1", "pause", "wait 1", "shoot");
        Assert.Equal(2, Balls().Count);

        Do("pause", "wait 1");
        // A board at easy's limit of 8 refuses the shot.
        Place(Enumerable.Range(0, 8).Select(i => (1, -6f + 1.5f * i, 8f - i % 2 * 4, 0f, 0f)).ToArray());
        Do("shoot");
        Assert.Equal(8, Balls().Count);
    }

    [Fact]
    public void TheSlowerBallIsConsumedAndEqualSpeedsDoNotMerge()
    {
        StartMode("easy");
        // In Pair(2), balls[0] is the resting ball and balls[1] the one flying at 12, so the
        // faster ball survives as level 3.
        var balls = Place(Pair(2));
        Do("wait 0.5");
        Assert.False(balls[0].isShow);
        Assert.Equal(3, balls[1].level);

        // Two level-2 balls rest 0.5 apart; with equal speeds neither is consumed.
        balls = Place((2, 0, 6, 0, 0), (2, 0.5f, 6, 0, 0));
        Do("wait 0.5");
        Assert.Equal(new[] { 2, 2 }, Balls().Select(b => b.level));
    }

    [Fact]
    public void TheGameOverBarRunsBackWhenAMergeFreesRoom()
    {
        StartMode("easy");
        // Six level-2 balls at y = 10 and a level-1 pair at x = 4 fill the board to 8, so the bar
        // runs. The pair's lower ball starts at -0.5 instead of 2, so the merge comes after the
        // bar has grown.
        Place(Enumerable.Range(0, 6).Select(i => (2, -6f + 1.5f * i, 10f, 0f, 0f)).Append((1, 4, 6, 0, 0)).Append((1, 4, -0.5f, 0, 12)).ToArray());
        Do("wait 0.6");
        var bar = scene.gameOverProgress.transform;
        var scale = bar.localScale.x;
        Assert.True(scale > 0.1f);
        Do("wait 0.5");
        // Once the merge drops the count to 7 the bar shrinks, and it reaches 0 without a game
        // over.
        Assert.True(bar.localScale.x < scale);
        Do("wait 5");
        Assert.False(Up("GameOver"));
        Assert.Equal(0, bar.localScale.x);
    }

    [Fact]
    public void CompletingHardUnlocksEndlessAndHell()
    {
        StartMode("hard");
        // Hard's top level of 9 completes the game and unlocks both endless and hell.
        Place(Pair(9));
        Do("wait 0.5", "home", "wait 1");
        Assert.False(Up("Endless locked") || Up("Hell locked"));
    }

    [Fact]
    public void PauseAndTargetAreRefusedUnderAnotherPanel()
    {
        // Under the level tip both pause and target are refused; later, with the pause menu up,
        // target is refused as well.
        Do("easy", "wait 1", "pause", "target", "wait 1");
        Assert.False(Up("PauseMenu") || Up("Target"));

        Do("tip", "wait 1", "pause", "wait 1", "target", "wait 1");
        Assert.False(Up("Target"));
    }

    [Fact]
    public void AGameLostAfterHomeIsStillSavedAndTheHighestScoreIsKept()
    {
        StartMode("easy");
        // The level-1 pair at x = 5 scores 6 (1 × 5 + 1); the seven level-2 balls then fill the
        // board, and the game is lost within 5 s.
        Place(Pair(1, 5).Concat(Enumerable.Range(0, 7).Select(i => (2, -6f + 1.5f * i, 10f, 0f, 0f))).ToArray());
        Do("wait 5");
        Assert.Equal("6", Text("GameOverHighestScore"));
        Do("home", "wait 1", "easy", "wait 1");
        Place(Enumerable.Range(0, 8).Select(i => (2, -6f + 1.5f * i, 10f, 0f, 0f)).ToArray());
        // A second game with eight level-2 balls is saved on "background" and then lost; its score
        // is 0, but the highest score of 6 remains.
        Do("background");
        Assert.True(File.Exists(Path.Combine(dir, "save.bin")));
        var log = Log(() => Do("wait 4.5"));
        Assert.Equal("0", Text("GameOverScore"));
        Assert.Equal("6", Text("GameOverHighestScore"));
        Assert.Contains("EasyMobile: interstitial ad requested", log);
        Assert.Equal("Win", Sound());
    }

    [Fact]
    public void TheSaveFileKeepsEveryFieldAndAMissingOrBrokenOneLoadsAsNull()
    {
        // With no save.bin in the data folder, Load returns null.
        Assert.Null(SaveData.Load());
        var ball = new SBall { level = 3, angularVelocity = 2 };
        ball.SetPosition(new Vector3(1, 2, 3));
        ball.SetVelocity(new Vector2(4, 5));
        SaveData.Save(new SaveData { levelType = LevelType.Hell, balls = new List<SBall> { ball }, shootAngle = -10, maxBallCount = 9, totalScore = 42, touchAreaBeginAngle = -180 });
        var loaded = SaveData.Load();
        Assert.Equal((LevelType.Hell, -10f, 9, 42, -180f), (loaded.levelType, loaded.shootAngle, loaded.maxBallCount, loaded.totalScore, loaded.touchAreaBeginAngle));
        var back = Assert.Single(loaded.balls);
        Assert.Equal((3, 2f, new Vector3(1, 2, 3), new Vector2(4, 5)), (back.level, back.angularVelocity, back.GetPosition(), back.GetVelocity()));

        // Unparseable content also loads as null, and a second Delete of the already missing file
        // doesn't throw.
        File.WriteAllText(Path.Combine(dir, "save.bin"), "{not json");
        Assert.Null(SaveData.Load());
        SaveData.Delete();
        SaveData.Delete();
        Assert.False(File.Exists(Path.Combine(dir, "save.bin")));
    }

    [Fact]
    public void TheProgressBarClampsAndRefillsHalfASecond()
    {
        var bar = scene.progress.GetComponent<ProgressImage>();
        bar.progress = 1.5f;
        Assert.Equal(1, bar.progress);
        bar.progress = -1;
        Assert.Equal(0, bar.progress);
        Start("easy");
        bar.progress = 0;
        // From empty the bar refills at about half a second's worth per second, and when half full
        // it sits at x = -13.
        Do("wait 1");
        Assert.Equal(0.5f, bar.progress, 1);
        Assert.Equal(-13, bar.transform.localPosition.x, 0);
    }

    [Fact]
    public void TheSavedThemeIsBroadcastOnTheNextLaunch()
    {
        // Switches to light and stores it; the relaunch then broadcasts the stored theme, and the
        // log shows False.
        Do("theme");
        var log = Log(() => Launch());
        Assert.False(ThemeManager.instance.isDark);
        Assert.Contains("False", log);
        var bg = scene.camera.backgroundColor;
        Assert.Equal((223f, 224f, 232f), (MathF.Round(bg.r * 255), MathF.Round(bg.g * 255), MathF.Round(bg.b * 255)));
        Assert.Equal("FloorLight", scene.floor.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("BorderLight", scene.border.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("ThemeLight", scene.menuThemeButton.GetComponent<Image>().sprite.name);

        // Game sprites shown after the relaunch also follow the stored light theme.
        Start("easy");
        Do("pause", "wait 1");
        Assert.Equal("ShootLight", scene.shootButton.GetComponent<Image>().sprite.name);
        Assert.Equal("JoystickLight3", scene.joystick.GetComponent<Image>().sprite.name);
        Assert.Equal("ThemeLight", scene.pauseThemeButton.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void MessengerBroadcastsToEveryListenerOfTheNameUntilCleanup()
    {
        var heard = new List<string>();
        WQMessenger.AddListener<string>("a", s => heard.Add("1" + s));
        WQMessenger.AddListener<string>("a", s => heard.Add("2" + s));
        WQMessenger.AddListener<string>("b", s => heard.Add("3" + s));
        // The broadcast reaches both "a" listeners in the order they were added and not the "b"
        // one; after Cleanup a broadcast reaches none.
        WQMessenger.Broadcast("a", "x");
        WQMessenger.Cleanup();
        WQMessenger.Broadcast("a", "y");
        Assert.Equal(new[] { "1x", "2x" }, heard);
    }

    [Fact]
    public void ExplosionForceFallsOffLinearlyToNothingAtTheRadius()
    {
        var body = new GameObject("Body").AddComponent<Rigidbody2D>();
        body.transform.position = new Vector3(30, 40, 0);
        // The body sits 50 units from the centre and the radius is 100, so the velocity fits 700 ×
        // (1 − 50/100) × 0.02 along the direction (0.6, 0.8): 4.2 and 5.6.
        body.AddExplosionForce(700, Vector2.zero, 100);
        Assert.Equal(4.2f, body.velocity.x, 3);
        Assert.Equal(5.6f, body.velocity.y, 3);
        body.velocity = Vector2.zero;
        // With a radius of 50 the body sits on the edge, so the falloff is 0 and the velocity
        // stays zero.
        body.AddExplosionForce(700, Vector2.zero, 50);
        Assert.Equal(Vector2.zero, body.velocity);
    }
}
