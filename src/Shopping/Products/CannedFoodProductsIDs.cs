namespace Shopping.Products
{
    /// <summary>
    /// CannedFood product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum CannedFoodProductsIDs
    {
        CannedFood_1 = 1,
        CannedFood_2 = 2,
        CannedFood_3 = 3,
        CannedFood_4 = 4,
        CannedFood_5 = 5,
        CannedFood_6 = 6
    }
}
