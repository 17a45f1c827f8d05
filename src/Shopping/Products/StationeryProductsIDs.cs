namespace Shopping.Products
{
    /// <summary>
    /// Stationery product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum StationeryProductsIDs
    {
        Stationery_1 = 1,
        Stationery_2 = 2,
        Stationery_3 = 3,
        Stationery_4 = 4,
        Stationery_5 = 5,
        Stationery_6 = 6
    }
}
