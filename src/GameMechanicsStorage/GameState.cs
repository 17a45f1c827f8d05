namespace GameMechanicsStorage
{
    /// <summary>
    /// Game flow states in the order they are entered; none = 0 is the state before init.
    /// </summary>
    public enum GameState
    {
        none = 0,
        init = 1,
        start = 2,
        end = 3
    }
}
