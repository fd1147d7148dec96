/*
 * Holds fixed Unity layer indices under readable names.
 */
using UnityEngine;

namespace LanleVo.Util {
  public struct Layer {

    public static readonly int ENEMIES = 9;
    public static readonly int BOSS = 10;
    public static readonly int DEFLECTED = 16;
  } // end Layer

} // end LanleVo.Util
