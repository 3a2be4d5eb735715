/*
 * Sits on a ball's child object. When its trigger meets another object with BallCollide, it raises
 * ballIsTargetEventHandler with the Ball on that object's parent.
 */
using UnityEngine;

public class BallCollide : MonoBehaviour
{
    public delegate void BallIsTargetEventHandler(Ball otherBall);
    public event BallIsTargetEventHandler ballIsTargetEventHandler;

    void Awake()
    {
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        var otherBallCollide = other.gameObject.GetComponent<BallCollide>();

        if (otherBallCollide)
        {
            ballIsTargetEventHandler(other.gameObject.transform.parent.GetComponent<Ball>());
        }
    }
}
