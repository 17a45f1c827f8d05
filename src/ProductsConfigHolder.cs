/*
 * Asset that keeps per-product unlock settings and lists the products whose shelves are unlocked.
 */
using Shopping.Categories;
using Shopping.Config;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class ProductsConfigHolder : ScriptableObject
{
    [Inject] ShelfConfigHolder _shelfConfig;
    [SerializeField] private List<ProductConfig> _defaultProductsConfig;

    public bool IsUnlocked(CategoryIDs category, int productID)
    {
        ProductConfig productConfig = _defaultProductsConfig.Find(productConfig => productConfig.Category == category && productConfig.ProductID == productID);

        // An unknown product gets a config added to the list, so later lookups find it. Its
        // default unlock is true for IDs up to 4, so ID 3 starts unlocked and ID 5 starts locked.
        if(productConfig == null)
        {
            productConfig = new ProductConfig(category, productID, string.Empty);
            _defaultProductsConfig.Add(productConfig);
        }

        return productConfig.IsUnlocked;
    }

    /// <summary>
    /// Products on locked shelves are left out of both lists.
    /// </summary>
    public List<ProductConfig> UnlockedProducts => _defaultProductsConfig.FindAll(product => _shelfConfig.IsUnlocked(product.Category) && product.IsUnlocked).ToList();

    public List<ProductConfig> LockedProducts => _defaultProductsConfig.FindAll(product => _shelfConfig.IsUnlocked(product.Category) && !product.IsUnlocked).ToList();

}
