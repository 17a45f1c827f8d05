namespace Shopping.Products
{
    /// <summary>
    /// Tea product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum TeaProductsIDs
    {
        Tea_1 = 1,
        Tea_2 = 2,
        Tea_3 = 3,
        Tea_4 = 4,
        Tea_5 = 5,
        Tea_6 = 6
    }
}
