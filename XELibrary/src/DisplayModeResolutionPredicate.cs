/*
 * Checks whether a display mode's width and height both fit within a target resolution set at
 * construction.
 */
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    class DisplayModeResolutionPredicate
    {
        private int x = 0;
        private int y = 0;

        public DisplayModeResolutionPredicate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool ResolutionIsLessThanOrEqualToTarget(DisplayMode displayMode)
        {
            // Exceeding either dimension fails: a target of 800x600 rejects 1024x600 but accepts
            // 800x600.
            if (displayMode.Width > this.x || displayMode.Height > this.y)
            {
                return false;
            }
            return true;
        }
    }
}
