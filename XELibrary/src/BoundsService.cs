using System;
using Microsoft.Xna.Framework;

namespace XELibrary
{
    /// <summary>
    /// Keeps game objects inside the playfield plus a buffer around it: an object that goes past
    /// the buffer on one side comes back in past the buffer on the opposite side. Either edge of
    /// a pair may hold the smaller value.
    /// </summary>
    public class BoundsService : IBoundsService
    {
        #region Fields
        private BoundsRectangle playfield;
        private float buffer;
        #endregion

        #region Constructor
        public BoundsService(BoundsRectangle playfield, float buffer)
        {
            this.playfield = playfield;
            this.buffer = buffer;
        }
        #endregion

        #region IBoundsService Members
        /// <summary>
        /// The visible playfield, without the buffer.
        /// </summary>
        public BoundsRectangle Bounds
        {
            get { return this.playfield; }
        }

        public void ResetPlayfieldBounds(BoundsRectangle boundsRectangle)
        {
            this.playfield = boundsRectangle;
        }

        /// <summary>
        /// Takes the edges from the far plane of the frustum.
        /// </summary>
        public void ResetPlayfieldBounds(BoundingFrustum boundingFrustrum)
        {
            Vector3[] corners = boundingFrustrum.GetCorners();
            // Corners 4 and 6 are the far plane's top left and bottom right.
            this.playfield.left = corners[4].X;
            this.playfield.top = corners[4].Y;
            this.playfield.right = corners[6].X;
            this.playfield.bottom = corners[6].Y;
        }

        public void CheckGameObjectIsWithinBoundsAndWrapIfNecessary(GameObject gameObject)
        {
            float minimumX = Math.Min(this.playfield.left, this.playfield.right) - this.buffer;
            float maximumX = Math.Max(this.playfield.left, this.playfield.right) + this.buffer;
            float minimumY = Math.Min(this.playfield.top, this.playfield.bottom) - this.buffer;
            float maximumY = Math.Max(this.playfield.top, this.playfield.bottom) + this.buffer;
            Vector3 location = gameObject.Location;

            // The overshoot is kept, so the object carries on the same distance past the far edge.
            if (location.X > maximumX)
            {
                location.X -= maximumX - minimumX;
            }
            else if (location.X < minimumX)
            {
                location.X += maximumX - minimumX;
            }

            if (location.Y > maximumY)
            {
                location.Y -= maximumY - minimumY;
            }
            else if (location.Y < minimumY)
            {
                location.Y += maximumY - minimumY;
            }

            gameObject.Location = location;
        }

        /// <summary>
        /// True inside the visible playfield (edges included); the buffer does not count.
        /// </summary>
        public bool IsLocationWithinBounds(Vector3 location)
        {
            return location.X >= Math.Min(this.playfield.left, this.playfield.right) &&
                location.X <= Math.Max(this.playfield.left, this.playfield.right) &&
                location.Y >= Math.Min(this.playfield.top, this.playfield.bottom) &&
                location.Y <= Math.Max(this.playfield.top, this.playfield.bottom);
        }
        #endregion
    }
}
