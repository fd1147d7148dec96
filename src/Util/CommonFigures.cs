/*
 * Holds shared read-only float constants: a positional threshold and an angle threshold, the
 * degree values 90, 180 and 360, and one half.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class CommonFigures {
    public static readonly float POSITIONAL_THRESHOLD_SQUARED = 0.01f;
    public static readonly float ANGLE_THRESHOLD = 0.25f;
    public static readonly float ONE_EIGHTY = 180f;
    public static readonly float THREE_SIXTY = 360f;
    public static readonly float NINETY = 90f;
    public static readonly float FIFTY_PERCENT = 0.5f;
  }
}
