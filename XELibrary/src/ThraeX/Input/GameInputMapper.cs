using System;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

[assembly: InternalsVisibleTo("MeteorSwarm.Tests")]

namespace ThraeX.Input
{
    /// <summary>
    /// Maps one player's gamepad, and for the first player the keyboard, to game actions.
    /// GameControllerUpdateComponent updates it once a frame with that frame's states; "pressed"
    /// and "released" compare them with the previous frame's.
    /// </summary>
    public class GameInputMapper
    {
        #region Fields
        private KeyboardState previousKeyboardState;
        private KeyboardState currentKeyboardState;
        private GamePadState previousGamePadState;

        private bool menuUpTap;
        private bool menuDownTap;
        private bool menuLeftTap;
        private bool menuRightTap;
        private TimeSpan menuUpTime;
        private TimeSpan menuDownTime;
        private TimeSpan menuLeftTime;
        private TimeSpan menuRightTime;
        #endregion

        #region Constructors
        public GameInputMapper(PlayerIndex playerIndex)
        {
            this.PlayerIndex = playerIndex;
        }
        #endregion

        #region Properties
        public PlayerIndex PlayerIndex { get; private set; }

        public GamePadState CurrentGamePadState { get; private set; }

        /// <summary>
        /// The game's services, where GetKeyForAction finds the IKeyMappingService.
        /// </summary>
        internal IServiceProvider Services { get; set; }

        /// <summary>
        /// Up was pressed this frame (arrow key, D-pad or left stick).
        /// </summary>
        public bool MenuUpTap { get { return this.menuUpTap; } }

        /// <summary>
        /// How long up has been held since it was pressed or since ResetMenuPresses.
        /// </summary>
        public TimeSpan MenuUpTime { get { return this.menuUpTime; } }

        public bool MenuDownTap { get { return this.menuDownTap; } }

        public TimeSpan MenuDownTime { get { return this.menuDownTime; } }

        public bool MenuLeftTap { get { return this.menuLeftTap; } }

        public TimeSpan MenuLeftTime { get { return this.menuLeftTime; } }

        public bool MenuRightTap { get { return this.menuRightTap; } }

        public TimeSpan MenuRightTime { get { return this.menuRightTime; } }

        /// <summary>
        /// Enter, Space or A pressed this frame.
        /// </summary>
        public bool MenuAccept
        {
            get { return IsKeyPressed(Keys.Enter) || IsKeyPressed(Keys.Space) || IsButtonPressed(Buttons.A); }
        }

        /// <summary>
        /// Escape, Backspace or B pressed this frame.
        /// </summary>
        public bool MenuCancel
        {
            get { return IsKeyPressed(Keys.Escape) || IsKeyPressed(Keys.Back) || IsButtonPressed(Buttons.B); }
        }

        /// <summary>
        /// Escape, P or Start pressed this frame.
        /// </summary>
        public bool Pause
        {
            get { return IsKeyPressed(Keys.Escape) || IsKeyPressed(Keys.P) || IsButtonPressed(Buttons.Start); }
        }

        /// <summary>
        /// Enter, Space or Start pressed this frame.
        /// </summary>
        public bool GameStart
        {
            get { return IsKeyPressed(Keys.Enter) || IsKeyPressed(Keys.Space) || IsButtonPressed(Buttons.Start); }
        }

        /// <summary>
        /// Strength of the timed rumble, 0 to 1.
        /// </summary>
        public float RumbleStrength { get; set; }

        /// <summary>
        /// Time left of the timed rumble.
        /// </summary>
        public TimeSpan RumbleTime { get; set; }

        /// <summary>
        /// While true, the pad rumbles at RumbleStrength until RumbleTime runs out.
        /// </summary>
        public bool EnableTimedRumble { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Takes this frame's states and works out the menu taps, hold times and timed rumble.
        /// </summary>
        public void Update(GameTime gameTime, KeyboardState keyboardState, GamePadState gamePadState)
        {
            this.previousKeyboardState = this.currentKeyboardState;
            this.currentKeyboardState = keyboardState;
            this.previousGamePadState = this.CurrentGamePadState;
            this.CurrentGamePadState = gamePadState;

            TimeSpan elapsed = gameTime.ElapsedGameTime;
            UpdateMenuDirection(Keys.Up, Buttons.DPadUp, Buttons.LeftThumbstickUp, elapsed, ref this.menuUpTap, ref this.menuUpTime);
            UpdateMenuDirection(Keys.Down, Buttons.DPadDown, Buttons.LeftThumbstickDown, elapsed, ref this.menuDownTap, ref this.menuDownTime);
            UpdateMenuDirection(Keys.Left, Buttons.DPadLeft, Buttons.LeftThumbstickLeft, elapsed, ref this.menuLeftTap, ref this.menuLeftTime);
            UpdateMenuDirection(Keys.Right, Buttons.DPadRight, Buttons.LeftThumbstickRight, elapsed, ref this.menuRightTap, ref this.menuRightTime);

            if (this.EnableTimedRumble)
            {
                this.RumbleTime -= elapsed;

                if (this.RumbleTime > TimeSpan.Zero)
                {
                    SetRumble(this.RumbleStrength);
                }
                else
                {
                    KillRumble();
                }
            }
        }

        /// <summary>
        /// Clears the menu taps and restarts the hold times, so a held direction repeats only
        /// after the hold time is reached again.
        /// </summary>
        public void ResetMenuPresses()
        {
            this.menuUpTap = this.menuDownTap = this.menuLeftTap = this.menuRightTap = false;
            this.menuUpTime = this.menuDownTime = this.menuLeftTime = this.menuRightTime = TimeSpan.Zero;
        }

        /// <summary>
        /// The key the game's configuration holds for the action.
        /// </summary>
        public Keys GetKeyForAction(string action)
        {
            IKeyMappingService keyMappingService = (IKeyMappingService)this.Services.GetService(typeof(IKeyMappingService));
            return keyMappingService.GetKeyForAction(action);
        }

        /// <summary>
        /// The button was down last frame and is up now.
        /// </summary>
        public bool IsButtonReleased(Buttons button)
        {
            return this.previousGamePadState.IsButtonDown(button) && this.CurrentGamePadState.IsButtonUp(button);
        }

        /// <summary>
        /// The key was down last frame and is up now.
        /// </summary>
        public bool IsKeyReleased(Keys key)
        {
            return this.previousKeyboardState.IsKeyDown(key) && this.currentKeyboardState.IsKeyUp(key);
        }

        /// <summary>
        /// A stick axis from two keys: -1 for the negative key, 1 for the positive, 0 for neither
        /// or both.
        /// </summary>
        public float IsKeyDownForThumbstick(Keys negativeKey, Keys positiveKey)
        {
            float value = 0.0f;

            if (this.currentKeyboardState.IsKeyDown(negativeKey))
            {
                value -= 1.0f;
            }
            if (this.currentKeyboardState.IsKeyDown(positiveKey))
            {
                value += 1.0f;
            }
            return value;
        }

        /// <summary>
        /// A trigger from a key: 1 while it is down, otherwise 0.
        /// </summary>
        public float IsKeyDownForTrigger(Keys key)
        {
            return this.currentKeyboardState.IsKeyDown(key) ? 1.0f : 0.0f;
        }

        /// <summary>
        /// Rumbles both motors at this strength until changed.
        /// </summary>
        public void SetRumble(float strength)
        {
            GamePad.SetVibration(this.PlayerIndex, strength, strength);
        }

        /// <summary>
        /// Stops the rumble, the timed one included.
        /// </summary>
        public void KillRumble()
        {
            this.EnableTimedRumble = false;
            GamePad.SetVibration(this.PlayerIndex, 0.0f, 0.0f);
        }
        #endregion

        #region Private Methods
        private bool IsKeyPressed(Keys key)
        {
            return this.currentKeyboardState.IsKeyDown(key) && this.previousKeyboardState.IsKeyUp(key);
        }

        private bool IsButtonPressed(Buttons button)
        {
            return this.CurrentGamePadState.IsButtonDown(button) && this.previousGamePadState.IsButtonUp(button);
        }

        private void UpdateMenuDirection(Keys key, Buttons dPadButton, Buttons thumbstickButton, TimeSpan elapsed, ref bool tap, ref TimeSpan time)
        {
            bool isDown = this.currentKeyboardState.IsKeyDown(key) ||
                this.CurrentGamePadState.IsButtonDown(dPadButton) || this.CurrentGamePadState.IsButtonDown(thumbstickButton);
            bool wasDown = this.previousKeyboardState.IsKeyDown(key) ||
                this.previousGamePadState.IsButtonDown(dPadButton) || this.previousGamePadState.IsButtonDown(thumbstickButton);

            tap = isDown && !wasDown;
            time = isDown && wasDown ? time + elapsed : TimeSpan.Zero;
        }
        #endregion
    }
}
