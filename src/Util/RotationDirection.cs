namespace LanleVo.Util {
  /// <summary>
  /// Unity stores enums by number, so keep the existing order and append new values.
  /// </summary>
  public enum RotationDirection {
    CLOCKWISE,
    COUNTER_CLOCKWISE
  } // end enum RotationDirection
} // end namespace LanleVo.Util
