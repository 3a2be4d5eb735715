using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the scene as a player would: each typed command becomes the touches or the button click
/// that a player makes, and the screen is read back as text.
/// </summary>
public class Player
{
    public const float FrameLength = 1f / 60;
    public readonly Scene scene;

    public Player(Scene scene)
    {
        this.scene = scene;
    }

    public void Wait(float seconds)
    {
        for (var i = 0; i < Math.Round(seconds / FrameLength); i++)
        {
            Host.Frame(FrameLength);
        }
    }

    /// <summary>
    /// A tap on a button: nothing happens where the button is not on screen or not interactable.
    /// </summary>
    string Tap(GameObject button, Action handler)
    {
        if (button == null || !button.activeInHierarchy || button.transform.localScale.x <= 0)
        {
            return "not on screen";
        }
        if (!button.GetComponent<Button>().interactable)
        {
            return "not interactable";
        }
        Host.Click(handler);
        return null;
    }

    static GameObject OnScreen(params GameObject[] candidates)
    {
        return candidates.FirstOrDefault(c => c != null && c.activeInHierarchy);
    }

    GameObject Child(GameObject parent, string name)
    {
        var t = parent.transform.Find(name);
        return t == null ? null : t.gameObject;
    }

    /// <summary>
    /// A touch that begins in the touch area, moves dx pixels a few at a time as a finger does, and
    /// ends.
    /// </summary>
    void Drag(float dx)
    {
        Vector2 at = scene.camera.WorldToScreenPoint(scene.touchArea.transform.position);
        Host.Touch(TouchPhase.Began, at, Vector2.zero);
        Host.Frame(FrameLength);
        var steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(dx) / 35));
        for (var i = 0; i < steps; i++)
        {
            var step = new Vector2(dx / steps, 0);
            at += step;
            Host.Touch(TouchPhase.Moved, at, step);
            Host.Frame(FrameLength);
        }
        Host.Touch(TouchPhase.Ended, at, Vector2.zero);
        Host.Frame(FrameLength);
        Host.NoTouch();
    }

    /// <summary>
    /// Runs one command; returns what stopped it, or null.
    /// </summary>
    public string Run(string command)
    {
        var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        var s = scene;
        string result;
        float number = 0;
        if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return "not a number: " + words[1];
        }
        switch (words[0])
        {
            case "easy": result = Tap(s.easyButton, s.mainManager.OnStartEasyGame); break;
            case "hard": result = Tap(s.hardButton, s.mainManager.OnStartHardGame); break;
            case "endless": result = Tap(s.endlessButton, s.mainManager.OnStartEndlessGame); break;
            case "hell": result = Tap(s.hellButton, s.mainManager.OnStartHellGame); break;
            case "levels": result = Tap(s.levelsButton, s.mainManager.OnStartLevelMode); break;
            case "level":
                var levels = Child(s.levelMenu, "Levels");
                var index = (int)number - 1;
                if (index < 0 || index >= levels.transform.childCount)
                {
                    return "no level " + words[1];
                }
                var levelBall = levels.transform.GetChild(index).gameObject;
                result = Tap(levelBall, levelBall.GetComponent<LevelBall>().OnClick);
                break;
            case "tip":
                var tip = Child(s.gameCanvas, "LevelTip");
                result = tip == null ? "not on screen" : Tap(Child(tip, "Close"), tip.GetComponent<TipPanel>().OnDestroyClick);
                break;
            case "drag": Drag(number); return null;
            case "shoot": result = Tap(s.shootButton, s.controlManager.OnShootClick); break;
            case "wait": Wait(number); return null;
            case "pause": result = Tap(s.pauseButton, s.gManager.OnPauseClick); break;
            case "target": result = Tap(s.targetButton, s.gManager.OnTargetClick); break;
            case "restart": result = Tap(OnScreen(Child(s.gameOver, "Restart"), Child(s.pauseMenu, "Restart")), s.mainManager.OnRestartClick); break;
            case "home": result = Tap(OnScreen(Child(s.gameOver, "Home"), Child(s.pauseMenu, "Home")), s.mainManager.OnBackHomeClick); break;
            case "theme": result = Tap(OnScreen(s.menuThemeButton, s.pauseThemeButton), ThemeManager.instance.OnThemeSwitch); break;
            case "background": Host.Send("OnApplicationPause", true); result = null; break;
            case "foreground": Host.Send("OnApplicationPause", false); result = null; break;
            case "ptrue":
            case "pfalse":
                if (!s.gManager.gameObject.activeInHierarchy)
                {
                    return "no game";
                }
                Host.Click(words[0] == "ptrue" ? s.gManager.OnPTrue : s.gManager.OnPFalse);
                result = null;
                break;
            default: return "unknown command: " + words[0];
        }
        Host.Frame(FrameLength);
        return result;
    }

    static string Name(GameObject go)
    {
        var parent = go.transform.parent;
        return go.name == "Text" && parent != null ? parent.name + "/Text" : go.name;
    }

    /// <summary>
    /// What the screen shows: panels, texts, balls, the aim, the bars, the theme and the sound.
    /// </summary>
    public string Screen()
    {
        var s = scene;
        var text = new StringBuilder();
        var panels = new[] { s.title, s.mainMenu, s.levelMenu, s.finger, s.animation, s.gameMenu, s.pauseMenu, s.gameOver }
            .Where(p => p.activeInHierarchy).Select(p => p.name).ToList();
        foreach (var name in new[] { "LevelTip", "Target" })
        {
            if (s.gameCanvas.transform.Find(name) != null)
            {
                panels.Add(name);
            }
        }
        if (s.launchImage.activeInHierarchy && s.launchImage.GetComponent<Image>().color.a >= 0.5f)
        {
            panels.Add("LaunchImage");
        }
        foreach (var button in new[] { s.endlessButton, s.hellButton })
        {
            if (button.activeInHierarchy && button.transform.Find("Lock").gameObject.activeSelf)
            {
                panels.Add(button.name + " locked");
            }
        }
        text.AppendLine("panels: " + string.Join(", ", panels));
        foreach (var t in Host.All<Text>())
        {
            if (t.enabled && !string.IsNullOrEmpty(t.text))
            {
                text.AppendLine($"  {Name(t.gameObject)}: {t.text}" + (t.color.r > 0.9f && t.color.g < 0.1f ? " (red)" : ""));
            }
        }
        if (s.levelMenu.activeInHierarchy)
        {
            text.AppendLine("levels: " + string.Join(", ", Host.All<LevelBall>().Select(b => b.GetComponent<Image>().sprite.name.Replace("Level", ""))));
        }
        var balls = Host.All<Ball>().Where(b => b.isShow).Select(b => $"L{b.level} ({b.transform.position.x:F1}, {b.transform.position.y:F1})");
        text.AppendLine("balls: " + string.Join(" ", balls));
        foreach (var go in Host.All<Transform>().Where(t => t.name == "NEW!(Clone)"))
        {
            text.AppendLine($"NEW! at ({go.position.x:F1}, {go.position.y:F1})");
        }
        if (s.gameMenu.activeInHierarchy)
        {
            var aim = s.line.transform.rotation.eulerAngles.z;
            text.AppendLine($"aim: {(aim > 180 ? aim - 360 : aim):F1}°  bar: {s.progress.GetComponent<ProgressImage>().progress:F2}  game over bar: {s.gameOverProgress.transform.localScale.x:F2}"
                + $"  joystick: {s.joystick.GetComponent<Image>().sprite?.name}");
        }
        var bg = s.camera.backgroundColor;
        text.AppendLine($"theme: {(ThemeManager.instance.isDark ? "dark" : "light")} camera ({bg.r * 255:F0}, {bg.g * 255:F0}, {bg.b * 255:F0})"
            + $" floor {s.floor.GetComponent<SpriteRenderer>().sprite?.name} border {s.border.GetComponent<SpriteRenderer>().sprite?.name}"
            + $" shoot {s.shootButton.GetComponent<Image>().sprite?.name} theme button {(OnScreen(s.pauseThemeButton) ?? s.menuThemeButton).GetComponent<Image>().sprite?.name}");
        var audio = SoundManager.instance.GetComponent<AudioSource>();
        text.AppendLine("sound: " + (audio.isPlaying ? audio.clip.name + (audio.loop ? " (looping)" : "") : "none"));
        return text.ToString();
    }
}
