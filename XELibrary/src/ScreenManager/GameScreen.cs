using System;
using Microsoft.Xna.Framework;

namespace XELibrary.ScreenManager
{
    /// <summary>
    /// One layer of the game (a menu, the gameplay, a popup) kept on the ScreenManager's stack.
    /// Each Update moves the screen through TransitionOn, Active, TransitionOff and Hidden.
    /// </summary>
    public abstract class GameScreen
    {
        #region Fields
        private bool otherScreenHasFocus;
        #endregion

        #region Properties
        /// <summary>
        /// A popup does not cover the screens below it, so they keep transitioning on and drawing.
        /// </summary>
        public bool IsPopup { get; protected set; }

        public TimeSpan TransitionOnTime { get; protected set; }
        public TimeSpan TransitionOffTime { get; protected set; }

        /// <summary>
        /// 1 when the screen is hidden, 0 when it is fully shown.
        /// </summary>
        public float TransitionPosition { get; protected set; } = 1.0f;

        /// <summary>
        /// 0 (hidden) to 255 (shown), following TransitionPosition.
        /// </summary>
        public int TransitionAlpha
        {
            get { return (byte)(255 - this.TransitionPosition * 255); }
        }

        public ScreenState ScreenState { get; protected set; } = ScreenState.TransitionOn;

        /// <summary>
        /// Set by ExitScreen: the screen transitions off and then removes itself.
        /// </summary>
        public bool IsExiting { get; protected internal set; }

        /// <summary>
        /// True while the screen is shown or coming on and no screen above it has the focus.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !this.otherScreenHasFocus &&
                    (this.ScreenState == ScreenState.TransitionOn || this.ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager { get; internal set; }
        #endregion

        #region Content
        public virtual void LoadContent() { }
        public virtual void UnloadContent() { }
        #endregion

        #region Update and Draw
        /// <summary>
        /// Advances the transition. Unlike HandleInput, this runs whether or not the screen is
        /// active.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (this.IsExiting)
            {
                this.ScreenState = ScreenState.TransitionOff;

                if (!UpdateTransition(gameTime, this.TransitionOffTime, 1))
                {
                    this.ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                this.ScreenState = UpdateTransition(gameTime, this.TransitionOffTime, 1) ?
                    ScreenState.TransitionOff : ScreenState.Hidden;
            }
            else
            {
                this.ScreenState = UpdateTransition(gameTime, this.TransitionOnTime, -1) ?
                    ScreenState.TransitionOn : ScreenState.Active;
            }
        }

        /// <summary>
        /// Moves TransitionPosition towards 1 (direction 1) or 0 (direction -1); false once it
        /// has arrived.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            float transitionDelta = 1.0f;
            if (time != TimeSpan.Zero)
            {
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds / time.TotalMilliseconds);
            }

            this.TransitionPosition += transitionDelta * direction;

            if ((direction < 0 && this.TransitionPosition <= 0) ||
                (direction > 0 && this.TransitionPosition >= 1))
            {
                this.TransitionPosition = MathHelper.Clamp(this.TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called by the ScreenManager only for the topmost active screen.
        /// </summary>
        public virtual void HandleInput() { }

        public virtual void Draw(GameTime gameTime) { }
        #endregion

        #region Public Methods
        /// <summary>
        /// Starts the transition off; the screen removes itself once it is done. With no off time
        /// the screen is removed at once.
        /// </summary>
        public void ExitScreen()
        {
            if (this.TransitionOffTime == TimeSpan.Zero)
            {
                this.ScreenManager.RemoveScreen(this);
            }
            else
            {
                this.IsExiting = true;
            }
        }
        #endregion
    }
}
