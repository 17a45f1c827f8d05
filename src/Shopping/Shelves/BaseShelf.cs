/*
 * Spawnable shelf chunk that exposes its category and the world position of its change-product
 * point, which the spawner compares with the camera's left point. Each time the shelf is enabled,
 * it calls Init on every listed product, which applies that product's unlocked visibility again.
 */
using Shopping.Products;
using System.Collections.Generic;
using UnityEngine;

namespace Shopping.Shelves
{
    public class BaseShelf : SimpleSpawnObject, IShelf
    {
        [SerializeField] private Transform _changeProductPoint = null;
        [SerializeField] private Categories.CategoryIDs _category;
        [SerializeField] private List<BaseProduct> _products = null;



        public Vector3 ChangeProductPoint
        {
            get
            {
                return _changeProductPoint.position;
            }
        }

        public Categories.CategoryIDs Category
        {
            get
            {
                return _category;
            }
        }


        public virtual void Init()
        {
            _products.ForEach((BaseProduct product) =>
            {
                product.Init();
            });
        }

        private void OnEnable()
        {
            Init();
        }
    }
}
