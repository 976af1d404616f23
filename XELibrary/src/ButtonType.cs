/*
 * Names the ten gamepad buttons that ButtonHandler.WasButtonPressed can test.
 */
#region Using Statements
#endregion

namespace XELibrary
{
  public enum ButtonType
  {
    A,
    B,
    X,
    Y,
    LeftShoulder,
    RightShoulder,
    LeftStick,
    RightStick,
    Back,
    Start
  }
}
