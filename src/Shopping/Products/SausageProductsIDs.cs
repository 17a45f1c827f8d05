namespace Shopping.Products
{
    /// <summary>
    /// Sausage product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum SausageProductsIDs
    {
        Sausage_1 = 1,
        Sausage_2 = 2,
        Sausage_3 = 3,
        Sausage_4 = 4,
        Sausage_5 = 5,
        Sausage_6 = 6
    }
}
