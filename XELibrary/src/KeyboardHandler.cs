using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XELibrary
{
    /// <summary>
    /// Compares two keyboard snapshots taken at consecutive Update calls. All queries use only
    /// those snapshots.
    /// </summary>
    public class KeyboardHandler
    {
        #region Fields
        private KeyboardState previousState;
        private KeyboardState currentState;   
        #endregion
        #region Constructors
        public KeyboardHandler()
        {
            // currentState starts with no keys down, so the first Update copies that empty state
            // into previousState. A key held at startup is then reported as pressed on the first
            // frame.
            this.previousState = Keyboard.GetState();
        }
        #endregion
        #region Interface Methods
        public bool IsKeyDown(Keys key)
        {
            return this.currentState.IsKeyDown(key);
        }

        //Determine if a key is being held down
        public bool IsHoldingKey(Keys key)
        {
            return(this.currentState.IsKeyDown(key) && previousState.IsKeyDown(key));
        }

        public bool WasKeyPressed(Keys key)
        {
            // True only on the first Update at which the key is down.
            return(this.currentState.IsKeyDown(key) && this.previousState.IsKeyUp(key));
        }

        public bool HasReleasedKey(Keys key)
        {
            return (this.currentState.IsKeyUp(key) && this.previousState.IsKeyDown(key));
        }

        //Update the values held within the class. This method should be called before
        //any other call occor on a regular basis, the method can be called from within
        //the update statement of your game.
        public void Update()
        {
            // The current snapshot must be copied before reading a new one. Reversing these lines
            // makes both snapshots equal, so no transitions are ever seen.
            this.previousState = this.currentState;
            this.currentState = Keyboard.GetState();
        }
        #endregion
    }
}
