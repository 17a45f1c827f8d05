/*
 * Preview whose Init reports the Pictures category and the pictures product ID chosen in the
 * inspector as an integer, then marks itself initialized.
 */
using Shopping.Products;
using System;
using UnityEngine;

namespace Shopping.Preview
{
    public class PicturesProductPreview : BaseProductPreview
    {
        [Header("Product parameters")]
        [SerializeField, Space(10)] private PicturesProductsIDs _productID;

        public override void Init()
        {
            _category = Categories.CategoryIDs.Pictures;
            _productIDValue = (Int32)_productID;
            base.Init();
        }
    }
}
