/*
 * Static helper that picks clockwise or counter-clockwise with even odds; Range(0, 2) yields only
 * 0 or 1.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class Rotation {

    public Rotation() { }

    public static RotationDirection RandomDirection() {
      int random = Random.Range(0, 2);
      return random == 0 ? RotationDirection.CLOCKWISE : RotationDirection.COUNTER_CLOCKWISE;
    }

  } // end Rotation

} // end LanleVo.Util
