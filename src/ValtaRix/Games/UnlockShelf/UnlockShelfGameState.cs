/*
 * Three states with explicit numbers; Idle, with the value 0, is the default value.
 */
namespace ValtaRix.Games.UnlockShelf
{
    public enum UnlockShelfGameState
    {
        Idle = 0,
        AwaitAction = 1,
        ActionInProgress = 2
    }
}
