/// <summary>
/// Character cycle states, from not or just completed to exited early or paid move-out.
/// </summary>
public enum CycleCharacterConfigState
{
    None = 0,
    NotCompleted = 1,
    JustCompleted = 2,
    Completed = 3,
    ExitWithoutFinish = 4,
    PaidMoveOutFromStore = 5
}
