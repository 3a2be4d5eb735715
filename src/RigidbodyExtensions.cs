using UnityEngine;

/// <summary>
/// Explosion push for 2D bodies, which the engine offers only in 3D.
/// </summary>
public static class RigidbodyExtensions
{
    /// <summary>
    /// Pushes the body away from the position with the given force, falling off linearly to
    /// nothing at the radius.
    /// </summary>
    public static void AddExplosionForce(this Rigidbody2D body, float explosionForce, Vector2 explosionPosition, float explosionRadius)
    {
        var direction = body.position - explosionPosition;
        var distance = direction.magnitude;
        if (distance >= explosionRadius)
        {
            return;
        }
        body.AddForce(direction.normalized * (explosionForce * (1 - distance / explosionRadius)));
    }
}
