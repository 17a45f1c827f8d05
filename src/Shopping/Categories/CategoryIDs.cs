namespace Shopping.Categories
{
    /// <summary>
    /// Shelf and product categories. None = 0 means "no category" (nothing spawned yet, no shelf to
    /// unlock). The names are part of PlayerPrefs keys and the numbers are stored in configs.
    /// </summary>
    public enum CategoryIDs
    {
        None = 0,
        Bread = 1,
        CannedFood = 2,
        Fish = 4,
        Fruit = 5,
        Grocery = 6,
        Milk = 7,
        Paper = 8,
        Pictures = 9,
        Sausage = 10,
        Stationery = 11,
        Sweet = 12,
        Tea = 13,
        Toy = 14
    }
}
