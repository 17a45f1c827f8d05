/*
 * Shows a shelf product only while its category and id are unlocked in the products config.
 * Subclasses set the category and id before calling the base Init, which also runs on every
 * enable.
 */
using Shopping.Categories;
using UnityEngine;
using Zenject;

namespace ChooseCharacter.Products
{
    public class BaseProduct : MonoBehaviour
    {
        [Inject] protected readonly ProductsConfigHolder _productsConfig;

        protected CategoryIDs _category;
        protected int _productIDValue;

        public CategoryIDs Category
        {
            get { return _category; }
        }

        public int ProductID
        {
            get { return _productIDValue; }
        }

        private bool IsUnlocked 
        {
            get { return _productsConfig.IsUnlocked(_category, _productIDValue); }
        }

        public virtual void Init()
        {
            // Because OnEnable calls Init, activating a product that is still locked hides it
            // again at once.
            if (gameObject.activeSelf != IsUnlocked)
            {
                gameObject.SetActive(IsUnlocked);
            }
        }

        private void OnEnable()
        {
            Init();
        }
    }
}
