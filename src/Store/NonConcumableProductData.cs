namespace Store
{
    /// <summary>
    /// A product bought once and owned for good. IsPurchased is kept in memory only and is set by
    /// the in-app manager from the store's answer, never from saved settings.
    /// </summary>
    public class NonConcumableProductData
    {
        public class PurchaseFlag
        {
            public bool Value { get; internal set; }
        }

        public InAppProduct Product { get; private set; }
        public string ProductId { get; private set; }
        public PurchaseFlag IsPurchased { get; private set; }

        public NonConcumableProductData(InAppProduct product, string productId)
        {
            Product = product;
            ProductId = productId;
            IsPurchased = new PurchaseFlag();
        }
    }
}
