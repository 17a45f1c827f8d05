/*
 * Preview whose Init reports the CannedFood category and the canned food product ID chosen in the
 * inspector as an integer, then marks itself initialized.
 */
using Shopping.Products;
using System;
using UnityEngine;

namespace Shopping.Preview
{
    public class CannedFoodProductPreview : BaseProductPreview
    {
        [Header("Product parameters")]
        [SerializeField, Space(10)] private CannedFoodProductsIDs _productID;

        public override void Init()
        {
            _category = Categories.CategoryIDs.CannedFood;
            _productIDValue = (Int32)_productID;
            base.Init();
        }
    }
}
