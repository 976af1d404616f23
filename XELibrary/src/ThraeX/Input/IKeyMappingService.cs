using Microsoft.Xna.Framework.Input;

namespace ThraeX.Input
{
    /// <summary>
    /// Answers the key the game's configuration holds for a named action. The game registers one
    /// in Game.Services; GameInputMapper.GetKeyForAction asks it.
    /// </summary>
    public interface IKeyMappingService
    {
        Keys GetKeyForAction(string action);
    }
}
