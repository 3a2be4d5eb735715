/*
 * Drives the whole game through the scene that Play launches, checking each player-facing job end
 * to end. Commands go through Do to Player.Run, and time passes only through "wait" commands and
 * Host.Frame, so each assert after a wait pins a timing. Results are read back from the panel line
 * of the player's screen (Up), named texts (Text), shown balls (Balls), the playing clip (Sound),
 * the save file in dir and PlayerPrefs. Place lays balls straight onto the board so merges, full
 * boards and top-level merges happen on cue. A second Launch rebuilds the scene over the same data
 * folder to check what a relaunch keeps.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test a job of the game, played through the scene as a player would.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void LaunchPlaysMenuMusicShowsFingerOnceLocksModesAndHidesLaunchImage()
    {
        var audio = SoundManager.instance.GetComponent<AudioSource>();
        // On launch the menu clip is already playing, and it loops.
        Assert.Equal("Menu", Sound());
        Assert.True(audio.loop);
        Assert.True(scene.finger.activeSelf);
        Assert.True(Up("Endless locked") && Up("Hell locked"));
        // Run returns a refusal as text; a locked mode's button can't be pressed.
        Assert.Equal("not interactable", player.Run("endless"));
        Assert.True(Up("LaunchImage"));
        // The launch image outlives the first frame but is gone after a further 2.1 seconds of
        // play.
        player.Wait(2.1f);
        Assert.False(Up("LaunchImage"));

        // Relaunching over the same data folder, the finger no longer shows: it appears on the
        // first launch only.
        Launch();
        Assert.False(scene.finger.activeSelf);
    }

    [Fact]
    public void ScreenFitSetsReferenceResolutionOfCameraAndCanvases()
    {
        var camera = scene.camera.GetComponent<PixelPerfectCamera>();
        // Expected reference resolution for the default 750 × 1334 screen; the relaunch at 1080 ×
        // 1920 below expects 216 × 384.
        Assert.Equal((187, 333), (camera.refResolutionX, camera.refResolutionY));
        Assert.Equal(new Vector2(187, 333), scene.gameCanvas.GetComponent<CanvasScaler>().referenceResolution);

        Launch(1080, 1920);
        camera = scene.camera.GetComponent<PixelPerfectCamera>();
        Assert.Equal((216, 384), (camera.refResolutionX, camera.refResolutionY));
        Assert.Equal(new Vector2(216, 384), Host.All<CanvasScaler>()[0].referenceResolution);
    }

    [Fact]
    public void ModeGameShowsTipOnFirstGameThenLaysFourStartBalls()
    {
        // At 0.8 s into a mode start only the transition animation is up; the game menu appears by
        // 1.0 s.
        Do("easy", "wait 0.8");
        Assert.True(Up("Animation"));
        Assert.False(Up("GameMenu"));
        Do("wait 0.2");
        Assert.True(Up("GameMenu") && Up("LevelTip"));
        // No start balls are laid while the first-game tip is up, and the main menu's buttons are
        // gone, so "easy" is refused.
        Assert.Empty(Balls());
        Assert.Equal("not on screen", player.Run("easy"));

        Do("tip", "wait 1");
        var balls = Balls();
        Assert.Equal(4, balls.Count);
        // Start balls are level 1 or 2, and counting distinct rounded coordinates shows that no
        // two share an x or a y.
        Assert.All(balls, b => Assert.InRange(b.level, 1, 2));
        Assert.Equal(4, balls.Select(b => Math.Round(b.transform.position.x, 2)).Distinct().Count());
        Assert.Equal(4, balls.Select(b => Math.Round(b.transform.position.y, 2)).Distinct().Count());
        // The balls text reads shown count over the mode's limit: 4 of 8 in easy.
        Assert.Equal("Balls:04/08", Text("Balls"));

        // After going home and starting hard, the tip stays hidden because it shows on the first
        // game only, and hard's limit is 7.
        Do("pause", "wait 1", "home", "wait 1", "hard", "wait 1");
        Assert.False(Up("LevelTip"));
        Assert.Equal(4, Balls().Count);
        Assert.Equal("Balls:04/07", Text("Balls"));
    }

    [Fact]
    public void LevelModeStartsTheFirstLevelWithStarterRulesAndIgnoresLockedOnes()
    {
        Do("levels");
        Assert.True(Up("LevelMenu"));
        // On a fresh data folder only level 1 is open; pressing locked level 2 leaves the level
        // menu up.
        Assert.Contains("levels: Enabled, Disabled, Disabled, Disabled, Disabled", player.Screen());
        Do("level 2", "wait 1");
        Assert.True(Up("LevelMenu"));

        Do("level 1", "wait 1");
        Assert.True(Up("GameMenu") && Up("LevelTip"));
        Do("tip", "wait 1");
        Assert.Single(Balls());
        Assert.Equal(1, Balls()[0].level);
        // Level 1 starts with a single level-1 ball and a limit of 5.
        Assert.Equal("Balls:01/05", Text("Balls"));

        Do("pause", "wait 1", "home", "wait 1", "levels");
        var log = Log(() => Do("level 1"));
        Assert.Single(log, line => line == "0");
    }

    [Fact]
    public void DragTurnsTheAimSevenPixelsADegreeWithinSeventyFiveAndMovesTheJoystick()
    {
        Start("easy");
        // The aim turns one degree per seven pixels of drag, and a rightward drag gives a negative
        // angle: 35 px gives -5.0°.
        Do("drag 35");
        Assert.Contains("aim: -5.0°", player.Screen());
        // Dragging -700 px adds 100°, so -5 + 100 = 95, which is clamped to the 75° limit.
        Do("drag -700");
        Assert.Contains("aim: 75.0°", player.Screen());

        // The joystick is dragged from the touch area's screen point, and each touch phase gets
        // its own frame so that Began is seen before Moved.
        Vector2 at = scene.camera.WorldToScreenPoint(scene.touchArea.transform.position);
        Host.Touch(TouchPhase.Began, at, Vector2.zero);
        Host.Frame(Player.FrameLength);
        Host.Touch(TouchPhase.Moved, at + new Vector2(130, 0), new Vector2(130, 0));
        Host.Frame(Player.FrameLength);
        // After a 130-pixel move the default dark theme's joystick shows sprite 5.
        Assert.Equal("JoystickDark5", scene.joystick.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void ShootCostsBarAndLaunchesALevelOneBallAlongTheAim()
    {
        Start("easy");
        // Place with no balls just empties the board, clearing the start balls, so the shot ball
        // is the only one.
        Place();
        Do("drag 35", "shoot");
        var ball = Assert.Single(Balls());
        Assert.Equal(1, ball.level);
        var velocity = ball.GetComponent<Rigidbody2D>().velocity;
        // An aim of -5°, which is 5° right of straight up, gives a velocity 85° from the x axis,
        // compared to the nearest degree.
        Assert.Equal(85, Math.Atan2(velocity.y, velocity.x) * 180 / Math.PI, 0);
        Assert.InRange(scene.progress.GetComponent<ProgressImage>().progress, 0.6f, 0.62f);
        Assert.Equal("Balls:01/08", Text("Balls"));
        Do("wait 0.5");
        Assert.InRange(ball.transform.position.y, 3, 11);
    }

    [Fact]
    public void MergeScoresShowsNewLevelRaisesLimitAndPopsTheScore()
    {
        Start("easy");
        // A level-3 pair merges while a lone level-1 ball rests to the left; the shot then adds a
        // second level-1 ball.
        var balls = Place((3, 0, 6, 0, 0), (3, 0, 2, 0, 12), (1, -5, 0, 0, 0));
        Do("shoot", "wait 0.5");
        // The resting ball of the pair is hidden and the moving one becomes level 4, so the shown
        // levels, in creation order, are 4, 1, 1.
        Assert.Equal(new[] { 4, 1, 1 }, Balls().Select(b => b.level));
        // One level-3 merge scores 16, which fits the level × 5 + place rule that RuleTests
        // checks: 3 × 5 + 1.
        Assert.Equal("Score:00016", Text("Score"));
        Assert.Equal("+16", Text("CurrentScoreText"));
        Assert.Equal("Good", Text("Rank"));
        Assert.Single(Host.All<Transform>(), t => t.name == "NEW!(Clone)");
        // Three balls are shown, and the new level raises easy's limit from 8 to 10, as the "+2"
        // text shows.
        Assert.Equal("Balls:03/10", Text("Balls"));
        Assert.Equal("         +2", Text("AddMaxBallCount"));
        Assert.Equal("Collision", Sound());

        var popup = Host.All<Animator>().Single(a => a.name == "CurrentScore");
        // The score popup's animator is off 2.4 s after the merge and back on by 2.6 s; the popup
        // text resets to +0 half a second later.
        Do("wait 2.4");
        Assert.False(popup.enabled);
        Do("wait 0.2");
        Assert.True(popup.enabled);
        Do("wait 0.5");
        Assert.Equal("+0", Text("CurrentScoreText"));
    }

    [Fact]
    public void FullBoardRunsTheGameOverBarThenShowsTheGameOverPanel()
    {
        Start("easy");
        // Eight balls alternate levels 1 and 2 across x = -6 to 4.5 in steps of 1.5, on rows y = 8
        // and 4. For i = 3 that is a level-2 ball at (-1.5, 4), so neighbours never share a level.
        Place(Enumerable.Range(0, 8).Select(i => (i % 2 + 1, -6f + 1.5f * i, 8f - i % 2 * 4, 0f, 0f)).ToArray());
        Assert.Equal("Balls:08/08", Text("Balls"));
        // With the board at its limit the game-over bar runs: the panel is not up at 3.9 s but is
        // up by 4.2 s.
        Do("wait 3.9");
        Assert.False(Up("GameOver"));
        var log = Log(() => Do("wait 0.3"));
        Assert.True(Up("GameOver"));
        Assert.Equal("Game Over", Text("GameOverTitle"));
        // Nothing was shot or merged, so score, shots and highest score all read 0.
        Assert.Equal("0", Text("GameOverScore"));
        Assert.Equal("0", Text("GameOverShoots"));
        Assert.Equal("0", Text("GameOverHighestScore"));
        // The game-over panel plays the Win clip even for a lost game.
        Assert.Equal("Win", Sound());
        Assert.Contains(log, l => l.StartsWith("Analytics LevelFail: Easy"));
        Do("wait 1");
        // A second later the balls are destroyed, not merely hidden, and the finished game is
        // counted in PlayerPrefs.
        Assert.Empty(Host.All<Ball>());
        Assert.Equal(1, PlayerPrefs.GetInt("GameCount"));
    }

    [Fact]
    public void TopLevelMergeCompletesTheGameAndUnlocksEndless()
    {
        Start("easy");
        // Level 7 is easy's top level, so merging two level-7 balls completes the game.
        Place((7, 0, 6, 0, 0), (7, 0, 2, 0, 12));
        var log = Log(() => Do("wait 0.5"));
        Assert.Contains("Handheld.Vibrate", log);
        Assert.Empty(Balls());
        // Completing also vibrates, empties the board, stops shooting and asks for a store rating.
        Assert.False(level.canShoot);
        Assert.True(Up("GameOver"));
        Assert.Equal("Completed!", Text("GameOverTitle"));
        Assert.Equal("New mode unlocked!", Text("UnlockedNewMode"));
        Assert.Contains("EasyMobile: store rating requested", log);
        Do("home", "wait 1");
        Assert.True(Up("MainMenu"));
        // Completing easy unlocks endless only; hell stays locked.
        Assert.False(Up("Endless locked"));
        Assert.True(Up("Hell locked"));
    }

    [Fact]
    public void PauseStopsTimeOnceShownAndResumesWhenPressedAgain()
    {
        Start("easy");
        // The pause menu is up at 0.3 s while time still runs; the time scale drops to 0 by 0.6 s,
        // and a second press restores it.
        Do("pause", "wait 0.3");
        Assert.True(Up("PauseMenu"));
        Assert.Equal(1, Time.timeScale);
        Do("wait 0.3");
        Assert.Equal(0, Time.timeScale);
        Do("pause", "wait 0.6");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Up("PauseMenu"));
    }

    [Fact]
    public void TargetPanelOpensAndHidesWhenOpen()
    {
        Start("easy");
        // The same button opens and closes the target panel, taking 0.6 s each way.
        Do("target", "wait 0.6");
        Assert.True(Up("Target"));
        Do("target", "wait 0.6");
        Assert.False(Up("Target"));
    }

    [Fact]
    public void RestartPlaysTheSameModeAfreshAndDeletesTheSave()
    {
        Start("hard");
        // Hard mode gets a level-1 pair that merges, so the restart has a score to clear;
        // "background" writes the save.
        Place((1, 0, 6, 0, 0), (1, 0, 2, 0, 12));
        Do("wait 0.5", "background", "pause", "wait 1");
        Assert.True(File.Exists(Path.Combine(dir, "save.bin")));
        // Restart deletes the save, zeroes the score and lays four new start balls under hard's
        // limit of 7.
        Do("restart", "wait 1");
        Assert.False(File.Exists(Path.Combine(dir, "save.bin")));
        Assert.Equal("Score:00000", Text("Score"));
        Assert.Equal(4, Balls().Count);
        Assert.Equal(LevelType.Hard, level.type);
        Assert.Equal("Balls:04/07", Text("Balls"));
    }

    [Fact]
    public void HomeGoesBackToTheMenuAndDeletesTheSave()
    {
        Start("easy");
        // "background" first writes a save, so that its deletion by home can be checked.
        Do("background", "pause", "wait 1", "home");
        // Home shows the main menu at once with the transition still up; a second later the game
        // manager is inactive and every ball is destroyed.
        Assert.True(Up("Animation") && Up("MainMenu"));
        Assert.False(File.Exists(Path.Combine(dir, "save.bin")));
        Do("wait 1");
        Assert.False(Up("Animation") || Up("GameMenu"));
        Assert.False(scene.gManager.gameObject.activeSelf);
        Assert.Empty(Host.All<Ball>());
    }

    [Fact]
    public void OsPauseSavesAndTheNextLaunchResumesThatGame()
    {
        Start("easy");
        Place((2, 1, 5, 0, 0), (1, -3, 2, 0, 0));
        // "drag 70" turns the aim to -10°, and "background" saves the board and the aim.
        Do("drag 70", "background");
        // Launch rebuilds the scene over the same folder, and the save takes it straight to the
        // game menu with balls, positions, aim and limit as they were.
        Launch();
        Assert.True(Up("GameMenu"));
        Assert.False(Up("MainMenu"));
        Assert.Equal(new[] { 2, 1 }, Balls().Select(b => b.level));
        Assert.Equal(new Vector3(-3, 2, 0), Balls()[1].transform.position);
        Assert.Contains("aim: -10.0°", player.Screen());
        Assert.Equal("Balls:02/08", Text("Balls"));
    }

    [Fact]
    public void ExplicitPauseSavesAndClearsTheBoardThenRebuildsIt()
    {
        Start("easy");
        Place((2, 1, 5, 0, 0), (1, -3, 2, 0, 0));
        // "ptrue" saves and destroys every ball; "pfalse" lays them again from the save.
        Do("ptrue");
        Assert.Empty(Host.All<Ball>());
        Assert.True(File.Exists(Path.Combine(dir, "save.bin")));
        Do("pfalse");
        Assert.Equal(new[] { 2, 1 }, Balls().Select(b => b.level));
    }

    [Fact]
    public void ThemeSwitchIsSavedAndFollowedByCameraFloorBorderShadowsAndButtons()
    {
        Start("easy");
        // Starting from the dark theme, one press switches to light and stores ThemeDark as 0.
        Do("pause", "wait 1", "home", "wait 1", "theme");
        Assert.Equal(0, PlayerPrefs.GetInt("ThemeDark"));
        // The light background is (223, 224, 232) in 0-255 components.
        Assert.Equal(new Color(223f / 255f, 224f / 255f, 232f / 255f), scene.camera.backgroundColor);
        Assert.Equal("FloorLight", scene.floor.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("BorderLight", scene.border.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("ThemeLight", scene.menuThemeButton.GetComponent<Image>().sprite.name);
        // A game started in the light theme uses the light shoot and shadow sprites.
        Do("easy", "wait 1");
        Assert.Equal("ShootLight", scene.shootButton.GetComponent<Image>().sprite.name);
        Assert.All(Balls(), b => Assert.Equal("BallShadowLight", b.transform.Find("Sub/BallShadow").GetComponent<SpriteRenderer>().sprite.name));
        Do("pause", "wait 1");
        Assert.Equal("ThemeLight", scene.pauseThemeButton.GetComponent<Image>().sprite.name);
        // Pressing theme again in the pause menu goes back to dark, and the joystick and the
        // shadows of balls already on the board follow at once.
        Do("theme");
        Assert.Equal("JoystickDark3", scene.joystick.GetComponent<Image>().sprite.name);
        Assert.All(Balls(), b => Assert.Equal("BallShadowDark", b.transform.Find("Sub/BallShadow").GetComponent<SpriteRenderer>().sprite.name));
    }

    [Fact]
    public void MessengerListenersAreClearedOnSceneLoad()
    {
        // A scene-load message clears the messenger's listeners: the theme manager still flips to
        // light, but the floor, no longer listening, stays dark.
        Host.Send("OnLevelWasLoaded", 1);
        Do("theme");
        Assert.Equal("FloorDark", scene.floor.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(ThemeManager.instance.isDark);
    }

    [Fact]
    public void LineLogsThePointerScreenAndWorldX()
    {
        Start("easy");
        // x = 375 is the middle of the default 750-pixel-wide screen; one frame of a stationary
        // touch logs its screen x and its world x.
        Host.Touch(TouchPhase.Stationary, new Vector2(375, 100), Vector2.zero);
        var log = Log(() => Host.Frame(Player.FrameLength));
        Assert.Contains("375", log);
        Assert.Contains("-0.6", log);
    }
}
