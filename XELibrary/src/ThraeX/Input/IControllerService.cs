namespace ThraeX.Input
{
    /// <summary>
    /// The players' input mappers, and which of them started the game.
    /// </summary>
    public interface IControllerService
    {
        /// <summary>
        /// The mapper of the player who pressed start; null until someone has.
        /// </summary>
        GameInputMapper GetActiveGameInputMapper();

        /// <summary>
        /// True when a player pressed start this frame; that player's mapper becomes the active one.
        /// </summary>
        bool WasGameStartInputActionTriggered();
    }
}
