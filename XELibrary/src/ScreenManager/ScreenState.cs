namespace XELibrary.ScreenManager
{
  /// <summary>
  /// Enum describes the screen transition state.
  /// </summary>
  public enum ScreenState
  {
    /// <summary>
    /// A screen moves TransitionOn, then Active, then TransitionOff, then Hidden.
    /// </summary>
    TransitionOn,
    Active,
    TransitionOff,
    Hidden,
  }
}
