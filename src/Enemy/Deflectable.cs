using UnityEngine;
using LanleVo.Util;
using LanleVo.Pool;
using LanleVo.Projectile;

namespace LanleVo.Enemy
{
  /// <summary>
  /// Put this on deflectable objects
  /// </summary>
  public class Deflectable : MonoBehaviour
  {
    [SerializeField] Rigidbody2D rigidBody;

    /// <summary>
    /// The force is fixed and does not depend on mass, so heavier objects are pushed less.
    /// </summary>
    private static readonly float LASER_FORCE = 40f;

    private void OnDisable()
    {
      // The component stays disabled after the object is pooled, so whatever reuses it has to
      // enable it again.
      enabled = false;
    }

    // From: http://answers.unity3d.com/questions/590834/addforce-with-particlesystem-collision.html
    private void OnParticleCollision(GameObject other)
    {
      // This will 'deflect' the same way a laser bounces
      Vector2 forceDirection = transform.position - other.transform.position;
      forceDirection = forceDirection.normalized;
      rigidBody.AddForce(forceDirection * LASER_FORCE);
    }
  }
}
