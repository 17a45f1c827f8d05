namespace Shopping.Preview
{
    /// <summary>
    /// Marks a product picture shown in the shopping list and the speech bubble.
    /// </summary>
    public interface IProductPreview
    {
    }
}
