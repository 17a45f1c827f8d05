/*
 * Preview whose Init reports the Sweet category and the sweet product ID chosen in the inspector
 * as an integer, then marks itself initialized.
 */
using Shopping.Products;
using System;
using UnityEngine;

namespace Shopping.Preview
{
    public class SweetProductPreview : BaseProductPreview
    {
        [Header("Product parameters")]
        [SerializeField, Space(10)] private SweetProductsIDs _productID;

        public override void Init()
        {
            _category = Categories.CategoryIDs.Sweet;
            _productIDValue = (Int32)_productID;
            base.Init();
        }
    }
}
