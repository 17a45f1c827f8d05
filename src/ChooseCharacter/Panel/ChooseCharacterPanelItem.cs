/*
 * One cell of the character panel. Init draws the character icon, a paid or ads badge, and
 * backgrounds for the done, current, failed or inactive states, then sets whether the cell takes
 * clicks. Its arguments are kept so that Reinit and a successful purchase can redraw the cell with
 * a fresh character status. A click scrolls the main scrollable area toward the linked scene
 * character, and the area stays disabled while that tween runs.
 */
using DG.Tweening;
using Shopping.Character;
using Shopping.Products;
using Store;
using UnityEngine;
using Zenject;

namespace ChooseCharacter.Panel
{
    public class ChooseCharacterPanelItem : AbstractButton
    {
        [Inject] private InAppController _inappController;
        [Inject] private CharacterConfigHolder _charactersConfig;
        [Inject(Id = "MainScroll")] private tk2dUIScrollableArea _scrollableArea;
        [Inject] private SoundManager _soundManager;

        [SerializeField] private tk2dSprite _charIconSprite;
        [SerializeField] private IdleItem _idleItem;
        [SerializeField] private Transform _bgInactive;
        [SerializeField] private Transform _bgCurrent;
        [SerializeField] private Transform _bgDone;
        [SerializeField] private Transform _bgFail;
        [SerializeField] private Transform _iconPaid;
        [SerializeField] private Transform _iconAds;

        /// <summary>
        /// These hold the last Init arguments, which Reinit and OnPurchaseSuccess pass back in.
        /// </summary>
        private CycleCharacterConfig _characterCycleConfig;
        private GameplayCharacterController _character;
        private bool _current;

        private string ScrollSound = "s_showWallet1";

        public void Init(CycleCharacterConfig characterCycleConfig, bool current, GameplayCharacterController character = null)
        {
            _current = current;
            _character = character;
            _characterCycleConfig = characterCycleConfig;

            var charConfig = _charactersConfig.CharactersConfigs.Find(obj => obj.Character == characterCycleConfig.Character);
            var status = _charactersConfig.Status(characterCycleConfig.Character);

            // The idle item is marked available only for the current cell.
            _idleItem.Available = _current;
            _charIconSprite.SetSprite(charConfig.PanelIconName);
            bool isComplete = characterCycleConfig.State == CycleCharacterConfigState.Completed ||
                              characterCycleConfig.State == CycleCharacterConfigState.JustCompleted;

            bool isFail = characterCycleConfig.State == CycleCharacterConfigState.PaidMoveOutFromStore;
            
            // Finished or failed cells show no badge. Other cells show the paid badge for InApp
            // status, the ads badge for Ads status, and neither for any other status.
            if (isComplete || isFail)
            {
                SetActive(_iconPaid.gameObject, false);
                SetActive(_iconAds.gameObject, false);
            }
            else
            {
                SetActive(_iconPaid.gameObject, status == CharacterStatus.InApp);
                SetActive(_iconAds.gameObject, status == CharacterStatus.Ads);
            }

            SetActive(_bgDone.gameObject, isComplete);
            SetActive(_bgCurrent.gameObject, current);
            SetActive(_bgFail.gameObject, isFail);
            // The inactive background shows only when the cell is not current, complete or failed.
            SetActive(_bgInactive.gameObject, !current && !isComplete && !isFail);

            if (current)
            {
                transform.localScale = Vector3.one * 1.2f;
            }

            gameObject.SetActive(true);
            // Clicks stay enabled for every state except the complete and failed states tested
            // above.
            Collider.enabled = !(characterCycleConfig.State == CycleCharacterConfigState.Completed ||
                                 characterCycleConfig.State == CycleCharacterConfigState.JustCompleted ||
                                 characterCycleConfig.State == CycleCharacterConfigState.PaidMoveOutFromStore);
        }

        public void Reinit()
        {
            if (_characterCycleConfig != null)
            {
                Init(_characterCycleConfig, _current, _character);
            }
        }

        protected override void ButtonAction()
        {
            // The area is disabled while a scroll tween from an earlier click runs, so a repeated
            // click returns here and tweens do not stack.
            if (!_scrollableArea.enabled)
            {
                return;
            }

            _soundManager.PlaySfx(ScrollSound);
            // Value is a normalized scroll position, so the world offset of the character from a
            // point half the visible length past the area's position is divided by the scrollable
            // range. Example: character x 15, area x 0, visible length 10 and content length 50
            // give (15 - 5 - 0) / 40 = 0.25, which is added to Value.
            float endValue = _scrollableArea.Value + (_character.transform.position.x - _scrollableArea.VisibleAreaLength / 2 - _scrollableArea.transform.position.x) / (_scrollableArea.ContentLength - _scrollableArea.VisibleAreaLength);
            Debug.Log(_character.transform.position.x - _scrollableArea.VisibleAreaLength / 2 - _scrollableArea.transform.position.x);
            // Tweens Value to the target over 0.5 s, disabling the area on start and enabling it
            // again on completion.
            DOTween.To(() => _scrollableArea.Value,
                    newValue => { _scrollableArea.Value = newValue; }, endValue, .5f)
                .OnStart(() => { _scrollableArea.enabled = false; }).OnComplete(()=> { _scrollableArea.enabled = true; });
        }

        private void SetActive(GameObject go, bool active)
        {
            if (go.activeSelf != active)
                go.SetActive(active);
        }

        /// <summary>
        /// A purchase can change the character's status and therefore its badges; inactive cells
        /// are not redrawn here.
        /// </summary>
        private void OnPurchaseSuccess(InAppProduct inappProduct)
        {
            if (gameObject.activeSelf)
            {
                Init(_characterCycleConfig, _current, _character);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _inappController.OnPurchaseSuccesses += OnPurchaseSuccess;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _inappController.OnPurchaseSuccesses -= OnPurchaseSuccess;
        }
    }
}
