/*
 * Fills a fixed table of store products keyed by InAppProduct in its constructor. It answers
 * lookups by enum and by store id, and reports whether any product is bought.
 */
using System.Collections.Generic;
using System.Linq;

namespace Store
{
    /// <summary>
    /// Every store product with its store id and purchase state.
    /// </summary>
    public class InAppDictionary : AbstractFactory<NonConcumableProductData, InAppProduct>
    {
        private readonly Dictionary<InAppProduct, NonConcumableProductData> _products = new Dictionary<InAppProduct, NonConcumableProductData>();

        public InAppDictionary()
        {
            Filling();
        }

        protected override void Filling()
        {
            _products[InAppProduct.FullVersion] = new NonConcumableProductData(InAppProduct.FullVersion, "full_version");
            _products[InAppProduct.Shelves] = new NonConcumableProductData(InAppProduct.Shelves, "shelves");
        }

        public override NonConcumableProductData GetObject(InAppProduct value)
        {
            NonConcumableProductData data;
            // A product missing from the table gives null, not an exception.
            return _products.TryGetValue(value, out data) ? data : null;
        }

        public NonConcumableProductData FindByProductId(string productId)
        {
            // Gives the first product whose id matches exactly, or null; ids are compared
            // case-sensitively.
            return _products.Values.FirstOrDefault(a => a.ProductId == productId);
        }

        public bool IsAnyPurchased()
        {
            // IsPurchased.Value is read on each call; nothing is cached here.
            return _products.Values.Any(a => a.IsPurchased.Value);
        }
    }
}
