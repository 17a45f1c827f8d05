namespace Shopping.Products
{
    /// <summary>
    /// State of an item of the shopping list; stored as its number in the saved cycle.
    /// </summary>
    public enum ProductStatus
    {
        Inactive = 0,
        Active = 1,
        Bought = 2
    }
}
