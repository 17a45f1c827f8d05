using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class PaperProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private PaperProductsIDs _productID;

        /// <summary>
        /// Fixes category to Paper and casts the enum to the shared id.
        /// </summary>
        public override void Init()
        {
            _category = CategoryIDs.Paper;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
