namespace Shopping.Products
{
    /// <summary>
    /// Paper product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum PaperProductsIDs
    {
        Paper_1 = 1,
        Paper_2 = 2,
        Paper_3 = 3,
        Paper_4 = 4,
        Paper_5 = 5,
        Paper_6 = 6
    }
}
