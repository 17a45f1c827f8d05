using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class PicturesProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private PicturesProductsIDs _productID;

        /// <summary>
        /// Fixes category to Pictures and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Pictures;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
