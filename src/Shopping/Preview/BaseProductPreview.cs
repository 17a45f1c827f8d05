/*
 * Preview object whose Category and ProductIDValue getters run Init on the first read, so both
 * values are ready even if nothing has called Init. Subclasses override Init to fill both fields
 * and then call base, which sets the initialized flag.
 */
using System;
using UnityEngine;

namespace Shopping.Preview
{
    public class BaseProductPreview : MonoBehaviour, IProductPreview
    {  
        protected Categories.CategoryIDs _category;
        public Categories.CategoryIDs Category 
        {
            get 
            {
                if (!_isInitialized) 
                {
                    Init();
                }
                return _category;
            }
        }

        protected Int32 _productIDValue;
        public Int32 ProductIDValue 
        {
            get 
            {
                if (!_isInitialized) 
                {
                    Init();
                }
                return _productIDValue;
            }
        }
        
        private Boolean _isInitialized;

        /// <summary>
        /// Reparents to the given local position, zero by default, resets the scale to one, applies
        /// the layer to all children and activates the object.
        /// </summary>
        public void SetupAt(Transform parent, Int32 layer, Vector3 localPosition = new Vector3())
        {
            transform.SetParent(parent);
            transform.localPosition = localPosition;
            transform.localScale = Vector3.one;
            gameObject.SetLayerRecursively(layer);
            gameObject.SetActive(true);
        }

        public void Deactivate() 
        {
            gameObject.SetActive(false);
        }

        public virtual void Init() 
        {
            _isInitialized = true;
        }
    }
}
