using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends the current count, the limit, and the extra amount added to that limit as separate values.
/// </summary>
public delegate void BallCountChangedEventHandler(int currentCount, int maxCount, int maxCountAddCount);
public delegate void BallCountFullEventHandler(bool isFull);
public delegate void ShakeBorderEventHandler();
public delegate void NewBallEventHandler(Vector2 position, Vector2 velocity);
public delegate void GameCompletedEventHandler();
public delegate void BallBoomEventHandler(GameObject gameObject);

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
    event GameCompletedEventHandler gameCompletedEventHandler;
    event BallBoomEventHandler ballBoomEventHandler;
    void initBalls();
    /// <summary>
    /// Takes an explicit SBall list instead of doing the parameterless setup.
    /// </summary>
    void initBalls(List<SBall> balls);
    void shoot(float angle, Vector2 position);
    /// <summary>
    /// Takes both balls involved in the contact.
    /// </summary>
    void ballBoom(GameObject ballObject, GameObject otherBallObject);
    void hideAllBalls();
    Transform levelTip();
}
