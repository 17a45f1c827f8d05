/*
 * Runs one product shelf on the character choice screen. It shows a lock overlay while the shelf's
 * category is locked, refreshes that overlay after any successful purchase, forwards character
 * selection to its button and reveals products with a scale tween. The unlock methods return
 * tweens for the caller to chain, in which a tool strikes ice parts one at a time. DisableLocker
 * reports to analytics the time elapsed since ShowUnlockerTool.
 */
using System.Collections.Generic;
using System.Linq;
using Analytics;
using ChooseCharacter.Products;
using DG.Tweening;
using Shopping.Categories;
using Store;
using TMPro;
using UnityEngine;
using Zenject;

namespace ChooseCharacter.Shelf
{
    public class ChooseCharacterShelf : MonoBehaviour
    {
        public Transform newProductPoint;

        public List<Transform> EggsPivots
        {
            get { return _eggsPivots; }
        }

        [SerializeField] private Transform _lockedObj;
        [SerializeField] private BoxCollider _lockedButtonCollider;
        [SerializeField] private BoxCollider _iceCollider;
        [SerializeField] private Transform unlockerTool;
        [SerializeField] private GameObject unlockerToolActionEffectPrefab;
        [SerializeField] private List<tk2dSprite> iceParts;

        [SerializeField] private List<tk2dBaseSprite> SpritesToHide;
        [SerializeField] private List<TextMeshPro> TextsToHide;


        /// <summary>
        /// This field is non-null only while the pulse runs; the OnKill callback clears it, so both
        /// the start and stop methods can test it.
        /// </summary>
        private Tween unlockerToolPulsar;
        /// <summary>
        /// This is the tool's scale before the pulse. StopUnlockerToolPulsar restores it because
        /// killing a looping scale tween leaves the tool at whatever size it had reached.
        /// </summary>
        private Vector3 unlockerOriginalScale;

        [SerializeField] private CategoryIDs _category;
        [SerializeField] private List<BaseProduct> _productsOnShelf;
        [SerializeField] private ChooseCharacterShelfChooseCharacterButton _chooseCharacterButton;
        [SerializeField] private Transform _charSetupPivot;
        [SerializeField] private List<Transform> _eggsPivots;
        [Inject] private readonly InAppController _inAppController;
        [Inject] private readonly ShelfConfigHolder _shelfConfigHolder;

        [Inject] private IAnalyticsService _analyticsService;
        [Inject] private AppTimeCounterService _appTimeCounterService;

        [Inject] private SoundManager _soundManager;
        
        /// <summary>
        /// Set in ShowUnlockerTool. If that method never ran, the value is still 0 and
        /// DisableLocker reports the whole session time.
        /// </summary>
        private float _timeStartGame;
        /// <summary>
        /// ToolStep is the local Y distance per ice part between the tool's resting place and the
        /// part it strikes.
        /// </summary>
        private const float ToolStep = 2.3f;
        private const float ToolRotation = -45f;

        public int IcePartsAmount
        {
            get { return iceParts.Count; }
        }

        public CategoryIDs Category
        {
            get { return _category; }
        }

        public Transform CharSetupPoint
        {
            get { return _charSetupPivot; }
        }

        public bool Occupied { get; set; }

        /// <summary>
        /// The config holder is queried on each read, so the value reflects purchases without any
        /// caching.
        /// </summary>
        public bool Unlocked
        {
            get { return _shelfConfigHolder.IsUnlocked(_category); }
        }

        private tk2dSprite unlockerToolSprite;

        private void Awake()
        {
            unlockerToolSprite = unlockerTool.GetComponent<tk2dSprite>();
        }

        /// <summary>
        /// The lock overlay is refreshed before subscribing, so the shelf is correct even if a
        /// purchase happened while it was disabled.
        /// </summary>
        private void OnEnable()
        {
            Init();
            _inAppController.OnPurchaseSuccesses += OnPurchaseSuccess;
        }

        private void OnDisable()
        {
            _inAppController.OnPurchaseSuccesses -= OnPurchaseSuccess;
        }

        public Transform GetPositionProduct(int idProduct)
        {
            // First throws InvalidOperationException when no product on the shelf has this id.
            return _productsOnShelf.First(product => product.ProductID == idProduct).transform;
        }

        private void Init()
        {
            _lockedObj.gameObject.SetActive(!Unlocked);
        }

        private void OnPurchaseSuccess(InAppProduct inappProduct)
        {
            Init();
        }

        public void ActivateChooseCharacterButton(CharacterID character,
            Shopping.Character.GameplayCharacterController characterOnScene)
        {
            _chooseCharacterButton.ActivateButton(_category, character, characterOnScene);
        }

        public void DeactivateChooseCharacterButton()
        {
            _chooseCharacterButton.DeactivateButton();
        }

        public void ShowProduct(int productID)
        {
            // Find gives null when no product has this id. The product starts at zero scale and
            // grows to full size in 0.5 s, and activating it runs BaseProduct.Init, which hides it
            // again if it is still locked.
            var product = _productsOnShelf.Find(product => product.ProductID == productID);
            product.transform.localScale = Vector3.zero;
            product.gameObject.SetActive(true);
            product.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutCubic);
        }

        #region Unlocks

        public void EnableUnlockButton()
        {
            _lockedButtonCollider.enabled = true;
        }

        public void DisableUnlockButton()
        {
            _lockedButtonCollider.enabled = false;
        }

        public void EnableIce()
        {
            _iceCollider.enabled = true;
        }

        public void DisableIce()
        {
            _iceCollider.enabled = false;
        }

        public void StartUnlockerToolPulsar()
        {
            if (unlockerToolPulsar != null)
            {
                return;
            }

            unlockerOriginalScale = unlockerTool.localScale;
            // SetRelative makes 0.2 an increase on each axis: from scale 1 the tool pulses between
            // 1 and 1.2, each half cycle taking 0.5 s, looping forever (-1) with Yoyo.
            unlockerToolPulsar = unlockerTool.DOScale(0.2f, 0.5f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo)
                .SetRelative().OnKill(() => unlockerToolPulsar = null);
        }

        public void StopUnlockerToolPulsar()
        {
            if (unlockerToolPulsar == null)
            {
                return;
            }

            unlockerToolPulsar.Kill();
            unlockerTool.localScale = unlockerOriginalScale;
        }

        /// <summary>
        /// Builds one strike on ice part partIndex: the tool rises to the part, rotates by
        /// ToolRotation, spawns the hit effect and sound, rotates back and returns, while the part
        /// fades out. Every tool move is relative, so the tool ends where it began. An index
        /// outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public Tween UnlockIcePart(int partIndex)
        {
            StringExtensions.LogEditor("UnlockIcePart", Color.black);
            tk2dSprite icePart = iceParts[partIndex];
            int ImagesAmount = iceParts.Count;

            bool IsNotLastImage = partIndex != ImagesAmount - 1;

            // With 4 parts, index 0 gives (4 - 1 - 0) * 2.3 = 6.9 and index 2 gives 2.3. The last
            // index, 3, gives 0 and no move, so the last part is struck from where the tool rests.
            float offsetPosition = IsNotLastImage ? (iceParts.Count - 1 - partIndex) * ToolStep : 0;

            Sequence unlockSequence = DOTween.Sequence();
            if (IsNotLastImage)
            {
                // SetSpeedBased has no effect inside a Sequence, so 0.3 is the duration.
                unlockSequence.Append(unlockerTool.DOLocalMoveY(offsetPosition, 0.3f).SetEase(Ease.InOutQuad)
                    .SetSpeedBased().SetRelative());
            }

            unlockSequence.Append(unlockerTool.DOLocalRotate(new Vector3(0, 0, ToolRotation), 0.35f).SetEase(Ease.InCubic)
                .SetRelative());
            // The callback runs when the strike rotation ends, 0.65 s in when a move was needed,
            // and places the effect 2.4 world units to the right of the tool.
            unlockSequence.AppendCallback(() =>
            {
                GameObject effectGO = Instantiate(unlockerToolActionEffectPrefab);

                Vector3 espectedPosition = new Vector3(unlockerTool.position.x + 2.4f, unlockerTool.position.y, unlockerTool.position.z);
                effectGO.transform.position = espectedPosition;
                _soundManager.PlaySfx("s_ice");
            });

            Sequence returnSequence = DOTween.Sequence();
            returnSequence.Append(unlockerTool.DOLocalRotate(new Vector3(0, 0, -ToolRotation), 0.35f).SetEase(Ease.OutCubic)
                .SetRelative());
            if (IsNotLastImage)
            {
                // The move back takes 0.3 s, like the way out.
                returnSequence.Append(unlockerTool.DOLocalMoveY(-offsetPosition, 0.3f).SetEase(Ease.InOutQuad)
                    .SetRelative());
            }

            Sequence resultSequence = DOTween.Sequence();
            resultSequence.Append(unlockSequence);
            resultSequence.Append(returnSequence);
            // The fade is inserted at 1 s and overlaps the return. For a non-last part the tool
            // moves take 1.3 s and the fade ends at 1.5 s; for the last part the tool is done at
            // 0.7 s, yet the sequence still lasts 1.5 s.
            resultSequence.Insert(1f, DOTween.ToAlpha(() => icePart.color, x => icePart.color = x, 0, .5f));

            return resultSequence;

        }


        /// <summary>
        /// Hides the lock overlay and the tool. PlayerPrefs.GetInt gives 0 for a missing key, so
        /// the time since ShowUnlockerTool is logged only the first time; after that the key holds
        /// 1.
        /// </summary>
        public void DisableLocker()
        {
            _lockedObj.gameObject.SetActive(false);
            unlockerTool.gameObject.SetActive(false);
            
            if (PlayerPrefs.GetInt("Time_to_finish_mini_game_open_rack") == 0)
            {
                PlayerPrefs.SetInt("Time_to_finish_mini_game_open_rack", 1);
                _analyticsService.LogEvent("GAME", new List<string>
                {
                    "Time_to_finish_mini_game_open_rack",
                    _appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)
                });
            }
        }

        public Tween ShowUnlockerTool()
        {
            _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
            
            // Alpha is set to 0 before activation, so the tool never appears at full opacity ahead
            // of its 1 s fade-in.
            unlockerToolSprite.SetAlpha(0);
            unlockerTool.gameObject.SetActive(true);
            return DOTween.ToAlpha(() => unlockerToolSprite.color, color => unlockerToolSprite.color = color, 1, 1);
        }

        public Tween HideUnlockButton()
        {
            // Join runs every sprite and text fade in parallel over 1 s. The callback appended
            // afterward deactivates the unlock button collider's object once all fades end.
            Sequence resultSequence = DOTween.Sequence();

            SpritesToHide.ForEach(sprite=>
            {
                resultSequence.Join(DOTween.ToAlpha(() => sprite.color, x => sprite.color = x, 0, 1));
            });
            
            TextsToHide.ForEach(text=>
            {
                resultSequence.Join(DOTween.ToAlpha(() => text.color, x => text.color = x, 0, 1));
            });

            resultSequence.AppendCallback(() => { _lockedButtonCollider.gameObject.SetActive(false); });

            return resultSequence;
        }

        #endregion
    }
}
