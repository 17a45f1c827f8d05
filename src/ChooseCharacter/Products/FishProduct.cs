using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class FishProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private FishProductsIDs _productID;

        /// <summary>
        /// Fixes category to Fish and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Fish;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
