/*
 * Moves a Rigidbody2D by writing its velocity directly. One Move overload adds a rotation-based
 * push on top of the current velocity, and the other replaces each axis outright. Slow damps only
 * the horizontal axis, and StopInX and StopInY zero a single axis. Start adjusts the speeds once,
 * so calls made before Start see the inspector values.
 */
using UnityEngine;
using LansaDex.Utility;

[RequireComponent(typeof(Rigidbody2D))]
public class MovementComponent2D : MonoBehaviour
{
    public float SpeedReduction;
    public Vector2 MoveSpeed = new Vector2(1f, 0f);

    /// <summary>
    /// Unity Lifecycle Method: Start()
    /// </summary>
    void Start()
    {
        // Only the vertical speed and the reduction are scaled here by ObjectScale.y. MoveSpeed.x is
        // not; FallingObjectBase scales it for falling objects.
        MoveSpeed.y *= GameManager.Instance.ObjectScale.y;
        SpeedReduction *= GameManager.Instance.ObjectScale.y;
    }

    /// <summary>
    /// Move Self Using Velocity
    /// </summary>
    public void Move(float horizAxisValue, float vertAxisValue, float rotation)
    {
        // Without this early return, both base speeds would still be added unmultiplied. When only
        // one axis is zero, that axis's full base speed is still added.
        if (horizAxisValue == 0 && vertAxisValue == 0)
            return;

        var velocity = rigidbody2D.velocity;

        // Abs strips the sign of the cosine, so horizontal direction comes only from
        // horizAxisValue. The vertical term keeps the sign of sin(rotation). Example: with
        // MoveSpeed (2,1), rotation 120 and horiz -1, |2·cos120°| = 1, which becomes -1.
        float baseHorizSpeed = Mathf.Abs(MoveSpeed.x * Mathf.Cos(rotation * Mathf.Deg2Rad));
        float baseVertSpeed = MoveSpeed.y * Mathf.Sin(rotation * Mathf.Deg2Rad);

        if (horizAxisValue != 0)
        {
            baseHorizSpeed *= horizAxisValue;
        }

        if (vertAxisValue != 0)
        {
            baseVertSpeed *= vertAxisValue;
        }

        // This adds to the existing velocity, so repeated calls keep accumulating speed.
        rigidbody2D.velocity = velocity + new Vector2(baseHorizSpeed, baseVertSpeed);
    }

    public void Move(float horizAxisValue, float vertAxisValue)
    {
        if (horizAxisValue == 0 && vertAxisValue == 0)
            return;

        var velocity = rigidbody2D.velocity;

        if (horizAxisValue != 0)
        {
            // Unlike the rotation overload, this replaces the axis velocity. For example,
            // MoveSpeed.x 3 with input -1 sets x to -3 whatever it was.
            velocity.x = MoveSpeed.x * horizAxisValue;
        }

        if (vertAxisValue != 0)
        {
            velocity.y = MoveSpeed.y * vertAxisValue;
        }

        rigidbody2D.velocity = velocity;
    }

    public void Slow()
    {
        // Zero means no slowing, not a full stop. A value of 0.5 halves the horizontal velocity on
        // each call.
        if (SpeedReduction == 0)
            return;

        var velocity = rigidbody2D.velocity;
        velocity.x *= SpeedReduction;
        rigidbody2D.velocity = velocity;
    }

    public void StopInX()
    {
        rigidbody2D.velocity = new Vector2(0f, rigidbody2D.velocity.y);
    }

    public void StopInY()
    {
        rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, 0f);
    }
}
