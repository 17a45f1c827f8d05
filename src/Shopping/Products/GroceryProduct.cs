/*
 * Shelf product whose Init sets the Grocery category and the grocery ID chosen in the inspector,
 * then lets the base apply unlocked visibility.
 */
using System;
using UnityEngine;

namespace Shopping.Products
{
    public class GroceryProduct : BaseProduct
    {
        [Header("Product parameters")]
        [SerializeField, Space(10)] private GroceryProductsIDs _productID;

        public override void Init()
        {
            _category = Categories.CategoryIDs.Grocery;
            _productIDValue = (Int32)_productID;
            base.Init();
        }
    }
}
