using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class SausageProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private SausageProductsIDs _productID;

        /// <summary>
        /// Fixes category to Sausage and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Sausage;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
