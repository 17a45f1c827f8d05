/*
 * Runs the ice-breaking minigame that unlocks a shelf. StartGame locks the UI and shows the ice.
 * Each ice click during AwaitAction advances one step and starts a coroutine. The coroutine plays
 * that part's tween, waits, then either re-arms or finishes. FinishGame resets the shelf, returns
 * to Idle and unlocks the UI. It then runs the feedback or rate check at once, or after the
 * full-version popup closes when a purchase ended the game.
 */
using System.Collections;
using UnityEngine;
using Zenject;
using DG.Tweening;
using Store;
using ChooseCharacter.Shelf;

namespace ValtaRix.Games.UnlockShelf
{
    public class UnlockShelfController: MonoBehaviour
    {
        /// <summary>
        /// Guards the public entry points: StartGame needs Idle, ice clicks need AwaitAction, and
        /// FinishGame ignores Idle.
        /// </summary>
        public UnlockShelfGameState State { get; private set; }

        [Inject] private readonly ChooseCharacterController _chooseCharacterController;
        [Inject] private readonly InAppController _inAppController;
        [Inject] private readonly InAppDictionary _inAppDictionary;
        [Inject] private readonly PopupManager _popupManager;

        private const float DelayBeforeEndOfGame = 0.5f;

        private ChooseCharacterShelf currentShelf;
        private int stepsAmount;
        /// <summary>
        /// -1 means no part unlocked yet; each click raises it to the index of the part to unlock,
        /// so steps run 0 to stepsAmount - 1.
        /// </summary>
        private int currentStep = -1;

        private DG.Tweening.Tween actionEffect;

        public void StartGame(ChooseCharacterShelf shelf)
        {
            if (State != UnlockShelfGameState.Idle)
                return;

            // A full-version or shelves purchase leaves nothing to unlock, so the game does not
            // start.
            if (IsShelfBought())
                return;

            State = UnlockShelfGameState.AwaitAction;
            currentShelf = shelf;

            currentStep = -1;
            stepsAmount = currentShelf.IcePartsAmount;

            LockUi();

            currentShelf.EnableIce();
            currentShelf.StartUnlockerToolPulsar();

            // With zero ice parts the game ends at once, since -1 + 1 >= 0.
            if (currentStep + 1 >= stepsAmount)
                FinishGame();
        }

        /// <summary>
        /// Клик по айсу - начало события
        /// </summary>
        public void RegisterIceClick()
        {
            if (State != UnlockShelfGameState.AwaitAction)
                return;
            currentStep++;
            // Started by name so FinishGame can cancel it with StopCoroutine by the same name.
            StartCoroutine(nameof(UnlockIcePartCoroutine));
        }

        /// <summary>
        /// Main logic control for unlock cycle.
        /// </summary>
        private IEnumerator UnlockIcePartCoroutine() //Reveal sides of Ice
        {
            // Leaving AwaitAction drops further clicks until this part's tween and delay are done.
            State = UnlockShelfGameState.ActionInProgress;

            currentShelf.StopUnlockerToolPulsar();

            actionEffect = currentShelf.UnlockIcePart(currentStep);
            yield return actionEffect.WaitForCompletion();

            yield return new WaitForSeconds(DelayBeforeEndOfGame);

            // Example with 3 parts: steps 0 and 1 go back to AwaitAction, and after step 2, 2 + 1
            // >= 3 finishes.
            if (currentStep + 1 >= stepsAmount)
            {
                FinishGame();
                yield break;
            }

            currentShelf.StartUnlockerToolPulsar();

            State = UnlockShelfGameState.AwaitAction;
        }

        public void FinishGame(bool waitFullversionPopupClosed = false)
        {
            if (State == UnlockShelfGameState.Idle)
                return;

            State = UnlockShelfGameState.Idle;

            // A purchase can end the game mid-step, so the running tween is killed and the
            // coroutine stopped before the shelf is reset.
            actionEffect.Kill();
            actionEffect = null;

            currentShelf.StopUnlockerToolPulsar();

            StopCoroutine(nameof(UnlockIcePartCoroutine));

            currentShelf.DisableIce();

            currentShelf.DisableLocker();

            currentShelf = null;
            currentStep = -1;
            stepsAmount = 0;

            UnlockUi();

            // After a purchase, the rate check waits until the BuyFullVersion popup closes.
            if (waitFullversionPopupClosed)
                _popupManager.OnPopupClose += OnPopupClosed;
            else
                _chooseCharacterController.CheckFeedbackOrRate(true);
        }

        private void OnEnable()
        {
            _inAppController.OnPurchaseSuccesses += OnPurchased;
        }

        private void OnDisable()
        {
            _inAppController.OnPurchaseSuccesses -= OnPurchased;
            _popupManager.OnPopupClose -= OnPopupClosed;
        }
      
        private void OnPopupClosed(PopupId id)
        {
            // Other popups closing are ignored and leave the handler subscribed.
            if (id != PopupId.BuyFullVersion)
                return;
            _popupManager.OnPopupClose -= OnPopupClosed;
            StartCoroutine(ShowWinWindow());
        }

        private void OnPurchased(InAppProduct product)
        {
            if (State == UnlockShelfGameState.Idle)
                return;

            if (!IsShelfBought())
                return;

            // After this, purchases are ignored until the controller is enabled again.
            _inAppController.OnPurchaseSuccesses -= OnPurchased;
            FinishGame(true);
        }

        private IEnumerator ShowWinWindow()
        {
            // Two end-of-frame waits run the check two frames after the popup closes.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _chooseCharacterController.CheckFeedbackOrRate(true);
        }

        private bool IsShelfBought()
        {
            bool isFullVersionBought = _inAppDictionary.GetObject<NonConcumableProductData>(InAppProduct.FullVersion).IsPurchased.Value;

            bool isShelfPurchased = _inAppDictionary.GetObject<NonConcumableProductData>(InAppProduct.Shelves).IsPurchased.Value;

            return isFullVersionBought || isShelfPurchased;
        }

        private void LockUi()
        {
            _chooseCharacterController.LockAll();
            _chooseCharacterController.ForceLockScroll();
        }

        private void UnlockUi()
        {
            _chooseCharacterController.UnlockAll();
            _chooseCharacterController.ForceUnlockScroll();
        }
        
    }
}
