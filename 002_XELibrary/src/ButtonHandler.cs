#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
#endregion

namespace XELibrary
{
  /// <summary>
  /// Detects presses that begin in the current frame for four gamepads; Update must run exactly
  /// once per frame before any WasButtonPressed call.
  /// </summary>
  public class ButtonHandler
  {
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
      // Current state moves into previous before new polling; reversing the order would make both
      // equal and no press would ever be seen.
      previousGamePadsState[0] = gamePadsState[0];
      previousGamePadsState[1] = gamePadsState[1];
      previousGamePadsState[2] = gamePadsState[2];
      previousGamePadsState[3] = gamePadsState[3];
      

      gamePadsState[0] = GamePad.GetState(PlayerIndex.One);
      gamePadsState[1] = GamePad.GetState(PlayerIndex.Two);
      gamePadsState[2] = GamePad.GetState(PlayerIndex.Three);
      gamePadsState[3] = GamePad.GetState(PlayerIndex.Four);
    }

    /// <summary>
    /// playerIndex must be 0 to 3 or the array access throws; an unlisted button value throws
    /// ArgumentException.
    /// </summary>
    public bool WasButtonPressed(int playerIndex, ButtonType button)
    {
      int i = playerIndex;

      switch (button)
      {
        case ButtonType.A:
          // True only on the frame the button goes from released to pressed, so holding it counts
          // once.
          if (gamePadsState[i].Buttons.A == ButtonState.Pressed && previousGamePadsState[i].Buttons.A == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.B:
          if (gamePadsState[i].Buttons.B == ButtonState.Pressed && previousGamePadsState[i].Buttons.B == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.X:
          if (gamePadsState[i].Buttons.X == ButtonState.Pressed && previousGamePadsState[i].Buttons.X == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Y:
          if (gamePadsState[i].Buttons.Y == ButtonState.Pressed && previousGamePadsState[i].Buttons.Y == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.LeftShoulder:
          if (gamePadsState[i].Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadsState[i].Buttons.LeftShoulder == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.RightShoulder:
          if (gamePadsState[i].Buttons.RightShoulder == ButtonState.Pressed && previousGamePadsState[i].Buttons.RightShoulder == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.LeftStick:
          if (gamePadsState[i].Buttons.LeftStick == ButtonState.Pressed && previousGamePadsState[i].Buttons.LeftStick == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.RightStick:
          if (gamePadsState[i].Buttons.RightStick == ButtonState.Pressed && previousGamePadsState[i].Buttons.RightStick == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Back:
          if (gamePadsState[i].Buttons.Back == ButtonState.Pressed && previousGamePadsState[i].Buttons.Back == ButtonState.Released)
            return true;
          else
            return false;

        case ButtonType.Start:
          if (gamePadsState[i].Buttons.Start == ButtonState.Pressed && previousGamePadsState[i].Buttons.Start == ButtonState.Released)
            return true;
          else
            return false;

        default:
          throw new System.ArgumentException();
      }
    }
  }
}
