/*
 * Popup window that presents a newly unlocked product and, on closing, carries it to its shelf.
 * Zenject's Init receives the product and the target shelf, parents the product under
 * _newProductWP and hides it. Showing plays sounds and spins the star transforms. Hiding runs a
 * timed coroutine that fades the window, reveals and enlarges the product, scrolls the list to the
 * shelf and flies the product into its slot. Only then does it invoke the hide callback and
 * CheckFeedbackOrRate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChooseCharacter.Shelf;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Shopping.Products;

namespace ValtaRix.Modules.Popup.Popups.StoreRepair
{
    public class PopupUnlockProduct : PopupScreenWindow
    {
        [Inject] private LevelChanger _levelChanger;
        [Inject] private ChooseCharacterController _chooseCharacterController;

        [Space(10)]
        [Header("Popup params")]
        [SerializeField] private Transform _newProductWP;

        [SerializeField] private Transform _customCloseButton;

        BaseBasketProduct _product;
        ChooseCharacterShelf _productShelf;
        tk2dUIScrollableArea _scrollableArea;
        /// <summary>
        /// Passed on unchanged to CheckFeedbackOrRate after the hide sequence finishes.
        /// </summary>
        bool _cycleCompleted;

        [SerializeField] List<tk2dSprite> stars;
        [SerializeField] tk2dSprite box;
        [SerializeField] tk2dSprite popupCharacterSprite;
        [SerializeField] tk2dBaseSprite darkBg;
        [SerializeField] List<Transform> starsTransforms;

        [SerializeField] private string showSound = "s_popupNewProduct1";
        [SerializeField] private List<string> voiceLines = new List<string> { "v_d_wellDone3", "v_d_wellDone4", "v_d_wellDone5" }; 

        [Inject]
        public void Init(BaseBasketProduct product, ChooseCharacterShelf productShelf, tk2dUIScrollableArea scrollableArea, bool cycleCompleted)
        {
            _product = product;
            _productShelf = productShelf;
            _scrollableArea = scrollableArea;
            _cycleCompleted = cycleCompleted;
            // The caught transform sits at the origin of _newProductWP. The whole hierarchy goes
            // to the Popup layer and stays inactive until HidePopupAnimations switches it on.
            _product.CatchedTransform.SetParent(_newProductWP);
            _product.CatchedTransform.localPosition = Vector3.zero;
            _product.gameObject.SetLayerRecursively((int)UnityLayers.Popup);
            _product.gameObject.SetActive(false);
        }

        protected override void OnShow(Action callback)
        {
            // The caller's callback, the close button and the star spin all wait until the base
            // show has completed.
            base.OnShow(() =>
                {
                    callback?.Invoke();
                    _customCloseButton.gameObject.SetActive(true);

                    StartCoroutine(ShowProduct());
                }
            );
        }

        protected override void Awake()
        {
            base.Awake();
            // The close button is hidden from creation until the show completes, and hidden again
            // as soon as hiding starts.
            _customCloseButton.gameObject.SetActive(false);
        }

        protected override void OnHide(Action callback)
        {
            _customCloseButton.gameObject.SetActive(false);

            if (_isShowSound)
            {
                _soundManager.PlaySfx("ui_popupHide");
            }

            // The hide callback is handed to the coroutine and runs only at its end, about six
            // seconds later.
            StartCoroutine(HidePopupAnimations(callback));
        }

        private IEnumerator ShowProduct()
        {
            _soundManager.PlaySfx(showSound);
            _soundManager.PlayVoice(voiceLines.GetRandomItem());

            starsTransforms.ForEach(a =>
            {
                // Random.Range(-1, 1) picks the direction. A negative value gives Sign -1 and a
                // +360 degree turn; any other value gives a -360 degree turn. The turn repeats
                // every 3 s without end.
                a.DOLocalRotate(new Vector3(0, 0, -360 * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f))), 3f, RotateMode.LocalAxisAdd).SetLoops(-1,LoopType.Restart).SetEase(Ease.Linear);
            });
            yield return new WaitForSeconds(1);
        }

        private IEnumerator HidePopupAnimations(Action callback)
        {
            // LockUi stays active for the whole sequence and is switched off just before the
            // callback.
            _chooseCharacterController.LockUi.SetActive(true);

            // At 0 s the background, character and box fade out over 1 s and the stars over 3 s,
            // while the product is activated at zero scale.
            DOTween.ToAlpha(() => darkBg.color, x => darkBg.color = x, 0, 1);
            DOTween.ToAlpha(() => popupCharacterSprite.color, x => popupCharacterSprite.color = x, 0, 1);
            stars.ForEach(a=>
            {
                DOTween.ToAlpha(() => a.color, x => a.color = x, 0, 3);
            });
            _product.gameObject.SetActive(true);
            _product.transform.DOScale(0,0);
            DOTween.ToAlpha(() => box.color, x => box.color = x, 0, 1);
            
            yield return new WaitForSeconds(1);

            // At 1 s the product grows to twice its size over 0.5 s. At 2 s the list scrolls to
            // the shelf's newProductPoint.
            _product.transform.DOScale(2, .5f);

            yield return new WaitForSeconds(1);

            _chooseCharacterController.MoveScrollToTarget(_productShelf.newProductPoint, false, null, 2);

            yield return new WaitForSeconds(2);

            // At 4 s the product is reparented to the shelf and moved over 1 s to the world
            // position of its slot from GetPositionProduct. At 5 s it shrinks away over 1 s while
            // ShowProduct is called on the shelf for the same ID.
            _product.transform.SetParent(_productShelf.newProductPoint);
            _product.transform.DOMove(_productShelf.GetPositionProduct(_product.ProductIDValue).position, 1);

            yield return new WaitForSeconds(1);

            _product.transform.DOScale(0, 1);
            _productShelf.ShowProduct(_product.ProductIDValue);

            yield return new WaitForSeconds(1);

            _chooseCharacterController.LockUi.SetActive(false);

            // At 6 s the callback runs first, then CheckFeedbackOrRate runs with the flag given to
            // Init.
            callback?.Invoke();

            _chooseCharacterController.CheckFeedbackOrRate(_cycleCompleted);
        }
    }
}
