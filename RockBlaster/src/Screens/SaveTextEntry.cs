/*
 * Declares a callback type that receives one string and returns nothing.
 */
namespace RockBlaster.Screens
{
    public delegate void SaveTextEntry(string stringValue);
}
