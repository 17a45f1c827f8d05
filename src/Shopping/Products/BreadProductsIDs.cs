namespace Shopping.Products
{
    /// <summary>
    /// Bread product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum BreadProductsIDs
    {
        Bread_1 = 1,
        Bread_2 = 2,
        Bread_3 = 3,
        Bread_4 = 4,
        Bread_5 = 5,
        Bread_6 = 6
    }
}
