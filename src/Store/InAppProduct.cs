namespace Store
{
    /// <summary>
    /// Non-consumable products sold in the store.
    /// </summary>
    public enum InAppProduct
    {
        FullVersion = 0,
        Shelves = 1
    }
}
