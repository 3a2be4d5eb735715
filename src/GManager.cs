/*
 * Runs one round of a ball-shooting game. It aims a launcher line by dragging, spends charge from
 * a progress bar to fire, and turns the level's events into score, labels, shakes and a game-over
 * screen. The board can be saved on pause and restored from that save. OnEnable needs `level` to
 * be assigned first; it hooks the level's events and then either rebuilds balls from
 * `level.saveData` or starts fresh. `isEnd` marks a finished round; it stops saving and keeps the
 * end-of-round bookkeeping to one run until BackHome or Restart clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EasyMobile;
using UnityEngine.Analytics;

public class GManager : MonoBehaviour {

    // Inspector

    [SerializeField]
    GameObject lineGameObject;
    [SerializeField]
    GameObject floorGameObject;
    [SerializeField]
    GameObject touchAreaGameObject;
    [SerializeField]
    GameObject startIgnoreWallObject;
    [SerializeField]
    GameObject progressObject;
    [SerializeField]
    GameObject ballsTextObject;
    [SerializeField]
    GameObject gameOverProgressObject;
    [SerializeField]
    GameObject gameCanvasObject;
    [SerializeField]
    GameObject totalScoreTextObject;
    [SerializeField]
    GameObject currentScoreObject;
    [SerializeField]
    GameObject currentScoreTextObject;
    [SerializeField]
    GameObject currentScoreLevelTextObject;
    [SerializeField]
    GameObject gameoverTitleTextObject;
    [SerializeField]
    GameObject gameoverScoreTextObject;
    [SerializeField]
    GameObject gameoverShootsTextObject;
    [SerializeField]
    GameObject gameoverHighestScoreTextObject;
    [SerializeField]
    GameObject shakeGameScreenBorderObject;
    [SerializeField]
    GameObject AddMaxBallCountObject;
    [SerializeField]
    GameObject unlockedNewModeObject;
    [SerializeField]
    GameObject pauseButtonObject;
    [SerializeField]
    GameObject faqButtonObject;
    [SerializeField]
    GameObject pauseMenuObject;

    /// <summary>
    /// -180 means no drag is active. A touch that begins on the touch area stores the current angle
    /// here, and a Moved touch only steers while this differs from -180.
    /// </summary>
    float touchAreaBeginAngle = -180;
    /// <summary>
    /// Z rotation of the launcher line in degrees. Dragging keeps it within -75..75.
    /// </summary>
    float shootAngle;
    /// <summary>
    /// Set by the first gameOverMenuShow call of a round. While set, pausing saves nothing and the
    /// analytics, ad and play-count steps do not run again.
    /// </summary>
    bool isEnd;
    ILevel _level;
   
    int _currentScore;
    int _currentBoomCount;
    int _totalScore;
    float scoreProgress;
    /// <summary>
    /// Where the border sits before a shake. It is taken only when no shake is running, so
    /// overlapping shakes all put the border back at its resting place.
    /// </summary>
    Vector3 shakeGameScreenBorderOriginalPos;
    bool screenBorderShaking;
    
    public ILevel level {
        get {
            return this._level;
        }
        set {
            this._level = value;            
        }
    }

    /// <summary>
    /// Points gained since the last shot window opened. Every assignment rewrites the "+N" label,
    /// so setting it to 0 also resets the label to "+0".
    /// </summary>
    int currentScore {
        get {
            return this._currentScore;
        }
        set {
            this._currentScore = value;
            Text t = currentScoreTextObject.GetComponent<Text>();
            t.text = string.Format("+{0}", value);

        }
    }

    /// <summary>
    /// Number of booms in the current chain. The setter picks the praise text: 0 clears it, 1 to 3
    /// give rising words, and 4 or more fall to "Amazing!!!".
    /// </summary>
    int currentBoomCount {
        get {
            return this._currentBoomCount;
        }
        set {
            this._currentBoomCount = value;
            Text t = currentScoreLevelTextObject.GetComponent<Text>();
            switch (value) {
                case 0:
                    t.text = "";
                    break;
                case 1:
                    t.text = "Good";
                    t.color = Color.black;
                    break;
                case 2:
                    t.text = "Great";
                    t.color = new Color(73f / 255f, 167f / 255f, 56f / 255f);
                    break;
                case 3:
                    t.text = "Excellent!";
                    t.color = new Color(163f / 255f, 71f / 255f, 201f / 255f);
                    break;
                default:
                    t.text = "Amazing!!!";
                    t.color = new Color(255f / 255f, 118f / 255f, 0);
                    break;
            }
        }
    }

    /// <summary>
    /// Every assignment refreshes the label padded to five digits, e.g. 42 shows as "Score:00042".
    /// </summary>
    int totalScore {
        get {
            return this._totalScore;
        }
        set {
            this._totalScore = value;
            Text t = totalScoreTextObject.GetComponent<Text>();
            t.text = string.Format("Score:{0:D5}", value);
        }
    }

    /// <summary>
    /// Returns true while an overlay is up: the game-over progress, a level tip, the game-over
    /// panel, the pause menu or the Target panel. The pause and Target buttons use it to avoid
    /// stacking panels. The GameOver and PauseMenu children must exist under the canvas, because
    /// their results are read without a null check.
    /// </summary>
    bool IsShowPopup() {

        GameOverProgress progress = gameOverProgressObject.GetComponent<GameOverProgress>();
        if (progress.progressing) {
            return true;
        }

        Transform go = gameCanvasObject.transform.Find("LevelTip");
        if (go != null) {
            return true;
        }

        Transform gameoverTransform = gameCanvasObject.transform.Find("GameOver");
        if (gameoverTransform.gameObject.activeSelf) {
            return true;
        }

        Transform pauseMenuTransform = gameCanvasObject.transform.Find("PauseMenu");
        if (pauseMenuTransform.gameObject.activeSelf) {
            return true;
        }

        Transform targetTransform = gameCanvasObject.transform.Find("Target");
        if (targetTransform != null) {
            return true;
        }

        return false;
    }

    void OnEnable() {

        // The level tip appears at most once per install. The flag is set only when the level
        // actually returns a tip, so a level without one leaves the tip pending for a later level.
        string key = "isShowTip";
        //show level tip
        int isShowTip = PlayerPrefs.GetInt(key);
        if (isShowTip == 0) {
            Transform transform = level.levelTip();
            if (transform != null) {
                PlayerPrefs.SetInt(key, 1);
                transform.SetParent(gameCanvasObject.transform, false);
            }
        }

        level.startIgnoreWallObject = startIgnoreWallObject;

        //binding level event
        level.ballCountChangedEventHandler += (currentCount, maxCount, maxCountAddCount) => {
            Text t = ballsTextObject.GetComponent<Text>();
            t.text = string.Format("Balls:{0:D2}/{1:D2}", currentCount, maxCount);
            // The count turns red at the limit and one below it, e.g. with a maximum of 10 at 9 or
            // 10 balls.
            if (currentCount == maxCount - 1 || currentCount == maxCount) {
                t.color = Color.red;
            } else {
                t.color = Color.black;
            }
            // A positive third argument means the maximum was raised, and a "+N" notice is flashed
            // for one second.
            if (maxCountAddCount > 0) {
                StartCoroutine("addMaxBallCountAnimation", maxCountAddCount);
            }
            isCallSave = false;
        };

        level.ballCountFullEventHandler += (isFull) => {

            GameOverProgress go = gameOverProgressObject.GetComponent<GameOverProgress>();
            // Reaching full starts the game-over countdown; when it finishes, the round ends as
            // failed. Dropping below full calls upend on the progress object.
            if (isFull) {
                go.startPlay();
                // Every transition to full subscribes, so the earlier subscription goes first.
                go.gameOverProgressFinishEventHandler -= gameOverProgressFinishEventHandler;
                go.gameOverProgressFinishEventHandler += gameOverProgressFinishEventHandler;
            } else {
                go.upend();
            }

        };

        //image shok
        level.shakeBorderEventHandler += () => {
            StartCoroutine("shakeGameScreenBorder");
        };

        //show new ball tip
        level.newBallEventHandler += (position, velocity) => {
            // StartCoroutine by name passes a single argument, so the position and velocity travel
            // together in one array.
            StartCoroutine("showNewBallTipCoroutine", new Vector2[]{ position, velocity });
        };

        //binding level complete event
        level.gameCompletedEventHandler += () => {
            gameOverMenuShow(true);
        };

        level.ballBoomEventHandler += ballObject => {            
            // The chain count is raised before scoring, so later booms are worth more. For
            // example, a level-2 ball as the third boom gives 2*5+3 = 13 points to both scores and
            // shows "Excellent!".
            currentBoomCount++;
            int score = ballObject.GetComponent<Ball>().level * 5 + currentBoomCount;
            currentScore += score;
            totalScore += score;
        };

		// With a save, the buttons appear at once and the line, angle, ball limit and score are
		// restored before the saved balls are rebuilt. Without a save, the buttons grow in over
		// one second and fresh balls are created.
		if (level.saveData != null) {
            pauseButtonObject.transform.DOScale(1f, 0);
			faqButtonObject.transform.DOScale(1f, 0);
            Quaternion lineRotation = lineGameObject.transform.rotation;
            lineRotation = Quaternion.Euler(lineRotation.x, lineRotation.y, level.saveData.shootAngle);
			lineGameObject.transform.rotation = lineRotation;
			// The line takes the saved rotation as it is, but an angle beyond ±75 resets the aim
			// to 0, so the next drag starts from centre.
			if (Math.Abs(level.saveData.shootAngle) > 75) {
	            shootAngle = 0;
			} else {
				shootAngle = level.saveData.shootAngle;
			}
            level.maxBallCount = level.saveData.maxBallCount;
            totalScore = level.saveData.totalScore;
			level.initBalls(level.saveData.balls);
		} else {
            pauseButtonObject.transform.DOScale(1f, 1f);
			faqButtonObject.transform.DOScale(1f, 1f);
			level.initBalls();
		}

        WQMessenger.AddListener<bool>(WQNotification.WQThemeSwitchNotification, isDark => {
            // The theme message restyles every ball the level currently holds.
            foreach (GameObject gameObject in level.ballGameObjects) {
                Ball ball = gameObject.GetComponent<Ball>();
                ball.UpdateTheme(isDark);
            }
        });
    }

    public void OnPTrue() {
        OnPause(true);
    }

    public void OnPFalse() {
        OnPause(false);
    }

    void OnPause(bool pauseStatus) {
        if (pauseStatus) {

            // Once a round has ended there is nothing to save, so pausing does nothing.
            if (isEnd) {
                return;
            }

            SaveData saveData = new SaveData();

            List<SBall> balls = new List<SBall>();

            foreach (GameObject gameObject in level.ballGameObjects) {

                Ball ball = gameObject.GetComponent<Ball>();
                // Hidden balls are left out of the save, so only visible balls come back on
                // resume.
                if (!ball.isShow) {
                    continue;
                }

                Rigidbody2D r = gameObject.GetComponent<Rigidbody2D>();
                SBall saveBall = new SBall();
                saveBall.SetVelocity(r.velocity);
                saveBall.angularVelocity = r.angularVelocity;
                saveBall.SetPosition(gameObject.transform.position);
                saveBall.level = ball.level;
                balls.Add(saveBall);
            }

            saveData.balls = balls;
            saveData.levelType = level.type;
            saveData.shootAngle = shootAngle;
            saveData.maxBallCount = level.maxBallCount;
            saveData.totalScore = totalScore;
            saveData.touchAreaBeginAngle = touchAreaBeginAngle;

            //销毁所有小球， destory all ball.
            int count = level.ballGameObjects.Count;
            // Walking from the last index down means each Remove takes the current last element,
            // so the indices still to be visited stay valid.
            for (int i = 0; i < count; i++) {
                GameObject removeBall = level.ballGameObjects[count - 1 - i];
                level.ballGameObjects.Remove(removeBall);
                Destroy(removeBall);
            }

            SaveData.Save(saveData);

        } else {
            // Resume rebuilds the board from the save just written: line rotation, angle, limit,
            // score, drag state, then the balls.
            SaveData saveData = SaveData.Load();

            Quaternion lineRotation = lineGameObject.transform.rotation;
            lineRotation = Quaternion.Euler(lineRotation.x, lineRotation.y, saveData.shootAngle);
            lineGameObject.transform.rotation = lineRotation;
            
            shootAngle = saveData.shootAngle;
            level.maxBallCount = saveData.maxBallCount;
            totalScore = saveData.totalScore;
            touchAreaBeginAngle = saveData.touchAreaBeginAngle;

            level.initBalls(saveData.balls);
        }
    }

    /// <summary>
    /// When the app is backgrounded, this writes the same snapshot as OnPause(true) but leaves the
    /// balls in the scene. Returning to the foreground does nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {

		if (pauseStatus) {

			if (isEnd) {
				return;
			}

			SaveData saveData = new SaveData();

			List<SBall> balls = new List<SBall>();

			foreach (GameObject gameObject in level.ballGameObjects) {

                Ball ball = gameObject.GetComponent<Ball>();
                if (!ball.isShow) {
                    continue;
                }

                Rigidbody2D r = gameObject.GetComponent<Rigidbody2D>();
				SBall saveBall = new SBall();
                saveBall.SetVelocity(r.velocity);
                saveBall.angularVelocity = r.angularVelocity;
                saveBall.SetPosition(gameObject.transform.position);
                saveBall.level = ball.level;
				balls.Add(saveBall);
			}

			saveData.balls = balls;
			saveData.levelType = level.type;
			saveData.shootAngle = shootAngle;
			saveData.maxBallCount = level.maxBallCount;
            saveData.totalScore = totalScore;
			saveData.touchAreaBeginAngle = touchAreaBeginAngle;

			SaveData.Save(saveData);

		} else {
		}
    }

    void Update() {

        // Handle screen touches.
        RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        RaycastHit2D floorHit = new RaycastHit2D();
        RaycastHit2D touchAreaHit = new RaycastHit2D();

        // A zero-direction RaycastAll returns every collider under the pointer. Only the floor and
        // touch-area hits are kept.
        foreach (RaycastHit2D hit in hits) {
            if (hit.collider != null && hit.collider.gameObject == floorGameObject) {
                floorHit = hit;
            }
            if (hit.collider != null && hit.collider.gameObject == touchAreaGameObject) {
                touchAreaHit = hit;
            }
        }

        if (Input.touchCount > 0) {

            // The touch-area check applies only to Began. Once a drag is active it keeps steering
            // even when the finger leaves the area, until Ended resets the sentinel.
            if (touchAreaHit.transform != null && Input.GetTouch(0).phase == TouchPhase.Began) {
                touchAreaBeginAngle = shootAngle;
            } else if (touchAreaBeginAngle != -180 && Input.GetTouch(0).phase == TouchPhase.Moved) {
                // Every 7 pixels of horizontal movement turns the aim 1 degree the other way. For
                // example, a 14-pixel move right takes 10 to 8. A step that would pass ±75 is
                // dropped entirely rather than clamped.
                float tempAngle = shootAngle - Input.GetTouch(0).deltaPosition.x / 7;
                if (tempAngle >= -75 && tempAngle <= 75) {
                    shootAngle = tempAngle;
                    Quaternion lineRotation = lineGameObject.transform.rotation;
                    lineRotation = Quaternion.Euler(lineRotation.x, lineRotation.y, shootAngle);
                    lineGameObject.transform.rotation = lineRotation;
                }
            } else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                touchAreaBeginAngle = -180;
            }
        }

        scoreProgress += Time.deltaTime;        

        // While the shake flag is set, each frame nudges the border by a small random offset,
        // halved again on y and quartered on x. The coroutine then restores the saved position.
        if (screenBorderShaking) {
            Vector3 pos = UnityEngine.Random.insideUnitSphere * (Time.deltaTime * 10);
            pos.x = shakeGameScreenBorderObject.transform.position.x + pos.x / 4;
            pos.y = shakeGameScreenBorderObject.transform.position.y + pos.y / 2;
            pos.z = shakeGameScreenBorderObject.transform.position.z;
            shakeGameScreenBorderObject.transform.position = pos;
        }
    }

    public void startGame() {
        lineGameObject.SetActive(true);
    }

    public void shootBall() {

        // The line is switched on by startGame, so firing is ignored before the round starts.
        if (!lineGameObject.activeSelf) {
            return;
        }

        // A time scale of 0 means the pause menu has frozen the game, and shots are refused then.
        if (Math.Abs(Time.timeScale) <= 0) {
            return;
        }

        ProgressImage progress = progressObject.GetComponent<ProgressImage>();
        // Each shot costs 0.4 of the progress bar, so a full bar holds two shots, and the level
        // must also allow shooting.
        if (progress.progress >= 0.4f && level.canShoot) {            
            // The angle is passed offset by 90, so a line rotation of 0 reaches the level as 90.
            Shoot(shootAngle + 90);
            progress.progress -= 0.4f;
        }
    }

    public void Shoot(float angle) {        
        level.shoot(angle, new Vector2(lineGameObject.transform.position.x, lineGameObject.transform.position.y));
        // The chain count is cleared only when the previous score window has closed (currentScore
        // back at 0). Shots fired inside a running window keep building the same chain.
        if (currentScore == 0) {
            currentBoomCount = 0;
        }
        // Restarting the timer makes the score window last about 3.4 seconds from the latest shot.
        StopCoroutine("scoreTimer");
        StartCoroutine("scoreTimer");
    }  

    IEnumerator addMaxBallCountAnimation(int addCount) {
        AddMaxBallCountObject.GetComponent<Text>().text = string.Format("         +{0}", addCount);
        // Turning the notice off and back on restarts its animation when a new notice arrives
        // while one is still showing.
        AddMaxBallCountObject.SetActive(false);
        AddMaxBallCountObject.SetActive(true);
        yield return new WaitForSeconds(1);
        AddMaxBallCountObject.SetActive(false);
    }

    IEnumerator shakeGameScreenBorder() {
        // A shake already running is not restarted. The first coroutine to finish stops the
        // jitter, and each one puts the border back at the saved position.
        if (!screenBorderShaking) {
            screenBorderShaking = true;
            shakeGameScreenBorderOriginalPos = shakeGameScreenBorderObject.transform.position;
        }
        yield return new WaitForSeconds(0.25f);
        screenBorderShaking = false;
        shakeGameScreenBorderObject.transform.position = shakeGameScreenBorderOriginalPos;
    }


    void gameOverProgressFinishEventHandler() {
        gameOverMenuShow(false);
    }


    /// <summary>
    /// Ends the round as completed or failed. The guarded block sends analytics, picks an ad or a
    /// rating prompt, plays the sound and counts the game, once per round. The menu, high score,
    /// unlocks and labels are refreshed on every call.
    /// </summary>
    void gameOverMenuShow(bool isCompleted) {

        if (!isEnd) {
            isEnd = true;

            if (isCompleted) {
                AnalyticsEvent.LevelComplete(level.type.ToString(), new Dictionary<string, object>
                {
                  { "Max Ball Level", level.maxBallLevel },
                  { "Shoots", level.shoots },
                  { "Score" , totalScore},
                });
            } else {
                AnalyticsEvent.LevelFail(level.type.ToString(), new Dictionary<string, object>
                {
                  { "Max Ball Level", level.maxBallLevel },
                  { "Shoots", level.shoots },
                  { "Score" , totalScore},
                });

            }

            int gameCount = PlayerPrefs.GetInt("GameCount");
            // Rounds alternate by the stored count: 0 (the first round) gets no ad, 1 gets an
            // interstitial, and so on.
            if (gameCount % 2 == 1) {
                //show interstitial ad
                AdClientImpl adClient = AdManager.ShowInterstitialAd();

                // After a failed round with an ad, the sound waits for the ad's completion
                // callback. In every other case it plays at once.
                if (adClient != null && !isCompleted) {
                    adClient.InterstitialAdCompleted += (client, placement) => {
                        SoundManager.instance.Play(SoundManager.SoundType.Win, true);

                        AnalyticsEvent.AdComplete(false, (string)null, null, null);
                    };
                } else {
                    SoundManager.instance.Play(SoundManager.SoundType.Win, true);
                }
            } else {

				SoundManager.instance.Play(SoundManager.SoundType.Win, true);

                //request rating
                if (isCompleted) {
                    print("RequestRating");
                    if (StoreReview.CanRequestRating()) {
                        StoreReview.RequestRating();
                    }
                }
            }

            gameCount++;
            print(gameCount);
            PlayerPrefs.SetInt("GameCount", gameCount);
        }


        // Looks up the root object named MainManager in the scene and asks it to show the
        // game-over menu.
        GameObject mainManager = GameObject.Find("/MainManager");
        MainManager manager = mainManager.GetComponent<MainManager>();

        manager.showGameOverMenu();

        // The stored high score is compared with this game's and written back.
        int highestScore = PlayerPrefs.GetInt("HighestScore", totalScore);
        // With no stored value, the default is this round's score, so the first round writes its
        // own score as the best.
        if (highestScore < totalScore) {
            highestScore = totalScore;
        }
        PlayerPrefs.SetInt("HighestScore", highestScore);

        unlockedNewModeObject.SetActive(false);
        if (isCompleted) {

            // Completing Easy or Hard unlocks Endless. Completing Hard also unlocks Hell. The
            // notice shows when either one is newly unlocked.
            int endless = PlayerPrefs.GetInt("EndlessUnlocked");
            if (endless == 0) {
                if (level.type == LevelType.Easy || level.type == LevelType.Hard) {
                    unlockedNewModeObject.SetActive(true);
                    PlayerPrefs.SetInt("EndlessUnlocked", 1);                    
                }
            }

            int hell = PlayerPrefs.GetInt("HellUnlocked");
			if (hell == 0 && level.type == LevelType.Hard) {
                unlockedNewModeObject.SetActive(true);
                PlayerPrefs.SetInt("HellUnlocked", 1);
			}
        }

        Text title =gameoverTitleTextObject.GetComponent<Text>();
        title.text = isCompleted ? "Completed!" : "Game Over";
        Text t = gameoverScoreTextObject.GetComponent<Text>();
        t.text = totalScore.ToString();
        Text t2 = gameoverShootsTextObject.GetComponent<Text>();        
        t2.text = level.shoots.ToString();
        Text t3 = gameoverHighestScoreTextObject.GetComponent<Text>();
        t3.text = highestScore.ToString();

        // Only a failed round clears the balls from view; a completed board stays visible.
        if (!isCompleted) {
            level.hideAllBalls();
        }
    }

    /// <summary>
    /// Waits 3 seconds, replays the score popup if anything was earned, waits 0.4 seconds more,
    /// then resets the round's points to 0, which lets the next shot start a new chain.
    /// </summary>
    IEnumerator scoreTimer() {        
        yield return new WaitForSeconds(3);
        if (currentScore > 0) {
            Animator a = currentScoreObject.GetComponent<Animator>();
            a.enabled = true;
            currentScoreObject.SetActive(false);            
            currentScoreObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.4f);
        currentScore = 0;
        StopCoroutine("scoreTimer");
    }

    /// <summary>
    /// Spawns a "NEW!" marker at the new ball's position, keeping the prefab's own z. It plays its
    /// sound, pushes it along the ball's velocity times 4, and destroys it after 1.5 seconds.
    /// </summary>
    IEnumerator showNewBallTipCoroutine(Vector2[] args) {
        Vector2 position = args[0];
        Vector2 velocity = args[1];

        
        GameObject newBallTipGameObject = (GameObject)Resources.Load("Prefabs/NEW!");
        newBallTipGameObject = Instantiate(newBallTipGameObject);
        newBallTipGameObject.transform.position = new Vector3(position.x, position.y, newBallTipGameObject.transform.position.z);

        newBallTipGameObject.GetComponent<AudioSource>().Play();
        newBallTipGameObject.GetComponent<Rigidbody2D>().AddForce(velocity * 4);

        yield return new WaitForSeconds(1.5f);

        Destroy(newBallTipGameObject);
    }

    /// <summary>
    /// Leaves to the home screen. It drops the save, unfreezes time, clears the countdown, scores
    /// and aim, shrinks the buttons, hides the line and pause menu, and clears the level without
    /// new balls.
    /// </summary>
    public void BackHome() {
        isEnd = false;
        SoundManager.instance.Play(SoundManager.SoundType.Win, true);

        SaveData.Delete();
        Time.timeScale = 1.0f;
        
        GameOverProgress go = gameOverProgressObject.GetComponent<GameOverProgress>();
        go.clear();
        shootAngle = 0;
        touchAreaBeginAngle = -180;
        currentScore = 0;
        currentBoomCount = 0;
        totalScore = 0;
        pauseButtonObject.transform.DOScale(0, 1f);
        faqButtonObject.transform.DOScale(0, 1f);
        lineGameObject.SetActive(false);

        TipPanel t = pauseMenuObject.GetComponent<TipPanel>();
        t.hide();

        Quaternion lineRotation = lineGameObject.transform.rotation;
        lineRotation = Quaternion.Euler(lineRotation.x, lineRotation.y, 0);
        lineGameObject.transform.rotation = lineRotation;

        level.clear();        
    }

    /// <summary>
    /// Starts the same level again. It resets the same state as BackHome but keeps the line and
    /// buttons, stops the sound, and creates fresh balls.
    /// </summary>
    public void Restart() {
        isEnd = false;

        SaveData.Delete();
        Time.timeScale = 1.0f;
        SoundManager.instance.Stop();
        
        shootAngle = 0;
        touchAreaBeginAngle = -180;
        currentScore = 0;
        currentBoomCount = 0;
        totalScore = 0;

        GameOverProgress go = gameOverProgressObject.GetComponent<GameOverProgress>();
        go.clear();

        TipPanel t = pauseMenuObject.GetComponent<TipPanel>();
        t.hide();

        Quaternion lineRotation = lineGameObject.transform.rotation;
        lineRotation = Quaternion.Euler(lineRotation.x, lineRotation.y, 0);
        lineGameObject.transform.rotation = lineRotation;

        level.clear();       
        level.initBalls(); 
    }

    /// <summary>
    /// A running game opens the pause menu unless another overlay is up. A frozen game resumes by
    /// restoring time and then hiding the menu.
    /// </summary>
    public void OnPauseClick() {
        if (Math.Abs(Time.timeScale) > 0) {
            if (IsShowPopup()) {
                return;
            }

            pauseMenuObject.SetActive(true);

            TipPanel t = pauseMenuObject.GetComponent<TipPanel>();
            // Time stops only when the menu's show animation completes, so the menu can finish
            // animating. Each pause subscribes, so the earlier subscription goes first.
            t.showCompletedEventHandler -= pauseMenuShowCompletedEventHandler;
            t.showCompletedEventHandler += pauseMenuShowCompletedEventHandler;

        } else {
            // Time is restored before hiding, so the hide animation can play.
            Time.timeScale = 1f;

            TipPanel t = pauseMenuObject.GetComponent<TipPanel>();
            t.hide();
        }
    }


    void pauseMenuShowCompletedEventHandler() {
        Time.timeScale = 0;
    }

    /// <summary>
    /// Toggles the Target panel. If it is open it is hidden; otherwise, with no other overlay up,
    /// it is loaded and named "Target" so that this method and IsShowPopup can find it by name.
    /// </summary>
    public void OnTargetClick() {
        Transform targetTransform =  gameCanvasObject.transform.Find("Target");
        if(targetTransform != null) {
            TipPanel targetPanel = targetTransform.GetComponent<TipPanel>();
            targetPanel.hide();
        } else {
            if (IsShowPopup()) {
                return;
            }

            GameObject targetGameObject = (GameObject)Resources.Load("Prefabs/Target");
            GameObject g = Instantiate(targetGameObject, targetGameObject.transform.position, Quaternion.identity);
            g.transform.SetParent(gameCanvasObject.transform, false);
            g.name = "Target";
        }
    }

    bool isCallSave = true;
}
