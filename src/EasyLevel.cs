/*
 * Runs the easy mode: the ball limit starts at 8 and the completion level is 7. Play begins either
 * by restoring saved balls or, once any guide tip has closed, by scattering four level-1 or
 * level-2 balls; each shot then adds a level-1 ball pushed along the aim angle. Each ball made by
 * the base Level reports its boom to ballBoom. That method removes the consumed ball, plays
 * feedback, and either handles completion or, for a level not seen before, shows the new-ball tip
 * and raises the limit.
 */
using System.Collections.Generic;
using UnityEngine;

// 难度等级
public class EasyLevel : Level, ILevel
{
    public event GameCompletedEventHandler gameCompletedEventHandler;
    public event BallBoomEventHandler ballBoomEventHandler;

    /// <summary>
    /// Runs after the base constructor, so these values replace its defaults. _maxBallCount is set
    /// again because the base already copied its own initMaxBallCount of 6 into it, and clear()
    /// later resets the limit from initMaxBallCount.
    /// </summary>
    public EasyLevel(): base()
    {
        _type = LevelType.Easy;

        initMaxBallCount = 8;
        _maxBallCount = initMaxBallCount;

        completeLevel = 7;
    }

    // 新手引导提示
    public Transform levelTip()
    {
        return createTip("Level1Tip").transform;
    }   

    public void initBalls(List<SBall> balls)
    {
        foreach (var savedBall in balls)
        {
            var ball = this.instantiateBall(savedBall.level, false);
            var ballObject = ball.gameObject;
            var position = savedBall.GetPosition();
            ballObject.transform.position = new Vector3(position.x, position.y, position.z);

            this.addBallObject(ballObject);
            base.displayedLevels.Add(ball.level);

            var ballRigidbody = ballObject.GetComponent<Rigidbody2D>();
            ballRigidbody.velocity = savedBall.GetVelocity();
            ballRigidbody.angularVelocity = savedBall.angularVelocity;
        }
    }

    // 生成四个随机的球
    public void initBalls()
    {
        // Skipped while a guide tip is open; the tip's hide handler clears tipObject and calls
        // this again.
        if (tipObject)
        {
            return;
        }

        var randomBallPostion = new List<Vector2>();
        // 生成四个球
        // 4-level * 3-count = 12
        for (var i = 0; i < 4; i++)
        {
            var ball = this.instantiateBall(Random.Range(1, 3), false); // 初始阶段只有1 2 级球
            // 12 * 12 = 144
            float randomX;
            float randomY;
            while (true)
            {
                randomX = Random.Range(0, 12);
                randomY = Random.Range(0, 12);
                // 可防止初始化时两个球重合
                if (randomBallPostion.Count != 0)
                {
                    var isExist = false;
                    foreach (var position in randomBallPostion)
                    {
                        // A candidate cell is redrawn if it shares a column or a row with any
                        // earlier ball, so the four balls take four distinct columns and four
                        // distinct rows of the 12 by 12 grid.
                        if (System.Math.Abs(position.x - randomX) < 0.001 ||
                            System.Math.Abs(position.y - randomY) < 0.001)
                        {
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
            // Maps a grid cell to a world position: column 6 gives x 0 and column 0 gives -7,
            // while row 1 gives y 0 and row 11 about 10.83. Cell (3, 5) lands at (-3.5, 4.33).
            var x = 1.1666666f * (randomX - 6);
            var y = 1.0833334f * (randomY - 1);
            var ballObject = ball.gameObject;
            ballObject.transform.position = new Vector3(x, y, ballObject.transform.position.z);
            randomBallPostion.Add(new Vector2(randomX, randomY));

            this.addBallObject(ballObject);
            base.displayedLevels.Add(ball.level);

            ball.show();
        };
    }

    // 射击
    public void shoot(float angle, Vector2 position)
    {
        var ball = this.instantiateBall(1);

        var speed = this._ballSpeed;
        var x = speed * Mathf.Cos(angle * 3.14f / 180);
        var y = speed * Mathf.Sin(angle * 3.14f / 180);

        var ballObject = ball.gameObject;
        ballObject.transform.position = new Vector3(position.x, position.y, ballObject.transform.position.z);
        ball.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x,y));

        this.addBallObject(ballObject, true);
    }

    public void ballBoom(GameObject ballObject, GameObject otherBallObject)
    {
        // Removal recomputes _canShoot, so the completion branch below has to run after it for its
        // false to stick.
        removeBallObject(ballObject);

        var ball = ballObject.GetComponent<Ball>();
        if (ball.level == this.completeLevel)
        {
            Level.vibrate();
            this.shakeBorder();
        }
        else
        {
            Level.taptic(1);
        }
        var otherBall = otherBallObject.GetComponent<Ball>();
        // 完成游戏
        if (ball.level == this.completeLevel)
        {
            // 产生新球后不得继续射击
            this._canShoot = false;
            // otherball比较靠上, 在上面则完成游戏
            if (ball.index >= otherBall.index)
            {
                // Raised only when the removed ball was created no earlier than its partner,
                // judged by the creation counter copied into index.
                if (this.gameCompletedEventHandler != null)
                {
                    this.gameCompletedEventHandler();
                }
            }
        }

        // 爆炸回弹
        if (this.ballBoomEventHandler != null)
        {
            this.ballBoomEventHandler(ballObject);
        }

        // A level absent from displayedLevels counts as new: it is recorded, and the limit grows
        // by a step chosen from the removed ball's level. For example, level 4 adds 2 and takes a
        // starting limit of 8 to 10.
        if (ball.level != this.completeLevel)
        {

            // 是否需要添加
            if (this.displayedLevels.IndexOf(otherBall.level) == -1)
            {
                this.showNewBallTip(otherBallObject);
                this.displayedLevels.Add(otherBall.level);

                int count;
                if (ball.level >= 8)
                {
                    count = 4;
                }
                else if (ball.level >= 5)
                {
                    count = 3;
                }
                else if (ball.level >= 3)
                {
                    count = 2;
                }
                else
                {
                    count = 1;
                }
                if (count > 0)
                {
                    this.addMaxBallCount(count);
                }
            }
        }
    }

    // 前置条件: 已经在该等级的ball
    public void hideAllBalls()
    {
        // Hides each tracked ball but leaves it in _ballGameObjects, so the counts and canShoot do
        // not change.
        foreach (var ballObject in this._ballGameObjects)
        {
            var ball = ballObject.GetComponent<Ball>();
            ball.hide();
        }
    }
}
