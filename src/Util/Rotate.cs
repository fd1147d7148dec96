using UnityEngine;

/*
 * Utility class for calculating various rotation angles.
 */
namespace LanleVo.Util {
  public static class Rotate {
    /// <summary>
    /// Returns degrees measured from +x, between -180 and 180. A target straight above the origin
    /// gives 90.
    /// </summary>
    public static float FindAimAngle(Vector2 origin, Vector2 target) {
      // Find the vector that points from the origin location to a target location
      Vector2 v = target - origin;

      // The arctangent of the y and x component of the vector corresponds to its rotation angle in degrees
      float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
      return angle;
    }

    /// <summary>
    /// Adjusts for a sprite whose forward axis is not +x. For example, an aim of 90 with UP forward
    /// gives 0. RIGHT and other values leave the angle unchanged.
    /// </summary>
    public static float AngleOffset(Direction forwardDirection, float angle) {
      switch (forwardDirection) {
        case Direction.UP:
          return angle - 90f;
        case Direction.LEFT:
          return angle - 180f;
        case Direction.DOWN:
          return angle + 90f;
        default:
          return angle;
      }
    }

    /// <summary>
    /// Shifts the target by 360 when it is more than 180 away, so turning takes the short way. For
    /// example, current 170 and target -170 gives 190, only 20 apart.
    /// </summary>
    public static float NormalizeAngle(float currentRotation, float angle) {
      float d = Mathf.Abs(currentRotation - angle);

      if (d > 180) {
        if (angle < 0) {
          angle += 360;
        }
        else {
          angle -= 360;
        }
      }

      return angle;
    }
  } // end Rotate

} // end LanleVo.Util
