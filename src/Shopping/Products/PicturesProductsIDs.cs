namespace Shopping.Products
{
    /// <summary>
    /// Pictures product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum PicturesProductsIDs
    {
        Pictures_1 = 1,
        Pictures_2 = 2,
        Pictures_3 = 3,
        Pictures_4 = 4,
        Pictures_5 = 5,
        Pictures_6 = 6
    }
}
