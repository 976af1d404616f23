namespace RockBlaster.GameRules
{
    /// <summary>
    /// The stages the tutorial moves through.
    /// </summary>
    internal enum TutorialStage
    {
        /// <summary>
        /// Control popups
        /// </summary>
        Controls,

        /// <summary>
        /// Meteor swarm
        /// </summary>
        MeteorSwarmMode,

        /// <summary>
        /// Survival mode
        /// </summary>
        SurvivalMode,

        /// <summary>
        /// Classic mode
        /// </summary>
        ClassicMode,

        /// <summary>
        /// All hints are displayed
        /// </summary>
        Complete
    }
}
