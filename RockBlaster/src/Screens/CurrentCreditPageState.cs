namespace RockBlaster.Screens
{
    /// <summary>
    /// The fade-in, wait and fade-out phases of a single credit page.
    /// </summary>
    internal enum CurrentCreditPageState
    {
        /// <summary>
        /// Fading the logo in
        /// </summary>
        FADE_IN,

        /// <summary>
        /// Waiting for user to move on (or logo to fade out)
        /// </summary>
        WAIT,

        /// <summary>
        /// Fading the logo out
        /// </summary>
        FADE_OUT
    }
}
