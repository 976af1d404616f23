namespace RockBlaster
{
    /// <summary>
    /// Defines all the valid states for the player object.
    /// </summary>
    public enum PlayerState
    {
        /// <summary>
        /// The player is alive
        /// </summary>
        ALIVE,

        /// <summary>
        /// The player is dead
        /// </summary>
        DEAD,
 
        /// <summary>
        /// The player is in hyperspace
        /// </summary>
        HYPERSPACE,

        /// <summary>
        /// The player is alive with the engine thrusting
        /// </summary>
        THRUST_ENGAGED
    }
}
