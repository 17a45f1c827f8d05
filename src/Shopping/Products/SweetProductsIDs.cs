namespace Shopping.Products
{
    /// <summary>
    /// Sweet product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum SweetProductsIDs
    {
        Sweet_1 = 1,
        Sweet_2 = 2,
        Sweet_3 = 3,
        Sweet_4 = 4,
        Sweet_5 = 5,
        Sweet_6 = 6
    }
}
