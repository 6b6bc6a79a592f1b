/*
 * Declares ten game states, valued 0 to 9 by declaration order.
 */
namespace Core
{
    public enum GameState
    {
        Init,
        TapToPlay,
        MoveToNextPreset,
        Gameplay,
        Lose,
        Win,
        Chests,
        Restarting,
        Escape,
        Chase
    }
}
