using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class StationeryProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private StationeryProductsIDs _productID;

        /// <summary>
        /// Fixes category to Stationery and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Stationery;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
