namespace Shopping.Products
{
    /// <summary>
    /// Grocery product ids; only their numbers are used (ids up to 4 are unlocked by default).
    /// </summary>
    public enum GroceryProductsIDs
    {
        Grocery_1 = 1,
        Grocery_2 = 2,
        Grocery_3 = 3,
        Grocery_4 = 4,
        Grocery_5 = 5,
        Grocery_6 = 6
    }
}
