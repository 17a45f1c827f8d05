using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class FruitProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private FruitProductsIDs _productID;

        /// <summary>
        /// Fixes category to Fruit and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Fruit;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
