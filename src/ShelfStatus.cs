/// <summary>
/// Shelf state: none, free, locked for cycles, or locked for in-app.
/// </summary>
public enum ShelfStatus
{
    None = 0,
    Free = 1,
    LockedForCycles = 2,
    LockedForInapp = 3
}
