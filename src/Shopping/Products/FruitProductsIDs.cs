namespace Shopping.Products
{
    /// <summary>
    /// Fruit product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum FruitProductsIDs
    {
        Fruit_1 = 1,
        Fruit_2 = 2,
        Fruit_3 = 3,
        Fruit_4 = 4,
        Fruit_5 = 5,
        Fruit_6 = 6
    }
}
