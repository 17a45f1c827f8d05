using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class TeaProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private TeaProductsIDs _productID;

        /// <summary>
        /// Fixes category to Tea and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Tea;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
