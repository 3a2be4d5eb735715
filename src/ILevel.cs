/*
 * Declares the handler types that levels raise, the ILevel contract of calls and events a level
 * offers, and Level1, a level built on the shared Level base. The level events report ball count,
 * a full limit, border shakes, newly seen levels, completion and booms. Each ball calls ballBoom
 * when it booms. Level1 starts with a limit of 5 and one level-1 ball and counts its own shots. On
 * a boom it only announces new levels, with no completion and no limit growth.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// maxCountAddCount is 0 when the ball count changes, and the added amount when the limit grows.
/// </summary>
public delegate void BallCountChangedEventHandler(int currentCount, int maxCount, int maxCountAddCount);
/// <summary>
/// isFull is true only when the ball count equals the limit.
/// </summary>
public delegate void BallCountFullEventHandler(bool isFull);
public delegate void ShakeBorderEventHandler();
/// <summary>
/// Receives the world position and last velocity of the ball whose level was new.
/// </summary>
public delegate void NewBallEventHandler(Vector2 position, Vector2 velocity);
public delegate void GameCompletedEventHandler();
public delegate void BallBoomEventHandler(GameObject gameObject);

// 游戏等级（规则）
/// <summary>
/// The level contract: ILevelProperty state, events for listeners to subscribe to, and the calls
/// that drive play.
/// </summary>
public interface ILevel : ILevelProperty
{
    event BallCountChangedEventHandler ballCountChangedEventHandler;
    event BallCountFullEventHandler ballCountFullEventHandler;
    event ShakeBorderEventHandler shakeBorderEventHandler;
    event NewBallEventHandler newBallEventHandler;
    Transform levelTip();
    /// <summary>
    /// Restores saved balls with their position, velocity and spin; each restored level counts as
    /// shown.
    /// Takes an explicit SBall list instead of doing the parameterless setup.
    /// </summary>
    void initBalls(List<SBall> balls);
    /// <summary>
    /// Places the starting balls; implementations return while a guide tip is open and are called
    /// again when the tip hides.
    /// </summary>
    void initBalls();
    void hideAllBalls();
    void shoot(float angle, Vector2 position);
    event GameCompletedEventHandler gameCompletedEventHandler;
    event BallBoomEventHandler ballBoomEventHandler;
    /// <summary>
    /// Called through each ball's boom event, which is wired in Level.instantiateBall; ballObject
    /// is removed from the level.
    /// </summary>
    void ballBoom(GameObject ballObject, GameObject otherBallObject);
}

public class Level1: Level, ILevel
{
    public event GameCompletedEventHandler gameCompletedEventHandler;
    public event BallBoomEventHandler ballBoomEventHandler;

    /// <summary>
    /// initMaxBallCount keeps the base value 6, so clear() resets the limit to 6 rather than 5;
    /// completeLevel also stays at 11.
    /// </summary>
    public Level1(): base()
    {
        _type = LevelType.Easy;

        // 第一个step
        _maxBallCount = 5;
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
            var ball = instantiateBall(savedBall.level, false);
            var ballObject = ball.gameObject;
            var position = savedBall.GetPosition();
            ballObject.transform.position = new Vector3(position.x, position.y, position.z);

            addBallObject(ballObject);
            displayedLevels.Add(ball.level);

            var ballRigidbody = ballObject.GetComponent<Rigidbody2D>();
            ballRigidbody.velocity = savedBall.GetVelocity();
            ballRigidbody.angularVelocity = savedBall.angularVelocity;
        }
    }

    // 生成随机的球
    public void initBalls()
    {
        if (tipObject)
        {
            return;
        }

        var randomBallPostion = new List<Vector2>();
        // The loop runs once, so the position list is empty and the first draw is always kept.
        for (var i = 0; i < 1; i++)
        {
            // Random.Range(1, 1) with integers returns 1, so the single ball is level 1.
            var ball = instantiateBall(UnityEngine.Random.Range(1, 1), false);
            // 12 * 12 = 144
            float randomX = 0;
            float randomY = 0;
            var flag = true;
            while (flag)
            {
                randomX = UnityEngine.Random.Range(0, 12);
                randomY = UnityEngine.Random.Range(0, 12);
                // 可防止初始化时两个球重合
                if (randomBallPostion.Count > 0)
                {
                    foreach (var position in randomBallPostion)
                    {
                        if (position.x != randomX && position.y!=randomY)
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                            break;
                        }
                    }
                }
                else
                {
                    flag = false;
                }
            }
            var x = 1.1666666f * (randomX - 6);
            var y = 1.0833334f * (randomY - 1);
            ball.gameObject.transform.position = new Vector3(x, y, ball.gameObject.transform.position.z);
            randomBallPostion.Add(new Vector2(randomX, randomY));

            addBallObject(ball.gameObject);
            displayedLevels.Add(ball.level);

            ball.show();
        };
    }

    // 射击
    public void shoot(float angle, Vector2 position)
    {
        // Shooting is refused outright while the tip is open.
        if (tipObject)
        {
            return;
        }

        var ball = instantiateBall(1); 

        var speed = _ballSpeed;
        var x = speed * Mathf.Cos(angle * 3.14f / 180);
        var y = speed * Mathf.Sin(angle * 3.14f / 180);
        ball.gameObject.transform.position = new Vector3(position.x, position.y, ball.gameObject.transform.position.z);
        ball.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(x, y));

        // Added without the shot flag, so the shot is counted by hand below; counting it both ways
        // would add two per shot.
        addBallObject(ball.gameObject);
        // 射击球数
        _shoots++;

        _canShoot = _ballGameObjects.Count < maxBallCount;
    }

    /// <summary>
    /// Only gives feedback and announces a new partner level; there is no completion handling, boom
    /// event or limit growth.
    /// </summary>
    public void ballBoom(GameObject ballObject, GameObject otherBallObject)
    {
        removeBallObject(ballObject);

        var ball = ballObject.GetComponent<Ball>();
        Level.taptic(1);
        if (ball.level != completeLevel)
        {
            var otherBall = otherBallObject.GetComponent<Ball>();

            // 可添加新球
            if (displayedLevels.IndexOf(otherBall.level) == -1)
            {
                showNewBallTip(otherBallObject);
                displayedLevels.Add(otherBall.level);
            }
        }
    }

    // 前置条件: 已经在该等级的ball
    public void hideAllBalls()
    {
        foreach (var ballObject in _ballGameObjects)
        {
            var ball = ballObject.GetComponent<Ball>();
            ball.hide();
        }
    }
}
