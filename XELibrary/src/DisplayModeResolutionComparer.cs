using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace XELibrary
{
    /// <summary>
    /// Orders display modes by width, then by height, so the largest resolution sorts last.
    /// </summary>
    class DisplayModeResolutionComparer : IComparer<DisplayMode>
    {
        public int Compare(DisplayMode x, DisplayMode y)
        {
            if (x.Width != y.Width)
            {
                return x.Width.CompareTo(y.Width);
            }
            return x.Height.CompareTo(y.Height);
        }
    }
}
