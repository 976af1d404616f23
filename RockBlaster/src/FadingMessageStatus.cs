namespace RockBlaster
{
    /// <summary>
    /// Defines the states of a fading message display.
    /// </summary>
    internal enum FadingMessageStatus
    {
        /// <summary>
        /// Waiting for messages to display
        /// </summary>
        WAITING_FOR_MESSAGES,

        /// <summary>
        /// Fading the current message out
        /// </summary>
        FADE_OUT_MESSAGE
    }
}
