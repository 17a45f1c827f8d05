using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class ToyProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private ToyProductsIDs _productID;

        /// <summary>
        /// Fixes category to Toy and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Toy;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
