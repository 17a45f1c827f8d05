/*
 * Canned-food shelf product: before the base unlock check runs, Init turns the serialized id into
 * the category and integer id that the check reads.
 */
using Zenject;
using UnityEngine;
using Shopping.Categories;
using Shopping.Products;

namespace ChooseCharacter.Products
{
    public class CannedFoodProduct : BaseProduct
    {
        [Space(10f)]
        [Header("Product parameters")]
        [SerializeField] private CannedFoodProductsIDs _productID;

        public override void Init()
        {
            _category = CategoryIDs.CannedFood;
            _productIDValue = (int)_productID;
            base.Init();
        }
    }
}
