/*
 * Names four facing directions. GetTransformDirection turns one into the matching world-space axis
 * of a transform, negating up or right for DOWN and LEFT. RandomSide returns LEFT or RIGHT with
 * even odds.
 */
using UnityEngine;

namespace LanleVo.Util {
  public enum Direction {
    UP,
    DOWN,
    LEFT,
    RIGHT
  }

  public static class DirectionUtil {
    public static Vector3 GetTransformDirection(Direction direction, Transform transform) {
      switch (direction) {
        case Direction.DOWN:
          return -transform.up;
        case Direction.LEFT:
          return -transform.right;
        case Direction.RIGHT:
          return transform.right;
        case Direction.UP:
          return transform.up;
      }

      // Reached only by a value outside the four members, which falls back to down.
      return -transform.up;
    }

    public static Direction RandomSide() {
      bool left = Random.Range(0, 2) == 0;
      if (left) {
        return Direction.LEFT;
      }
      return Direction.RIGHT;
    }
  }
}
