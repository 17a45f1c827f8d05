using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class MilkProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private MilkProductsIDs _productID;

        /// <summary>
        /// Fixes category to Milk and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Milk;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
