using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a fresh scene, built by example/, with its own data folder.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "balls-" + Guid.NewGuid());
    protected Scene scene;
    protected Player player;

    protected Play()
    {
        Directory.CreateDirectory(dir);
        Launch();
    }

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    protected void Launch(int width = 750, int height = 1334)
    {
        // Seeds UnityEngine.Random on every launch, so random start boards come out the same on
        // every run.
        UnityEngine.Random.InitState(7);
        scene = Scene.Load(dir, width, height);
        player = new Player(scene);
        // Plays one frame before handing over, so tests see the scene after its first frame.
        player.Wait(Player.FrameLength);
    }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            player.Run(command);
        }
    }

    /// <summary>
    /// Starts a mode's game and closes the level tip where it shows.
    /// </summary>
    protected void Start(string mode)
    {
        Do(mode, "wait 1");
        if (scene.gameCanvas.transform.Find("LevelTip") != null)
        {
            Do("tip", "wait 1");
        }
    }

    protected ILevel level => scene.gManager.level;

    protected static string Text(string name)
    {
        return Host.All<Text>().FirstOrDefault(t => t.name == name)?.text;
    }

    protected static List<Ball> Balls()
    {
        // Hidden balls, such as the one consumed by a merge, are left out.
        return Host.All<Ball>().Where(b => b.isShow).ToList();
    }

    protected static string Sound()
    {
        var audio = SoundManager.instance.GetComponent<AudioSource>();
        return audio.isPlaying ? audio.clip.name : null;
    }

    protected bool Up(string panel)
    {
        // Only the first line of player.Screen() is searched, and by substring, so a name also
        // matches any longer name that contains it.
        return player.Screen().Split('\n')[0].Contains(panel);
    }

    /// <summary>
    /// Empties the board, then lays balls as a save would: level, position and velocity.
    /// </summary>
    protected List<Ball> Place(params (int level, float x, float y, float vx, float vy)[] balls)
    {
        level.clear();
        var before = Host.All<Ball>();
        level.initBalls(balls.Select(b => new SBall { level = b.level, position = new[] { b.x, b.y, 0f }, velocity = new[] { b.vx, b.vy } }).ToList());
        // Except drops the balls that existed before and keeps creation order, so the result lines
        // up with the argument list.
        return Host.All<Ball>().Except(before).ToList();
    }

    protected static string[] Log(Action action)
    {
        var was = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so a throwing action doesn't leave standard error captured for
            // later tests.
            Console.SetError(was);
        }
        return log.ToString().Split('\n');
    }
}
