namespace Shopping.Shelves
{
    /// <summary>
    /// Marks a shelf of the shop row.
    /// </summary>
    public interface IShelf
    {
    }
}
