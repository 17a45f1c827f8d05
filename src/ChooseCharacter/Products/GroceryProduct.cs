using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class GroceryProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private GroceryProductsIDs _productID;

        /// <summary>
        /// Fixes category to Grocery and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Grocery;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
