namespace RockBlaster
{
    /// <summary>
    /// Defines the types of bullets used in the game.
    /// </summary>
    public enum BulletType
    {
        /// <summary>
        /// A standard bullet (slugs of iron)
        /// </summary>
        STANDARD,

        /// <summary>
        /// A rapid firing, perhaps a 'laser' type of bullet
        /// </summary>
        RAPID_FIRE
    }
}
