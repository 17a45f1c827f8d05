/*
 * Supplies gameplay scene content: the shelves whose categories are unlocked, basket product
 * instances, and shopping lists whose products come with preview and basket objects.
 * GetNewShoppingList draws from ProductsConfigHolder's unlocked products. The Restore methods
 * rebuild the same objects for an existing list from each entry's category and product ID.
 * ProductConfig keeps one product's unlock flag in a stored boolean keyed by category and ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shopping.Categories;
using  Shopping.Products;
using Zenject;
using Shopping.Preview;
using Shopping.Shelves;
using Shopping.ShoppingList;

namespace Shopping.Config
{
    public class GameplayConfig : ScriptableObject
    {
        [Inject] private DiContainer _diContainer;
        [Inject] private ProductsConfigHolder _productsConfig;
        [Inject] private ShelfConfigHolder _shelfConfig;
        [SerializeField] private List<BaseShelf> _shelfes;
        [SerializeField] private List<BaseBasketProduct> _basketProducts;

        [SerializeField] private List<BaseProductPreview> _productPreviews;

        /// <summary>
        /// Filtered on every read, so a shelf appears as soon as its category unlocks.
        /// </summary>
        public List<BaseShelf> Shelfes => _shelfes.FindAll(shelf => _shelfConfig.IsUnlocked(shelf.Category)).ToList();

        public BaseBasketProduct GetProduct(CategoryIDs category, int productIDValue)
        {
            BaseBasketProduct basketProduct = _basketProducts.Find(obj => obj.Category == category && obj.ProductIDValue == productIDValue);
            // Instantiated through the container, so the copy receives its injections. The
            // category and ID pair needs a prefab in the list.
            return _diContainer.InstantiatePrefabForComponent<BaseBasketProduct>(basketProduct);
        }

        public List<ShoppingListProduct> GetNewShoppingList(int count)
        {
            List<ProductConfig> unlockedProducts = _productsConfig.UnlockedProducts;

            // Picks one random product per category, then random removals trim the list to count.
            // For example, five categories with a count of 3 lose two candidates.
            List<ProductConfig> shoppingProducts = unlockedProducts.GroupBy(product => product.Category).Select(obj => obj.ToList().GetRandomItem()).ToList();

            while (shoppingProducts.Count > count) shoppingProducts.RemoveRandomItem();

            // Can end up with fewer than count entries when art is missing for some products.
            List<ShoppingListProduct> result = new List<ShoppingListProduct>();
            shoppingProducts.ForEach(obj =>
            {
                ShoppingListProduct product = new ShoppingListProduct(obj.Category, obj.ProductID);
                BaseProductPreview preview = _productPreviews.Find(preview => preview.Category == obj.Category && preview.ProductIDValue == obj.ProductID);
                BaseBasketProduct basketProductPrefab = _basketProducts.Find(basketProductPrefab => basketProductPrefab.Category == obj.Category && basketProductPrefab.ProductIDValue == obj.ProductID);

                // Missing art is logged and the product is left off the list.
                if (preview == null) Debug.Log($"<color=red>Null preview for category {obj.Category}, product {obj.ProductID}</color>");
                if (basketProductPrefab == null) Debug.Log($"<color=red>Null basket product for category {obj.Category}, product {obj.ProductID}</color>");
                if (preview == null || basketProductPrefab == null) return;


                // The panel and the bubble each get their own preview copy, plus one basket copy.
                // These copies use Object.Instantiate rather than the container, so Zenject
                // injects nothing into them.
                BaseProductPreview panelPreview = Object.Instantiate(preview);
                BaseProductPreview bubblePreview = Object.Instantiate(preview);
                BaseBasketProduct basketProduct = Object.Instantiate(basketProductPrefab);

                product.SetPreviewForShoppingPanel(panelPreview);
                product.SetPreviewForBubble(bubblePreview);
                product.SetBasketProduct(basketProduct);

                result.Add(product);
            });

            // Shuffled by random sort keys, so the list order does not follow the category
            // grouping.
            result = result.OrderBy(obj => Random.Range(0f, 1f)).ToList();

            return result;
        }

        /// <summary>
        /// Gives each entry a new basket instance found by category and product ID. Unlike
        /// GetNewShoppingList it skips no entry, so each entry needs a matching prefab.
        /// </summary>
        public void RestoreBasketProducts(List<ShoppingListProduct> shoppingList)
        {
            shoppingList.ForEach(obj =>
            {
                BaseBasketProduct basketProductPrefab = _basketProducts.Find(basketProductPrefab => basketProductPrefab.Category == obj.Category && basketProductPrefab.ProductIDValue == obj.ProductID);
                BaseBasketProduct basketProduct = Object.Instantiate<BaseBasketProduct>(basketProductPrefab);
                obj.SetBasketProduct(basketProduct);
            });
        }

        /// <summary>
        /// Does the same for the two preview copies; every entry needs a matching preview.
        /// </summary>
        public void RestorePanelAndBubbleProducts(List<ShoppingListProduct> shoppingList)
        {
            shoppingList.ForEach(obj =>
            {
                BaseProductPreview preview = _productPreviews.Find(preview => preview.Category == obj.Category && preview.ProductIDValue == obj.ProductID);
                BaseProductPreview panelPreview = Object.Instantiate(preview);
                BaseProductPreview bubblePreview = Object.Instantiate(preview);

                obj.SetPreviewForShoppingPanel(panelPreview);
                obj.SetPreviewForBubble(bubblePreview);
            });
        }

    }

    [System.Serializable]
    public class ProductConfig
    {
        [HideInInspector] public string _name;
        [SerializeField, HideInInspector] public CategoryIDs _category;
        [SerializeField, HideInInspector] private int _productID;

        [SerializeField] private bool _isUnlockedDefault = false;

        private SerializedPrefsBool _isUnlocked;

        public ProductConfig(CategoryIDs category, int productID, string name)
        {
            _category = category;
            _productID = productID;
            _name = name;
            // IDs of 4 or less start unlocked. For example, ID 4 defaults to true and ID 5 to
            // false.
            _isUnlockedDefault = productID > 4 ? false : true;
        }

        public string Name => _name;
        public CategoryIDs Category => _category;
        public int ProductID => _productID;

        public bool IsUnlocked
        {
            get
            {
                // Every read builds the wrapper anew with the key category.ID.IsUnlocked passed
                // through EncryptToBase64, and the configured default.
                _isUnlocked = new SerializedPrefsBool(($"{_category.ToString()}.{_productID.ToString()}.IsUnlocked").EncryptToBase64(), _isUnlockedDefault);
                return _isUnlocked.Value;
            }
            set
            {
                // Reuses a wrapper the getter already made, or creates one with the same key.
                if (_isUnlocked == null) _isUnlocked = new SerializedPrefsBool(($"{ _category.ToString()}.{_productID.ToString()}.IsUnlocked").EncryptToBase64(), _isUnlockedDefault);
                _isUnlocked.Value = value;
            }
        }

    }
}
