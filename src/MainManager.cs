/*
 * Drives the game's front end: it sizes the pixel camera and both canvases to the screen, shows or
 * hides the title, menus, intro animation and game objects, and hands a chosen level to the
 * GManager on the game manager object. New games go through startGame, which plays a 0.9 second
 * animation and then calls GManager.startGame from hideMainCanvas. A resumed save goes through
 * startGameWithSaveData, which skips the animation. Going home plays the animation in reverse
 * through the showMainCanvas coroutine over the same 0.9 seconds. Unlock flags and the first-run
 * finger hint are kept in PlayerPrefs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.U2D;
using System;

public class MainManager : MonoBehaviour
{



    [SerializeField]
    private GameObject gameMangerObject;
    [SerializeField]
    private GameObject animationObject;
    [SerializeField]
    private GameObject mainCanvasObject;
    [SerializeField]
    private GameObject gameCanvasObject;
    [SerializeField]
    private GameObject gameMenuObject;
    [SerializeField]
    private GameObject mainMenuObject;
    [SerializeField]
    private GameObject titleObject;
    [SerializeField]
    private GameObject levelMenuObject;

    [SerializeField]
    private GameObject endlessButtonObject;

    [SerializeField]
    private GameObject hellButtonObject;

    [SerializeField]
    private GameObject gameOverMenuObject;

    [SerializeField]
    private GameObject fingerObject;


    /// <summary>
    /// Filled by OnStartLevelMode with one entry per child of the level menu's Levels object, in
    /// child order.
    /// </summary>
    private GameObject[] levelObjects;


    void Awake()
    {

        WQStatusBarManager.Show(true);

        // The listener only prints the new theme value, and it is never removed.
        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, (isDark) =>
        {
            print(isDark);

        });




        // The finger hint shows on the first launch only: GetInt returns 0 for a missing key, and
        // the flag is stored before the hint is shown, so later launches skip it.
        var showedFinger = PlayerPrefs.GetInt("ShowedFinger") == 1;
        if (!showedFinger)
        {
            PlayerPrefs.SetInt("ShowedFinger", 1);
            fingerObject.SetActive(true);
        }



        // Loops clip index 2 from SoundManager's list; both start paths stop it.
        SoundManager.instance.Play(2, true);

        checkButtonStatus();

        // A null result means there is no save file or it could not be read, and the menu stays
        // up. Any save that loads resumes at once, without waiting for a menu choice.
        var saveData = SaveData.Load();

        if(saveData != null) {
            AnalyticsEvent.Custom("Restart APP Continue");

            ILevel level = null;
            // Maps the stored level type to a fresh level object. An unrecognised type leaves
            // level null, so nothing is resumed.
            switch (saveData.levelType)
            {
                case LevelType.Easy:

                    level = new EasyLevel();
                    break;
                case LevelType.Hard:
                    level = new HardLevel();
                    break;
                case LevelType.Endless:
                    level = new EndlessLevel();
                    break;
                case LevelType.Hell:
                    level = new HellLevel();
                    break;
                default:
                    break;
            }


            if(level != null)
            {
                // The save is attached to the level before the level reaches GManager.
                level.saveData = saveData;
                startGameWithSaveData(level);
            }
           

        }
    }

    private void Start()
    {

       

        // Sets the pixel-perfect reference resolution so the world is drawn at a whole-number
        // zoom. The zoom is the largest integer factor of a 187 x 406 reference that fits both
        // screen dimensions.
        PixelPerfectCamera cameraPixel = Camera.main.GetComponent<PixelPerfectCamera>();

        // This is integer division: on 750 x 1334, 1334 / 406 = 3 and 750 / 187 = 4, so zoom is 3
        // before the overrides below. Math.Max keeps it at least 1, so very small screens do not
        // divide by zero in the division below.
        float zoom =
            Math.Max(
  1,
      Math.Min(Screen.height / 406, Screen.width / 187)
);
        // A few exact resolutions replace the computed zoom with a fixed one; for example, 750 x
        // 1334 gets 4 instead of 3.
        if (((Screen.width == 640) && (Screen.height == 960)) || ((Screen.width == 640) && (Screen.height == 1136)))
        {
            zoom = 3;
        }
        else if ((Screen.width == 750) && (Screen.height == 1334))
        {
            zoom = 4;
        }
        else if ((Screen.width == 1080) && (Screen.height == 1920))
        {
            zoom = 5;
        }
        else if ((Screen.width == 1125) && (Screen.height == 2436))
        {
            zoom = 6;
        }


        // x is a float, so on 750 x 1334 with zoom 4 it is 187.5. That gives refResolutionX 187
        // and refResolutionY (int)(187.5 / 750 * 1334) = 333.
        var x = Screen.width / zoom;

        cameraPixel.refResolutionX = (int)x;
        cameraPixel.refResolutionY = (int)(x / Screen.width * Screen.height);
 
        Debug.Log("zoom:" + zoom + ", x:" + cameraPixel.refResolutionX + ", y:" + cameraPixel.refResolutionY);


        // Both canvases take the camera's reference resolution, so the UI and the world scale
        // together.
        var mainCanvasScaler = mainCanvasObject.GetComponent<CanvasScaler>();
         mainCanvasScaler.referenceResolution = new Vector2(
            cameraPixel.refResolutionX,
            cameraPixel.refResolutionY
            );

        var gameCanvasScaler = gameCanvasObject.GetComponent<CanvasScaler>();
        gameCanvasScaler.referenceResolution = mainCanvasScaler.referenceResolution;
    }


    /// <summary>
    /// Menu button handlers: each one logs a level-start analytics event and starts a new level of
    /// its type through startGame.
    /// </summary>
    public void OnStartEasyGame()
    {

        AnalyticsEvent.LevelStart("Easy");

        EasyLevel level = new EasyLevel();
        startGame(level);
    }
    public void OnStartHardGame()
    {

        AnalyticsEvent.LevelStart("Hard");

        HardLevel level = new HardLevel();
        startGame(level);

    }
    public void OnStartHellGame()
    {

        AnalyticsEvent.LevelStart("Hell");

        HellLevel level = new HellLevel();
        startGame(level);

    }
    public void OnStartEndlessGame()
    {

        AnalyticsEvent.LevelStart("Endless");

        EndlessLevel level = new EndlessLevel();
        startGame(level);

    }



    /// <summary>
    /// Resume path: unlike startGame, it shows the game menu and starts GManager at once, with no
    /// intro animation or delayed call.
    /// </summary>
    public void startGameWithSaveData(ILevel level)
    {
        fingerObject.SetActive(false);
        SoundManager.instance.Stop();

        var gmanager = gameMangerObject.GetComponent<GManager>();
        // The level must be set before GManager.startGame runs below.
        gmanager.level = level;
       

        mainMenuObject.SetActive(false);
        levelMenuObject.SetActive(false);
        titleObject.SetActive(false);

        gameMangerObject.SetActive(true);
        gameMenuObject.SetActive(true);

        gmanager.startGame();
    }


    /// <summary>
    /// Hands the level to GManager, hides the menus and plays the intro animation. The game itself
    /// starts in hideMainCanvas 0.9 seconds later.
    /// </summary>
    public void startGame(ILevel level)
    {
        fingerObject.SetActive(false);
        SoundManager.instance.Stop();
        var gmanager = gameMangerObject.GetComponent<GManager>();
        gmanager.level = level;

        // Invoked by name, so renaming hideMainCanvas would stop the game from starting. The 0.9
        // second delay matches the wait in showMainCanvas.
        Invoke("hideMainCanvas", 0.9f);

        mainMenuObject.SetActive(false);
        levelMenuObject.SetActive(false);
        titleObject.SetActive(false);
        animationObject.SetActive(true);
        // The game manager is activated here but not started; that is left to hideMainCanvas.
        gameMangerObject.SetActive(true);
    }

 

    /// <summary>
    /// Rebuilds the level menu each time it opens, with one level per child of Levels and its index
    /// set to the child position. The first child gets a Level1 marked Enabled, and every other
    /// child gets an EndlessLevel marked Disabled.
    /// </summary>
    public void OnStartLevelMode()
    {
        var levels = levelMenuObject.transform.Find("Levels").gameObject;
        var count = levels.transform.childCount;
        levelObjects = new GameObject[count];

        for (int i = 0; i < count; i++)
        {
            var obj = levels.transform.GetChild(i).gameObject;

            levelObjects[i] = obj;

            ILevel level;
            if (i == 0)
            {
                level = new Level1();
                level.index = i;
                level.state = LevelState.Enabled;
            } else
            {
                level = new EndlessLevel();
                level.index = i;
                level.state = LevelState.Disabled;
            }

            var levelBall = obj.GetComponent<LevelBall>();
            levelBall.level = level;
            // The menu is rebuilt on each visit, so the handler added on an earlier one goes first.
            levelBall.levelBallClickHandler -= levelBallClickHandler;
            levelBall.levelBallClickHandler += levelBallClickHandler;
        }

        titleObject.SetActive(false);
        mainMenuObject.SetActive(false);
        levelMenuObject.SetActive(true);
    }



    /// <summary>
    /// Runs from the Invoke in startGame once the intro animation has played: it swaps the
    /// animation for the game menu and starts the game.
    /// </summary>
    private void hideMainCanvas()
    {
        
        animationObject.SetActive(false);
        gameMenuObject.SetActive(true);

        var main = gameMangerObject.GetComponent<GManager>();
        main.startGame();
    }


    /// <summary>
    /// Plays the same animation backwards for 0.9 seconds while the menus come back. It then resets
    /// the speed to 1 so the next forward play runs normally.
    /// </summary>
    IEnumerator showMainCanvas()
    {
       
        animationObject.SetActive(true);
        setAnimationSpeed(-1);

        gameMenuObject.SetActive(false);
        mainMenuObject.SetActive(true);
        titleObject.SetActive(true);
        gameMangerObject.SetActive(false);
   

        // WaitForSeconds counts scaled time, which is why OnBackHomeClick sets timeScale to 1
        // before starting this coroutine.
        yield return new WaitForSeconds(0.9f);
        setAnimationSpeed(1);
        animationObject.SetActive(false);

    }


    /// <summary>
    /// Each of the Balls, Score and CurrentScore children has an Animator that reads a Speed float,
    /// and -1 plays it in reverse. If any of these children is missing, Find returns null and the
    /// next call throws.
    /// </summary>
    private void setAnimationSpeed(float speed)
    {
        var bg = animationObject.transform.Find("Balls");
        bg.GetComponent<Animator>().SetFloat("Speed", speed);

        var score = animationObject.transform.Find("Score");
        score.GetComponent<Animator>().SetFloat("Speed", speed);


        var currentScore = animationObject.transform.Find("CurrentScore");
        currentScore.GetComponent<Animator>().SetFloat("Speed", speed);
    }
    /// <summary>
    /// Subscribed in OnStartLevelMode; it starts the level attached to the clicked ball, with the
    /// intro animation.
    /// </summary>
    private void levelBallClickHandler(LevelBall levelBall)
    {
        Debug.Log(levelBall.level.index);
        startGame(levelBall.level);
    }


    /// <summary>
    /// Activating the panel makes its TipPanel run the grow-in tween from OnEnable.
    /// </summary>
    public void showGameOverMenu()
    {
        gameOverMenuObject.SetActive(true);
    }

    /// <summary>
    /// Restores normal time and lets GManager tear down the game. It then rereads the unlock flags
    /// so any unlock stored meanwhile shows, animates back to the menu and hides the game-over
    /// panel.
    /// </summary>
    public void OnBackHomeClick()
    {
        Time.timeScale = 1;
        var main = gameMangerObject.GetComponent<GManager>();
        main.BackHome();


        checkButtonStatus();


        // Started by name, so renaming showMainCanvas would break this call.
        StartCoroutine("showMainCanvas");

        var tipPanel = gameOverMenuObject.GetComponent<TipPanel>();
        tipPanel.hide();
    }

 
    /// <summary>
    /// timeScale goes back to 1 before the restart, so the game and the panel's hide tween run at
    /// normal speed.
    /// </summary>
    public void OnRestartClick()
    {
        Time.timeScale = 1;
        var main = gameMangerObject.GetComponent<GManager>();

        main.Restart();

        var tipPanel = gameOverMenuObject.GetComponent<TipPanel>();
        tipPanel.hide();

    }

    /// <summary>
    /// Reads the unlock flags; a missing key reads as 0, so both modes start locked. An unlocked
    /// button shows its Text child, while a locked one shows its Lock child and ignores clicks.
    /// </summary>
    private void checkButtonStatus() {
       
        var endlessEnabled = PlayerPrefs.GetInt("EndlessUnlocked") == 1;

        endlessButtonObject.transform.Find("Text").gameObject.SetActive(endlessEnabled);
        endlessButtonObject.transform.Find("Lock").gameObject.SetActive(!endlessEnabled);

        endlessButtonObject.GetComponent<Button>().interactable = endlessEnabled;


        var hellEnabled = PlayerPrefs.GetInt("HellUnlocked") == 1;

        hellButtonObject.transform.Find("Text").gameObject.SetActive(hellEnabled);
        hellButtonObject.transform.Find("Lock").gameObject.SetActive(!hellEnabled);

        hellButtonObject.GetComponent<Button>().interactable = hellEnabled;

    }

}
