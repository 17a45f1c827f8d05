/*
 * Shelf product whose Init sets the Fruit category and the fruit ID chosen in the inspector, then
 * lets the base apply unlocked visibility.
 */
using System;
using UnityEngine;

namespace Shopping.Products
{
    public class FruitProduct : BaseProduct
    {
        [Header("Product parameters")]
        [SerializeField, Space(10)] private FruitProductsIDs _productID;

        public override void Init()
        {
            _category = Categories.CategoryIDs.Fruit;
            _productIDValue = (Int32)_productID;
            base.Init();
        }
    }
}
