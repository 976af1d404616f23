using System;
using Microsoft.Xna.Framework;

namespace XELibrary
{
    /// <summary>
    /// Vector helpers for movement in the XY play plane.
    /// </summary>
    public static class MathUtilities
    {
        /// <summary>
        /// A vector of the given length in the XY plane: 0 degrees points along +X and 90 degrees
        /// along +Y, matching a yaw about the Z axis.
        /// </summary>
        public static Vector3 CalculateThrustVector(float angleDegrees, float magnitude)
        {
            double angle = MathHelper.ToRadians(angleDegrees);
            return new Vector3((float)Math.Cos(angle) * magnitude, (float)Math.Sin(angle) * magnitude, 0.0f);
        }

        public static void RescaleVector(float scale, Vector3 vector, ref Vector3 result)
        {
            Vector3.Multiply(ref vector, scale, out result);
        }
    }
}
