namespace Shopping.Products
{
    // Product ids per category; only their numbers are used (ids up to 4 are unlocked by default).
    public enum BreadProductsIDs { Bread_1 = 1, Bread_2 = 2, Bread_3 = 3, Bread_4 = 4, Bread_5 = 5, Bread_6 = 6 }
    public enum CannedFoodProductsIDs { CannedFood_1 = 1, CannedFood_2 = 2, CannedFood_3 = 3, CannedFood_4 = 4, CannedFood_5 = 5, CannedFood_6 = 6 }
    public enum FishProductsIDs { Fish_1 = 1, Fish_2 = 2, Fish_3 = 3, Fish_4 = 4, Fish_5 = 5, Fish_6 = 6 }
    public enum FruitProductsIDs { Fruit_1 = 1, Fruit_2 = 2, Fruit_3 = 3, Fruit_4 = 4, Fruit_5 = 5, Fruit_6 = 6 }
    public enum GroceryProductsIDs { Grocery_1 = 1, Grocery_2 = 2, Grocery_3 = 3, Grocery_4 = 4, Grocery_5 = 5, Grocery_6 = 6 }
    public enum MilkProductsIDs { Milk_1 = 1, Milk_2 = 2, Milk_3 = 3, Milk_4 = 4, Milk_5 = 5, Milk_6 = 6 }
    public enum PaperProductsIDs { Paper_1 = 1, Paper_2 = 2, Paper_3 = 3, Paper_4 = 4, Paper_5 = 5, Paper_6 = 6 }
    public enum PicturesProductsIDs { Pictures_1 = 1, Pictures_2 = 2, Pictures_3 = 3, Pictures_4 = 4, Pictures_5 = 5, Pictures_6 = 6 }
    public enum SausageProductsIDs { Sausage_1 = 1, Sausage_2 = 2, Sausage_3 = 3, Sausage_4 = 4, Sausage_5 = 5, Sausage_6 = 6 }
    public enum StationeryProductsIDs { Stationery_1 = 1, Stationery_2 = 2, Stationery_3 = 3, Stationery_4 = 4, Stationery_5 = 5, Stationery_6 = 6 }
    public enum SweetProductsIDs { Sweet_1 = 1, Sweet_2 = 2, Sweet_3 = 3, Sweet_4 = 4, Sweet_5 = 5, Sweet_6 = 6 }
    public enum TeaProductsIDs { Tea_1 = 1, Tea_2 = 2, Tea_3 = 3, Tea_4 = 4, Tea_5 = 5, Tea_6 = 6 }
    public enum ToyProductsIDs { Toy_1 = 1, Toy_2 = 2, Toy_3 = 3, Toy_4 = 4, Toy_5 = 5, Toy_6 = 6 }
}
