/// <summary>
/// Direction of a movement button: none at 0, then left or right.
/// </summary>
public enum CatchTheEggsMovementButtonDirection
{
    None = 0,
    Left = 1,
    Right = 2
}
