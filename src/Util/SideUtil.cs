/*
 * Picks a random left or right side with even odds, and flips a side to its opposite;
 * Random.Range(0, 2) returns only 0 or 1.
 */
using UnityEngine;

namespace LanleVo.Util {
  public class SideUtil {
    public enum Side {
      LEFT,
      RIGHT
    }

    #region Public methods

    public SideUtil() {

		}

    public static Side RandomSide() {
      int randomIndex = UnityEngine.Random.Range(0, 2);
      return randomIndex == 0 ? Side.LEFT : Side.RIGHT;
    }

    public static Side Opposite(Side side) {
      return side == Side.LEFT ? Side.RIGHT : Side.LEFT;
    }

    #endregion

  } // end SideUtil

} // end LanleVo.Util
