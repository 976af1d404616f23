/*
 * Fades a GameObject's Alpha down and back up over about three seconds, using a quadratic in
 * elapsed time. StartEffect resets the accumulated time, marks the effect active and sets full
 * opacity. Each Update then adds the frame's seconds and recomputes Alpha, and StopEffect clears
 * the flag and sets Alpha back to 1.
 */
using Microsoft.Xna.Framework;

namespace XELibrary
{
    public class FadeOutInGameObjectEffect : IGameObjectEffect
    {
        #region Fields
        private GameObject gameObject;
        private bool isActive;
        private GameTime effectStartGameTime;
        private float elapsedTime;
        #endregion

        #region Constructor
        public FadeOutInGameObjectEffect(GameObject gameObject)
        {
            this.gameObject = gameObject;
            this.isActive = false;
        }
        #endregion
        #region Accessor Methods
        public bool IsActive
        {
            get { return isActive; }
        }
        #endregion
        #region Interface Methods
        public void StartEffect(GameTime gameTime)
        {
            effectStartGameTime = gameTime;
            elapsedTime = 0;
            isActive = true;
            gameObject.Alpha = 1.0f;
        }

        public void Update(GameTime gameTime)
        {            
            elapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // With steady 1/60 s frames, the first Update gives x = 1/60 − 1/60 = 0, so the curve
            // starts from Alpha 1.
            float x = (float)(elapsedTime - effectStartGameTime.ElapsedGameTime.TotalSeconds);      
            // x = 0 gives 1 and x = 3 gives 1 again. Alpha reaches 0 near x ≈ 0.33 and x ≈ 2.67,
            // and the curve goes down to −1.53 at x = 1.5, which GameObject clamps to 0.
            gameObject.Alpha = (float)(1 - (3.375 * x) + (1.125 * x * x));

        }

        public void StopEffect()
        {
            isActive = false;
            gameObject.Alpha = 1.0f;
        }


        #endregion

    }
}
