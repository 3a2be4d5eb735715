/*
 * Runs the endless mode: the ball limit starts at 8 and completeLevel is 11, but a boom at that
 * level only vibrates and shakes the border; it does not disable shooting or raise completion.
 * Saved balls are restored, or four level-1 or level-2 balls are scattered once any tip has
 * closed, and each shot adds a level-1 ball. ballBoom is wired by the base Level to each ball. It
 * removes the consumed ball and fires the boom event, and for a newly seen level it shows the tip
 * and raises the limit.
 */
using System.Collections.Generic;
using UnityEngine;

// 难度等级（进阶游戏 endless）
public class EndlessLevel : Level, ILevel
{
    public event GameCompletedEventHandler gameCompletedEventHandler;
    public event BallBoomEventHandler ballBoomEventHandler;

    /// <summary>
    /// The base constructor runs first; the limit is copied again here because the base already
    /// stored its default of 6.
    /// </summary>
    public EndlessLevel(): base()
    {
        base._type = LevelType.Endless;

        this.initMaxBallCount = 8;
        base._maxBallCount = this.initMaxBallCount; 

        this.completeLevel = 11;
    }

    // 新手引导提示
    public Transform levelTip()
    {
        return this.createTip("Level1Tip").transform;
    }

    public void initBalls(List<SBall> balls)
    {
        foreach (var savedBall in balls)
        {
            var ball = this.instantiateBall(savedBall.level, false);
            var ballObject = ball.gameObject;
            var position = savedBall.GetPosition();
            ballObject.transform.position = new Vector3(position.x, position.y, position.z);

            base.addBallObject(ballObject);
            base.displayedLevels.Add(ball.level);

            var ballRigidbody = ballObject.GetComponent<Rigidbody2D>();
            ballRigidbody.velocity = savedBall.GetVelocity();
            ballRigidbody.angularVelocity = savedBall.angularVelocity;
        }
    }

    // 生成四个随机的球
    public void initBalls()
    {
        // Returns while a guide tip is open; closing the tip clears tipObject and calls this
        // again.
        if (this.tipObject)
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
                        // Redraws until the cell shares neither row nor column with an earlier
                        // ball; the first ball always keeps its first draw.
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
            // Cell to world: x = 1.1666666 * (column - 6) and y = 1.0833334 * (row - 1), so cell
            // (11, 0) gives about (5.83, -1.08).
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
        // The angle is in degrees and is converted with 3.14; at 0 degrees the force is (1400, 0).
        var x = speed * Mathf.Cos(angle * 3.14f / 180);
        var y = speed * Mathf.Sin(angle * 3.14f / 180);

        var ballObject = ball.gameObject;
        ballObject.transform.position = new Vector3(position.x, position.y, ballObject.transform.position.z);
        ball.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x,y));

        // Counted as a shot; the add also sets canShoot false once the ball count reaches the
        // limit.
        this.addBallObject(ballObject, true);
    }

    public void ballBoom(GameObject ballObject, GameObject otherBallObject)
    {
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

        // 爆炸回弹
        if (this.ballBoomEventHandler != null)
        {
            this.ballBoomEventHandler(ballObject);
        }

        var otherBall = otherBallObject.GetComponent<Ball>();
        // Levels already displayed end the handling here, after the feedback and the boom event
        // have run.
        if (this.displayedLevels.IndexOf(otherBall.level) != -1)
        {
            return;
        }

        if (ball.level != this.completeLevel)
        {
        // 是否需要添加
        
            if (base.displayedLevels.IndexOf(otherBall.level) == -1)
            {
                base.showNewBallTip(otherBallObject);
                base.displayedLevels.Add(otherBall.level);

                // 简化数据判断提升容错性
                int count;
                // The step depends on the removed ball's level: 8 and up adds 3, 4 to 7 adds 2,
                // and below 4 adds 1. A level-5 boom takes a limit of 8 to 10.
                if (ball.level >= 9)
                { 
                    count = 3;
                }
                else  if (ball.level >= 8)
                {
                    count = 3;
                }
                else  if (ball.level >= 4)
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
    public void hideAllBalls()
    {
        // Hides each tracked ball but keeps it in the list, so counts and canShoot are unchanged.
        foreach (var ballObject in this._ballGameObjects)
        {
            var ball = ballObject.GetComponent<Ball>();
            ball.hide();
        }
    }
}
