namespace Shopping.Products
{
    /// <summary>
    /// Fish product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum FishProductsIDs
    {
        Fish_1 = 1,
        Fish_2 = 2,
        Fish_3 = 3,
        Fish_4 = 4,
        Fish_5 = 5,
        Fish_6 = 6
    }
}
