namespace LanleVo {

  /// <summary>
  /// Unity stores enums by number, so add new entries at the end.
  /// </summary>
  public enum MainMenuButtonType {
    START,
    CREDIT
  } // end enum MainMenuButtonType
} // end namespace
