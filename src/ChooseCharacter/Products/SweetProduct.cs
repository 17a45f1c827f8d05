using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class SweetProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private SweetProductsIDs _productID;

        /// <summary>
        /// Fixes category to Sweet and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Sweet;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
