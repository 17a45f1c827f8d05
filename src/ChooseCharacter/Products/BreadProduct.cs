/*
 * Bread shelf product: Init turns the serialized bread id into the category and integer id that
 * the base unlock check reads.
 */
using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class BreadProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private BreadProductsIDs _productID;

        public override void Init()
        {
            _category = CategoryIDs.Bread;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
