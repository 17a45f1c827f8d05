/*
 * Popup window shown when a shelf is unlocked; Zenject's Init receives the shelf being opened.
 * Showing plays sounds and spins the stars once the base show completes. Hiding runs a timed
 * coroutine that fades the window, enlarges unlockerTool, scrolls to the shelf and flies the tool
 * onto it. It then waits for the shelf's own tool and unlock-button tweens before invoking the
 * hide callback and starting the unlock game for that shelf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ChooseCharacter.Shelf;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Shopping.Products;
using ValtaRix.Games.UnlockShelf;

namespace ValtaRix.Modules.Popup.Popups.StoreRepair
{
    public class PopupUnlockShelf : PopupScreenWindow
    {
        [Inject] private LevelChanger _levelChanger;
        [Inject] private ChooseCharacterController _chooseCharacterController;
        
        ChooseCharacterShelf _openingShelf;

        [SerializeField] private Transform _customCloseButton;

        [SerializeField] List<tk2dSprite> stars;
        [SerializeField] tk2dSprite box;
        [SerializeField] tk2dSprite popupCharacterSprite;
        [SerializeField] tk2dBaseSprite darkBg;
        [SerializeField] List<Transform> starsTransforms;
        [SerializeField] Transform unlockerTool;

        [Inject]
        readonly UnlockShelfController _unlockShelfController;

        [SerializeField] private string showSound = "s_popupNewProduct1";
        [SerializeField] private List<string> voiceLines = new List<string> { "v_d_wellDone3", "v_d_wellDone4", "v_d_wellDone5" };
        
        [Inject]
        void Init(ChooseCharacterShelf openingShelf)
        {
            _openingShelf = openingShelf;
        }

        protected override void OnShow(Action callback)
        {
            base.OnShow(() =>
            {
                callback?.Invoke();
                _customCloseButton.gameObject.SetActive(true);
                // ShowPopupAnimation gets a null callback here, so nothing runs after its
                // one-second wait.
                StartCoroutine(ShowPopupAnimation(null));
            }
            );
        }

        protected override void OnHide(Action callback)
        {
            _customCloseButton.gameObject.SetActive(false);

            if (_isShowSound)
            {
                _soundManager.PlaySfx("ui_popupHide");
            }

            // The hide callback is deferred to the end of the coroutine: 7 s of fixed waits plus
            // the shelf tweens.
            StartCoroutine(HidePopupAnimations(callback));
        }

        private IEnumerator ShowPopupAnimation(Action callback)
        {
            _soundManager.PlaySfx(showSound);
            _soundManager.PlayVoice(voiceLines.GetRandomItem());

            starsTransforms.ForEach(a =>
            {
                // The sign of a random value in [-1, 1] gives -1 or 1, so each star turns +360 or
                // -360 degrees every 3 s, looping forever.
                a.DOLocalRotate(new Vector3(0, 0, -360 * Mathf.Sign(UnityEngine.Random.Range(-1f, 1f))), 3f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
            });
            yield return new WaitForSeconds(1);
            callback?.Invoke();
        }

        private IEnumerator HidePopupAnimations(Action callback)
        {
            // At 0 s the window fades out over 1 s (the stars over 3 s) and unlockerTool is set to
            // zero scale.
            DOTween.ToAlpha(() => darkBg.color, x => darkBg.color = x, 0, 1);
            DOTween.ToAlpha(() => popupCharacterSprite.color, x => popupCharacterSprite.color = x, 0, 1);
            stars.ForEach(a =>
            {
                DOTween.ToAlpha(() => a.color, x => a.color = x, 0, 3);
            });
            unlockerTool.transform.DOScale(0, 0);
            DOTween.ToAlpha(() => box.color, x => box.color = x, 0, 1);
            
            yield return new WaitForSeconds(1);

            // At 1 s the tool grows to double size over 0.5 s. At 2.5 s the list scrolls to the
            // shelf.
            unlockerTool.transform.DOScale(2, .5f);

            yield return new WaitForSeconds(1.5f);

            _chooseCharacterController.MoveScrollToTarget(_openingShelf.newProductPoint, false, null, 2);

            yield return new WaitForSeconds(2);

            // At 4.5 s the tool is reparented to newProductPoint and slides to its local origin
            // over 1.5 s. It then shrinks away from 6 s to 7 s.
            unlockerTool.SetParent(_openingShelf.newProductPoint);
            unlockerTool.DOLocalMove(Vector3.zero, 1.5f);

            yield return new WaitForSeconds(1.5f);

            unlockerTool.DOScale(0, 1);

            yield return new WaitForSeconds(1f);
            
            // Joining both tweens into an empty sequence starts them together, and the coroutine
            // waits for the longer of the two to finish.
            Sequence ShelfopenSequence = DOTween.Sequence();
            ShelfopenSequence.Join(_openingShelf.ShowUnlockerTool());
            ShelfopenSequence.Join(_openingShelf.HideUnlockButton());

            yield return ShelfopenSequence.WaitForCompletion();
            
            // The hide callback runs before StartGame is called for _openingShelf.
            callback?.Invoke();
            _unlockShelfController.StartGame(_openingShelf);
        }

        protected override void Awake()
        {
            base.Awake();
            _customCloseButton.gameObject.SetActive(false);
        }
    }
}
