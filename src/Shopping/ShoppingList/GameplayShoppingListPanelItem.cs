/*
 * One slot of the shopping list panel, which shows a product's panel preview and switches between
 * inactive, current and done backgrounds as the product's status changes. InitWithProduct places
 * the preview, subscribes to the product's status event and applies the current status at once.
 * The collider, and so pressing, is switched on for Active and off for Inactive and Bought. A
 * press asks the gameplay controller to add a product to the basket, and OnDestroy drops the
 * status subscription.
 */
using UnityEngine;
using Zenject;
using Shopping.Products;

namespace Shopping.ShoppingList
{
    public class GameplayShoppingListPanelItem : AbstractButton
    {
        [Inject]
        private ShoppingGameplayController _gameplayController;
        
        [SerializeField]
        private Transform _productPreviewWP;

        [SerializeField]
        private Transform _productBGInactive;
        [SerializeField]
        private Transform _productBGCurrent;
        [SerializeField]
        private Transform _productBGDone;

        public Transform ProductPreviewWP
        {
            get
            {
                return _productPreviewWP;
            }
        }

        private ShoppingListProduct _trackedProduct;

        public void InitWithProduct(ShoppingListProduct product)
        {
            _trackedProduct = product;
            _trackedProduct.ShoppingPanelPreview.SetupAt(_productPreviewWP, 5, Vector3.zero);
            // OnDestroy removes the handler only from the last product passed here.
            _trackedProduct.OnStatusChanged += OnProductStatusChanged;
            // Enabled here, then possibly disabled straight away by the status handler below.
            Collider.enabled = true;
            OnProductStatusChanged(_trackedProduct.Status);
        }

        protected override void ButtonAction()
        {
            // No product is passed; the controller decides what to add.
            _gameplayController.TryToAddProductToBasket();
        }

        private void OnProductStatusChanged(ProductStatus newStatus)
        {
            // Statuses outside these three leave the backgrounds and the collider unchanged.
            switch (newStatus)
            {
                case ProductStatus.Inactive:
                    SetInactiveStatus();
                    break;
                case ProductStatus.Active:
                    SetActiveStatus();
                    break;
                case ProductStatus.Bought:
                    SetBoughtStatus();
                    break;
            }
        }

        private void SetInactiveStatus()
        {
            _productBGInactive.gameObject.SetActive(true);
            _productBGCurrent.gameObject.SetActive(false);
            _productBGDone.gameObject.SetActive(false);
            
            Collider.enabled = false;
        }

        private void SetActiveStatus()
        {
            // The done background is not touched, so it keeps whatever state the previous status
            // left.
            _productBGInactive.gameObject.SetActive(false);
            _productBGCurrent.gameObject.SetActive(true);


            Collider.enabled = true;
        }

        private void SetBoughtStatus()
        {
            // The inactive background is left as it was; coming from Active it is already hidden.
            _productBGCurrent.gameObject.SetActive(false);
            _productBGDone.gameObject.SetActive(true);


            Collider.enabled = false;
        }

        private void OnDestroy()
        {
            // Null when InitWithProduct never ran, in which case there is nothing to unsubscribe.
            if (_trackedProduct != null)
            {
                _trackedProduct.OnStatusChanged -= OnProductStatusChanged;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            // Keeps the slot unpressable until InitWithProduct applies a status.
            Collider.enabled = false;
        }
    }
}
