/*
 * Contract combining keyboard, gamepad and mouse access. Each query takes a player index together
 * with both a gamepad control and a keyboard key, so one call names a control on each device.
 * Current and previous mouse states are both exposed so callers can compare frames.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using XELibrary;
#endregion

namespace XELibrary
{
  public interface IInputHandler
  {
    KeyboardHandler KeyboardState { get; }
    GamePadState[] GamePads { get; }
    ButtonHandler ButtonHandler { get; }

    bool WasPressed(int playerIndex, ButtonType buttonType, Keys key);

    float GetAxisMovement(int playerIndex, StickType stickType, Keys negativeAxis, Keys positiveAxis);

    float GetAxisMovement(int playerIndex, StickType stickType, Keys negativeAxis, Keys positiveAxis, DPadType dpadType);

    float GetTriggerMovement(int playerIndex, TriggerType triggerType, Keys key);

    MouseState MouseState { get; }

    MouseState PreviousMouseState { get; }
  }
}
