/*
 * Plain settable container for display mode, two volume levels and five key bindings, with no
 * defaults or validation, so each value starts at its type's default.
 */
using Microsoft.Xna.Framework.Input;

namespace RockBlaster
{
    /// <summary>
    /// Holds the player's configurable game settings.
    /// </summary>
    public class GameConfiguration
    {
        public bool Fullscreen { get; set; }

        public float MusicVolume { get; set; }

        public float SoundEffectsVolume { get; set; }

        public Keys TurnLeft { get; set; }

        public Keys TurnRight { get; set; }

        public Keys ForwardThrust { get; set; }

        public Keys FireWeapon { get; set; }

        public Keys Hyperspace { get; set; }
    }
}
