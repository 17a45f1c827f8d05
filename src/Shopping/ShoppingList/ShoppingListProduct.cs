/*
 * Holds one entry of the shopping list: its category and product ID, a basket pivot number and a
 * purchase status, plus scene views for the panel, the speech bubble and the basket. Only the four
 * backing fields marked JsonProperty are written to JSON. The views and the public properties are
 * JsonIgnore, so on a loaded instance the views are null until they are set again through the Set
 * methods, each of which hides the view it stores. Status changes raise OnStatusChanged, which
 * GameplayShoppingListPanelItem uses to switch its backgrounds.
 */
using UnityEngine;
using System;
using Shopping.Preview;
using Shopping.Products;
using Shopping.Categories;
using Newtonsoft.Json;

namespace Shopping.ShoppingList
{
    public class ShoppingListProduct
    {
        [JsonProperty]
        private CategoryIDs _category;
        [JsonProperty]
        private int _productIDValue;
        [JsonProperty]
        private int _basketPivotNumber;
        /// <summary>
        /// Newtonsoft writes this field directly on load, so a deserialized status raises no
        /// OnStatusChanged.
        /// </summary>
        [JsonProperty]
        private ProductStatus _status;

        [JsonIgnore]
        private BaseProductPreview _previewForShoppingPanel;
        [JsonIgnore]
        private BaseProductPreview _previewForBubble;
        [JsonIgnore]
        private BaseBasketProduct _basketProduct;

        /// <summary>
        /// Status starts at the enum default and the pivot number at 0 until they are set.
        /// </summary>
        public ShoppingListProduct(CategoryIDs category, int productID)
        {
            _category = category;
            _productIDValue = productID;
        }

        [JsonIgnore]
        public CategoryIDs Category
        {
            get
            {
                return _category;
            }
        }

        [JsonIgnore]
        public int ProductID
        {
            get
            {
                return _productIDValue;
            }
        }

        [JsonIgnore]
        public int BasketPivotNumber
        {
            get
            {
                return _basketPivotNumber;
            }
            set
            {
                _basketPivotNumber = value;
            }
        }

        [JsonIgnore]
        public ProductStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                // Setting the same value returns early, so listeners hear only real changes.
                if (_status == value)
                {
                    return;
                }

                // Stored before the event is raised, so a handler that reads Status sees the new
                // value.
                _status = value;

                if (OnStatusChanged != null)
                {
                    OnStatusChanged(value);
                }
            }
        }

        public event Action<ProductStatus> OnStatusChanged;

        [JsonIgnore]
        public BaseProductPreview ShoppingPanelPreview
        {
            get
            {
                return _previewForShoppingPanel;
            }
        }

        [JsonIgnore]
        public BaseProductPreview BubblePreview
        {
            get
            {
                return _previewForBubble;
            }            
        }

        /// <summary>
        /// True only when both parts match: an entry with product ID 7 matches Compare with the
        /// same category and 7, but not with 8.
        /// </summary>
        public bool Compare(CategoryIDs category, int productIDValue)
        {
            return this._category == category && this._productIDValue == productIDValue;
        }

        public void SetPreviewForShoppingPanel(BaseProductPreview newPreview)
        {
            _previewForShoppingPanel = newPreview;
            // The view starts hidden; this expects a non-null view, since its gameObject is read
            // at once.
            _previewForShoppingPanel.gameObject.SetActive(false);
        }

        public void SetPreviewForBubble(BaseProductPreview newPreview)
        {
            _previewForBubble = newPreview;
            _previewForBubble.gameObject.SetActive(false);
        }

        [JsonIgnore]
        public BaseBasketProduct BasketProduct
        {
            get
            {
                return _basketProduct;
            }
        }

        public void SetBasketProduct(BaseBasketProduct basketProduct)
        {
            _basketProduct = basketProduct;
            // Like the preview setters, it hides the stored object and expects it non-null.
            _basketProduct.gameObject.SetActive(false);
        }
    }
}
