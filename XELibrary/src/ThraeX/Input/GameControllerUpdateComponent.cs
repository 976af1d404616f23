/*
 * Builds four input mappers, one per player, from a mapper type passed in, gives each the game's
 * services, and refreshes them all every frame. Each mapper gets its own gamepad's state, and
 * player one's mapper also gets the keyboard. WasGameStartInputActionTriggered reads the mappers
 * after that update and keeps the first one reporting start, which GetActiveGameInputMapper then
 * returns.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ThraeX.Input
{
    /// <summary>
    /// Makes one input mapper of the given type per player and updates them every frame; the
    /// keyboard goes to the first player.
    /// </summary>
    public class GameControllerUpdateComponent : GameComponent, IControllerService
    {
        #region Fields
        private GameInputMapper[] gameInputMappers;
        private GameInputMapper activeGameInputMapper;
        #endregion

        #region Constructors
        /// <param name="mapperType">A GameInputMapper type with a (PlayerIndex) constructor.</param>
        public GameControllerUpdateComponent(Game game, Type mapperType)
            : base(game)
        {
            // Indexed by (int)PlayerIndex, which runs from 0 for One to 3 for Four.
            this.gameInputMappers = new GameInputMapper[4];

            for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
            {
                // Reflection picks the constructor that takes a PlayerIndex. A type without one
                // throws MissingMethodException, and a type that is not a GameInputMapper fails
                // the cast.
                GameInputMapper gameInputMapper = (GameInputMapper)Activator.CreateInstance(mapperType, playerIndex);
                gameInputMapper.Services = game.Services;
                this.gameInputMappers[(int)playerIndex] = gameInputMapper;
            }
        }
        #endregion

        #region GameComponent Members
        public override void Update(GameTime gameTime)
        {
            // Read once per frame, so one keyboard snapshot serves the whole pass.
            KeyboardState keyboardState = Keyboard.GetState();

            foreach (GameInputMapper gameInputMapper in this.gameInputMappers)
            {
                // Players two to four get an empty KeyboardState, so keyboard presses only ever
                // reach player one.
                gameInputMapper.Update(gameTime,
                    gameInputMapper.PlayerIndex == PlayerIndex.One ? keyboardState : new KeyboardState(),
                    GamePad.GetState(gameInputMapper.PlayerIndex));
            }

            base.Update(gameTime);
        }
        #endregion

        #region IControllerService Members
        public GameInputMapper GetActiveGameInputMapper()
        {
            return this.activeGameInputMapper;
        }

        public bool WasGameStartInputActionTriggered()
        {
            // Scans from player one to four, so if several players press start in the same frame
            // the lowest index wins. When nobody does, the active mapper stays as it was.
            foreach (GameInputMapper gameInputMapper in this.gameInputMappers)
            {
                if (gameInputMapper.GameStart)
                {
                    this.activeGameInputMapper = gameInputMapper;
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
