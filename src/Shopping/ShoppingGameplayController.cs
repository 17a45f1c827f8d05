/*
 * Runs the shopping level. Awake builds a new shopping list or restores the character's saved one,
 * marks one product Active, and scrolls the camera right with an endless speed-based tween.
 * Product taps go through TryToAddProductToBasket and shelves leaving the screen go through
 * ShelfLeaveScreen. Both move the Active mark to the next Inactive product in circular order and
 * feed streak counters that step a stored speed modifier between -2 and 2. That modifier scales
 * the scroll tween's timeScale through a short easing tween. Once every product is Bought,
 * scrolling is killed, camera and character tween to the cash desk, and PaymentComplete saves
 * progress and loads the transition level.
 */
namespace Shopping
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Character;
    using Config;
    using DG.Tweening;
    using ShoppingList;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// Awake reads the injected fields below, so it relies on Zenject having injected them first.
    /// </summary>
    public class ShoppingGameplayController : MonoBehaviour
    {
        [Header("Sounds")]
        [SerializeField] private string goodTap = "s_rightInteract1";
        [SerializeField] private string badTap = "s_badInteract1";
        /// <summary>
        /// One entry is picked at random, excluding the line played last time, so with two or more
        /// entries the same line never plays twice in a row.
        /// </summary>
        [SerializeField] private List<string> goodVoiceLine = new List<string>{
            "v_d_goodChoice1",
            "v_d_goodChoice2",
            "v_d_goodChoice3",
            "v_d_goodChoice4",
            "v_d_goodChoice5",
            "v_d_goodChoice6",
            "v_d_goodChoice7",
            "v_d_goodChoice8",
            "v_d_wellDone1",
            "v_d_wellDone2",
            "v_d_wellDone3",
            "v_d_wellDone4",
            "v_d_wellDone5",
        };
        [SerializeField] private List<string> badVoiceLine = new List<string>
        {
            "v_d_badChoice1", "v_d_badChoice2",
            "v_d_badChoice3",
        };
        /// <summary>
        /// Empty at start, so the first pick can choose from every entry.
        /// </summary>
        private string lastGoodLine = string.Empty;
        private string lastBadLine = string.Empty;
        /// <summary>
        /// Played only when the final product on the list is bought.
        /// </summary>
        [SerializeField] private string lastItemCollect = "s_collectedLastItem1";
        [SerializeField] private List<string> toCashDeskVoiceLines = new List<string>{
            "v_d_endShopping1", "v_d_wellDone1", "v_d_wellDone2"
        };

        /// <summary>
        /// The start value of each speed-easing tween. It is set in StartMove and otherwise only
        /// when an easing tween completes, so it can lag the live timeScale while an ease is
        /// running.
        /// </summary>
        private float _currentMoveSpeedTimeScaleCached = 1f;
        /// <summary>
        /// Passed through EncryptToBase64 before use, so the stored key is the encoded form of this
        /// name.
        /// </summary>
        private string _currentMovementSpeedModifierPrefsName = "Common.SpeedModifier";

        [Inject] private DiContainer _container;
        [Inject] protected readonly Analytics.IAnalyticsService _analyticsService;
        [Inject] private PopupManager _popupManager;
        [Inject] private LevelChanger _levelChanger;
        [Inject] private GameplayConfig _gamePlayConfig;
        [Inject] private CycleCharacterConfigHolder _cycleHolder;
        [Inject] private GameplayShoppingListPanel _shoppingListPanel;
        [Inject] private GameplayCharacterController _character;
        [Inject(Id = "MiddleLeft")] private Transform _middleLeftAnchor;
        [Inject(Id = "MiddleRight")] private Transform _middleRightAnchor;
        [Inject] private CashDesk.CashDescController _cashDesk;
        [Inject(Id = "ShelvesSpawner")] private ShelvesSpawner _shelvesSpawner;
        [Inject] private SoundManager _soundManager;
        [Inject] private AppTimeCounterService _appTimeCounterService;

        [SerializeField] private Transform _mainCamera;
        [SerializeField] private float _moveSpeed;
        [SerializeField] private Transform _homeButton;

        /// <summary>
        /// Receives the speed modifier after each step up or down, a value from -2 to 2.
        /// </summary>
        public Action<float> OnMissingProductCountUpdated;
        public Action OnActiveProductChanged;

        /// <summary>
        /// Example: _moveSpeed 4 and modifier -2 give 4 * 0.5 = 2. Modifier 2 gives 4 * 1.5 = 6.
        /// </summary>
        public float MoveSpeed { get { return _moveSpeed * _currentMoveSpeedTimeScale; } }
        public List<ShoppingListProduct> ShoppingList { get { return _shoppingList; } }
        /// <summary>
        /// 1 + 0.25 * modifier, so the scale runs from 0.5 at -2 to 1.5 at 2 in steps of 0.25.
        /// </summary>
        private float _currentMoveSpeedTimeScale { get { return 1f + 0.25f * CurrentMovementSpeedModifier; } }
        
        public float CurrentMovementSpeedModifier
        {
            get
            {
                // Created lazily on the first get or set, so the encoded key is built once and
                // shared by both accessors.
                if (_currentMovementSpeedModifierPrefs == null)
                {
                    _currentMovementSpeedModifierPrefs = new SerializedPrefsFloat(_currentMovementSpeedModifierPrefsName.EncryptToBase64());
                }

                // Clamped on read as well as on write, so a stored value outside -2..2 still
                // yields an in-range modifier.
                return Mathf.Clamp(_currentMovementSpeedModifierPrefs.Value, -2f, 2f);
            }
            set
            {
                if (_currentMovementSpeedModifierPrefs == null)
                {
                    _currentMovementSpeedModifierPrefs = new SerializedPrefsFloat(_currentMovementSpeedModifierPrefsName.EncryptToBase64());
                }
                
                _currentMovementSpeedModifierPrefs.Value = Mathf.Clamp(value, -2f, 2f);
            }
        }

        private List<ShoppingListProduct> _shoppingList;
        private SerializedPrefsFloat _currentMovementSpeedModifierPrefs;

        /// <summary>
        /// Streak counters. Each update method resets the other two, so at most one is nonzero at
        /// any time.
        /// </summary>
        private float _collectedProductsInARow;
        private float _missingProductsCountInARow;
        private float _wrongProductClickedInARow;
        private float _timeStartGame;

        /// <summary>
        /// _movementTweener is the endless scroll tween and becomes null after MoveToCashDesk.
        /// _updateSpeedTweener is null whenever no speed ease is running.
        /// </summary>
        private Tweener _movementTweener;
        private Tweener _updateSpeedTweener;

        /// <summary>
        /// Two wrong taps in a row lower the speed one step and restart the count. Example: wrong,
        /// wrong takes the modifier from 0 to -1, and a third wrong tap counts as 1 again.
        /// </summary>
        private void UpdateSpeedByWrongProductClicked()
        {
            _wrongProductClickedInARow++;
            _collectedProductsInARow = 0;
            _missingProductsCountInARow = 0;

            if (_wrongProductClickedInARow >= 2f)
            {
                _wrongProductClickedInARow = 0;
                DecreaseSpeed();
            }
        }

        /// <summary>
        /// Same rule for missed products: every second consecutive miss lowers the speed one step.
        /// </summary>
        private void UpdateSpeedByMissProduct()
        {
            _missingProductsCountInARow++;
            _collectedProductsInARow = 0;
            _wrongProductClickedInARow = 0;

            if (_missingProductsCountInARow >= 2f)
            {
                _missingProductsCountInARow = 0;
                DecreaseSpeed();
            }
        }

        /// <summary>
        /// Every second consecutive correct product raises the speed one step.
        /// </summary>
        private void UpdateSpeedByProductAdded()
        {
            _collectedProductsInARow++;
            _missingProductsCountInARow = 0;
            _wrongProductClickedInARow = 0;

            if (_collectedProductsInARow >= 2f)
            {
                _collectedProductsInARow = 0;
                IncreaseSpeed();
            }
        }

        private void DecreaseSpeed()
        {
            // At -2 the value stays -2, but the ease still restarts and listeners are still
            // notified.
            CurrentMovementSpeedModifier = Mathf.Clamp(CurrentMovementSpeedModifier - 1f, -2f, 2f);
            UpdateMoveSpeed();
            OnMissingProductCountUpdated?.Invoke(CurrentMovementSpeedModifier);
        }

        private void IncreaseSpeed()
        {
            CurrentMovementSpeedModifier = Mathf.Clamp(CurrentMovementSpeedModifier + 1f, -2f, 2f);
            UpdateMoveSpeed();
            OnMissingProductCountUpdated?.Invoke(CurrentMovementSpeedModifier);
        }
        
        private void Awake()
        {
            // BackButtonLock 0 here and 1 in MoveToCashDesk bracket the scrolling phase. InitGame
            // must run before StartGame, because scrolling and input assume the list exists.
            Application.targetFrameRate = 60;

            PlayerPrefs.SetInt("BackButtonLock", 0);

            InitGame();
            StartGame();
            _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
        }

        private void InitGame()
        {
            // Gives the bubble button a back reference to this controller when the character has
            // one.
            var bubbleButton = _character.GetComponentInChildren<GameplayCharacterBubbleButton>();
            if (bubbleButton != null)
            {
                bubbleButton.GameplayController = this;
            }

            _character.DeactivateSigns();

            // Assumes the current cycle holds an entry for this character; the next line
            // dereferences the result.
            var currentCharacterInCycle = _cycleHolder.CurrentGameplayCycle.CycleCharactersConfig.Find(cycleChar => cycleChar.Character == _character.Character);

            // A non-empty saved list means this character's shopping is resumed rather than
            // started fresh.
            if (!currentCharacterInCycle.BoughtProducts.IsNullOrEmpty())
            {
                _shoppingList = currentCharacterInCycle.BoughtProducts;
                _gamePlayConfig.RestorePanelAndBubbleProducts(_shoppingList);
                _gamePlayConfig.RestoreBasketProducts(_shoppingList);

                if (_shoppingList.Any(product =>
                    product.Status == Products.ProductStatus.Bought))
                {
                    _character.RestoreBasket(_shoppingList);
                }

                // Anything not yet Bought, including a previously Active product, is reset to
                // Inactive before a fresh Active one is chosen.
                _shoppingList.ForEach(obj =>
                {
                    if (obj.Status != Products.ProductStatus.Bought)
                    {
                        obj.Status = Products.ProductStatus.Inactive;
                    }
                    
                });

                // Requires at least one product that is not Bought; First throws otherwise.
                var firstShoppingProduct = _shoppingList.First(obj => obj.Status == Products.ProductStatus.Inactive);
                firstShoppingProduct.Status = Products.ProductStatus.Active;
                _character.UpdateProductInBubble(firstShoppingProduct);
            }
            else
            {
                // A fresh list of 11 products. All start Inactive, then the first becomes Active.
                _shoppingList = _gamePlayConfig.GetNewShoppingList(11);
                _shoppingList.ForEach(obj =>
                {
                    obj.Status = Products.ProductStatus.Inactive;
                });

                _shoppingList.First().Status = Products.ProductStatus.Active;
                _character.UpdateProductInBubble(_shoppingList.First());

                // The same list object is stored in the cycle config, so status changes made
                // during play are visible there when the cycle is saved.
                currentCharacterInCycle.BoughtProducts = _shoppingList;
            }

            _shoppingListPanel.Init(_shoppingList);
            // The as cast yields null for any shelf entry that is not a SimpleSpawnObject.
            _shelvesSpawner.InitWithObjects(_gamePlayConfig.Shelfes.Select(obj => obj as SimpleSpawnObject).ToList());
        }

        private void StartGame()
        {
            _analyticsService.LogEvent("GAME", new List<string>
            {
                "start_L_2"
            });

            StartMove();
        }

        private void StartMove()
        {
            // The tween is relative and speed-based: each loop adds 1 unit at _moveSpeed units per
            // second, and the incremental infinite loop keeps the camera moving right. x is
            // rounded to hundredths, so 3.14159 becomes 3.14. Walk animation speed follows
            // _moveSpeed times the tween's timeScale, and the walk stops on pause.
            _movementTweener = DOTween.To(() => _mainCamera.localPosition.x, (newValue) =>
            {
                _mainCamera.localPosition = new Vector3(
                Mathf.Round(newValue * 100f) / 100f,
                    _mainCamera.localPosition.y,
                    _mainCamera.localPosition.z);

            }, 1, _moveSpeed).SetUpdate(UpdateType.Late).SetSpeedBased().SetRelative().SetEase(Ease.Linear)
            .OnStart(() => _character.CharacterAnimationController.StartWalk(_moveSpeed * _movementTweener.timeScale))
            .OnPlay(() => _character.CharacterAnimationController.StartWalk(_moveSpeed * _movementTweener.timeScale))
            .OnPause(() => _character.CharacterAnimationController.StopWalk())
            .SetLoops(-1, LoopType.Incremental);

            // Cache and timeScale start equal so the first UpdateMoveSpeed eases from the actual
            // current scale.
            _movementTweener.timeScale = _currentMoveSpeedTimeScaleCached = _currentMoveSpeedTimeScale;
        }

        /// <summary>
        /// Kills any running ease, then tweens from the cached scale to the target over 0.5 s,
        /// applying each step to the scroll timeScale and the walk animation. Example: modifier 0
        /// to 1 eases timeScale from 1 to 1.25.
        /// </summary>
        private void UpdateMoveSpeed()
        {
            if (_updateSpeedTweener != null)
            {
                _updateSpeedTweener.Kill();
                _updateSpeedTweener = null;
            }

            _updateSpeedTweener = DOTween.To(() => _currentMoveSpeedTimeScaleCached, (resultMoveSpeedCoef) =>
            {
                // After MoveToCashDesk there is no scroll tween, so only the walk animation is
                // updated.
                if (_movementTweener != null) _movementTweener.timeScale = resultMoveSpeedCoef;

                _character.CharacterAnimationController.UpdateWalkSpeed(_moveSpeed * resultMoveSpeedCoef);
            }, _currentMoveSpeedTimeScale, 0.5f).SetEase(Ease.InOutQuad).OnComplete(() =>
            {
                // Reached only if the ease is not killed; a replacing ease starts from the
                // previous cached value.
                _currentMoveSpeedTimeScaleCached = _currentMoveSpeedTimeScale;
                _updateSpeedTweener = null;
            });
        }

        private void PauseMove()
        {
            // No-op once scrolling has been killed for the cash desk.
            if (_movementTweener != null)
            {
                _movementTweener.Pause();
            }
        }

        private void ContinueMove()
        {
            if (_movementTweener != null)
            {
                _movementTweener.Play();
            }
        }

        /// <summary>
        /// A match needs the same Category and ProductID as the Active item. A null product always
        /// counts as a wrong tap. Without a list or an Active item this returns false without sound
        /// or streak changes.
        /// </summary>
        public bool TryToAddProductToBasket(Products.BaseProduct product = null)
        {
            if (_shoppingList.IsNullOrEmpty())
            {
                return false;
            }

            var activeShoppingListProduct = _shoppingList.FirstOrDefault(shoppingListProduct => shoppingListProduct.Status == Products.ProductStatus.Active);
            if (activeShoppingListProduct == null)
            {
                return false;
            }

            if (product != null && activeShoppingListProduct.Category == product.Category && activeShoppingListProduct.ProductID == product.ProductID)
            {
                Debug.Log($"<color=green>product added</color>");

                _soundManager.PlaySfx(goodTap);
                lastGoodLine = goodVoiceLine.FindAll(a => a != lastGoodLine).GetRandomItem();
                _soundManager.PlayVoice(lastGoodLine);

                activeShoppingListProduct.Status = Products.ProductStatus.Bought;

                // Listeners are notified here and again below in the all-bought case.
                if (_shoppingList.TrueForAll(shoppingListProduct => shoppingListProduct.Status == Products.ProductStatus.Bought))
                {
                    _soundManager.PlaySfx(lastItemCollect);
                    OnActiveProductChanged?.Invoke();
                    MoveToCashDesk();
                }
                else
                {
                    // Searches circularly from the just-bought item. Example: 5 items with index 3
                    // bought gives the order 3, 4, 0, 1, 2. Item 3 is now Bought, so it is
                    // skipped.
                    var activeProductIndex = _shoppingList.IndexOf(activeShoppingListProduct);
                    var sortedList = _shoppingList.GetRange(activeProductIndex, _shoppingList.Count - activeProductIndex);
                    sortedList.AddRange(_shoppingList.GetRange(0, activeProductIndex));
                    // With one Active item at a time and that item now Bought, every remaining
                    // unbought item is Inactive, so First finds one.
                    var firstShoppingProduct = sortedList.First(obj => obj.Status == Products.ProductStatus.Inactive);
                    firstShoppingProduct.Status = Products.ProductStatus.Active;
                    _character.UpdateProductInBubble(firstShoppingProduct);
                }
                
                // Runs in both branches, after the next Active product, if any, has been chosen.
                _character.CharacterAnimationController.StandHappy(true);
                _character.AddProductToBasket(activeShoppingListProduct, product);
                UpdateSpeedByProductAdded();
                OnActiveProductChanged?.Invoke();
                return true;
            }

            // Wrong-tap path: bad sound and a voice line different from the last one, then the
            // wrong-tap streak.
            _soundManager.PlaySfx(badTap);
            lastBadLine = badVoiceLine.FindAll(a => a != lastBadLine).GetRandomItem();
            _soundManager.PlayVoice(lastBadLine);

            if (product != null)
            {
                Debug.LogFormat($"<color=red>Product fail to add {product.Category}, {product.ProductID}, but needed {activeShoppingListProduct.Category}, {activeShoppingListProduct.ProductID}</color>");
            }
            else
            {
                Debug.Log($"<color=red>Fail to add product</color>");
            }

            UpdateSpeedByWrongProductClicked();
            return false;
        }

        /// <summary>
        /// Same match rule as TryToAddProductToBasket, with no sound, status, or speed side
        /// effects.
        /// </summary>
        public bool CompareProductWithActive(Products.BaseProduct product)
        {
            if (_shoppingList.IsNullOrEmpty())
            {
                return false;
            }

            var activeShoppingListProduct = _shoppingList.FirstOrDefault(shoppingListProduct => shoppingListProduct.Status == Products.ProductStatus.Active);
            if (activeShoppingListProduct == null)
            {
                return false;
            }

            if (product != null && activeShoppingListProduct.Category == product.Category && activeShoppingListProduct.ProductID == product.ProductID)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A shelf of the Active product's category leaving the screen counts as a miss. The missed
        /// product goes back to Inactive so it comes up again later. Example: [A active, B bought,
        /// C inactive] gives C active and A inactive.
        /// </summary>
        public void ShelfLeaveScreen(Categories.CategoryIDs category)
        {
            var activeProductIndex = _shoppingList.FindIndex(obj => obj.Status == Products.ProductStatus.Active);
            if (activeProductIndex < 0)
            {
                return;
            }

            if (_shoppingList[activeProductIndex].Category != category)
            {
                return;
            }

            var sortedList = _shoppingList.GetRange(activeProductIndex, _shoppingList.Count - activeProductIndex);
            sortedList.AddRange(_shoppingList.GetRange(0, activeProductIndex));
            // The Active item sits first in sortedList but is not Inactive, so it is never chosen.
            var newInactiveProducts = sortedList.FindAll(obj => obj.Status == Products.ProductStatus.Inactive);
            var inactiveProduct = newInactiveProducts.Count > 0 ? newInactiveProducts.First() : null;
            if (inactiveProduct != null)
            {
                _shoppingList[activeProductIndex].Status = Products.ProductStatus.Inactive;
                inactiveProduct.Status = Products.ProductStatus.Active;
                _character.UpdateProductInBubble(inactiveProduct);
                UpdateSpeedByMissProduct();
                OnActiveProductChanged?.Invoke();
            }

            // With no other Inactive product the Active one stays Active, and the pass still
            // counts as a miss.
            if (newInactiveProducts.IsNullOrEmpty())
            {
                UpdateSpeedByMissProduct();
            }
        }

        private void MoveToCashDesk()
        {
            // Locks the back button, logs the level-3 start, and closes the scrolling phase's
            // timing.
            PlayerPrefs.SetInt("BackButtonLock", 1);
            _analyticsService.LogEvent("GAME", new List<string> { "start_L_3" });
            SendEndGame2();

            // Scrolling stops for good here; from this point the camera is driven only by
            // cameraTweener.
            _movementTweener.Kill();
            _movementTweener = null;

            // Detaches the character while keeping its world position, so its own tween below
            // moves it independently.
            _character.transform.SetParent(null, true);
            _shelvesSpawner.StopSpawn();
            _cashDesk.SetupAt(_shelvesSpawner.CashDeskSetupPoint);
            _character.HideBubble(false);
            // Hides the home button by scaling it to zero.
            _homeButton.localScale = Vector3.zero;

            // Each completion sets its own flag and checks both, so PlayerMoveToCashDeskComplete
            // fires once, from whichever tween finishes second.
            bool cameraMoveCompleted = false;
            bool characterMoveCompleted = false;

            // Target x is the camera pivot minus half the span between the middle anchors.
            // Example: pivot 50 with anchors at -4 and 4 gives 50 - 4 = 46.
            var cameraTweener = DOTween.To(() => _mainCamera.localPosition.x, (newValue) =>
            {
                _mainCamera.localPosition = new Vector3(
                Mathf.Round(newValue * 100f) / 100f,
                    _mainCamera.localPosition.y,
                    _mainCamera.localPosition.z);

            }, _cashDesk.CameraSetupPivot.position.x - ((_middleRightAnchor.position.x - _middleLeftAnchor.position.x) / 2f), _moveSpeed)
                .SetUpdate(UpdateType.Late).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
                {
                    _soundManager.PlayVoice(toCashDeskVoiceLines.GetRandomItem());
                    cameraMoveCompleted = true;
                    if (cameraMoveCompleted && characterMoveCompleted)
                    {
                        _cashDesk.PlayerMoveToCashDeskComplete();
                    }
                });

            var characterTweener = _character.transform.DOMoveX(_cashDesk.CharacterSetupPivot.position.x, _moveSpeed).SetSpeedBased().SetEase(Ease.Linear).OnComplete(() =>
            {
                characterMoveCompleted = true;
                _character.CharacterAnimationController.StopWalk();
                if (cameraMoveCompleted && characterMoveCompleted)
                {
                    _cashDesk.PlayerMoveToCashDeskComplete();
                }
            });

            // Both tweens use the current speed scale, so the walk to the desk matches the pace
            // the player had reached.
            _character.CharacterAnimationController.StartWalk(MoveSpeed);
            characterTweener.timeScale = _currentMoveSpeedTimeScale;
            cameraTweener.timeScale = _currentMoveSpeedTimeScale;
        }

        /// <summary>
        /// Logs the cash-desk timing before WinGame changes the scene.
        /// </summary>
        public void PaymentComplete()
        {
            SendEndGame3();
            WinGame();
        }

        private void WinGame()
        {
            // Marks the character JustCompleted with its final list and saves the cycle before the
            // prefs flags and scene load.
            GameSettings.CompleteShoppingCycles++;

            var currentCharacterInCycle = _cycleHolder.CurrentGameplayCycle.CycleCharactersConfig.Find(cycleChar => cycleChar.Character == _character.Character);
            currentCharacterInCycle.State = CycleCharacterConfigState.JustCompleted;
            currentCharacterInCycle.BoughtProducts = _shoppingList;

            _cycleHolder.CurrentGameplayCycle.ShouldUnlockSomething = true;
            _cycleHolder.SaveCycle();

            SavePlayerInfo();
            PlayerPrefs.SetInt("IsCompleteMiniCycle", 0);
            PlayerPrefs.SetInt("TransitionLevel", 0);
            PlayerPrefs.SetInt("IsNotCompleteSomeCycle", 1);
            _levelChanger.StartLoadLevel(LevelId.MinigameTransition, true);
        }

        private void SavePlayerInfo()
        {
            // Stores each ProductID under ProductList0 to ProductList(N-1). With 11 products that
            // is ProductList0..ProductList10, and ProductsCount tells a reader how many keys to
            // read.
            PlayerPrefs.SetInt("TransitionPlayer", (int)_character.Character);
            PlayerPrefs.SetInt("ProductsCount", _shoppingList.Count);

            for (int i = 0; i < _shoppingList.Count; i++)
            {
                PlayerPrefs.SetInt("ProductList" + i, _shoppingList[i].ProductID);
            }
        }

        private void OnPopupShow(PopupId popupID)
        {
            // Any popup pauses scrolling. OnPopupHide resumes only when no popup remains open, so
            // stacked popups keep it paused.
            PauseMove();
        }

        private void OnPopupHide(PopupId popupID)
        {
            if (!_popupManager.IsAnyPopupsOpened)
            {
                ContinueMove();
            }
        }

        private void OnEnable()
        {
            // Paired with the unsubscriptions in OnDisable, so a disabled controller gets no popup
            // callbacks.
            _popupManager.OnPopupShow += OnPopupShow;
            _popupManager.OnPopupHide += OnPopupHide;
        }

        private void OnDisable()
        {
            _popupManager.OnPopupShow -= OnPopupShow;
            _popupManager.OnPopupHide -= OnPopupHide;

            // Saves the cycle on disable too, so status changes in the shared BoughtProducts list
            // are persisted when the level is left early.
            _cycleHolder.SaveCycle();
        }

        private void Update()
        {
           
        }
        /// <summary>
        /// Logs the scrolling-phase duration only the first time ever, via a PlayerPrefs flag. The
        /// start time is always reset, so SendEndGame3 measures only the cash-desk phase.
        /// </summary>
        private void SendEndGame2()
        {
            if (PlayerPrefs.GetInt("Time_to_finish_L_2") == 0)
            {
                PlayerPrefs.SetInt("Time_to_finish_L_2", 1);
                _analyticsService.LogEvent("GAME", new List<string>{"Time_to_finish_L_2",
                    _appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)});

            }
            _timeStartGame = _appTimeCounterService.CurrentSessionTimer;
        }
        /// <summary>
        /// Once-only log of the time from arriving at the cash desk to payment.
        /// </summary>
        private void SendEndGame3()
        {
            if (PlayerPrefs.GetInt("Time_to_finish_L_3") == 0)
            {
                PlayerPrefs.SetInt("Time_to_finish_L_3", 1);
                _analyticsService.LogEvent("GAME", new List<string>{"Time_to_finish_L_3", 
                    _appTimeCounterService.GetTimeStringForAnalytics(_appTimeCounterService.CurrentSessionTimer - _timeStartGame)});

            }
            
        }
    }
}
