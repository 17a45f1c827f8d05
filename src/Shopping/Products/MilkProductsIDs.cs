namespace Shopping.Products
{
    /// <summary>
    /// Milk product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum MilkProductsIDs
    {
        Milk_1 = 1,
        Milk_2 = 2,
        Milk_3 = 3,
        Milk_4 = 4,
        Milk_5 = 5,
        Milk_6 = 6
    }
}
