namespace LanleVo {
  /// <summary>
  /// Unity stores enums by number, so keep the existing order and append new types.
  /// </summary>
  public enum FormationType {
    NONE,
    FIRST,
    END_METEORS,
    LAST
  } // end enum FormationType
} // end namespace
