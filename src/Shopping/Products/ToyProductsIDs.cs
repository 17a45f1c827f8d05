namespace Shopping.Products
{
    /// <summary>
    /// Toy product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum ToyProductsIDs
    {
        Toy_1 = 1,
        Toy_2 = 2,
        Toy_3 = 3,
        Toy_4 = 4,
        Toy_5 = 5,
        Toy_6 = 6
    }
}
