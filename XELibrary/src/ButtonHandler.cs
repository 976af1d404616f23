/*
 * Tracks four gamepads so that a button press is reported on one frame only. Update moves each
 * pad's current snapshot into a previous array and then polls fresh states. WasButtonPressed
 * returns true only when a button is down now and was up in the previous snapshot. Call Update
 * once per frame before querying; a second Update in the same frame makes both snapshots equal and
 * hides presses.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace XELibrary
{
  public class ButtonHandler
  {
    /// <summary>
    /// Indexed 0 to 3 for PlayerIndex One to Four; any other playerIndex passed to WasButtonPressed
    /// throws IndexOutOfRangeException from the array access.
    /// </summary>
    private GamePadState[] gamePadsState = new GamePadState[4];
    private GamePadState[] previousGamePadsState = new GamePadState[4];

    public ButtonHandler()
    {
      // Seeds the state that the first Update moves into previous, so a button held at start-up
      // is not reported as a fresh press.
      gamePadsState[0] = GamePad.GetState(PlayerIndex.One);
      gamePadsState[1] = GamePad.GetState(PlayerIndex.Two);
      gamePadsState[2] = GamePad.GetState(PlayerIndex.Three);
      gamePadsState[3] = GamePad.GetState(PlayerIndex.Four);
    }

    public void Update()
    {
      // These copies must come before the polling below, otherwise previous and current would hold
      // the same frame's state and no press would ever register.
      previousGamePadsState[0] = gamePadsState[0];
      previousGamePadsState[1] = gamePadsState[1];
      previousGamePadsState[2] = gamePadsState[2];
      previousGamePadsState[3] = gamePadsState[3];
      

      // All four pads are read every frame, whichever players are later queried.
      gamePadsState[0] = GamePad.GetState(PlayerIndex.One);
      gamePadsState[1] = GamePad.GetState(PlayerIndex.Two);
      gamePadsState[2] = GamePad.GetState(PlayerIndex.Three);
      gamePadsState[3] = GamePad.GetState(PlayerIndex.Four);
    }

    /// <summary>
    /// Worked example: if A was released last frame and is pressed this frame, this returns true;
    /// if A is still held after the next Update, the previous snapshot also shows Pressed, so it
    /// returns false until A is released and pressed again.
    /// </summary>
    public bool WasButtonPressed(int playerIndex, ButtonType button)
    {
      switch (button)
      {
        case ButtonType.A:
          if (gamePadsState[playerIndex].Buttons.A == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.A == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.B:
          if (gamePadsState[playerIndex].Buttons.B == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.B == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.X:
          if (gamePadsState[playerIndex].Buttons.X == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.X == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Y:
          if (gamePadsState[playerIndex].Buttons.Y == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.Y == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.LeftShoulder:
          if (gamePadsState[playerIndex].Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.LeftShoulder == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.RightShoulder:
          if (gamePadsState[playerIndex].Buttons.RightShoulder == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.RightShoulder == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.LeftStick:
          if (gamePadsState[playerIndex].Buttons.LeftStick == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.LeftStick == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.RightStick:
          if (gamePadsState[playerIndex].Buttons.RightStick == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.RightStick == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Back:
          if (gamePadsState[playerIndex].Buttons.Back == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.Back == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Start:
          if (gamePadsState[playerIndex].Buttons.Start == ButtonState.Pressed && previousGamePadsState[playerIndex].Buttons.Start == ButtonState.Released)
            return true;
          else
            return false;

        // Reached only for an integer cast to ButtonType outside the ten named values.
        default:
          throw new System.ArgumentException();
      }
    }
  }
}
