/*
 * Tappable shelf product: a touch-down asks the gameplay controller to add it to the basket. Start
 * runs Init, where subclasses set the category and product ID before the base shows or hides the
 * object according to whether the products config has it unlocked. While enabled, it listens to
 * the controller's active-product and missing-product-count events. It pulses its scale when it
 * matches the active product and the speed it receives is negative. Disabling it removes the
 * listeners and stops the pulse chain.
 */
using DG.Tweening;
using System;
using UnityEngine;
using Zenject;

namespace Shopping.Products
{
    [RequireComponent(typeof(tk2dUIItem))]
    public class BaseProduct : MonoBehaviour, IProduct
    {
        [Inject] protected DiContainer _container = null;
        [Inject] protected readonly Config.GameplayConfig _gameplayConfig = null;
        [Inject] protected readonly ProductsConfigHolder _productsConfig = null;

        [Inject] private readonly ShoppingGameplayController _gameplayController = null;


        [Header("Base parameters")]
        [SerializeField] protected tk2dUIItem _uiItem;
        [SerializeField] protected BoxCollider _collider;
        private bool _infinitePulse = true;

        private Transform _transform = null;

        public Transform CatchedTransform 
        {
            get 
            {
                return _transform;
            }
        }

        protected Categories.CategoryIDs _category;
        public Categories.CategoryIDs Category 
        {
            get 
            {
                return _category;
            }
        }

        protected int _productIDValue;
        public int ProductID 
        {
            get 
            {
                return _productIDValue;
            }
        }

        private Boolean IsUnlocked 
        {
            get 
            {
                return _productsConfig.IsUnlocked(_category, _productIDValue);
            }
        }

        public Vector3 BasketProductSetupPoint 
        {
            get 
            {
                // Halfway between the collider's world centre and the first touch as seen by the
                // UI camera, with z set to 0. For example, a centre at (2,0) and a touch at (4,2)
                // give (3,1).
                var from = CatchedTransform.TransformPoint(_collider.center);
                var setPoint = tk2dUIManager.Instance.GetUICameraForControl(gameObject).ScreenToWorldPoint(UnityEngine.Input.GetTouch(0).position);
                setPoint.z = 0;
                from.z = 0;
                return Vector3.Lerp(from, setPoint, 0.5f);
            }
        }

        public virtual void Init() 
        {
            // Toggles only when the active state differs from the unlocked state.
            if (gameObject.activeSelf != IsUnlocked) 
            {
                gameObject.SetActive(IsUnlocked);
            }
        }

        public BaseProduct CreateCopyToMoveToBasket() 
        {
            // Instantiating through the container gives the copy its injected fields. The copy is
            // placed at this product's position and its collider is turned off.
            var copy = _container.InstantiatePrefabForComponent<BaseProduct>(this);
            copy.transform.position = transform.position;
            copy.DisableCollider();
            return copy;
        }

        public void DisableCollider() 
        {
            _collider.enabled = false;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        private void OnDown()
        {
            _gameplayController.TryToAddProductToBasket(this);
        }

        public virtual Boolean Compare(Categories.CategoryIDs category, Int32 productID)
        {
            return _category == category && _productIDValue == productID;
        }

        private void StartPulse() 
        {
            // Skips while a tween already runs on the transform, so a second pulse chain is not
            // stacked.
            if (DOTween.IsTweening(transform))
            {
                return;
            }
            _infinitePulse = true;
            Pulse();
        }

        private void StopPulse()
        {
            _infinitePulse = false;
        }

        private void Pulse() 
        {
            if (!_infinitePulse) 
            {
                return;
            }
            // Each round scales to 1.1 over 0.3 s after a 0.4 s delay and yoyos for 4 loops,
            // ending back at the starting scale. It then calls Pulse again. StopPulse only ends
            // the chain once the current round finishes.
            transform.DOScale(Vector3.one * 1.1f, 0.3f).SetDelay(0.4f).SetEase(Ease.InOutQuad).SetLoops(4, LoopType.Yoyo).OnComplete(Pulse);
        }

        private void PlayerSpeedChanged(Single newSpeed) 
        {
            if ( _gameplayController.CompareProductWithActive(this) && newSpeed < 0.0f) 
            {
                StartPulse();
            }
            else 
            {
                StopPulse();
            }
        }

        private void ActiveProductChanged() 
        {
            PlayerSpeedChanged(_gameplayController.CurrentMovementSpeedModifier);
        }

        private void Start() 
        {
            Init();
        }

        private void OnEnable()
        {
            if (!_uiItem)
            {
                _uiItem = GetComponent<tk2dUIItem>();
            }
            if (_collider == null) 
            {
                _collider = GetComponent<BoxCollider>();
            }

            _uiItem.OnDown += OnDown;
            // The controller subscriptions are skipped while the injected controller is still
            // null.
            if (_gameplayController != null) 
            {
                _gameplayController.OnActiveProductChanged += ActiveProductChanged;
                _gameplayController.OnMissingProductCountUpdated += PlayerSpeedChanged;
                // Applies the pulse state at once instead of waiting for the next event.
                PlayerSpeedChanged(_gameplayController.CurrentMovementSpeedModifier);
            }
        }

        private void OnDisable()
        {
            _uiItem.OnDown -= OnDown;
            if (_gameplayController != null)
            {
                _gameplayController.OnActiveProductChanged -= ActiveProductChanged;
                _gameplayController.OnMissingProductCountUpdated -= PlayerSpeedChanged;
                StopPulse();
            }
        }



        private void Awake()
        {
            _transform = transform;
        }
    }
}
