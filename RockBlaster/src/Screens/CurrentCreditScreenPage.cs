/*
 * Enumerates four page identifiers, MS_LOGO, CODE, ART and SOUND, in declaration order.
 */
namespace RockBlaster.Screens
{
    internal enum CurrentCreditScreenPage
    {
        MS_LOGO,
        CODE,
        ART,
        SOUND
    }
}
