namespace RockBlaster
{
	/// <summary>
	/// This enumeration indentifies the size of the asteroid.
	/// </summary>
	public enum AsteroidSize
	{
        /// <summary>
        /// A small asteroid
        /// </summary>
        SMALL,

        /// <summary>
        /// A medium sized asteroid
        /// </summary>
        MEDIUM,

        /// <summary>
        /// A large asteroid
        /// </summary>
        LARGE
	}
}
