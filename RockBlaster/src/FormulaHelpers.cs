namespace RockBlaster
{
    using System;
    
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Providers static methods containing specific game metrics and formulae.
    /// </summary>
    /// <remarks>
    /// For some values, making the method inline will make a big difference to the
    /// game's performance - these methods are not declared inline, see
    /// http://blogs.msdn.com/shawnhar/archive/2007/11/27/inline-methods-in-c-3-0.aspx.
    /// </remarks>
    public class FormulaHelpers
    {
        public static float NormaliseThrustAmount(float rawThrustInput)
        {
            // Passes thrust through unchanged.
            return rawThrustInput;
        }

        public static float NormaliseRotationInput(float rawRotationInput)
        {
            // Exponent 3.7 keeps small stick movement fine, e.g. 0.5 gives about 0.077, while 1
            // stays 1; the sign is then restored.
            var input = (float)Math.Pow(Math.Abs(rawRotationInput), 3.7);

            if (rawRotationInput < 0f)
            {
                input = -input;
            }

            return input;
        }
    }
}
