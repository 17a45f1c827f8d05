namespace Shopping.Products
{
    /// <summary>
    /// Marks a product on a shelf.
    /// </summary>
    public interface IProduct
    {
    }
}
