/// <summary>
/// Identifies three draggable products as 0 to 2, with no none value.
/// </summary>
public enum DragProductId
{
    Korj = 0,
    Kompot = 1,
    Sweety = 2
}
